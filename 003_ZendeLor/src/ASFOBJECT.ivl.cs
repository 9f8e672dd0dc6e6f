/*
 * Declares a native C++ value type fixed at 24 bytes. Its lone private short sets 2-byte alignment
 * and exposes no fields.
 */
namespace ZendeLor
{
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.VisualC;
    using System.CodeDom.Compiler;
    
    
    [StructLayout(LayoutKind.Sequential, Size=24)]
    [MiscellaneousBits(65)]
    [NativeCppClass()]
    [DebugInfoInPDB()]
    [UnsafeValueType()]
    internal struct ASFOBJECT
    {
        
        private short alignmentMember;
    }
}
