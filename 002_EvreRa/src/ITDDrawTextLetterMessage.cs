/*
 * Callback interface whose one method, UpdateLetter, receives a count.
 */
using System;

namespace EvreRa
{
	public interface ITDDrawTextLetterMessage
	{
		void UpdateLetter(Int32 Count);
	}
}
