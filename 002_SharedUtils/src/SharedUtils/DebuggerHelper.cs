/*
 * Debug-only aids whose calls vanish from builds without DEBUG: one sleeps the given seconds (1.5
 * gives 1500 ms), the other breaks into the debugger.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace SharedUtils
{
    internal class DebuggerHelper
    {
        [Conditional("DEBUG")]
        public static void SleepOnlyInDebugger(decimal seconds)
        {
            Thread.Sleep(Convert.ToInt32(seconds * 1000));
        }
        [Conditional("DEBUG")]
        public static void AlwaysBreakPointInDebug()
        {
            System.Diagnostics.Debugger.Break();
        }
    }
}
