/*
 * Receiver for messages: Message gets an EvreRaMessage kind plus an untyped Object value, which
 * implementers must cast to the type they expect.
 */
using System;

namespace EvreRa
{
	public interface ITDMessage
	{
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

		void Message(EvreRaMessage Type, Object Value);
	}
}
