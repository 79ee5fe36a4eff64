/*
 * Makes sure an event log source is registered to the requested log. A source already tied to a
 * different log on the local machine is deleted, then recreated under LogName.
 */
using System;
using System.Diagnostics;

namespace SharedUtils
{
    internal class EventLogHelper
    {
        public static void CreateEventLogSource(String SourceName, String LogName)
        {
            if (EventLog.SourceExists(SourceName) && EventLog.LogNameFromSourceName(SourceName, ".") != LogName)
            {
                EventLog.DeleteEventSource(SourceName);
            }
            if (!EventLog.SourceExists(SourceName))
            {
                EventLog.CreateEventSource(SourceName, LogName);
            }
        }
    }
}
