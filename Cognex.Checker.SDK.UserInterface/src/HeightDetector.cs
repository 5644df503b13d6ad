using Cognex.Checker.SDK.Core;

namespace Cognex.Checker.SDK.UserInterface
{
    /// <summary>
    /// Draws a HeightDetector in the UI
    /// </summary>
    class HeightDetector : WidthDetector
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HeightDetector(SensorData sd) : base(sd) { }

    }
}
