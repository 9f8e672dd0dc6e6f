/*
 * Declares an interface with a HasInstalled flag and a method returning a native pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace ZendeLor
{
    public interface IJalviRaStream
    {
        Boolean HasInstalled
        {
            // U1 marshals the Boolean as a single byte instead of the four-byte default.
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        IntPtr CreateIMFStream();
    }
}
