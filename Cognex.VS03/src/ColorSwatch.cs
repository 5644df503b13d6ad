/*
 * Shows one colour-model training action as a collapsible swatch and keeps that action's colour
 * range in step with the slider. Setting Subject or Selected calls RefreshSwatch, which redraws
 * the sample colour, the keep/remove image, the slider and the visibility of the expanded
 * controls. Moving the slider writes a new ColorRange back into the subject, and the delete button
 * clears Subject. Changes to Subject and Selected are reported through PropertyChanged so that
 * bound views can react.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cognex.Utilities;

namespace Cognex.VS03
{
    /// <summary>
    /// A UserControl that represents a sortable color range.
    /// </summary>
    public partial class ColorSwatch : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The shown action, or null once the delete button has cleared it; RefreshSwatch and the
        /// slider handler skip their subject work while it is null.
        /// </summary>
        private ColorModelTrainingAction subject_;
        private bool selected_;

        public ColorSwatch()
        {
            InitializeComponent();
            // selected_ starts false, so this assignment runs RefreshSwatch to show the expanded
            // layout. It comes before the handlers are attached.
            Selected = true;
            expander_.Click += new EventHandler(expander_Click);
            swatchView_.Click += new EventHandler(swatchView_Click);
            rangeSlider_.ValueChanged += new EventHandler(rangeSlider_ValueChanged);
            deleteSwatch_.Click += new EventHandler(deleteSwatch_Click);
        }

        /// <summary>
        /// The underlying training action to display as a ColorSwatch.
        /// </summary>
        public ColorModelTrainingAction Subject
        {
            get { return subject_; }
            set
            {
                // Only a different instance triggers a refresh, so changes made inside the same
                // instance are not redrawn by reassigning it.
                if (!Object.ReferenceEquals(subject_, value))
                {
                    subject_ = value; //will be null if delete button has been clicked
                    RefreshSwatch();
                }
            }
        }

        /// <summary>
        /// Whether this instance shows its controls.
        /// </summary>
        public bool Selected
        {
            get { return selected_; }
            set
            {
                if (selected_ != value)
                {
                    selected_ = value;
                    RefreshSwatch();
                    PropertyChanged.Raise(this, "Selected");
                }
            }
        }

        private void expander_Click(object sender, EventArgs e)
        {
            Selected = !Selected;
        }
        private void swatchView_Click(object sender, EventArgs e)
        {
            Selected = !Selected;
        }

        private void rangeSlider_ValueChanged(object sender, EventArgs e)
        {
            if (subject_ == null) return;
            // The cast to byte is lossless because the slider runs from 0 to 180.
            subject_.ColorRange = ColorDetector.MakeRangeRGBFrom(subject_.TrainingColor, (byte)rangeSlider_.Value);
            PropertyChanged.Raise(this, "Subject");
        }

        private void deleteSwatch_Click(object sender, EventArgs e)
        {
            // Setting Subject does not raise PropertyChanged by itself, so this handler raises it
            // after clearing the subject.
            Subject = null;
            PropertyChanged.Raise(this, "Subject");
        }

        private void RefreshSwatch()
        {
            // if settings change, refresh this ColorSwatch
            if (subject_ != null)
            {
                // set opacity button image: plus for transparent are to keep opaque, minus for opaque are to remove
                swatchView_.BackgroundImage =
                    (subject_.Op == ColorModelTrainingActionType.AddColorRange ?
                        Properties.Resources.add :
                        Properties.Resources.subtract);

                // train color in the specified range
                colorSample_.BackColor = Color.FromArgb(
                    subject_.TrainingColor.R,
                    subject_.TrainingColor.G,
                    subject_.TrainingColor.B);
                // The width is taken from the red channel alone. For example, Min.R 40 and Max.R
                // 100 give 60. The width must lie within the slider's range of 0 to 180, or
                // TrackBar throws. A changed value fires rangeSlider_ValueChanged, which rebuilds
                // ColorRange and raises "Subject".
                rangeSlider_.Value = subject_.ColorRange.Max.R - subject_.ColorRange.Min.R;
            }

            // show/hide selected indicator (outer yellow panel)
            int intSel = (selected_ ? 1 : 0);
            // A padding of 1 exposes a one-pixel yellow frame around the sample. The check skips a
            // relayout when the padding is unchanged.
            if (selectedBorder_.Padding.All != intSel)
            {
                selectedBorder_.Padding = new Padding(intSel);
            }
            // show/hide expander (hanging off right side)
            string txt = (selected_ ? "«" : "»");
            if (txt.CompareTo(expander_.Text) != 0) expander_.Text = txt;

            // show/hide child controls: delete swatch and color range slider
            if (rangeSlider_.Visible != selected_)
            {
                rangeSlider_.Visible = selected_;
            }
            if (deleteSwatch_.Visible != selected_)
            {
                deleteSwatch_.Visible = selected_;
            }
        }

        /// <summary>
        /// INotifyPropertyChanged: when a property of this class changes. 
        /// Use this for databinding Subject and Selected.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

    }
}
