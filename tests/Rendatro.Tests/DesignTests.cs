using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Rendatro.Design;
using Rendatro.Localization;
using Rendatro.Streams;
using Xunit;

namespace Rendatro.Tests
{
    public class DesignTests
    {
        [Flags] public enum Access { Read = 1, Write = 2, Exec = 4 }
        [Flags] public enum Sides { Left = 1, Right = 2 }
        class Marked { }
        class Edited { }
        class DeepEditor : LocalizedFlagsEnumEditor { }
        class Wrapped { }

        class EditorHost : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public Action<CheckedListBox> Pick;
            public IContainer Container => null;
            public object Instance => this;
            public PropertyDescriptor PropertyDescriptor => null;
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
            public object GetService(Type serviceType) => this;
            public void CloseDropDown() { }
            public void DropDownControl(Control control) => Pick((CheckedListBox)control);
            public DialogResult ShowDialog(Form dialog) => DialogResult.None;
        }

        // A property grid shows the stream builder's settings expanded, in their declared
        // order, and an edit made in the grid reaches the settings string.
        [Fact]
        public void PropertyGrid_EditsBuilderSettings()
        {
            var builder = new ManagedStreamBuilder("TCP//127.0.0.1:4001");
            var converter = TypeDescriptor.GetConverter(builder.Current);
            Assert.Equal(new[] { "Host", "Port", "KeepAlive", "KeepConnected" },
                converter.GetProperties(builder.Current).Cast<PropertyDescriptor>().Select(p => p.Name));
            using (var form = new Form())
            {
                var grid = new PropertyGrid { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Show();
                grid.SelectedObject = builder;
                grid.ExpandAllGridItems();
                var root = grid.SelectedGridItem;
                while (root.Parent != null) root = root.Parent;
                var settings = root.GridItems[0].GridItems["Properties"];
                Assert.True(settings.Expanded);
                var port = settings.GridItems["Port"];
                port.PropertyDescriptor.SetValue(settings.Value, 4002);
                Assert.Equal("TCP//127.0.0.1:4002", builder.GetSettings());
            }
        }

        static string Description(Type type) { return ((DescriptionAttribute)TypeDescriptor.GetAttributes(type)[typeof(DescriptionAttribute)]).Description; }

        // Attributes added through the manager or a provider wrapper are seen by
        // TypeDescriptor until their provider goes; an editor derived from another editor is found
        // as a UITypeEditor; a converter that is none is refused.
        [Fact]
        public void TypeDescriptionManager_AddsAndRemovesAttributes()
        {
            var added = TypeDescriptionManager.AddAttribute<Marked>(new DescriptionAttribute("M"));
            Assert.Equal("M", Description(typeof(Marked)));
            TypeDescriptor.RemoveProvider(added, typeof(Marked));
            Assert.Equal("", Description(typeof(Marked)));
            var editor = TypeDescriptionManager.AddEditor<Edited, DeepEditor>();
            Assert.IsType<DeepEditor>(TypeDescriptor.GetEditor(typeof(Edited), typeof(UITypeEditor)));
            TypeDescriptor.RemoveProvider(editor, typeof(Edited));
            Assert.Throws<ArgumentException>(() => TypeDescriptionManager.AddConverter<Marked>(typeof(string)));

            using (var wrapper = new TypeDescriptionProviderWrapper(TypeDescriptor.GetProvider(typeof(Wrapped)), typeof(Wrapped), new Attribute[] { new DescriptionAttribute("W") }))
            {
                TypeDescriptor.AddProvider(wrapper, typeof(Wrapped));
                Assert.Equal("W", Description(typeof(Wrapped)));
            }
            Assert.Equal("", Description(typeof(Wrapped)));
        }

        // The flags editor checks the value's flags and returns what is checked, again on a
        // second edit with the same list and for another [Flags] enum; a value of an enum without
        // [Flags] comes back as is.
        [Fact]
        public void FlagsEnumEditor_EditsFlagsTwice()
        {
            var editor = new LocalizedFlagsEnumEditor();
            var host = new EditorHost();
            host.Pick = list => { list.SetItemChecked(0, false); list.SetItemChecked(2, true); };
            Assert.Equal(Access.Write | Access.Exec, editor.EditValue(host, host, Access.Read | Access.Write));
            host.Pick = list => Assert.Equal(new object[] { "Write", "Exec" }, list.CheckedItems.Cast<object>());
            Assert.Equal(Access.Write | Access.Exec, editor.EditValue(host, host, Access.Write | Access.Exec));
            // 0, the default of a new property, has no member here: nothing is checked.
            host.Pick = list => Assert.Empty(list.CheckedItems);
            Assert.Equal((Access)0, editor.EditValue(host, host, (Access)0));
            Assert.Equal(DockStyle.Top, editor.EditValue(host, host, DockStyle.Top));
            host.Pick = list => list.SetItemChecked(1, true);
            Assert.Equal(Sides.Left | Sides.Right, editor.EditValue(host, host, Sides.Left));
        }
    }
}
