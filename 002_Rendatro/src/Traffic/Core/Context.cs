/*
 * Abstract base that records when a request was sent; only derived types can set the time.
 */
using System;

namespace Rendatro.Traffic.Core
{
  public abstract class Context
  {
    #region Constructors

    protected Context()
    {

    }

    #endregion Constructors

    #region Properties

    public DateTime RequestSentTime { get; protected set; }

    #endregion Properties
  }
}
