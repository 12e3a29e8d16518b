/*
 * Base for typed replies: it holds the received frame, which subclasses parse on demand.
 */
using Rendatro.Streaming;

namespace Rendatro.Streaming
{
    public abstract class ResponseBase
    {
        RendatroFrame frame;
        
        public RendatroFrame Base
        {
            get { return frame; }
            set { frame = value; }
        }
    }
}
