/*
 * Declares a native C++ value type fixed at 48 bytes, with 8-byte alignment from its private long.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace ZendeLor
{
    [StructLayout(LayoutKind.Sequential, Size=48)]
    [MiscellaneousBits(64)]
    [NativeCppClass()]
    [DebugInfoInPDB()]
    internal struct TDInternetStream
    {
        private long alignmentMember;
    }
}
