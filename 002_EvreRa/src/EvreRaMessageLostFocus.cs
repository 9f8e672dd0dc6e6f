/*
 * Causes of lost focus: mouse down, control or message, numbered 0 to 2.
 */
namespace EvreRa
{
	public enum EvreRaMessageLostFocus
	{
		MouseDown = 0,
		Control = 1,
		Message = 2,
	}
}
