using System.ComponentModel;
using Rendatro.Localization;

namespace Rendatro.Streams
{
    /// <summary>
    /// Provide settings for ManagedStream
    /// </summary>
    [TypeConverter(typeof(Design.UnsortedConverter))]  
    [LocalizedDisplayName("Properties")]
    [LocalizedCategory("Stream Settings")]
    [LocalizedDescription("Setup properties")]
    public abstract class ManagedStreamSettings
    {
        /// <summary>
        /// DefaultValue only tells the property grid what counts as unchanged. The real starting
        /// value comes from each subclass constructor; without one, the auto-property would start
        /// false.
        /// </summary>
        [LocalizedDisplayName("KeepConnected")]
        [LocalizedCategory("Stream Settings")]
        [LocalizedDescription("Utrzymywanie połączenia")]
        [TypeConverter(typeof(LocalizedBooleanConverter))]
        [DefaultValue(true)]
        public bool KeepConnected { get; set; }

        #region [  OVERRIDES  ]

        /// <summary>
        /// Returns a String that represents the current ManagedStreamSettings.
        /// </summary>
        /// <returns>
        /// The communication string that represents setting of current ManagedStreamSettings.
        /// </returns>
        public override string ToString()
        {
            // Gives the same communication string as ManagedStreamBuilder.GetString with optional
            // values omitted.
            return ManagedStreamBuilder.GetString(this);
        }

        /// <summary>
        /// Returns a String that represents the current ManagedStreamSettings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        public static implicit operator string(ManagedStreamSettings settings)
        {
            // Unlike the builder's operator, this does not throw on null. GetString returns the
            // None text instead.
            return ManagedStreamBuilder.GetString(settings);
        }

        #endregion
    }
}
