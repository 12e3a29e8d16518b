using System;

namespace Rendatro.Traffic
{
    /// <summary>
    /// Dane zdarzenia wywo³ywanego wraz z odebran¹ ramk¹.
    /// </summary>
    public class ResponseEventArg : EventArgs
    {
        /// <summary>
        /// The constructor is internal and every setter is private, so only this assembly creates
        /// these arguments and no value can be replaced afterwards. Nothing is checked, so any
        /// value may be null.
        /// </summary>
        internal ResponseEventArg(Route route, Header header, Core.BodyContent body, Core.State state)
        {
            this.Route = route;
            this.Header = header;
            this.Body = body;
            this.State = state;
        }

        private Route route;

        /// <summary>
        /// Spos³b postêpowania i adresacji ramki.
        /// </summary>
        public Route Route
        {
            get { return this.route; }
            private set { this.route = value; }
        }

        private Header header;

        /// <summary>
        /// Nag³ówek ramki.
        /// </summary>
        public Header Header
        {
            get { return this.header; }
            private set { this.header = value; }
        }

        private Core.BodyContent body;

        /// <summary>
        /// Opcjonalna zawartoœæ ramki.
        /// </summary>
        public Core.BodyContent Body
        {
            get { return this.body; }
            private set { this.body = value; }
        }

        private Core.State state;

        /// <summary>
        /// Opcjonalny stan ramki. Informuje o czym, jakimœ warunku.
        /// </summary>
        public Core.State State
        {
            get { return this.state; }
            private set { this.state = value; }
        }
    }
}
