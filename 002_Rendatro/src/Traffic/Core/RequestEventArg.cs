/*
 * Event data for an incoming request. It carries the route, header and body, and lets a handler
 * answer through the ISetResponse it was built with, which receives the route's address and this
 * request's header.
 */
using System;

namespace Rendatro.Traffic.Core
{
  using Rendatro;

  public class RequestEventArg : EventArgs
  {
    #region Fields Definition

    ISetResponse setResponse;

    #endregion Fields Definition

    #region Constructors

    internal RequestEventArg(Route route, Header header, BodyContent body, ISetResponse setResponse)
    {
      this.Route = route;
      this.Header = header;
      this.Body = body;
      this.setResponse = setResponse;      
    }

    #endregion Constructors

    #region Properties

    public Route Route { get; private set; }

    public Header Header { get; private set; }

    public BodyContent Body { get; private set; }

    #endregion Properties

    public ContextStates SetResponse<TState>(TState state) where TState : State, System.IConvertible
    {
      // Answers with a state and no body.
      return SetResponse<TState, BodyContent>(state, null);
    }

    public ContextStates SetResponse<TState, TBody>(TState state, TBody body) where TState : State where TBody : BodyContent
    {
      return setResponse.SetResponse(
        this.Route.Address,
        this.Header,
        state,
        body);
    }
  }
}
