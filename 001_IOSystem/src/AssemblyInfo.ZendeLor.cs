// ZendeLor views memory through IOMemoryPointer (its TDMemoryPointer) and reads pMem and MyByteSize.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ZendeLor")]
