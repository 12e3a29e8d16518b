using System;
using System.Linq;
using Rendatro.Traffic.Core;
using Rendatro.Traffic;

namespace Rendatro.Traffic.Generic
{
    /// <summary>
    /// Reprezentuje ramkê zapytania.
    /// </summary>
    /// <typeparam name="THeader">Typ nag³ówka ramki, pochodny od <see cref="Header"/>.</typeparam>
    /// <typeparam name="TBody">Typ zawartoœci ramki, pochodny od <see cref="BodyContent"/>.</typeparam>
    [System.Diagnostics.DebuggerDisplay("{ToString()}")]
    public class Request<THeader, TBody> : ContentParser
        where THeader : Header, new()
        where TBody : BodyContent, new()
    {
        /// <summary>
        /// Inicjalizuje now¹ instancjê klasy <see cref="Request{THeader, TBody}"/>.
        /// </summary>
        /// <param name="address">Adres urz¹dzenia.</param>
        public Request(Int64 address)
            : this(address, default(THeader), default(TBody))
        { }
        /// <summary>
        /// Inicjalizuje now¹ instancjê klasy <see cref="Request{THeader, TBody}"/>.
        /// </summary>
        /// <param name="address">Adres urz¹dzenia.</param>
        /// <param name="header">Nag³ówek ramki.</param>
        public Request(Int64 address, THeader header)
            : this(address, header, default(TBody))
        { }
        /// <summary>
        /// Inicjalizuje now¹ instancjê klasy <see cref="Request{THeader, TBody}"/>.
        /// </summary>
        /// <param name="address">Adres urz¹dzenia.</param>
        /// <param name="header">Nag³ówek ramki.</param>
        /// <param name="body">Zawartoœæ ramki.</param>
        public Request(Int64 address, THeader header, TBody body)
        {
            // Every constructor chain ends here, so the route always starts with the Request
            // direction.
            this.Route = new Route(FrameDirection.Request, address);
            // The one-argument constructor passes default(THeader), which is null, so Header stays
            // null until assigned. GetContent refuses to build text without a header.
            this.Header = header;
            // Body may stay null; it is passed to Frame.InternalGetContent as is.
            this.Body = body;
        }

        private Route route;

        /// <summary>
        /// Zwraca konkretny przypadek trasy zapytania.
        /// </summary>
        public Route Route
        {
            get { return this.route; }
            private set { this.route = value; }
        }

        private THeader header;

        /// <summary>
        /// Zwraca nag³ówek ramki.
        /// </summary>
        public THeader Header
        {
            get { return this.header; }
            set { this.header = value; }
        }

        private TBody body;

        /// <summary>
        /// Zwraca zawartoœæ ramki.
        /// </summary>
        public TBody Body
        {
            get { return this.body; }
            set { this.body = value; }
        }

        /// <summary>
        /// Zwraca tekst ramki.
        /// </summary>
        /// <returns>Tekts ramki. W przypadku wyst¹pienia bl¹du zwraca null.</returns>
        public override string GetContent()
        {
            try
            {
                // The checks run in this order so that Route is known to be non-null before its
                // Direction is read. Body is not required.
                if (this.Route == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "Route");
                if (this.Route.Direction != FrameDirection.Request) throw new FrameException(FrameError.Direction, "Not supported value", "Route.Direction");
                if (this.Header == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "Header");
            }
            catch (Exception ex)
            {
                // If ReThrow returns false, the failure is reported only by the null result.
                if (FrameException.ReThrow(ex)) throw;
                return null;
            }

            // A request carries no state, so null is passed as the last argument.
            return Frame.InternalGetContent(this.Route, this.Header, this.Body, null);
        }
        /// <summary>
        /// Parsuje dan obiekt ramki do specyficznej ramki określonej przez typ strukturalny <see cref="Request{THeader, TBody}"/>. 
        /// <para>Domyœlnie zwraca null.</para>
        /// </summary>
        /// <param name="frame">Obiekt bazowy ramki.</param>
        /// <returns>Sparsowana ramka. W przypadku wyst¹pienia bl¹du zwraca null.</returns>
        public static Request<THeader, TBody> FromFrameNoThrow(Frame frame)
        {
            // This catches everything, including exceptions from header or body conversion. A null
            // result can therefore mean either bad input or a failed conversion.
            try
            { return Request<THeader, TBody>.FromFrame(frame); }
            catch { return null; }
        }
        /// <summary>
        /// Parsuje dan obiekt ramki do specyficznej ramki określonej przez typ strukturalny <see cref="Request{THeader, TBody}"/>.
        /// </summary>
        /// <param name="frame">Obiekt bazowy ramki.</param>
        /// <returns>Sparsowana ramka.</returns>
        public static Request<THeader, TBody> FromFrame(Frame frame)
        {
            try
            {
                // Validation mirrors GetContent: the frame must be a Request with a route and a
                // header. A missing body is allowed.
                if (frame == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "frame");
                if (frame.Route == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "frame.Route");
                if (frame.Route.Direction != FrameDirection.Request) throw new FrameException(FrameError.Direction, "Not supported value", "frame.Route.Direction");
                if (frame.Header == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "frame.Header");
            }
            catch (Exception ex)
            {
                if (FrameException.ReThrow(ex)) throw;
                return null;
            }

            // The copy takes only the address from frame.Route; its direction comes from this
            // constructor.
            Request<THeader, TBody> f_return = new Request<THeader, TBody>(frame.Route.Address);
            // This is an exact type match, not an assignability test, so a header of a type
            // derived from THeader still goes through Cast. On a match, the same header instance
            // is shared with the source frame, not copied.
            if (typeof(THeader).Equals(frame.Header.GetType()))
            {
                f_return.Header = frame.Header as THeader;
            }
            else
            {
                f_return.Header = frame.Header.Cast<THeader>();
            }

            // A frame without a body leaves Body null.
            if (frame.Body == null) return f_return;
            // The same exact-type rule applies as for the header. On a match, the body object is
            // shared with the source frame.
            if (typeof(TBody).Equals(frame.Body.GetType()))
            {
                f_return.Body = (TBody)frame.Body;
            }
            else
            {
                f_return.Body = frame.Body.Cast<TBody>();
            }

            return f_return;
        }
        /// <summary>
        /// Przyk³adowa metoda nadpisuj¹ca.
        /// <para>W przypadku tego obiektu nie ma mo¿liwosci ustawienia zawartoœci poprzez przekazanie tekstu ramki.</para>
        /// </summary>
        /// <param name="content">Tekst ramki.</param>
        /// <returns>Zawsze zwraca wartoœæ fa³s.</returns>
        protected internal sealed override bool SetContent(string content)
        {
            // This method is sealed, so derived frames cannot be filled from text either. Typed
            // frames are obtained from a parsed Frame through FromFrame.
            return false;
        }
        /// <summary>
        /// Zostaje przes³oniêta metoda. Wyœwietla zawartoœæ obiektu. Wraæa info. o description: Route[], Header[] , Body[] lub null.
        /// </summary>
        /// <returns>Ci¹g informacyjny o obiekcie.</returns>
        public override string ToString()
        {
            string route = this.Route == null ? "null" : this.Route.ToString();
            string header = this.Header == null ? "null" : this.Header.ToString();
            // The cast to object forces a reference null check, bypassing any == operator defined
            // on the body type.
            string body = (object)this.Body == null ? "null" : this.Body.ToString();

            return string.Format("Route[{0}] Header[{1}] Body[{2}]", route, header, body);
        }
    }
    /// <summary>
    /// Reprezentuje ramkê zapytania.
    /// </summary>
    /// <typeparam name="THeader">Typ nag³ówka ramki, pochodny od <see cref="Header"/>.</typeparam>
    [System.Diagnostics.DebuggerDisplay("{ToString()}")]
    public class Request<THeader> : Request<THeader, BodyContent>
        where THeader : Header, new()
    {
        /// <summary>
        /// Inicjalizuje now¹ instancjê klasy <see cref="Request{THeader}"/>.
        /// </summary>
        /// <param name="address">Adres urz¹dzenia.</param>
        public Request(Int64 address) : base(address) { }
        /// <summary>
        /// Inicjalizuje now¹ instancjê klasy <see cref="Request{THeader}"/>.
        /// </summary>
        /// <param name="address">Adres urz¹dzenia.</param>
        /// <param name="header">Nag³ówek ramki.</param>
        public Request(Int64 address, THeader header) : base(address, header) { }
    }

