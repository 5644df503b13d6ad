namespace Cognex.VS03
{
    /// <summary>
    /// How gadgets draw on a Display: set as the Display's RenderOptions by the window that owns it.
    /// </summary>
    public class GadgetRenderOptions
    {
        /// <summary>Tool tip of a detector; {0} is its name.</summary>
        public string DetectorToolTipFormatString { get; set; } = "{0}";
        public string PartFinderToolTip { get; set; }
        public bool ShowThermometers { get; set; } = true;
        public bool ShowGrabHandlesWhenSelected { get; set; } = true;
        public bool ShowSearchRegionWhenNotSelected { get; set; } = true;
        public bool UseDashedPenWhenNotSelectable { get; set; } = true;
    }
}
