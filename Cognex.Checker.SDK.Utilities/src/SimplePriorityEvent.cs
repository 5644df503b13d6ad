/*
 * Keeps at most one handler per integer priority in a sorted dictionary and, when raised, calls
 * them from lowest to highest priority. Subscription changes and the snapshot taken at raise time
 * share one private lock. Handlers themselves run outside that lock, so a handler may add or
 * remove handlers without deadlocking or disturbing the current raise. RaiseEvent lets a handler's
 * exception escape; SafeRaiseEvent swallows it.
 */
using System;
using System.Collections.Generic;

namespace Cognex.Checker.SDK.Utilities
{
    /// <summary>
    /// This type represents both an event and a processing system
    /// for prioritized routing.
    /// </summary>
    /// <typeparam name="Args">
    /// The EventArgs-derived type that would be encapsulate the
    /// event information.
    /// </typeparam>
    public class SimplePriorityEvent<Args>
    {
        /// <summary>
        /// This delegate signature is used to subscribe and
        /// unsubscribe to and from the priority event.  Normal events
        /// require an EventHandler parameter for subscription but
        /// subscriters have no convenient means of validating the type
        /// of sender (especially for static events).
        /// </summary>
        /// <param name="sender">
        /// The object generating the event.
        /// </param>
        /// <param name="arguments">
        /// Event arguments encapsulating any
        /// type specific event information.
        /// </param>
        public delegate void EventSignature(object sender, Args arguments);

        /// <summary>
        /// Determine if a particular priority is already
        /// consumed by a subscriber.
        /// </summary>
        /// <param name="priority">
        /// Priority to test (lower is first).
        /// </param>
        /// <returns>True if it is already subscribed.</returns>
        public bool PriorityExists(int priority)
        {
            // Lower values run earlier. A true result means AddHandler with the same priority
            // returns false until that handler is removed.
            lock (privateLock_)
            {
                return delegates_.ContainsKey(priority);
            }
        }

        /// <summary>
        /// Attempt to add a handler for a specifid priority level.
        /// </summary>
        /// <param name="priority">
        /// Priority level to associate with the delegate.
        /// </param>
        /// <param name="del">
        /// Event handler delegate to associate with a priority level.
        /// </param>
        /// <returns>
        /// True if the priority level does not yet exist and the
        /// delegate is added successfully; false if the priority
        /// level already exists.
        /// </returns>
        public bool AddHandler(int priority, EventSignature del)
        {
            lock (privateLock_)
            {
                // Checking and adding under the same lock keeps two threads from both claiming one
                // priority. Add would throw on a duplicate key, and this check turns that case
                // into a false result.
                if (delegates_.ContainsKey(priority))
                {
                    return false;
                }

                delegates_.Add(priority, del);
            }
            return true;
        }

        /// <summary>
        /// Remove a handler for a specific priority level.
        /// </summary>
        /// <param name="priority">
        /// Priority level with which a delegated is associated.
        /// </param>
        /// <returns>
        /// True if the priority level existed and the delegate
        /// is removed.
        /// </returns>
        public bool RemoveHandler(int priority)
        {
            bool returnVal;

            lock (privateLock_)
            {
                // Remove returns false when no handler holds this priority, so a second removal
                // simply reports false.
                returnVal = delegates_.Remove(priority);
            }

            return returnVal;
        }

        /// <summary>
        /// Raise the event and call the respective delegates in the order
        /// of the priorities.
        /// </summary>
        /// <param name="sender">
        /// Object that is generating the event.
        /// </param>
        /// <param name="arguments">
        /// Event arguments encapsulating event-specific information.
        /// </param>
        public void RaiseEvent(object sender, Args arguments)
        {
            KeyValuePair<int, EventSignature>[] localArray;

            lock (privateLock_)
            {
                // The array is sized and filled inside the lock, so the count cannot change
                // between allocation and CopyTo. SortedDictionary copies in ascending key order,
                // so priorities 5, -1 and 20 run as -1, 5, 20.
                localArray = new KeyValuePair<int, EventSignature> [delegates_.Count];
                delegates_.CopyTo(localArray, 0);                
            }

            // Handlers run on the caller's thread, outside the lock, in snapshot order. A handler
            // added or removed during this loop only takes effect on the next raise. An exception
            // from a handler stops the loop, so higher priorities are not called, and the
            // exception propagates to the caller.
            foreach(KeyValuePair<int, EventSignature> pair in localArray)
            {
                pair.Value(sender, arguments);
            }
        }

        /// <summary>
        /// Safely raise the event without allowing the possibility of an exception.
        /// </summary>
        /// <param name="sender">
        /// Object that is generating the event.
        /// </param>
        /// <param name="arguments">
        /// Event arguments encapsulating event-specific information.
        /// </param>
        public void SafeRaiseEvent(object sender, Args arguments)
        {
            // The try covers both the snapshot and the loop, so the first exception ends the
            // raise: later handlers are skipped and the exception is discarded.
            try
            {
                KeyValuePair<int, EventSignature>[] localArray;

                lock (privateLock_)
                {
                    localArray = new KeyValuePair<int, EventSignature>[delegates_.Count];
                    delegates_.CopyTo(localArray, 0);
                }

                foreach (KeyValuePair<int, EventSignature> pair in localArray)
                {
                    pair.Value(sender, arguments);
                }
            }
            catch (Exception)
            {
                //  ignored
            }

        }

        /// <summary>
        /// Keys are priorities and keep the map in ascending order. Each key holds the single
        /// delegate passed to AddHandler.
        /// </summary>
        private SortedDictionary<int, EventSignature> delegates_ =
            new SortedDictionary<int, EventSignature>();

        /// <summary>
        /// Guards every change to the dictionary and every copy of it. Because it is private, no
        /// outside code can lock on it.
        /// </summary>
        private object privateLock_ = new object();
    }
}
