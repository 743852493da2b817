/*
 * Declares a COM interop view of the Windows Script Host shortcut object, letting managed code set
 * a shortcut's description, target path and working directory and then save it. Each member is
 * bound by dispatch ID and passes strings as BSTR, and the ComImport, Guid and TypeIdentifier
 * attributes let the runtime match this local interface to the COM type.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    // Object provided by the COM win32 API to create shortcuts

    [ComImport]
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [DefaultMember("FullName")]
    [TypeIdentifier]
    public interface IWshShortcut
    {
        /// <summary>
        /// Read-only; dispatch ID 0 is what the DefaultMember attribute on the interface refers to.
        /// </summary>
        [DispId(0)] // Default member
        string FullName { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(1001)] // Description
        string Description { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1001), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(1001), MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(1005)] // Path to the Shortcut's target
        string TargetPath { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1005), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(1005), MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// Folder the target starts in when the shortcut is launched.
        /// </summary>
        [DispId(1007)]
        string WorkingDirectory { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1007), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(1007), MethodImpl(MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// Setting the properties only changes the object in memory; the shortcut file is written
        /// when Save is called.
        /// </summary>
        [DispId(2001), MethodImpl(MethodImplOptions.InternalCall)]
        void Save();
    }
}
