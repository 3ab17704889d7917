// Stand-in for the Crestron control system: the SIMPL# runtime (Crestron.SimplSharp) that this repo's files call.
using System;
using System.Threading;

namespace Crestron.SimplSharp
{
    public class CCriticalSection
    {
        private readonly object myLock = new object();

        public void Enter()
        {
            Monitor.Enter(myLock);
        }

        public void Leave()
        {
            Monitor.Exit(myLock);
        }
    }

    public class CTimer : IDisposable
    {
        private readonly Timer myTimer;

        public CTimer(Action<object> callback, long dueTime)
        {
            myTimer = new Timer(state => callback(null), null, dueTime, Timeout.Infinite);
        }

        public void Stop()
        {
            myTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Dispose()
        {
            myTimer.Dispose();
        }
    }

    public static class CrestronConsole
    {
        /// <summary>
        /// Writes to the process's standard output, unlike the SIMPL# runtime, which prints to the
        /// control system console.
        /// </summary>
        public static void PrintLine(String format, params Object[] args)
        {
            Console.WriteLine(format, args);
        }
    }

    public static class ErrorLog
    {
        /// <summary>
        /// Both methods write to standard error, unlike the SIMPL# runtime, whose ErrorLog writes
        /// to the control system's error log.
        /// </summary>
        public static void Error(String message)
        {
            Console.Error.WriteLine("Error: {0}", message);
        }

        public static void Exception(String message, System.Exception e)
        {
            Console.Error.WriteLine("Exception: {0}: {1}", message, e);
        }
    }

    public class CEvent
    {
        private readonly ManualResetEvent myEvent = new ManualResetEvent(false);

        public void Close()
        {
            myEvent.Close();
        }

        public bool Reset()
        {
            return myEvent.Reset();
        }

        public bool Set()
        {
            return myEvent.Set();
        }

        public bool Wait(int timeOutInMs)
        {
            return myEvent.WaitOne(timeOutInMs);
        }
    }

    public class CMutex
    {
        private readonly Mutex myMutex = new Mutex();

        public void Close()
        {
            myMutex.Close();
        }

        public void ReleaseMutex()
        {
            myMutex.ReleaseMutex();
        }

        public bool WaitForMutex()
        {
            return myMutex.WaitOne();
        }
    }
}

// Namespaces that the files only name in a using: each holds one empty type so that it exists.
namespace Crestron.SimplSharp.CrestronSockets { internal static class NamespaceMarker { } }
namespace Crestron.SimplSharp.CrestronLogger { internal static class NamespaceMarker { } }
namespace Crestron.SimplSharp.CrestronIO { internal static class NamespaceMarker { } }
namespace Crestron.SimplSharp.Cryptography { internal static class NamespaceMarker { } }
namespace Amib.Threading { internal static class NamespaceMarker { } }
