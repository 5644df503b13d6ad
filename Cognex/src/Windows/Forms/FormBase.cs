/*
 * Base form that sets a Tahoma 8.25pt font and a shared icon, and re-applies fonts when
 * CultureUtility raises CultureChanged or at load when the UI culture's parent is not the neutral
 * resources culture. Re-applying walks the control tree, reads each control's designer Font
 * entries from its neutral resources and sets them directly or through MapFont, which swaps Tahoma
 * for a size-matched CJK font cached in a static table. Dispose must run to detach the form from
 * the static event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using Cognex.Utilities;

namespace Cognex.Windows.Forms 
{
    public class FormBase : Form
    {
        /// <summary>
        /// Shared by all forms and read only in the constructor, so setting it later leaves
        /// existing forms unchanged.
        /// </summary>
        private static Icon applicationIcon_;

        public FormBase()
        {
            this.Font = GetNeutralFont();
            Icon = applicationIcon_;

            CultureUtility.CultureChanged += new EventHandler(OnCultureChanged);
        }

        protected virtual void UnsubscribeFromExternalEvents() { }

        protected virtual void DisposeDynamicControls() { }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                UnsubscribeFromExternalEvents();
                CultureUtility.CultureChanged -= new EventHandler(OnCultureChanged);
            }

            base.Dispose(disposing);
        }

        private static Font GetNeutralFont()
        {
            return new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 
                            ((byte)(0)));
        }

        public static Icon ApplicationIcon {
            get {
                return applicationIcon_;
            }

            set {
                applicationIcon_ = value;
            }
        }

        /// <summary>
        /// Control fonts are reset from resources first; the form's own Font is then set to the
        /// neutral or mapped default.
        /// </summary>
        private void OnCultureChanged(object sender, EventArgs e)
        {
            Type type = GetType();
            UpdateFonts(this, type, true);

            CultureInfo neutralCulture = CultureUtility.GetNeutralResourcesCulture(type.Assembly);
            if (CultureInfo.CurrentUICulture.Equals(neutralCulture))
                this.Font = FormBase.GetNeutralFont();
            else
                this.Font = FormBase.MapFont(FormBase.GetNeutralFont(),
                             CultureInfo.CurrentUICulture);
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            CultureInfo neutralCulture = CultureUtility.GetNeutralResourcesCulture(this.GetType().Assembly);
            // Comparing with the parent lets, for example, a UI culture en-US under a neutral en
            // skip the remap.
            if (!neutralCulture.Equals(CultureInfo.CurrentUICulture.Parent))
                OnCultureChanged(this, EventArgs.Empty);
        }

        private static Font MapFont(Font neutralFont, CultureInfo culture)
        {
            // Other families are returned as is. Font compares by value, so a freshly built
            // neutral font still hits the cache.
            if (neutralFont.FontFamily.Name != "Tahoma")
                return neutralFont;

            Font mappedFont = null;

            Dictionary<Font, Font> mappings;
            fontMappings_.TryGetValue(culture, out mappings);
            if (mappings == null) {
                fontMappings_[culture] = new Dictionary<Font, Font>();
            }
            else {
                mappings.TryGetValue(neutralFont, out mappedFont);
            }

            if (mappedFont == null) {
                string fontName;

                // Keyed on the parent, so ja-JP maps through ja; ja itself has the invariant
                // culture as parent and, like unlisted languages, stays unmapped.
                switch (culture.Parent.Name)
                {
                    case "ja": fontName = "MS UI Gothic"; break;
                    case "ko": fontName = "Gulim"; break;
                    case "zh-CHS": fontName = "Simsun"; break;
                    case "zh-CHT": fontName = "PMingliu"; break;
                    default: return neutralFont;
                }

                FontStyle fontStyle = BoldAllowed(culture) ? neutralFont.Style : neutralFont.Style & ~FontStyle.Bold;

                // The mapped font's pixel size is corrected once to match a measured 0: neutral 14
                // px and mapped 16 px give 14-(16-14)=12 px, which is not measured again.
                Size neutralFontSize = TextRenderer.MeasureText("0", neutralFont);
                int neutralFontHeight = neutralFontSize.Height;
                mappedFont = new Font(fontName, neutralFontHeight, fontStyle, GraphicsUnit.Pixel);

                Size mappedFontSize = TextRenderer.MeasureText("0", mappedFont);
                if (mappedFontSize.Height != neutralFontHeight) {
                    mappedFont.Dispose();
                    mappedFont = new Font(fontName, neutralFontHeight - (mappedFontSize.Height - neutralFontHeight), fontStyle, GraphicsUnit.Pixel);
                }

                // Cached fonts are handed to many controls and forms, so none of them may dispose
                // one.
                fontMappings_[culture][neutralFont] = mappedFont;
            }

            return mappedFont;
        }

        /// <summary>
        /// False for the zh-CHS and zh-CHT parents, whose mapped fonts lose Bold.
        /// </summary>
        private static bool BoldAllowed(CultureInfo culture)
        {
            switch (culture.Parent.Name)
            {
                    case "zh-CHS": case "zh-CHT": return false;
                    default: return true;
            }
        }

        private static void UpdateFonts(Control control, Type controlType, bool doSubControls)
        {
            if (doSubControls) {
                foreach (Control subControl in control.Controls) {
                    UpdateFonts(subControl, subControl.GetType(), true);
                }
            }

            // GAC types, such as framework controls, are skipped, which also ends the walk up the
            // base types.
            if (controlType.Assembly.GlobalAssemblyCache)
                return;

            // Base types up to Control are applied first with doSubControls false, so derived
            // entries win and children are not revisited.
            Type baseType = controlType.BaseType;
            if (baseType != typeof(Control)) {
                UpdateFonts(control, baseType, false);
            }

            CultureInfo neutralCulture = CultureUtility.GetNeutralResourcesCulture(controlType.Assembly);
            ResourceManager resourceManager = new ComponentResourceManager(controlType);
            ResourceSet resourceSet = resourceManager.GetResourceSet(neutralCulture, true, false);
            if (resourceSet == null)
                return;

            foreach (DictionaryEntry resource in resourceSet) {
                string[] bits = ((string)resource.Key).Split('.');
                // Only two-part keys ending in Font, such as $this.Font or button1.Font, are used.
                if (bits.Length != 2 || bits[1] != "Font")
                    continue;

                object target = null;
                if (bits[0] == "$this") {
                    target = control;
                }
                else {
                    // Any other prefix names an instance field of this type holding the target.
                    FieldInfo field = controlType.GetField(bits[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (field != null) {
                        target = field.GetValue(control);
                    }
                }

                if (target == null)
                    continue;

                PropertyDescriptor pd = TypeDescriptor.GetProperties(target)["Font"];
                Font neutralFont = resource.Value as Font;

                if (CultureInfo.CurrentUICulture.Equals(neutralCulture))
                    pd.SetValue(target, neutralFont);
                else
                    pd.SetValue(target, MapFont(neutralFont, CultureInfo.CurrentUICulture));
            }
        }

        /// <summary>
        /// Culture to (neutral font to mapped font), shared by all forms; entries are only added.
        /// </summary>
        private static Dictionary<CultureInfo, Dictionary<Font, Font>> fontMappings_ =
            new Dictionary<CultureInfo, Dictionary<Font, Font>>();
    }

}
