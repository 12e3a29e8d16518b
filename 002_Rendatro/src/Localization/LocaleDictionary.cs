/*
 * Keeps localized strings as "key = value" lines in a UTF-8 file, loaded into a dictionary when
 * the object is built. A lookup of a missing key stores the key's default and returns it, so
 * unknown strings collect in the dictionary. SaveRequire stays true from the first such change
 * until Save rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

//<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

namespace Rendatro.Localization
{
    public class LocaleDictionary
    {
        #region Fields

        /// <summary>
        /// Changes made through the public Dictionary field reach this same object but do not set
        /// saveRequire.
        /// </summary>
        private Dictionary<string, string> dict = null;
        private string filePath = null;
        private bool saveRequire = false;

        #endregion Fields

        /// <summary>
        /// The same dictionary object as dict, exposed for direct reads and writes.
        /// </summary>
        public readonly Dictionary<string, string> Dictionary = null;

        public LocaleDictionary(string filePath)
        {
            this.filePath = filePath;

            dict = new Dictionary<string, string>();
            Dictionary = dict;

            // A missing file yields no lines, so the dictionary starts empty; a later Save creates
            // the file.
            string[] lines = ReadAllLinesFromFile();
            if (lines == null || lines.Length < 1) return;

            // wszystko trzeba dodać z stringa na słownik
            FillDictFromLines(lines);

            saveRequire = false;
        }

        public bool SaveRequire
        {
            get
            {
                return saveRequire;
            }
        }

        public int Count
        {
            get
            {
                return dict.Count;
            }
        }

        public void Save()
        {
            var sb = MakeContentFromDict();

            WriteContentToFile(sb.ToString());
            saveRequire = false;
        }

        public string this[string key]
        {
            get
            {
                // The key is its own default, so an unknown key comes back unchanged and is added
                // to the dictionary.
                return Get(key, key);
            }
            set
            {
                // A direct set marks the file as needing to be saved, as a key added by Get does.
                dict[key] = value;
                saveRequire = true;
            }
        }

        public string Get(string key)
        {
            return Get(key, key);
        }

        /// <summary>
        /// On a missing key, Get("Open", "Open file") stores and returns "Open file" and sets
        /// SaveRequire; a later Get("Open") returns "Open file" without a change.
        /// </summary>
        public string Get(string key, string Default)
        {
            string value = string.Empty;
            if (dict.TryGetValue(key, out value)) return value;
            dict[key] = Default;
            saveRequire = true;
            return Default;
        }

        private void WriteContentToFile(string content)
        {
            System.IO.File.WriteAllText(filePath, content, Encoding.UTF8);
        }

        private StringBuilder MakeContentFromDict()
        {
            StringBuilder sb = null;
            lock (dict)
            {
                sb = new StringBuilder(dict.Count);

                foreach (var pair in dict)
                {
                    // Entries are trimmed on write as they are on read; " Save " = " Zapisz " is
                    // written as "Save = Zapisz".
                    sb.AppendFormat("{0} = {1}\r\n", pair.Key.Trim(), pair.Value.Trim());
                }
            }

            return sb;
        }

        private void FillDictFromLines(string[] lines)
        {
            string[] keyValue = null;
            foreach (var line in lines)
            {
                // Split at the first " = " only, so a value may hold " = " itself; lines without
                // the separator are skipped.
                keyValue = line.Split(new[] { " = " }, 2, StringSplitOptions.None);
                if (keyValue.Length < 2) continue;
                dict[keyValue[0].Trim()] = keyValue[1].Trim();
            }
        }

        private string[] ReadAllLinesFromFile()
        {
            string[] lines = new string[0];
            if (!System.IO.File.Exists(filePath)) return lines;

            lines = System.IO.File.ReadAllLines(filePath, Encoding.UTF8);
            return lines;
        }
    }
}
