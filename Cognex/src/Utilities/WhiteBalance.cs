/*
 * Holds four integer channel sums that ImageWrapper.UpdateWhiteBalance turns into gains: sum1
 * feeds blue, sum4 feeds red, and the middle two are averaged for green.
 */
namespace Cognex.Utilities
{
    public sealed class WhiteBalance : XmlSerializable
    {
        public bool valuesAreCustom;
        public int sum1;
        public int sum2;
        public int sum3;
        public int sum4;

        public WhiteBalance()
        {
            sum1 = 0;
            sum2 = 0;
            sum3 = 0;
            sum4 = 0;
        }

        public WhiteBalance(int sum1, int sum2, int sum3, int sum4)
        {
            this.sum1 = sum1;
            this.sum2 = sum2;
            this.sum3 = sum3;
            this.sum4 = sum4;
        }

        public static WhiteBalance GetDefaultWhiteBalance()
        {
            return new WhiteBalance(8196001, 15548855, 15548855, 16777215);
        }

        public static WhiteBalance Unity()
        {
            // Equal sums make every gain 1.0, because scaleMax is 1 and each gain is 1/1.
            return new WhiteBalance(1, 1, 1, 1);
        }
    }
}
