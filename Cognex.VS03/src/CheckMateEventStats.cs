namespace Cognex.VS03 {
using System;
using Cognex.Utilities;
using Cognex.VS03Shared;
using Cognex.CheckMate;
using System.Diagnostics;
using CheckMateEventID = Cognex.Checker.SDK.Core.CheckMateEventID;


/// <summary>
/// Friendly names for each event identifier, plus supporting structures.
/// </summary>
public class CheckMateEventStats {
    public static string[] eventNames = Enum.GetNames(typeof(CheckMateEventID));
    public static Array eventValues = Enum.GetValues(typeof(CheckMateEventID));
    private static long eventCount = 0;
    public static long messageCount = 0;
    public static double eventRate = 0;
    public static double eventTime = 0;

    private static int uniqueEvents = eventNames.Length;
    public static long busy = 0;
    private static int[] rawArray = null;

    public class EventData {
        public string name;
        public int id;
        public long lastTimeRan;
        public long startTime;
        public double runTime;
        public long numberOfEvents;
        public long numberOfEventsServiced;
        public long numberAlreadyBusy;
        public double throttleTime;
        public bool skipThisEvent;
    }
    public static EventData[] eventData = new EventData[uniqueEvents];

    public static double elapsedTimeSeconds = 0;
    public static double convertToSeconds = 1d / (double)Stopwatch.Frequency;
    public static long lastDoEventTime = Stopwatch.GetTimestamp();
    public static long currentTime;

    static bool SetUpDone = SetUp();

    static bool SetUp() {
        // mapping from event identifier to friendly name
        for (int i = 0; i < uniqueEvents; i++) {
            EventData newEvent = new EventData();
            newEvent.name = eventNames[i];
            newEvent.id = (int)eventValues.GetValue(i);
            newEvent.lastTimeRan = Stopwatch.GetTimestamp();
            newEvent.runTime = 0;
            newEvent.numberOfEvents = 0;
            newEvent.numberOfEventsServiced = 0;
            newEvent.numberAlreadyBusy = 0;
            newEvent.throttleTime = 0.05;
            newEvent.skipThisEvent = false;
            eventData[i] = newEvent;
        }

        // highest event label value (makes up the size of the raw mapping array).
        int maxLabelValue = 0;
        foreach (int e in eventValues) {
            int v = Math.Abs(e);
            if (v > maxLabelValue) {
                maxLabelValue = v;
            }
        }

        // create a raw mapping array that we start out filling to -1.
        rawArray = new int[maxLabelValue+1];
        for (int i = 0; i < maxLabelValue; i++) {
            rawArray[i] = -1;
        }

        // go through the event labels by absolute value, and assign each an index #, storing
        // the result in the array.
        int currentIndex = 0;
        foreach (int e in eventValues) {
            rawArray[Math.Abs(e)] = currentIndex++;
        }

        // when we're done, the zero-ers (non-events) will still be at -1, so we'll know
        // if we encounter one of those we should stop working on it and go home.
        return true;
    }

    /// <summary>
    /// Get the index for this event number, figure out if the current event is a repeat.
    ///
    /// If it's a repeat of the last event this type, the skipThisEvent flag is set, and we
    /// won't keep track of run time for this event. Should speed up our performance in places
    /// where we're responding to stuff as it's coming across and we may not be busy processing
    /// this event anyway (like code region edges over serial port) -- saves up the event numbers
    /// busy time to the end of runtime.
    /// </summary>
    /// <param name="eventID">The event identifier.</param>
    /// <returns>True if this event is skipped</returns>
    public static bool StartStats(int eventID) {
        EventData thisEvent = eventData[rawArray[Math.Abs(eventID)]];
        thisEvent.numberOfEvents++;
        eventCount++;
        CheckMateEventStats.currentTime = Stopwatch.GetTimestamp();
        thisEvent.startTime = CheckMateEventStats.currentTime;
        if (System.Threading.Interlocked.Increment(ref CheckMateEventStats.busy) != 1) {
            thisEvent.skipThisEvent = true;
            thisEvent.numberAlreadyBusy++;
        }
        else {
            thisEvent.startTime = CheckMateEventStats.currentTime;
            thisEvent.skipThisEvent = (CheckMateEventStats.currentTime - thisEvent.lastTimeRan) * CheckMateEventStats.convertToSeconds < thisEvent.throttleTime;
        }
        if (thisEvent.skipThisEvent == false) {
            thisEvent.numberOfEventsServiced++;
        }
        return thisEvent.skipThisEvent;
    }

    public static void EndStats(int eventID) {
        EventData thisEvent = eventData[rawArray[Math.Abs(eventID)]];
        CheckMateEventStats.currentTime = Stopwatch.GetTimestamp();
        double protoRunTime = (CheckMateEventStats.currentTime - thisEvent.startTime) * convertToSeconds;
        CheckMateEventStats.eventTime += protoRunTime;

        // track this run time only if it's not throttled.
        if (thisEvent.skipThisEvent == false) {
            thisEvent.runTime += protoRunTime;
            thisEvent.lastTimeRan = CheckMateEventStats.currentTime;
        }

        elapsedTimeSeconds = (CheckMateEventStats.currentTime - lastDoEventTime) * CheckMateEventStats.convertToSeconds;
        if (elapsedTimeSeconds > 1) {
            DeferredEvent.DoDeferredEvents();
            CheckMateEventStats.lastDoEventTime = CheckMateEventStats.currentTime;
            for (int j = 0; j < eventData.Length; j++) {
                eventData[j].numberOfEvents = 0;
                eventData[j].numberOfEventsServiced = 0;
                eventData[j].numberAlreadyBusy = 0;
                eventData[j].runTime = 0;
            }
            CheckMateEventStats.eventCount = 0;
            CheckMateEventStats.eventTime = 0;
            CheckMateEventStats.messageCount = 0;
        }
        System.Threading.Interlocked.Decrement(ref CheckMateEventStats.busy);
    }
}
}
