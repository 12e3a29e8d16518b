/*
 * Dictionary of string settings that raises the parameterless Changed event after Add, Clear, a
 * successful Remove and every indexer write.
 */
namespace Rendatro.Communication
{
    /// <class>EncoderProperties</class>
	public class EncoderProperties : System.Collections.Generic.Dictionary<string, string>
	{
		public delegate void ChangedEventHandler();
		public event ChangedEventHandler Changed;

        public EncoderProperties() : base() { }
        public EncoderProperties(EncoderProperties properties) : base(properties) { }
        
        /// <summary>
        /// These members hide rather than override, so calls made through a base Dictionary or
        /// interface reference raise no event.
        /// </summary>
        public new void Add(string key, string value)
		{
			base.Add(key, value);
			if (Changed != null)
				Changed();
		}
		public new void Clear()
		{
			base.Clear();
			if (Changed != null)
				Changed();
		}
		public new bool Remove(string key)
		{
			bool removed = base.Remove(key);
			if (removed && Changed != null)
				Changed();
			return removed;
		}
		public new string this[string key]
		{
			get { return base[key]; }
			set
			{
				base[key] = value;
				if (Changed != null)
					Changed();
			}
		}
    }
}
