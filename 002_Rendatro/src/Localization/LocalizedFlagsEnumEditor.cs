using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Rendatro.Utility;

//<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

namespace Rendatro.Localization
{
    public class LocalizedFlagsEnumEditor : UITypeEditor
    {
        #region Fields

        private IWindowsFormsEditorService _edSvc;
        private Type _enumType;
        private bool hasFlags = false;
        private FlagsEnumCheckedListBox control;

        #endregion Fields

        #region Overriden Methods

        /// <summary>
        /// Only enums marked [Flags] get the checkbox dropdown; other values are returned
        /// unchanged.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                _edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (_edSvc == null)
                {
                    return value;
                }

                // we cannot depend on value being a valid enum type, because the value 
                // passed in may be null.
                if (value != null)
                    _enumType = value.GetType();
                else if (context != null && context.PropertyDescriptor != null)
                    _enumType = context.PropertyDescriptor.PropertyType;

                if (_enumType != null)
                {
                    hasFlags = _enumType.IsDefined(typeof(FlagsAttribute), false);

                    if (!hasFlags)
                        return value;

                    // The list box is reused while the enum type stays the same and built anew for
                    // another enum type.
                    if (control == null || control._editType != _enumType)
                    {
                        control = new FlagsEnumCheckedListBox(_enumType);
                    }
                    // A null value reaches Enum.ToObject here, which throws ArgumentNullException.
                    control.CheckItems(value);
                    _edSvc.DropDownControl(control);
                    value = control.GetNewValue();
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }

        public override bool IsDropDownResizable
        {
            get
            {
                // allow the dialog to be resized
                return true;
            }
        }

        #endregion Overriden Methods

        internal class FlagsEnumCheckedListBox : CheckedListBox
        {
            internal Type _editType;
            private LocalizedEnumMappingNames mappingNames;

            public FlagsEnumCheckedListBox(Type editType)
            {
                if (!editType.IsEnum)
                {
                    throw new ArgumentException("UITypeEditorInapplicable");
                }
                _editType = editType;
                this.BorderStyle = BorderStyle.None;

                mappingNames = LocalizedEnumMappingNames.Create(editType);
                foreach (string ename in Enum.GetNames(_editType))   // for each name in the enum
                {
                    Items.Add(mappingNames[ename].Localized, false);     // add to the items list and default its value to false
                }
            }

            /// <summary>
            /// walks the Enum values in checks boxes that correspond to the value that was passed in.
            /// </summary>
            /// <param name="editValue"></param>
            /// <returns></returns>
            public bool CheckItems(object editValue)
            {
                UncheckAll();
                // Enum.ToString gives a comma-separated list of names for combined flags, e.g.
                // "Read, Write"; each name is looked up through the translation map.
                string[] theValues = ((Enum.ToObject(_editType, editValue)).ToString()).Split(',');
                foreach (string value in theValues)
                {
                    // A value with no name of its own (0 where the enum has no 0 member) is skipped.
                    if (!mappingNames.TryGetValue(value.Trim(), out var mapping)) continue;
                    int index = Items.IndexOf(mapping.Localized);
                    if (index != -1)
                    {
                        SetItemCheckState(index, CheckState.Checked);
                    }
                }
                return true;
            }

            /// <summary>
            /// uncheck all the boxes
            /// </summary>
            public void UncheckAll()
            {
                // A copy of the indices is walked, because unchecking an item changes
                // CheckedIndices.
                foreach (int i in new System.Collections.ArrayList(CheckedIndices))
                    SetItemCheckState(i, CheckState.Unchecked);
            }

            /// <summary>
            /// iterate through the CheckedItems collection and OR their converted value into the new value
            /// </summary>
            /// <returns></returns>
            public object GetNewValue()
            {
                // Values are ORed as ulong so that every underlying enum type fits; Read=1 with
                // Write=2 checked gives 3.
                ulong result = 0;
                foreach (var item in CheckedItems)
                {
                    // The item text is mapped back to its untranslated name before parsing, since
                    // Enum.Parse only knows the declared names.
                    ulong valueOfMember = Rendatro.Utility.EnumHelper.ToUInt64(Enum.Parse(_editType, mappingNames[(string)item].Original));
                    result |= valueOfMember;
                }

                return Enum.ToObject(_editType, result);
            }
        }
    }
}
