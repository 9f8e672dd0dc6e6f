/*
 * Numbers window, focus, mouse, keyboard, drag-and-drop and clipboard message kinds from 0 to 25;
 * ITDMessage.Message takes one as its first argument.
 */
namespace EvreRa
{
	public enum EvreRaMessage
	{
		Device = 0,
		DeviceNotify = 1,
		Closed = 2,
		Resize = 3,
		Clipsize = 4,
		Paint = 5,
		Focus = 6,
		LostFocus = 7,
		MouseMove = 8,
		MouseMoveDown = 9,
		MouseLeave = 10,
		MouseDown = 11,
		MouseUp = 12,
		MouseWheelX = 13,
		MouseWheelY = 14,
		MouseDoubleClick = 15,
		KeyPress = 16,
		KeyDown = 17,
		KeyUp = 18,
		DragEnter = 19,
		DragOver = 20,
		DragLeave = 21,
		DragDrop = 22,
		DragFeedback = 23,
		ClipboardViewer = 24,
		ClipboardChanged = 25,
	}
}
