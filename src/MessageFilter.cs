using System;
using System.Runtime.InteropServices;

namespace Elletro
{
    /// <summary>
    /// Retries COM calls that an out-of-process server (Excel) rejects while busy. Register and
    /// Revoke act on the calling STA thread. Where there is no COM (Mono on Linux) the ole32 call is
    /// missing and both are no-ops.
    /// </summary>
    public class MessageFilter : IOleMessageFilter
    {
        private const int SERVERCALL_ISHANDLED = 0;
        private const int SERVERCALL_RETRYLATER = 2;
        private const int PENDINGMSG_WAITDEFPROCESS = 2;

        [DllImport("ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

        public static void Register()
        {
            SetFilter(new MessageFilter());
        }

        public static void Revoke()
        {
            SetFilter(null);
        }

        private static void SetFilter(IOleMessageFilter filter)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;
            try
            {
                IOleMessageFilter oldFilter;
                CoRegisterMessageFilter(filter, out oldFilter);
            }
            catch (Exception) { }
        }

        int IOleMessageFilter.HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            return SERVERCALL_ISHANDLED;
        }

        int IOleMessageFilter.RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            // Retry at once when the server said "retry later"; cancel otherwise.
            return dwRejectType == SERVERCALL_RETRYLATER ? 99 : -1;
        }

        int IOleMessageFilter.MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            return PENDINGMSG_WAITDEFPROCESS;
        }
    }
}
