/*
 * Tracks a millisecond timeout using a Stopwatch. On starts or restarts it only when the timeout
 * is positive, and Snooze restarts it only if it is already running. Expired is true only while
 * the timer is running and more than the timeout has elapsed: with a 5000 ms timeout, it reports
 * true after 5001 ms, but never after Off.
 */
using System;
using System.Diagnostics;

namespace Cognex.Checker.SDK.Core
{
    internal class Deadline
    {
        private TimeSpan timeout_;
        private Stopwatch timer_ = new Stopwatch();

        public Deadline(long timeout)
        {
            timeout_ = TimeSpan.FromMilliseconds(timeout);
        }

        public void On()
        {
            lock (timer_)
            {
                if (timeout_ > TimeSpan.Zero)
                {
                    timer_.Reset();
                    timer_.Start();
                }
            }
        }

        public void Off()
        {
            lock (timer_)
            {
                timer_.Stop();
            }
        }

        public void Snooze()
        {
            lock (timer_)
            {
                if (timer_.IsRunning)
                {
                    On();
                }
            }
        }

        public bool Expired
        {
            get
            {
                lock (timer_)
                {
                    return timer_.IsRunning
                        && TimeSpan.FromMilliseconds(timer_.ElapsedMilliseconds) > timeout_;
                }
            }
        }
    }
}
