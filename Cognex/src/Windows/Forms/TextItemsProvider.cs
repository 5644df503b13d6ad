/*
 * Extends text-bearing controls with a list of alternative texts and a selected index, keeping one
 * ControlData record per control in a dictionary. The designer fills each list through
 * GetTextItems. At run time EndInit puts the control's designer-set Text in front as item 0 and
 * records the type of the topmost parent. SetSelectedIndex writes the chosen item into Text,
 * formatted with the current UI culture when format values are given. On every culture change the
 * items are reread from that root type's resources and the selected text is applied again.
 */
namespace Cognex.Windows.Forms {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Collections.Specialized;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;
    using System.ComponentModel.Design;
    using System.Globalization;
    using System.CodeDom.Compiler;
    using Cognex.Utilities;

    [ProvideProperty("TextItems", typeof(Control))]
    [ProvideProperty("SelectedIndex", typeof(Control))]
    public sealed class TextItemsProvider : Component, IExtenderProvider, ISupportInitialize {
        public TextItemsProvider(IContainer container) {
            container.Add(this);
        }

        #region IExtenderProvider
        /// <summary>
        /// Only controls whose Text property shows in the property grid get the extra properties; a
        /// missing Browsable attribute counts as shown. Types with their own Items or SelectedIndex
        /// property are skipped so the extender names never clash with real ones.
        /// </summary>
        public bool CanExtend(object extendee) {
            if (extendee == null)
                return false;

            if (!(extendee is Control))
                return false;

            Type extendeeType = extendee.GetType();
            if (extendeeType.GetProperty("Items") != null ||
                extendeeType.GetProperty("SelectedIndex") != null)
                return false;

            PropertyInfo propertyInfo = extendeeType.GetProperty("Text");
            if (propertyInfo == null)
                return false;
            BrowsableAttribute browsableAttribute = (BrowsableAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(BrowsableAttribute));
            if (browsableAttribute == null)
                return true;

            return browsableAttribute.Browsable;
        }
        #endregion
        #region public versions of TextItems get/set
        /// <summary>
        /// Serialization is by content, so designer code adds items to the collection this getter
        /// returns. For that reason the first call for a control creates and registers an empty
        /// entry.
        /// </summary>
        [Localizable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Additional Set of Text Items that can be selected at run time via the SelectedIndex property.")]
        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public StringCollection GetTextItems(Control control) {
            if (!stringCollections_.ContainsKey(control)) {
                ControlData controlData = new ControlData();
                controlData.Strings = new StringCollection();
                stringCollections_.Add(control, controlData);
                return controlData.Strings;
            }
            return stringCollections_[control].Strings;
        }

        /// <summary>
        /// TryGetValue gives a default record (index 0, no format values) for a new control. The
        /// record is a struct copy, so it must be stored back.
        /// </summary>
        public void SetTextItems(Control control, StringCollection items) {
            if (items == null) {
                // remove unused elements
                stringCollections_.Remove(control);
            } else {
                ControlData controlData;
                stringCollections_.TryGetValue(control, out controlData);
                controlData.Strings = items;
                stringCollections_[control] = controlData;
            }
        }
        #endregion
        #region public versions of SelectedIndex get/set
        [Browsable(false)]
        [DefaultValue(0)]
        public int GetSelectedIndex(Control control) {
            // An unknown control gets a default record, so the result is 0, which matches
            // DefaultValue.
            ControlData controlData;
            // if it doesn't exist we want return 0
            stringCollections_.TryGetValue(control, out controlData);
            return controlData.SelectedIndex;
        }

        /// <summary>
        /// After EndInit, index 0 is the original Text, so with two added items the valid range is
        /// 0 to 2. The index and format values are saved so that OnCultureChanged can rebuild the
        /// same text.
        /// </summary>
        public void SetSelectedIndex(Control control, int value, params object[] formatObjects) {
            ControlData controlData;
            if (stringCollections_.TryGetValue(control, out controlData)) {
                if (value < 0 || value >= controlData.Strings.Count)
                    throw new ArgumentOutOfRangeException("value");
                controlData.SelectedIndex = value;
                controlData.FormatObjects = formatObjects;
                // ControlData is a value type, so the changed copy has to be written back.
                stringCollections_[control] = controlData;
                if (formatObjects == null)
                    control.Text = controlData.Strings[value];
                else
                    control.Text = string.Format(CultureInfo.CurrentUICulture, controlData.Strings[value], formatObjects);
            } else {
                throw new ArgumentNullException("control");
            }
        }

        /// <summary>
        /// A null format array takes the unformatted branch.
        /// </summary>
        public void SetSelectedIndex(Control control, int value) {
            SetSelectedIndex(control, value, null);
        }
        #endregion
        #region Support for Design Mode, where InitializeComponent is called before the property is set
        void ISupportInitialize.BeginInit() {
        }

        /// <summary>
        /// At run time InitializeComponent has already filled the lists and set Text, so Text
        /// becomes item 0 ahead of the items. In the designer the lists are left alone, so the
        /// inserted text would not be serialized back as an item.
        /// </summary>
        void ISupportInitialize.EndInit() {
            if (!this.DesignMode) {
                // the designer has already added these things to the 
                // Strings collections
                foreach (KeyValuePair<Control, ControlData> kvp in stringCollections_) {
                    // the original text, which is saved in the designer generated code
                    // should be the first item
                    kvp.Value.Strings.Insert(0, kvp.Key.Text);
                    // hold onto all of our objects
                    Container.Add(kvp.Key);
                }

                // now find out what the root control type is
                foreach (Control control in stringCollections_.Keys) {
                    // Only the first control is examined. Its topmost parent gives the resource
                    // type for every extended control.
                    Control rootControl = control;
                    while (rootControl.Parent != null)
                        rootControl = rootControl.Parent;
                    rootControlType_ = rootControl.GetType();
                    break;
                }
            }
            // This subscription is made in design mode as well.
            CultureUtility.CultureChanged += OnCultureChanged;
        }
        #endregion

        #region Nested type: ControlData
        /// <summary>
        /// Strings is a reference, so Insert or assignment through a copy of the struct still
        /// changes the stored list.
        /// </summary>
        private struct ControlData {
            public int SelectedIndex;
            public object[] FormatObjects;
            public StringCollection Strings;
        }
        #endregion
        
        #region Culture Support

        /// <summary>
        /// This removes the subscription that EndInit made, so after disposal culture changes no
        /// longer rewrite control texts.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing)
                CultureUtility.CultureChanged -= OnCultureChanged;

            base.Dispose(disposing);
        }

