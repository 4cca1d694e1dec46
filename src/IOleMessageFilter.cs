/*
 * Declares the COM message-filter interface for a managed implementation; with ComImport and this
 * interface ID, the three methods must stay in this order to match the COM vtable.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable disable
namespace Elletro
{
  [ComImport]
  [Guid("00000016-0000-0000-C000-000000000046")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface IOleMessageFilter
  {
    /// <summary>
    /// PreserveSig makes each method return its int result directly.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType);
  }
}
