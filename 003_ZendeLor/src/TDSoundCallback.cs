/*
 * Declares a native C++ value type fixed at 16 bytes, with 8-byte alignment from its private long.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace ZendeLor
{
    [StructLayout(LayoutKind.Sequential, Size=16)]
    [MiscellaneousBits(64)]
    [NativeCppClass()]
    [DebugInfoInPDB()]
    internal struct TDSoundCallback
    {
        private long alignmentMember;
    }
}
