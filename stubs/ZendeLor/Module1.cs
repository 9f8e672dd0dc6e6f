// Stands in for the C++/CLI module class (<Module>) of ZendeLor: the C runtime's malloc and free.
// Mono maps msvcrt.dll to the C library, so these calls reach libc as they are.
using System.Runtime.InteropServices;

namespace ZendeLor
{
	internal static unsafe class Module1
	{
		[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void* malloc(ulong size);

		[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void free(void* memory);
	}
}
