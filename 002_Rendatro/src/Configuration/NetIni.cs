/*
 * Keeps an INI file in memory as case-insensitive sections of string keys and values, loaded from
 * disk by the constructor and written back by Save. Loading runs through IniEncoding.ReadAllLines,
 * CheckLine and ParseLines, which decode each name and value. Saving runs EncodeToArray, which
 * escapes brackets, '=' and line breaks so that every entry stays on one line. Set and the two-key
 * indexer raise Changed and mark IsChanged, while SetString writes without either. The _loading
 * flag blocks Save until a constructor has finished and while a write is in progress, and
 * SaveOnExit hooks Application.ApplicationExit so the file is saved once when the application
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Forms;

namespace Rendatro.Configuration
{
    /// <summary>
    /// Enumerating yields the live section dictionary's pairs, keyed by section name, while
    /// GetSections returns a snapshot array instead.
    /// </summary>
    [DebuggerDisplay("Sections = {sections.Count}; Path = {Path}")]
    public class NetIni : IEnumerable<KeyValuePair<string, NetIni.IniSection>>
    {
        #region private static fields =======================================

        /// <summary>
        /// Marker that Set passes to Get as the default, so a result equal to it means the section
        /// or key was not found.
        /// </summary>
        private const string _defaultInternal = "1a5b9c7d3e2f6g8h4i";

        #endregion

        #region public events ===============================================

        /// <summary>
        /// Raised from OnChanged, which in this class only Set calls; SetString, writes through an
        /// IniSection, RemoveSection and loading never raise it.
        /// </summary>
        public event ChangedEventHandler Changed;

        #endregion

        #region private fields ==============================================

        /// <summary>
        /// Uses invariant culture and ignores case, so "Main" and "MAIN" name one section;
        /// IniSection keys follow the same rule.
        /// </summary>
        private Dictionary<string, IniSection> sections =
            new Dictionary<string, IniSection>(StringComparer.InvariantCultureIgnoreCase);

        private bool saveOnExit = false;
        private bool isChanged = false;
        /// <summary>
        /// Starts true so Save refuses to write until a constructor has finished; Save also sets it
        /// for the length of a write.
        /// </summary>
        private bool _loading = true;
        private string _path;
        private string _dflt;

        #endregion

        #region constructors ================================================

        /// <summary>
        /// Copies every section and value. Setting SaveOnExit here also attaches the copy to
        /// Application.ApplicationExit when the source had saving on exit enabled.
        /// </summary>
        protected internal NetIni(NetIni ini)
        {
            Path = ini.Path;
            foreach (var source in ini.GetSections())
            {
                var copy = EnsureSection(source.Name);
                // Each section of the copy is a new IniSection, so later edits to either object
                // don't reach the other.
                foreach (var pair in source) copy[pair.Key] = pair.Value;
            }
            SaveOnExit = ini.SaveOnExit;
            DefaultValue = ini.DefaultValue;
            isChanged = false;
            // Only from here on can Save write the copy; CreateCopy replaces Path afterwards.
            _loading = false;
        }

        /// <summary>
        /// Uses the empty string as DefaultValue and does not save on exit.
        /// </summary>
        public NetIni(string path) : this(path, string.Empty, false) { }

        public NetIni(string path, string defaultValue, bool saveOnExit)
        {
            // DefaultValue is set before loading and SaveOnExit after it, while _loading still
            // blocks Save. A missing or unreadable file leaves the object empty but keeps Path, so
            // a later Save creates the file.
            DefaultValue = defaultValue;
            FillContent(path);
            SaveOnExit = saveOnExit;
            isChanged = false;
            _loading = false;
        }

        #endregion

        #region private methods =============================================

        protected void FillContent(string path)
        {
            // Path is stored even when the file can't be read; in that case ParseLines, which
            // clears the sections, is skipped.
            Path = path;
            var lines = IniEncoding.ReadAllLines(path);
            if (lines == null || lines.Length < 1) return;
            ParseLines(lines);
        }

        protected void ParseLines(string[] lines)
        {
            // Lines are handled in order: a key line belongs to the most recent header, a key line
            // before any header is dropped, a repeated header reopens its section through
            // EnsureSection, and a repeated key keeps its last value.
            sections.Clear();
            string line = null;
            IniSection section = null;
            foreach (var itemLine in lines)
            {
                // Lines are split while still encoded and decoded piece by piece, so an encoded
                // '=' or bracket stays in its name or value.
                line = itemLine.Trim();
                switch (IniEncoding.CheckLine(line))
                {
                    case IniEncoding.LineType.Section:
                        // A header needs at least one character between the brackets; "[]" is
                        // ignored, and the keys after it go on into the previous section.
                        if (line.Length < 3)
                        {
                            break;
                        }
                        // Strips the brackets before decoding, so "[A<EQUALS>B]" opens section
                        // "A=B".
                        line = IniEncoding.DecodeLine(line.Substring(1, line.Length - 2));
                        section = EnsureSection(line);
                        break;
                    case IniEncoding.LineType.Key:
                        if (section == null)
                        {
                            break;
                        }
                        // CheckLine has already found at least two non-empty pieces. For "Width =
                        // 800" the pieces are "Width " and " 800", which DecodeLine trims to
                        // "Width" and "800"; pieces after the second are not used.
                        var keyvalue = line.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                        section[IniEncoding.DecodeLine(keyvalue[0])] = IniEncoding.DecodeLine(keyvalue[1]);
                        break;
                    case IniEncoding.LineType.Comment:
                        break;
                    case IniEncoding.LineType.Empty:
                        break;
                }
            }
        }

        /// <summary>
        /// Synchronized locks this NetIni for the call, which serializes it with GetValueCore; a
        /// missing section is added, and neither Changed nor IsChanged is touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SetValueCore(string sectionName, string key, string value)
        {
            IniSection section;
            if (!sections.TryGetValue(sectionName, out section))
            {
                section = new IniSection(sectionName);
                sections.Add(sectionName, section);
            }
            section[key] = value;
        }

        /// <summary>
        /// Returns defaultValue when the section or key is missing; a stored value, even an empty
        /// one, is returned as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private string GetValueCore(string sectionName, string key, string defaultValue)
        {
            IniSection section;
            if (!sections.TryGetValue(sectionName, out section)) return defaultValue;
            else
            {
                string value;
                if (!section.TryGetValue(key, out value)) return defaultValue;
                else return value;
            }
        }

        #endregion

        #region public methods ==============================================

        /// <summary>
        /// Unlike Get, the names are not trimmed, and a null section name makes the dictionary
        /// lookup throw ArgumentNullException.
        /// </summary>
        public string GetString(string section, string key, string defaultValue)
        {
            return GetValueCore(section, key, defaultValue);
        }

        /// <summary>
        /// Writes through SetValueCore, so the object is not marked changed and no Changed event is
        /// raised.
        /// </summary>
        public void SetString(string section, string key, string value)
        {
            SetValueCore(section, key, value);
        }

        /// <summary>
        /// Conversion is left to IniSection.Get; a missing section, a missing key or a failed
        /// conversion all give defaultValue.
        /// </summary>
        public TResult Get<TResult>(string section, string key, TResult defaultValue = default(TResult))
        {
            IniSection sectionInstance;
            if (!sections.TryGetValue(section, out sectionInstance)) return defaultValue;
            return sectionInstance.Get<TResult>(key, defaultValue);
        }

        public bool ContainsSection(string section)
        {
            return sections.ContainsKey(section);
        }

        /// <summary>
        /// Removing a section raises no Changed event and leaves IsChanged as it was.
        /// </summary>
        public bool RemoveSection(string section)
        {
            return sections.Remove(section);
        }

        public bool TryGetSection(string sectionName, out IniSection section)
        {
            return sections.TryGetValue(sectionName, out section);
        }

        public IEnumerator<KeyValuePair<string, IniSection>> GetEnumerator()
        {
            return sections.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Private methods =============================================

        /// <summary>
        /// Matches the name case-insensitively; the section keeps the spelling used when it was
        /// first created.
        /// </summary>
        private IniSection EnsureSection(string name)
        {
            if (sections.ContainsKey(name)) return sections[name];
            var retSection = new IniSection(name);
            sections.Add(name, retSection);
            return retSection;
        }

        /// <summary>
        /// Copies the current sections into a new array, so callers can iterate it while sections
        /// are added or removed.
        /// </summary>
        public virtual IniSection[] GetSections()
        {
            var retbuff = new IniSection[sections.Count];
            sections.Values.CopyTo(retbuff, 0);
            return retbuff;
        }

        /// <summary>
        /// Both names are trimmed before lookup, so " Main " finds [Main]; null or blank names, a
        /// missing section and a missing key all return defaultValue.
        /// </summary>
        public virtual string Get(string section, string key, string defaultValue)
        {
            if (section == null || key == null) return defaultValue;
            section = section.Trim(); key = key.Trim();
            if (section.Length == 0 || key.Length == 0) return defaultValue;
            if (!sections.ContainsKey(section)) return defaultValue;
            if (!sections[section].ContainsKey(key)) return defaultValue;
            return sections[section][key];
        }

        /// <summary>
        /// An existing key is replaced, or removed when value is null or empty, and Changed reports
        /// the old value with isNew false; this path does not trim value. A missing key is added
        /// only when section, key and value are all non-blank after trimming, creating the section
        /// if needed, and Changed reports DefaultValue as the old value with isNew true. Example:
        /// Set("Main", "Width", " 800 ") on an empty file adds Width=800 under [Main], and a later
        /// Set("Main", "Width", "") removes it and reports old value "800".
        /// </summary>
        public virtual void Set(string section, string key, string value)
        {

            // Get trims the names and returns the marker for null, blank or missing ones, so such
            // calls take the second branch.
            var oldvalue = Get(section, key, _defaultInternal);

            if (oldvalue != _defaultInternal)
            {
                // Trimmed again here because Get trimmed only its own copies of the names.
                section = section.Trim(); key = key.Trim();
                if (string.IsNullOrEmpty(value)) sections[section].Remove(key);
                else sections[section][key] = value;
                OnChanged(section, key, oldvalue, value, false);
                return;
            }
            else
            {
                // Null or blank names or value end the call with no event, so an empty value never
                // creates a key.
                if (section == null || key == null || value == null) return;
                section = section.Trim(); key = key.Trim(); value = value.Trim();
                if (section.Length == 0 || key.Length == 0 || value.Length == 0) return;
                if (!sections.ContainsKey(section))
                {
                    var s = new IniSection(section);
                    s[key] = value;
                    sections.Add(s.Name, s);
                    OnChanged(section, key, DefaultValue, value, true);
                }
                else
                {
                    sections[section][key] = value;
                    OnChanged(section, key, DefaultValue, value, true);
                }
            }
        }

        /// <summary>
        /// A missing entry reads as DefaultValue, which the one-argument constructor sets to the
        /// empty string.
        /// </summary>
        public virtual string Get(string section, string key)
        {
            return Get(section, key, DefaultValue);
        }

        public virtual string this[string section, string key, string defaultValue]
        {
            get
            {
                return Get(section, key, defaultValue);
            }
        }

        /// <summary>
        /// Reads go through Get with DefaultValue and writes through Set, so assigning raises
        /// Changed and assigning an empty string removes the key.
        /// </summary>
        public virtual string this[string section, string key]
        {
            get
            {
                return Get(section, key);
            }
            set
            {
                Set(section, key, value);
            }
        }

        public virtual bool Save()
        {
            // Returns false without writing while _loading is set, when Path is null or empty,
            // when there are no sections to encode, or when File.WriteAllLines throws. IsChanged
            // is cleared only after a successful write. The file is replaced as a whole, so
            // comments and blank lines from the loaded file are not kept.
            if (_loading) return false;
            if (string.IsNullOrEmpty(Path)) return false;
            var lines = IniEncoding.EncodeToArray(this);
            if (lines == null || lines.Length < 1) return false;
            // A second Save that starts before this one ends sees the flag and returns false.
            _loading = true;
            try
            {
                System.IO.File.WriteAllLines(Path, lines);
                isChanged = false;
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                _loading = false;
            }
        }

        public virtual NetIni SaveAs(string path)
        {
            // The copy carries the new path and is saved there; the result of that Save is not
            // reported, and this object's Path and IsChanged stay as they were.
            var retBuff = CreateCopy(path);
            retBuff.Save();
            return retBuff;
        }

        public virtual NetIni CreateCopy(string path)
        {
            // The copy constructor first copies the old Path, which is then replaced; when
            // SaveOnExit is on, the copy also registers its own save on exit.
            var retbuff = new NetIni(this);
            retbuff.Path = path;
            return retbuff;
        }

        #endregion

        #region Properties ==================================================

        public virtual string Path { get => _path; protected internal set => _path = value; }
        public virtual string DefaultValue { get => _dflt; set => _dflt = value; }
        public bool IsChanged
        {
            get
            {
                return this.isChanged;
            }
        }

        /// <summary>
        /// Application.ApplicationExit is a static event, so while this is true the handler keeps
        /// the object reachable until exit.
        /// </summary>
        public bool SaveOnExit
        {
            get
            {
                return this.saveOnExit;
            }
            set
            {
                // Unsubscribing first keeps at most one subscription per instance even when true
                // is assigned twice, since the removed delegate equals the added one.
                Application.ApplicationExit -= new EventHandler(Application_ApplicationExit);
                saveOnExit = value;
                if (!value) return;
                Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
            }
        }

        protected virtual void OnChanged(string section, string key, string oldValue, string newValue, bool isNew)
        {
            // IsChanged is set before handlers run, so they already see it as true.
            isChanged = true;
            if (Changed != null)
                Changed(this, new ChangedEventArgs(section, key, oldValue, newValue, isNew));
        }

        #endregion

        #region Events ======================================================

        private void Application_ApplicationExit(object sender, EventArgs e)
        {
            // Unsubscribes before saving so the handler runs at most once; SaveOnExit still reads
            // true afterwards.
            Application.ApplicationExit -= new EventHandler(Application_ApplicationExit);
            this.Save();
        }

        #endregion

        #region Overriden methods ===========================================

        public override string ToString()
        {
            return Path;
        }

        #endregion

        #region -> IniEncoding ==============================================

        /// <summary>
        /// Converts between the sections and the text lines of the file, escaping names and values
        /// so that brackets, '=' and line breaks can't be taken for INI syntax.
        /// </summary>
        public static class IniEncoding
        {

            #region Fields ======================================================

            public const string CODE_CR = "<CR>";
            public const string CODE_LF = "<LF>";
            public const string CODE_CRLF = "<CRLF>";
            public const string CODE_EQUALS = "<EQUALS>";
            public const string CODE_SECTION_BEGIN = "<[>";
            public const string CODE_SECTION_END = "<]>";

            #endregion

            #region Methods =====================================================

            public static string[] EncodeToArray(NetIni ini)
            {
                // Reads the private sections dictionary directly. For each section, in dictionary
                // order, it emits a "[name]" line, one "key = value" line per entry and a blank
                // line. An object with no sections gives an empty array, which Save treats as
                // nothing to write.
                if (ini == null) return null;
                var retlist = new List<string>();
                //SECTIONS
                foreach (var section in ini.sections.Values)
                {
                    retlist.Add('[' + EncodeLine(section.Name) + ']');
                    //KEY VALUES
                    foreach (var pair in section)
                    {
                        retlist.Add(EncodeLine(pair.Key) + " = " + EncodeLine(pair.Value));
                    }
                    //LINE SPACE AFTER SECTIONS
                    retlist.Add("");
                }
                return retlist.ToArray();
            }

            public static void DecodeLines(string[] lines)
            {
                if (lines == null || lines.Length < 1) return;
                // Decodes each element in place; a null or empty array is left alone.
                for (int i = 0; i < lines.Length; i++) lines[i] = DecodeLine(lines[i]);
            }

            public static string DecodeLine(string value)
            {
                // Undoes EncodeLine. Whitespace is trimmed before and after the replacements, so a
                // decoded value never starts or ends with a space or a line break.
                if (string.IsNullOrEmpty(value)) return value;
                StringBuilder retbuf = new StringBuilder(value.Trim());
                retbuf.Replace(CODE_SECTION_BEGIN, "[");
                retbuf.Replace(CODE_SECTION_END, "]");
                retbuf.Replace(CODE_EQUALS, "=");
                retbuf.Replace(CODE_CRLF, "\r\n");
                retbuf.Replace(CODE_CR, "\r");
                retbuf.Replace(CODE_LF, "\n");
                return retbuf.ToString().Trim();
            }

            public static string EncodeLine(string value)
            {
                // Trims, then escapes. "\r\n" is replaced before the lone "\r" and "\n", so
                // "a\r\nb" gives "a<CRLF>b" and not "a<CR><LF>b". Null or empty input is returned
                // unchanged.
                if (string.IsNullOrEmpty(value)) return value;
                StringBuilder retbuf = new StringBuilder(value.Trim());
                retbuf.Replace("[", CODE_SECTION_BEGIN);
                retbuf.Replace("]", CODE_SECTION_END);
                retbuf.Replace("=", CODE_EQUALS);
                retbuf.Replace("\r\n", CODE_CRLF);
                retbuf.Replace("\r", CODE_CR);
                retbuf.Replace("\n", CODE_LF);
                return retbuf.ToString();
            }

            public static string[] ReadAllLines(string path)
            {
                // Returns null when the file doesn't exist or File.ReadAllLines throws, and
                // FillContent then loads nothing.
                if (!File.Exists(path)) return null;
                string[] lines = null;
                try
                {
                    lines = File.ReadAllLines(path);
                }
                catch
                {
                }
                return lines;
            }

            public static LineType CheckLine(string line)
            {
                // Tests in order for an empty line, a bracketed line, a comment prefix, and at
                // least two non-empty pieces around '=' signs. Any other line, such as "key=" or
                // plain text, counts as a Comment, and ParseLines skips it.
                if (string.IsNullOrEmpty(line)) return LineType.Empty;
                line = line.Trim();
                //[secion]
                if (line.StartsWith("[") && line.EndsWith("]")) return LineType.Section;
                //;comment, //comment
                if (line.StartsWith("//") || line.StartsWith(";")) return LineType.Comment;
                //key = value
                if (line.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries).Length > 1)
                    return LineType.Key;
                return LineType.Comment;
            }

            public enum LineType : byte { Section, Key, Comment, Empty }
            #endregion

        }

        #endregion

        #region -> IniSection ===============================================

        /// <summary>
        /// Name is fixed at construction and keys ignore case under the invariant culture; the
        /// Synchronized members lock this section, not the owning NetIni.
        /// </summary>
        [DebuggerDisplay("Section = {ToString()}")]
        public class IniSection : Dictionary<string, string>
        {
            #region readonly fields =============================================

            public readonly string Name;

            #endregion

            #region Constructors ================================================

            protected internal IniSection(string name)
                : base(StringComparer.InvariantCultureIgnoreCase)
            {
                Name = name;
            }

            #endregion

            #region Methods =====================================================

            [MethodImpl(MethodImplOptions.Synchronized)]
            public TResult Get<TResult>(string key, TResult defaultValue)
            {
                // A missing key and a failed Utility.StringConvert.TryConvertTo both return
                // defaultValue; an empty stored string is still passed to the conversion.
                if (!ContainsKey(key)) return defaultValue;
                TResult retValue;
                if (Utility.StringConvert.TryConvertTo<TResult>(base[key], out retValue)) return retValue;
                return defaultValue;
            }

            /// <summary>
            /// Falls back to default(TResult), such as 0 for int or null for a reference type.
            /// </summary>
            public TResult Get<TResult>(string key) { return Get<TResult>(key, default(TResult)); }

            [MethodImpl(MethodImplOptions.Synchronized)]
            public string GetString(string key, string defaultValue)
            {
                if (!ContainsKey(key)) return defaultValue;
                return base[key];
            }

            public string GetString(string key)
            {
                // A missing key reads as the empty string.
                return this.GetString(key, string.Empty);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            public void SetString(string key, string value)
            {
                base[key] = value;
            }

            public void Set(string key, object expression)
            {
                // Converts expression with Utility.StringConvert.ToStringInvariant and stores it
                // as SetString does, without notifying the owning NetIni.
                SetString(key, Utility.StringConvert.ToStringInvariant(expression, false));
            }

            #endregion

            #region Properties ==================================================

            /// <summary>
            /// Hides the Dictionary indexer: a missing key reads as the empty string instead of
            /// throwing KeyNotFoundException. Code that holds the section as a
            /// Dictionary&lt;string, string&gt; still gets the throwing base indexer.
            /// </summary>
            public string this[string key]
            {
                get
                {
                    return GetString(key, string.Empty);
                }
                set
                {
                    SetString(key, value);
                }
            }

            public string this[string key, string defaultValue]
            {
                get
                {
                    return GetString(key, defaultValue);
                }
            }

            #endregion

            #region Overriden methods ===========================================

            public override string ToString()
            {
                return "[" + Name + "]";
            }

            #endregion
        }

        #endregion

        #region -> ChangedEventArgs =========================================

        /// <summary>
        /// Built by OnChanged. For a new key OldValue is the owning NetIni's DefaultValue, and for
        /// a removed key NewValue is the null or empty value given to Set.
        /// </summary>
        public class ChangedEventArgs : EventArgs
        {
            #region readonly fields =============================================

            public readonly string Section;
            public readonly string Key;
            public readonly string OldValue;
            public readonly string NewValue;
            public readonly bool IsNew;

            #endregion

            #region Constructors ================================================

            public ChangedEventArgs(string section, string key, string oldValue, string newValue, bool isNew)
            {
                Section = section;
                Key = key;
                OldValue = oldValue;
                NewValue = newValue;
                IsNew = isNew;
            }
            #endregion

            #region Overriden methods ===========================================

            public override string ToString()
            {
                // IsNew is left out of the text, as in "[Main] key:Width old:800 new:1024".
                return string.Format("[{0}] key:{1} old:{2} new:{3}", Section, Key, OldValue, NewValue);
            }
            #endregion
        }

        #endregion

        #region -> ChangedEventHandler ======================================

        /// <summary>
        /// The sender is typed as NetIni, so handlers need no cast.
        /// </summary>
        public delegate void ChangedEventHandler(NetIni sender, ChangedEventArgs e);

        #endregion

    }
}
