/*
 * Checks the localization layer. A Localizer installed as Localizer.Active changes the display
 * names TypeDescriptor reports for attributed properties, the values the enum and boolean
 * converters produce and accept, and the captions of a form and its controls. LocaleDictionary
 * loads key = value lines from a file and writes back keys that were asked for but absent. Each
 * test gets its own temporary file, removed in Dispose.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Rendatro.Localization;
using Xunit;

namespace Rendatro.Tests
{
    public class LocalizationTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID keeps each test's file apart; xUnit builds one instance per test and
        /// disposes it afterwards, and File.Delete does not throw when the file was never created.
        /// </summary>
        readonly string file = Path.Combine(Path.GetTempPath(), "rds-" + Guid.NewGuid().ToString("N") + ".lang");

        public void Dispose() { File.Delete(file); }

        public enum Mode { Off, Continuous }

        class Device
        {
            [LocalizedDisplayName("ZzMode"), TypeConverter(typeof(LocalizedEnumConverter))]
            public Mode Mode { get; set; }

            [TypeConverter(typeof(LocalizedBooleanConverter))]
            public bool On { get; set; }
        }

        class DictionaryLocalizer : Localizer
        {
            readonly LocaleDictionary dictionary;
            public DictionaryLocalizer(LocaleDictionary dictionary) { this.dictionary = dictionary; }
            // Keys of other tests pass through untouched and unrecorded.
            public override string GetString(string id) { string s; return dictionary.Dictionary.TryGetValue(id, out s) ? s : id; }
        }

        // The active localizer, read from a dictionary file, translates display names, enum
        // and boolean values both ways, and a form's caption and controls (text boxes stay).
        [Fact]
        public void ActiveLocalizer_TranslatesAttributesConvertersAndForms()
        {
            File.WriteAllLines(file, new[] { "ZzMode = Tryb", "Continuous = Ciągły", "True = Tak", "ZzTitle = Tytuł", "ZzButton = Przycisk" }, Encoding.UTF8);
            // Active is shared static state, so the previous localizer is kept here and restored
            // in the finally block for other tests.
            var previous = Localizer.Active;
            Localizer.Active = new DictionaryLocalizer(new LocaleDictionary(file));
            try
            {
                var properties = TypeDescriptor.GetProperties(typeof(Device));
                Assert.Equal("Tryb", properties["Mode"].DisplayName);
                var mode = properties["Mode"].Converter;
                Assert.Equal("Ciągły", mode.ConvertToString(Mode.Continuous));
                // The lower-case input still parses, so matching a translated name ignores case.
                Assert.Equal(Mode.Continuous, mode.ConvertFromString("ciągły"));
                // Off has no entry, so it passes through unchanged and parses as the plain enum
                // name.
                Assert.Equal(Mode.Off, mode.ConvertFromString("Off"));
                var on = properties["On"].Converter;
                Assert.Equal("Tak", on.ConvertToString(true));
                Assert.Equal(true, on.ConvertFromString("Tak"));

                using (var form = new Form { Text = "ZzTitle" })
                {
                    form.Controls.Add(new Button { Text = "ZzButton" });
                    form.Controls.Add(new TextBox { Text = "ZzButton" });
                    Localizer.Localize(form, true);
                    Assert.Equal("Tytuł", form.Text);
                    Assert.Equal("Przycisk", form.Controls[0].Text);
                    Assert.Equal("ZzButton", form.Controls[1].Text);
                }
            }
            finally { Localizer.Active = previous; }
        }

        // A missing file gives an empty dictionary; a value may hold " = "; a key asked for
        // but missing is added as its own value and written by Save.
        [Fact]
        public void LocaleDictionary_KeepsValuesAndSavesMissingKeys()
        {
            // The file does not exist yet, so this covers the missing-file case.
            Assert.Equal(0, new LocaleDictionary(file).Count);
            // The value is split at the first " = ", so Tare keeps "T = tara". The line without a
            // separator is not kept: after saving, only Tare and the added Zero remain, hence a
            // count of 2.
            File.WriteAllLines(file, new[] { "Tare = T = tara", "no separator" });
            var dictionary = new LocaleDictionary(file);
            Assert.Equal("T = tara", dictionary["Tare"]);
            Assert.False(dictionary.SaveRequire);
            Assert.Equal("Zero", dictionary["Zero"]);
            Assert.True(dictionary.SaveRequire);
            dictionary.Save();
            var saved = new LocaleDictionary(file);
            Assert.Equal(2, saved.Count);
            Assert.Equal("T = tara", saved["Tare"]);
        }
    }
}
