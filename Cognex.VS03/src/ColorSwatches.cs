/*
 * Shows a scrolling, non-wrapping top-down column with one swatch per entry in the detector's
 * colour model training history, and keeps the column and the model in step both ways. Setting
 * Subject moves the PropertyChanged subscription to the new detector and rebuilds the column, and
 * a ColorModel change rebuilds it again. When a swatch reports a Subject change, the panel gathers
 * the swatches' subjects in panel order into a new history and calls UpdateColorModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Cognex.VS03
{
    /// <summary>
    /// One ColorSwatch per action in the subject's training history; edits and deletions in a
    /// swatch are written back to the colour model.
    /// </summary>
    public class ColorSwatches : FlowLayoutPanel
    {
        private ColorDetector subject_;

        public ColorSwatches()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
        }

        [DefaultValue(null), Browsable(false)]
        public ColorDetector Subject
        {
            get { return subject_; }
            set
            {
                if (subject_ != null)
                    subject_.PropertyChanged -= OnSubjectPropertyChanged;
                subject_ = value;
                if (subject_ != null)
                    subject_.PropertyChanged += OnSubjectPropertyChanged;
                RefreshSwatches();
            }
        }

        private void OnSubjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ColorModel")
                RefreshSwatches();
        }

        private void RefreshSwatches()
        {
            SuspendLayout();
            // Disposing a child also removes it from Controls, so the loop empties the collection
            // and releases each old swatch rather than only detaching it.
            while (Controls.Count > 0)
                Controls[0].Dispose();
            if (subject_ != null && subject_.ColorModel != null)
            {
                foreach (ColorModelTrainingAction action in subject_.ColorModel.TrainingHistory)
                {
                    ColorSwatch swatch = new ColorSwatch();
                    swatch.Subject = action;
                    swatch.Selected = false;
                    swatch.PropertyChanged += OnSwatchChanged;
                    Controls.Add(swatch);
                }
            }
            ResumeLayout();
        }

        private void OnSwatchChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a swatch's Subject change rewrites the history; other property names, such as
            // Selected, are ignored.
            if (e.PropertyName != "Subject")
                return;
            List<ColorModelTrainingAction> history = new List<ColorModelTrainingAction>();
            // The cast holds because RefreshSwatches adds only ColorSwatch controls; a swatch
            // whose Subject is null is left out, so the new history loses one entry for each such
            // swatch.
            foreach (ColorSwatch swatch in Controls)
                if (swatch.Subject != null)
                    history.Add(swatch.Subject);
            subject_.ColorModel.TrainingHistory = history.ToArray();
            subject_.UpdateColorModel();
        }
    }
}
