namespace IWshRuntimeLibrary
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// COM interop interface of the Windows Script Host shell (IWshShell3). The CoClass attribute makes
    /// new WshShell() create the WshShell COM object; only the members declared here can be called.
    /// </summary>
    [ComImport]
    [Guid("41904400-BE18-11D3-A28B-00104BD35090")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [CoClass(typeof(WshShellClass))]
    public interface WshShell
    {
        /// <summary>
        /// Returns an IWshShortcut (or IWshURLShortcut for a .url path); it is created on disk only by Save.
        /// </summary>
        [DispId(0x3ea), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateShortcut([In, MarshalAs(UnmanagedType.BStr)] string PathLink);
    }

    /// <summary>
    /// The WshShell coclass, created by its CLSID.
    /// </summary>
    [ComImport]
    [Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class WshShellClass
    {
    }
}
