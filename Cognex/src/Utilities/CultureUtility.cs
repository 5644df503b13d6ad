/*
 * Switches the thread's culture and UI culture at run time and relocalizes every open form without
 * recreating it. The Culture setter records the first UI culture, sets the new one, and runs
 * UpdateCulture on each form in Application.OpenForms. UpdateCulture walks child controls and each
 * base type, loads that type's resources with ComponentResourceManager, and writes each
 * "field.Property" entry onto the matching member through reflection. GetActualCulture maps a
 * requested culture onto one whose satellite folder exists, so old and new resource sets can be
 * compared. CultureChanged is raised last, for code that translates its own text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Resources;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;

namespace Cognex.Utilities
{
	/// <summary>
	/// Can be used to change the current UI language for a running .NET/WinForms program.
	/// </summary>
	public static class CultureUtility
	{
		private static CultureInfo userDefaultUICulture_;

		#region Global Members

		/// <summary>
		/// FindCultureSpecificFile.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns></returns>
		public static string FindCultureSpecificFile(string fileName)
		{
			// Files are looked up beside this utility's assembly; for a UI culture named de-DE the
			// order is the de-DE subfolder, then de, then the folder itself, and null if none
			// holds the file.
			string moduleLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			CultureInfo ci = CultureInfo.CurrentUICulture;

			string cultureSpecificFile = Path.Combine(Path.Combine(moduleLocation, ci.Name), fileName);

			if (File.Exists(cultureSpecificFile))
				return cultureSpecificFile;

			cultureSpecificFile = Path.Combine(Path.Combine(moduleLocation, ci.Parent.Name), fileName);

			if (File.Exists(cultureSpecificFile))
				return cultureSpecificFile;

			cultureSpecificFile = Path.Combine(moduleLocation, fileName);

			if (!File.Exists(cultureSpecificFile))
				return null;

			return cultureSpecificFile;
		}

		/// <summary>
		/// GetNeutralResourcesCulture.
		/// </summary>
		/// <param name="assembly">The assembly.</param>
		/// <returns></returns>
		public static CultureInfo GetNeutralResourcesCulture(Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");

			// Only the first NeutralResourcesLanguageAttribute is read; an assembly without one is
			// treated as having invariant neutral resources.
			object[] attribute = assembly.GetCustomAttributes(typeof(NeutralResourcesLanguageAttribute), false);

			if (attribute.Length > 0)
			{
				NeutralResourcesLanguageAttribute nrl =
				  (NeutralResourcesLanguageAttribute)attribute[0];

				return new CultureInfo(nrl.CultureName);
			}
			else
				return CultureInfo.InvariantCulture;
		}

		/// <summary>
		/// GetSpecificCulture.
		/// </summary>
		/// <param name="cultureName">Name of the culture.</param>
		/// <returns></returns>
		public static CultureInfo GetSpecificCulture(string cultureName)
		{
			// The legacy names zh-CHS and zh-CHT are swapped for zh-CN and zh-TW before the
			// specific culture is created.
			if (cultureName == "zh-CHS")
			{
				cultureName = "zh-CN";
			}
			else if (cultureName == "zh-CHT")
			{
				cultureName = "zh-TW";
			}
			return CultureInfo.CreateSpecificCulture(cultureName);
		}

		/// <summary>
		/// Gets the actual culture.
		/// </summary>
		/// <value>The actual culture.</value>
		public static CultureInfo ActualCulture
		{
			get
			{
				var desiredCulture = Thread.CurrentThread.CurrentUICulture;
				// GetCallingAssembly gives the assembly whose code read this property, so that
				// assembly's satellite folders decide the result.
				var assembly = Assembly.GetCallingAssembly();
				return GetActualCulture(desiredCulture, assembly);
			}
		}

		private static CultureInfo GetActualCulture(CultureInfo desiredCulture, Assembly assembly)
		{
			var neutralCulture = assembly != null ? GetNeutralResourcesCulture(assembly) : CultureInfo.InvariantCulture;
			// The cast makes this a reference comparison, so only the same CultureInfo instance
			// matches; an equal culture created separately goes on to the folder checks.
			if ((object)desiredCulture == neutralCulture)
				return desiredCulture;
			var resourceDir = System.IO.Path.GetDirectoryName(assembly.Location);
			// A subfolder named after the culture counts as available resources; for fr-CA with
			// only an fr folder the parent fr is returned, and with neither folder the neutral
			// culture is.
			if (System.IO.Directory.Exists(System.IO.Path.Combine(resourceDir, desiredCulture.Name)))
				return desiredCulture;
			var parentCulture = desiredCulture.Parent;
			if (parentCulture.Name != "" && System.IO.Directory.Exists(System.IO.Path.Combine(resourceDir, parentCulture.Name)))
				return parentCulture;
			else
				return neutralCulture;
		}
		#endregion

		/// <summary>
		/// Occurs after the current culture changed.
		/// </summary>
		public static event EventHandler CultureChanged;

		#region VS 2010 ShortCut Issue resolving code
		/// <summary>
		/// VS2010 hack to update the ShortCut annotation of menu items when culture changes
		/// </summary>
		/// <param name="toolStrip">The tool strip.</param>
		private static void UpdateShortCuts(ToolStrip toolStrip)
		{
			foreach (var toolStripItem in toolStrip.Items)
			{
				var item = toolStripItem as ToolStripMenuItem;
				if (item != null)
				{
					// yep! It's lame like this, but the default values are restored when the culture has changed
					item.ShowShortcutKeys = !item.ShowShortcutKeys;
					item.ShowShortcutKeys = !item.ShowShortcutKeys;// restore the right value

					if (item.DropDown != null)
					{
						UpdateShortCuts(item.DropDown);
					}
				}
			}
		}

		#endregion

		private static void UpdateCulture(Control control, Type controlType,
			bool doSubControls, CultureInfo oldCulture, CultureInfo newCulture)
		{
			// setCulture keeps the requested culture for the recursive calls, so each child and
			// base type resolves it against its own assembly, while oldCulture and newCulture
			// below are resolved for this type only.
			CultureInfo setCulture = newCulture;

			oldCulture = GetActualCulture(oldCulture, controlType.Assembly); // Shift InvariantCulture to neutral culture, if required.
			newCulture = GetActualCulture(newCulture, controlType.Assembly); // Shift InvariantCulture to neutral culture, if required.
			// VS2010 hack - due to a flaw in MenuStrip.Localize(), Language-/ShortCut annotations of items aren't updated correctly
			//   we need to do this for the MenuStrip and any sub-items, recursively
			if (controlType == typeof(MenuStrip))
			{
				// A menu strip only has its shortcut display refreshed; none of its resources are
				// applied.
				UpdateShortCuts(control as MenuStrip);
				return;
			}

			// Bugfix from  http://www.CodeProject.com/cs/localization/xplocalization.asp#xx548835xx
			var listBox = control as ListBox;
			if (listBox != null)
			{
				// A list holding any non-string item is refilled with the same objects and its
				// selection restored, which makes it display them again; lists of plain strings
				// are left alone and get their text from Items resources below.
				var items = new object[listBox.Items.Count];
				var index = listBox.SelectedIndex;
				listBox.Items.CopyTo(items, 0);
				foreach (var item in items)
				{
					if (!(item is string))
					{
						listBox.Items.Clear();
						listBox.Items.AddRange(items);
						listBox.SelectedIndex = index;
						break;
					}
				}
			}
			var comboBox = control as ComboBox;
			if (comboBox != null)
			{
				var items = new object[comboBox.Items.Count];
				var index = comboBox.SelectedIndex;
				comboBox.Items.CopyTo(items, 0);
				foreach (var item in items)
				{
					if (!(item is string))
					{
						comboBox.Items.Clear();
						comboBox.Items.AddRange(items);
						comboBox.SelectedIndex = index;
						break;
					}
				}
			}

			using (var _ = new DisposableAction(() => { control.ResumeLayout(); }))// Re-enables layout when done.
			{
				control.SuspendLayout();

				if (doSubControls)
				{
					foreach (Control ctl in control.Controls)
						UpdateCulture(ctl, ctl.GetType(), true, oldCulture, setCulture);
				}

				// Use resource manager for non-GAC assemblies. Largely this excludes satellite DLLs, which are already culture sensitive.
				if (controlType.Assembly.GlobalAssemblyCache)
					return;

				// The base type is processed with doSubControls false, so each class in the
				// hierarchy below Control applies the resources it declares without walking the
				// children again.
				Type baseControlType = controlType.BaseType;
				if (baseControlType != typeof(Control))
				{
					UpdateCulture(control, baseControlType, false,
						oldCulture, setCulture);
				}

				var controlResourceManager = new ComponentResourceManager(controlType);

				ResourceSet resourceSet = null;
				try
				{
					// With createIfNotExists and tryParents set, a culture with no resources of
					// its own falls back to its parents; a missing manifest is caught and ends the
					// update for this type.
					resourceSet = controlResourceManager.GetResourceSet(
					  newCulture, true, true);
				}
				catch (MissingManifestResourceException)
				{
				}

				if (resourceSet == null)
					return;

				var resourceEnumerator = resourceSet.GetEnumerator();

				var neutralCulture = GetNeutralResourcesCulture(controlType.Assembly);
				var neutralResourceSet = controlResourceManager.GetResourceSet(
							   neutralCulture, true, true);

				// When returning to the neutral culture, only keys the old culture set are
				// reapplied, each with its neutral value, so properties that were never localized
				// keep their runtime values.
				if (newCulture.Equals(neutralCulture))
				{
					var oldResourceSet =
					  controlResourceManager.GetResourceSet(
						oldCulture,
						true,
						!(oldCulture.Parent == CultureInfo.InvariantCulture));

					if (oldResourceSet == null)
						return;

					var resources = new Hashtable();
					foreach (DictionaryEntry entry in oldResourceSet)
					{
						resources.Add(entry.Key, resourceSet.GetObject(entry.Key as string));
					}

					resourceEnumerator = resources.GetEnumerator();
				}
				else if (!oldCulture.Equals(neutralCulture))
				{
					// Keys missing in the new culture are taken from the neutral resources
					var oldCultureResourceSet = controlResourceManager.GetResourceSet(oldCulture, true, true);
					// The merged table holds the new culture's entries plus any key only the old
					// culture had, so no old translation stays on screen; when the old culture was
					// already neutral neither branch runs and the new set is applied as loaded.
					var resources = new Hashtable();
					foreach (DictionaryEntry entry in resourceSet)
						resources.Add(entry.Key, entry.Value);

					foreach (DictionaryEntry entry in oldCultureResourceSet)
					{
						if (!resources.ContainsKey(entry.Key))
							resources.Add(entry.Key, neutralResourceSet.GetObject(entry.Key as string));
					}
					resourceEnumerator = resources.GetEnumerator();
				}

				// Finds the ToolTip member, if there is one.
				ToolTip tooltip = null;
				// Only the first field of type ToolTip is used, and ToolTip keys are applied
				// through it instead of as a property.
				foreach (var field in controlType.GetFields(
					BindingFlags.NonPublic | BindingFlags.Public |
					BindingFlags.Instance))
				{
					if (field.FieldType == typeof(ToolTip))
					{
						tooltip = field.GetValue(control) as ToolTip;
						break;
					}
				}

				while (resourceEnumerator.MoveNext())
				{
					// Keys have the form member.Property, such as "comboBox1.Text"; keys with more
					// or fewer parts are skipped, and "$this" names the control itself.
					var names = (resourceEnumerator.Key as string).Split('.');

					if (names.Length != 2) continue;

					object comp;
					if (names[0] == "$this")
					{
						comp = control;
					}
					else
					{
						var fi = controlType.GetField(names[0],
							BindingFlags.NonPublic | BindingFlags.Public |
							BindingFlags.Instance);

						// Keys whose member is not a field reachable from this type are skipped
						// here.
						if (fi == null) continue;

						comp = fi.GetValue(control);
					}

					var propName = names[names.Length - 1];

					if (propName == "ToolTip" && tooltip != null)
					{
						tooltip.SetToolTip(comp as Control,
							resourceEnumerator.Value as string);
					}
					else if (propName.StartsWith("Items"))
					{
						// Applies only for checked list boxes and combo boxes
						var pd = TypeDescriptor.GetProperties(comp)["Items"];
						if (pd != null)
						{
							var collection = pd.GetValue(comp) as IList;
							// Item keys carry the index after "Items": "comboBox1.Items" sets item
							// 0 and "comboBox1.Items3" sets item 3, matching how SpeedEditor's
							// unit list is stored.
							var index = propName == "Items" ? 0 :
								int.Parse(propName.Substring(5), CultureInfo.InvariantCulture);
							collection[index] = resourceEnumerator.Value;
						}
					}
					else
					{
						var properties = TypeDescriptor.GetProperties(comp);
						var propDesc = properties[propName];
						if (propDesc != null)
						{
							propDesc.SetValue(comp, resourceEnumerator.Value);

							if (propName == "Text")
							{
								// For auto-size controls, we need to restore the control's
								// Size property to the value from the resource stream,
								// otherwise the control will grow in size with each new
								// culture.

								var ctl = comp as Control;

								// Size is reset only for grow-only auto-size controls, using the
								// neutral resource named after the control, such as label1.Size.
								if (ctl != null && ctl.AutoSize)
								{
									propDesc = properties["AutoSizeMode"];

									if (propDesc != null && (AutoSizeMode)propDesc.GetValue(ctl) == AutoSizeMode.GrowOnly)
									{
										propDesc = properties["Size"];

										if (propDesc != null)
											propDesc.SetValue(comp, neutralResourceSet.GetObject(ctl.Name + ".Size"));
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the culture.
		/// </summary>
		/// <value>The culture.</value>
		public static CultureInfo Culture
		{
			get
			{
				return Thread.CurrentThread.CurrentUICulture;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				// oldCulture is read from the UI culture before both are
				// overwritten with the new value.
				CultureInfo oldCulture = Thread.CurrentThread.CurrentUICulture;

				// Only the UI culture in effect at the first change is kept, so
				// UserDefaultUICulture keeps reporting it after later switches.
				if (userDefaultUICulture_ == null)
				{
					userDefaultUICulture_ = Thread.CurrentThread.CurrentUICulture;
				}
				Thread.CurrentThread.CurrentUICulture =
					Thread.CurrentThread.CurrentCulture =
					value;
				// The Keys enum hasn't translated cut/copy/paste in it's description
				// so the TypeConverter hasn't translated any of those strings.
				TypeDescriptor.Refresh(typeof(Keys));

				// Only forms listed in Application.OpenForms are updated, each together with all
				// its child controls.
				foreach (Form form in Application.OpenForms)
				{
					UpdateCulture(form, form.GetType(), true,
						oldCulture, value);

				}

				// propagate event to those that need to explictily translate thier components.

				if (CultureChanged != null)
					CultureChanged(null, EventArgs.Empty);

			}
		}

		/// <summary>
		/// Gets the default user interface culture.
		/// </summary>
		/// <value>The default user interface culture.</value>
		public static CultureInfo UserDefaultUICulture
		{
			get
			{
				// Before any culture change this falls back to the current UI culture.
				if (userDefaultUICulture_ == null)
					return Thread.CurrentThread.CurrentUICulture;
				return userDefaultUICulture_;
			}
		}
	}
}
