/*
 * ITWMessagePublisher only holds a private ITWMessageProvider field.
 */
using Rendatro.Utility;
using Rendatro.Localization;
using Rendatro.Messaging2.Core;

namespace Rendatro.Messaging2.ITW
{
    public class ITWMessagePublisher
    {
        private ITWMessageProvider m_provider;
    }
}
