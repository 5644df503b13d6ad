using System.Drawing;
using System.Drawing.Drawing2D;

namespace Cognex.Checker.SDK.UserInterface
{
    /// <summary>
    /// Why clone shared graphics objects? Shared graphics objects are owned by other objects. Do not dispose of shared graphics objects You can change the properties of the object as needed Any changes remain in effect for the lifetime of your application, unless you change the property Because shared objects cannot be disposed, to use them where you need temporary settings, clone the object and dispose the clone.
    /// Tool specific settings of the graphics can be done here.
    /// </summary>
    internal class GraphicsUtils
    {
        private static Pen borderPen_ = Pens.Black;
        private static Pen dashedBorderPen_ = InitializeDashedBorderPen();
        internal static readonly Color PassColor = Color.Green;
        internal static readonly Color FailColor = Color.Red;
        private static Pen failedMeasureSensorPen_ = InitializeFailedMeasureSensorPen();
        internal static readonly Color SearchRegionColor = Color.Yellow;
        internal static readonly Color BorderColor = Color.Black;
        private const int transparency_ = 70;
        private static Pen passPen_ = new Pen(PassColor);
        private static Pen failPen_ = new Pen(FailColor);
        private static Pen searchRegionPen_ = new Pen(Color.FromArgb(128, SearchRegionColor));
        private static Brush passBrush_ = new SolidBrush(PassColor);
        private static Brush failBrush_ = new SolidBrush(FailColor);
        private static Brush searchRegionBrush_ = new SolidBrush(SearchRegionColor);
        private static Brush borderBrush_ = new SolidBrush(BorderColor);
        private static Brush transparentPassBrush_ = new SolidBrush(Color.FromArgb(transparency_, PassColor));
        private static Brush transparentFailBrush_ = new SolidBrush(Color.FromArgb(transparency_, FailColor));
        private static Brush transparentSelectBrush_ = new SolidBrush(Color.FromArgb(transparency_, Color.Yellow));

        public static Pen BorderPen
        {
            get
            {
                return borderPen_;
            }
        }

        private static Pen InitializeDashedBorderPen()
        {
            Pen pen = new Pen(Color.Black);
            pen.DashStyle = DashStyle.Dash;
            return pen;
        }

        private static Pen InitializeFailedMeasureSensorPen()
        {
            Pen pen = new Pen(FailColor);
            pen.DashStyle = DashStyle.Dash;
            return pen;
        }

        public static Pen DashedBorderPen
        {
            get
            {
                return dashedBorderPen_;
            }
        }

        public static Pen FailedMeasureSensorPen
        {
            get
            {
                return failedMeasureSensorPen_;
            }
        }


        public static Pen PassPen
        {
            get
            {
                return passPen_;
            }
        }

        public static Pen FailPen
        {
            get
            {
                return failPen_;
            }
        }

        public static Pen SearchRegionPen
        {
            get
            {
                return searchRegionPen_;
            }
        }

        public static Brush PassBrush
        {
            get
            {
                return passBrush_;
            }
        }

        public static Brush FailBrush
        {
            get
            {
                return failBrush_;
            }
        }

        public static Brush SearchRegionBrush
        {
            get
            {
                return searchRegionBrush_;
            }
        }

        public static Brush BorderBrush
        {
            get
            {
                return borderBrush_;
            }
        }

        public static Brush TransparentPassBrush
        {
            get
            {
                return transparentPassBrush_;
            }
        }

        public static Brush TransparentFailBrush
        {
            get
            {
                return transparentFailBrush_;
            }
        }

        public static Brush TransparentSelectBrush
        {
            get
            {
                return transparentSelectBrush_;
            }
        }
    }
}