    /// <summary>
    /// Reprezentuje ramkê zapytania.
    /// </summary>
    /// <typeparam name="THeader">Typ nag³ówka ramki, pochodny od <see cref="Header"/>.</typeparam>
    /// <typeparam name="TBody">Typ zawartoœci ramki, pochodny od <see cref="BodyContent"/>.</typeparam>
    /// <typeparam name="TState">Typ stanu ramki, pochodny od <see cref="State"/>.</typeparam>
    [System.Diagnostics.DebuggerDisplay("{ToString()}")]
    public class Response<THeader, TState, TBody> : Request<THeader, TBody>
        where THeader : Header, new()
        where TState : State, new()
        where TBody : BodyContent, new()
    {
        /// <summary>
        /// Inicjalizuje now¹ instancjê klasy <see cref="Response{THeader, TState, TBody}"/>.
        /// </summary>
        /// <param name="address">Adres urz¹dzenia.</param>
        public Response(Int64 address) : this(address, default(THeader), default(TState), default(TBody)) { }
        /// <summary>
        /// Inicjalizuje now¹ instancjê klasy <see cref="Response{THeader, TState, TBody}"/>.
        /// </summary>
        /// <param name="address">Adres urz¹dzenia.</param>
        /// <param name="header">Nag³ówek ramki.</param>
        public Response(Int64 address, THeader header) : this(address, header, default(TState), default(TBody)) { }
        /// <summary>
        /// Inicjalizuje now¹ instancjê klasy <see cref="Response{THeader, TState, TBody}"/>.
        /// </summary>
        /// <param name="address">Adres urz¹dzenia.</param>
        /// <param name="header">Nag³ówek ramki.</param>
        /// <param name="body">Zawartoœæ ramki.</param>
        public Response(Int64 address, THeader header, TBody body)
            : this(address, header, default(TState), body)
        { }
        /// <summary>
        /// Inicjalizuje now¹ instancjê klasy <see cref="Response{THeader, TState, TBody}"/>.
        /// </summary>
        /// <param name="address">Adres urz¹dzenia.</param>
        /// <param name="header">Nag³ówek ramki.</param>
        /// <param name="state">Stan ramki.</param>
        /// <param name="body">Zawartoœæ ramki.</param>
        public Response(Int64 address, THeader header, TState state, TBody body)
            : base(address, header, body)
        {
            // This runs after the base constructor has created the route as Request. The Direction
            // setter is protected internal and Response does not derive from Route, so this
            // assignment relies on both types sharing an assembly.
            this.Route.Direction = FrameDirection.Response;
            this.State = state;
        }

        private TState state;

        /// <summary>
        /// Zwraca stan ramki.
        /// </summary>
        public TState State
        {
            get { return this.state; }
            set { this.state = value; }
        }

        /// <summary>
        /// Zwraca tekst ramki.
        /// </summary>
        /// <returns>Tekts ramki. W przypadku wyst¹pienia bl¹du zwraca null.</returns>
        public override string GetContent()
        {
            try
            {
                if (this.Route == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "Route");
                // A response needs the Response direction and, unlike a request, a non-null State.
                if (this.Route.Direction != FrameDirection.Response) throw new FrameException(FrameError.Direction, "Not supported value", "Route.Direction");
                if (this.Header == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "Header");
                // The cast to object makes the null test compare references rather than use any ==
                // defined on the state type.
                if ((object)this.State == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "State");
            }
            catch (Exception ex)
            {
                if (FrameException.ReThrow(ex)) throw;
                return null;
            }

            return Frame.InternalGetContent(this.Route, this.Header, this.Body, this.State);
        }
        /// <summary>
        /// Parsuje dan obiekt ramki do specyficznej ramki określonej przez typ strukturalny <see cref="Response{THeader, TState, TBody}"/>
        /// <para>Domyœlnie zwraca null.</para>
        /// </summary>
        /// <param name="frame">Obiekt bazowy ramki.</param>
        /// <returns>Sparsowana ramka. W przypadku wyst¹pienia bl¹du zwraca null.</returns>
        public static Response<THeader, TState, TBody> FromFrameNoThrow(Frame frame)
        {
            try
            { return Response<THeader, TState, TBody>.FromFrame(frame); }
            catch { return null; }
        }
        /// <summary>
        /// Parsuje dan obiekt ramki do specyficznej ramki określonej przez typ strukturalny <see cref="Response{THeader, TState, TBody}"/>
        /// </summary>
        /// <param name="frame">Obiekt bazowy ramki.</param>
        /// <returns>Sparsowana ramka.</returns>
        public static Response<THeader, TState, TBody> FromFrame(Frame frame)
        {
            try
            {
                // A response frame must have a route, the Response direction, a header and a
                // state. Only the body is optional.
                if (frame == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "frame");
                if (frame.Route == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "frame.Route");
                if (frame.Route.Direction != FrameDirection.Response) throw new FrameException(FrameError.Direction, "Not supported value", "frame.Route.Direction");
                if (frame.Header == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "frame.Header");
                if (frame.State == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "frame.State");
            }
            catch (Exception ex)
            {
                if (FrameException.ReThrow(ex)) throw;
                return null;
            }

            // Built with the address-only constructor, so State and Body stay null until they are
            // copied below.
            Response<THeader, TState, TBody> f_return = new Response<THeader, TState, TBody>(frame.Route.Address);
            if (typeof(THeader).Equals(frame.Header.GetType()))
            {
                f_return.Header = frame.Header as THeader;
            }
            else
            {
                f_return.Header = frame.Header.Cast<THeader>();
            }

            // An exact type match shares the source state instance. Any other type, including a
            // subclass of TState, goes through Cast.
            if (typeof(TState).Equals(frame.State.GetType()))
            {
                f_return.State = frame.State as TState;
            }
            else
            {
                f_return.State = frame.State.Cast<TState>();
            }

            if (frame.Body != null)
            {
                if (typeof(TBody).Equals(frame.Body.GetType()))
                {
                    f_return.Body = (TBody)frame.Body;
                }
                else
                {
                    f_return.Body = frame.Body.Cast<TBody>();
                }
            }
            return f_return;
        }
        /// <summary>
        /// Zostaje przes³oniêta metoda. Wyœwietla zawartoœæ obiektu. Wraæa info. o description: Route[], Header[], State[] , Body[] lub null.
        /// </summary>
        /// <returns>Ci¹g informacyjny o obiekcie.</returns>
        public override string ToString()
        {
            string route = this.Route == null ? "null" : this.Route.ToString();
            string header = this.Header == null ? "null" : this.Header.ToString();
            string state = (object)this.State == null ? "null" : this.State.ToString();
            string body = (object)this.Body == null ? "null" : this.Body.ToString();

            // Arguments are passed as body then state, and the placeholders {3} and {2} put State
            // before Body in the output. Reorder both together.
            return string.Format("Route[{0}] Header[{1}] State[{3}] Body[{2}]", route, header, body, state);
        }
    }
}
