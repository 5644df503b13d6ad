/*
 * Groups a threading timer with the RealisticLed instance it drives.
 */
namespace Cognex.Windows.Forms
{
    internal class TimerState
    {
        public System.Threading.Timer Timer;
        public RealisticLed Led;
    }
}
