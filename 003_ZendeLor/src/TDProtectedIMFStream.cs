/*
 * Declares a native C++ value type fixed at 104 bytes. Its private long gives 8-byte alignment and
 * no fields are exposed.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace ZendeLor
{
    [StructLayout(LayoutKind.Sequential, Size=104)]
    [MiscellaneousBits(64)]
    [NativeCppClass()]
    [DebugInfoInPDB()]
    internal struct TDProtectedIMFStream
    {
        private long alignmentMember;
    }
}
