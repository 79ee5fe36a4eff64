namespace IWshRuntimeLibrary
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Embedded COM interop interface with type equivalence, matched to the COM type by this GUID,
    /// so only the members declared here can be called. They are called through IDispatch by their
    /// DispIds, since the members left out would shift the slots of a vtable call.
    /// </summary>
    [ComImport]
    [TypeIdentifier]
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("FullName")]
    public interface IWshShortcut
    {
        /// <summary>
        /// Dispatch id 0 is the default member, which is why DefaultMember names FullName.
        /// </summary>
        [DispId(0)]
        string FullName { [DispId(0), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x3e9)]
        string Description { [DispId(0x3e9), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x3e9), MethodImpl(MethodImplOptions.InternalCall)][param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x3ed)]
        string TargetPath { [DispId(0x3ed), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x3ed), MethodImpl(MethodImplOptions.InternalCall)][param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// Writes the shortcut to disk, so property changes take effect only after this call.
        /// </summary>
        [DispId(0x7d1), MethodImpl(MethodImplOptions.InternalCall)]
        void Save();
    }
}
