/*
 * Tracks whether a millisecond timeout has passed since the last arming; On arms, Off disarms,
 * Snooze re-arms only a running deadline, and all calls lock the stopwatch.
 */
using System;
using System.Diagnostics;

namespace Cognex.VS03
{
	public class Deadline
	{
		TimeSpan timeout_;
		Stopwatch timer_ = new Stopwatch();
		
		public Deadline(long timeout)
		{
			timeout_ = TimeSpan.FromMilliseconds(timeout);
		}

		public void On()
		{
			// stop and start again so that it will give the full time - not some partial amount
			lock (timer_)
			{
                // A zero or negative timeout never starts the timer, so Expired stays false.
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
					On();
			}
		}

		public bool Expired
		{
			get 
			{
				lock(timer_)
				{
					return timer_.IsRunning && TimeSpan.FromMilliseconds(timer_.ElapsedMilliseconds) > timeout_;
				}
			}
		}
	}
}
