/*
 * Event data carrying the Localizer passed in as the previous one.
 */
using System;
using Rendatro.Configuration;

namespace Rendatro.Localization
{
    public class LocalizerChangedEventArgs : EventArgs
    {
        public readonly Localizer Previous;

        public LocalizerChangedEventArgs(Localizer previous)
        {
            Previous = previous;
        }
    }
}