        private void OnCultureChanged(object sender, EventArgs e) {
            // This check also covers the case where EndInit found no controls, which leaves
            // rootControlType_ unset.
            if (stringCollections_.Count == 0)
                return;

            ResourceManager mainControlResourceManager = new ResourceManager(rootControlType_);
            ResourceManager baseControlResourceManager = null;

            // Get resources for the base class, but not for Form
            // because any control that is not derived from Form will have
            // Form loaded as a resource file
            if (rootControlType_.BaseType != typeof(Form))
                baseControlResourceManager = new ResourceManager(rootControlType_.BaseType);

            foreach (KeyValuePair<Control, ControlData> kvp in stringCollections_) {
                Control control = kvp.Key;
                ControlData controlData = kvp.Value;
                int count = controlData.Strings.Count;

                string controlName = kvp.Key.Name;
                // Keys follow item position. For a control named label1 with three strings, index
                // 0 reads label1.Text, index 1 reads label1 and index 2 reads label11.
                for (int i = 0; i < count; i++) {
                    string key;
                    // focus on first item is special
                    // Text is always the first
                    if (i == 0)
                        key = controlName + ".Text";
                    else if (i == 1)
                        key = controlName;
                    else
                        key = controlName + (i - 1).ToString(CultureInfo.InvariantCulture);

                    // A key found in neither resource set stores null.
                    controlData.Strings[i] = mainControlResourceManager.GetString(key);
                    // if not found in the main resource, look in the base class
                    if (controlData.Strings[i] == null && baseControlResourceManager != null)
                        controlData.Strings[i] = baseControlResourceManager.GetString(key);
                }

                // The saved index and format values are reused, so formatted text is rebuilt in
                // the new culture.
                if (controlData.FormatObjects == null)
                    control.Text = controlData.Strings[controlData.SelectedIndex];
                else
                    control.Text = string.Format(CultureInfo.CurrentUICulture, controlData.Strings[controlData.SelectedIndex], controlData.FormatObjects);
            }
        }
        #endregion

        #region Private fields

        /// <summary>
        /// Set in EndInit and null until then.
        /// </summary>
        private Type rootControlType_;
        // store data for all controls with data
        private Dictionary<Control, ControlData> stringCollections_ = new Dictionary<Control, ControlData>();
        #endregion

    }
}
