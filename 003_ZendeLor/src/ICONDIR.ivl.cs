/*
 * Declares a native C++ value type fixed at 6 bytes, with 2-byte alignment from its private short
 * and no visible fields.
 */
namespace ZendeLor
{
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.VisualC;
    using System.CodeDom.Compiler;
    
    
    [StructLayout(LayoutKind.Sequential, Size=6)]
    [MiscellaneousBits(65)]
    [NativeCppClass()]
    [DebugInfoInPDB()]
    internal struct ICONDIR
    {
        
        private short alignmentMember;
    }
}
