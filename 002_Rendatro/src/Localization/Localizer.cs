/*
 * Translates user-interface text through one process-wide Localizer held in a static field. The
 * field starts as a DefaultLocalizer, which returns each string ID unchanged. Assigning Active
 * swaps the translator and raises the static Changed event with the replaced instance. The static
 * Localize helpers walk Windows Forms controls and replace each Text, column header or list item
 * with active.GetString of its current value, so the current text is the lookup key.
 */
namespace Rendatro.Localization
{
	using System;
	using System.Diagnostics;
	using System.Drawing.Design;
	using System.Text;
	using System.Windows.Forms;
	using System.Globalization;
	using System.ComponentModel;

	#region  class Localizer
	
	public abstract class Localizer
	{
		#region ⱺ  Declarations  ⱺ

		private static Localizer active = new DefaultLocalizer();
		private CultureInfo culture = null;

		#endregion
		#region ⱺ  Methods   ⱺ

		public abstract string GetString(string stringID);

		#endregion

		#region ⱺ  Events    ⱺ

		public static event EventHandler<LocalizerChangedEventArgs> Changed;
		
		static void OnChanged(Localizer previous)
		{
			EventHandler<LocalizerChangedEventArgs> onChanged = Changed;
			if (onChanged == null)
				return;
		
			// The event is static, so the sender is null and handlers get the replaced localizer
			// from the event arguments.
			onChanged(null, new LocalizerChangedEventArgs(previous));
		}

		#endregion

		#region ⱺ  Properties  ⱺ

		public static Localizer Active 
		{ 
			get 
			{ 
				return active; 
			} 
			set
			{
				Localizer previous = active;

				// A null value installs a fresh DefaultLocalizer, so Active is never null; Changed
				// fires even when the same instance is assigned again.
				if (value == null)
					active = new DefaultLocalizer();
				else
					active = value;

				OnChanged(previous); 
			}
		}

		#endregion

		#region ⱺ  Virtuals   ⱺ



		public virtual string GetString(string format, params object[] args)
		{
			// The format string is translated first and then filled, so a translation must keep
			// the same placeholders as the ID it replaces.
			return string.Format(GetString(format), args);
		}

		public virtual CultureInfo Culture
		{
			get
			{
				// Falls back to the thread's current culture until a subclass sets one.
				return (culture == null ? CultureInfo.CurrentCulture : culture);
			}
			protected set 
			{
				culture = value;
			}
		}

		#endregion
		#region ⱺ  Localize  ⱺ

		public static void Localize(Control.ControlCollection controls)
		{
			foreach (Control c in controls)
			{					
				// Types are matched exactly, so a subclass of Button or Label reaches the
				// Debug.Print branch and keeps its text; skipped types still have their children
				// visited below.
				Type type = c.GetType();
				if (type.Equals(typeof(ProgressBar)))
				{
					continue;
				}
				else if (type.Equals(typeof(PictureBox)))
				{
					continue;
				}
				else if (type.Equals(typeof(TextBox)))
				{
					continue;
				}
				else if (type.Equals(typeof(PropertyGrid)))
				{
					continue;
				}
				else if (type.Equals(typeof(DataGridView)))
				{
					continue;
				}
				else if (type.Equals(typeof(ComboBox)))
				{
					continue;
				}
				else if (type.Equals(typeof(Button)))
				{
					Localize(c as Button);
				}
				else if (type.Equals(typeof(Label)))
				{
					Localize(c as Label);
				}
				else if (type.Equals(typeof(GroupBox)))
				{
					Localize(c as GroupBox);
				}
				else
				{
					Debug.Print("NotLocalized: {0}", type);
				}
				if (c.HasChildren)
				{
					Localize(c.Controls);
				}
			}
		}

		static void LocalizeControl(Control control)
		{
			control.Text = active.GetString(control.Text);
		}

		public static void Localize(Control control)
		{
			LocalizeControl(control);
		}

		public static void LocalizeDataGridView_HeaderText(DataGridView dataGridView)
		{
			foreach (DataGridViewColumn col in dataGridView.Columns)
			{
				col.HeaderText = active.GetString(col.HeaderText);
			}
		}

		public static void LocalizeItems(ListBox lb)
		{
			for (int i = 0; i < lb.Items.Count; i++)
			{
				// Every item must be a string; an item of any other type makes the cast throw.
				lb.Items[i] = active.GetString((string)lb.Items[i]);
			}
		}

		public static void LocalizeItems(ComboBox cmb)
		{
			for (int i = 0; i < cmb.Items.Count; i++)
			{
				cmb.Items[i] = active.GetString((string)cmb.Items[i]);
			}
		}

		/// <summary>
		/// Translates the child controls, and the form's own caption when translateText is true.
		/// </summary>
		public static void Localize(Form form, bool translateText = false)
		{
			if (translateText)
				LocalizeControl(form);
			Localize(form.Controls);
		}

		public static void Localize(Button button)
		{
			LocalizeControl(button);
		}

		public static void Localize(Label label)
		{
			LocalizeControl(label);
		}

		public static void Localize(GroupBox groupBox)
		{
			LocalizeControl(groupBox);
		}
		

		#endregion

		#region ⱺ  Extra     ⱺ

		protected class DefaultLocalizer : Localizer
		{

			public DefaultLocalizer()
				:base()
			{


				// The default localizer reports a read-only culture built from "pl-PL" while
				// passing strings through untranslated.
				culture = CultureInfo.ReadOnly(CultureInfo.CreateSpecificCulture("pl-PL"));
			}

			public override string GetString(string stringID)
			{
				return stringID;
			}
		}

		
		#endregion
	}
	#endregion


}
