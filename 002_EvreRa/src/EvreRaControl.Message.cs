/*
 * Routes messages through a tree of controls. Device assignment, device notifications, close and
 * clipboard changes go to every child before the control's own handler runs. Paint runs the
 * control's own handler first and then the children from last to first. Mouse and drag positions
 * go to the first child whose display rectangle holds the point. The device records which control
 * has the mouse and which is the drag target, and a control that takes over sends MouseLeave or
 * DragLeave to the one before it. Pressed buttons collect in MyMouseButton between down and up.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Drawing;

namespace EvreRa
{
	/// <summary>
	/// Der von allen Controllen verwendete Kontrollblock
	/// </summary>
	public unsafe partial class EvreRaControl : ITDMessage, IDisposable
	{
		/// <summary>
		/// Messages an den Kontroll senden.
		/// </summary>
		virtual public void Message(EvreRaMessage Type, Object Value)
		{
			// These locals are shared by the cases below, so each case assigns them before use.
			DragEventArgs MyDragEventArgs;
			EvreRaControl Kontrol;
			Int32 MoveX;
			Int32 MoveY;
			ITDMessage MouseControl;

			switch (Type)
			{
				case EvreRaMessage.Device:
					// The device is stored before it is passed on, so every child already has it
					// by the time OnDevice runs here.
					MyDevice = (EvreRaDevice)Value;
					if (MyChildList != null)
					{
						for(Int32 if0 = 0; if0 < MyChildList.Count; if0++)
						{
							MyChildList[if0].Message(EvreRaMessage.Device, Value);
						}
					}
					OnDevice();
					return;
				case EvreRaMessage.DeviceNotify:
					if (MyChildList != null)
					{
						for(Int32 if0 = 0; if0 < MyChildList.Count; if0++)
						{
							MyChildList[if0].Message(EvreRaMessage.DeviceNotify, Value);
						}
					}
					OnDeviceNotify(Value);
					return;
				case EvreRaMessage.Closed:
					if (MyChildList != null)
					{
						for(Int32 if0 = 0; if0 < MyChildList.Count; if0++)
						{
							MyChildList[if0].Message(EvreRaMessage.Closed, Value);
						}
					}
					OnClosed();
					return;
				case EvreRaMessage.Resize:
					// Until a device is set, Resize and Clipsize are dropped and the clip stays as
					// it was.
					if (MyDevice != null)
					{
						SetClip((Rectangle)Value);
						OnResize();
					}
					else
					{
					}
					return;
				case EvreRaMessage.Clipsize:
					if (MyDevice != null)
					{
						SetClip((TDClipRectangle)Value);
						OnResize();
					}
					else
					{
					}
					return;
				case EvreRaMessage.Paint:
					// Painting needs both a device and pMem. The control paints itself, then its
					// children from the last index down to 0, so lower-index children are drawn
					// later and end up on top. This matches hit testing, which tries index 0
					// first.
					if ((MyDevice != null) && (pMem != null))
					{
						OnPaint();
						if (MyChildList != null)
						{
							for(Int32 if0 = MyChildList.Count - 1; if0 >= 0; if0--)
							{
								MyChildList[if0].Message(EvreRaMessage.Paint, null);
							}
						}
						else
						{

						}
					}
					return;
				case EvreRaMessage.Focus:
					OnFocus();
					return;
				case EvreRaMessage.LostFocus:
					OnLostFocus((EvreRaMessageLostFocus)Value);
					return;
				case EvreRaMessage.MouseMove:
					MyMouseEventArgs = (MouseEventArgs)Value;
					// The hit test is half-open. For a rectangle at X=10 with width 20, Right is
					// 30, so X=30 is already outside.
					if ((MyMouseEventArgs.X >= MyDisplayRect.X) && (MyMouseEventArgs.X < MyDisplayRect.Right) && (MyMouseEventArgs.Y >= MyDisplayRect.Y) && (MyMouseEventArgs.Y < MyDisplayRect.Bottom))
					{
						// Children are searched only when this control is enabled. A disabled
						// control handles the move itself instead of its children.
						if (MyEnabled)
						{
							if (MyChildList != null)
							{
								for(Int32 if1 = 0; if1 < MyChildList.Count; if1++)
								{
									Kontrol = MyChildList[if1];
									if ((MyMouseEventArgs.X >= Kontrol.MyDisplayRect.X) && (MyMouseEventArgs.X < Kontrol.MyDisplayRect.Right) && (MyMouseEventArgs.Y >= Kontrol.MyDisplayRect.Y) && (MyMouseEventArgs.Y < Kontrol.MyDisplayRect.Bottom))
									{
										Kontrol.Message(EvreRaMessage.MouseMove, Value);
										return;
									}
								}
							}
							else
							{
							}
						}
						else
						{
						}
						// The location is relative to this control. A mouse at (45,30) over a
						// rectangle at (40,20) gives (5,10).
						MyMouseLocation = new Point(MyMouseEventArgs.X - MyDisplayRect.X, MyMouseEventArgs.Y - MyDisplayRect.Y);
						MouseControl = MyDevice.MyMouseControl;
						// This is a reference comparison. If this control already has the mouse,
						// it gets a plain move. Otherwise the previous holder gets MouseLeave,
						// this control takes over and OnMouseMove(true) marks the entry.
						if ((object)MouseControl == (object)this)
						{
							if (MyEnabled)
							{
								OnMouseMove(false);
							}
						}
						else
						{
							if (MouseControl != null)
							{
								MyDevice.MyMouseControl.Message(EvreRaMessage.MouseLeave, null);
							}
							MyDevice.MyMouseControl = this;
							MyActivated = true;
							if (MyEnabled)
							{
								OnMouseMove(true);
							}
							else
							{
								// A disabled control under the mouse resets the device cursor to
								// the default.
								MyDevice.Cursor = Cursors.Default;
							}
						}
					}
					else
					{
						// When the point lies outside this control, the current mouse holder gets
						// MouseLeave and the device is left with no mouse control.
						if (MyDevice.MyMouseControl != null)
						{
							MyDevice.MyMouseControl.Message(EvreRaMessage.MouseLeave, null);
							MyDevice.MyMouseControl = null;
						}
						else
						{
						}
					}
					return;
				case EvreRaMessage.MouseMoveDown:
					MyMouseEventArgs = (MouseEventArgs)Value;
					// The move is handled only when the event's buttons equal exactly the
					// combination recorded in MyMouseButton by earlier MouseDown messages.
					if (MyMouseButton == MyMouseEventArgs.Button)
					{
						MyMouseLocation = new Point(MyMouseEventArgs.X - MyDisplayRect.X, MyMouseEventArgs.Y - MyDisplayRect.Y);
						if (MyEnabled)
						{
							OnMouseMoveDown();
						}
						else
						{
						}
					}
					return;
				case EvreRaMessage.MouseLeave:
					// Leaving clears activation and all recorded buttons, so a press held while
					// leaving is forgotten.
					MyActivated = false;
					if (MyEnabled)
					{
						OnMouseLeave();
					}
					MyMouseButton = MouseButtons.None;
					return;
				case EvreRaMessage.MouseDown:
					MyMouseEventArgs = (MouseEventArgs)Value;
					// Buttons are OR-ed in, so Left then Right gives Left|Right. With double click
					// on, a down with Clicks greater than 1 only records the button and does not
					// call OnMouseDown.
					MyMouseButton |= MyMouseEventArgs.Button;
					if ((!MyUseDoubleClick) || (MyMouseEventArgs.Clicks <= 1))
					{
						if (MyEnabled)
						{
							OnMouseDown(MyMouseEventArgs.Button);
						}
						else
						{
						}
					}
					return;
				case EvreRaMessage.MouseUp:
					// The condition reads the args stored by the previous mouse message before
					// they are replaced. XOR removes the released button, so Left|Right ^ Left
					// leaves Right. OnMouseUp is called only in the else branch.
					if ((MyUseDoubleClick) && (MyMouseEventArgs.Clicks > 1))
					{
						MyMouseEventArgs = (MouseEventArgs)Value;
						MyMouseButton ^= MyMouseEventArgs.Button;
					}
					else
					{
						MyMouseEventArgs = (MouseEventArgs)Value;
						MyMouseButton ^= MyMouseEventArgs.Button;
						if (MyEnabled)
						{
							OnMouseUp(MyMouseEventArgs.Button);
						}
						else
						{
						}
					}
					return;
				case EvreRaMessage.MouseWheelX:
					// The delta is stored before the handler reads it. If no button is held, move
					// handling then runs again at the same location.
					MyMouseWheelXDelta = (Int32)Value;
					if (MyEnabled)
					{
						OnMouseWheelX();
						if (MyMouseButton == MouseButtons.None)
						{
							OnMouseMove(false);
						}
						else
						{
						}
					}
					else
					{
					}
					return;
				case EvreRaMessage.MouseWheelY:
					MyMouseWheelYDelta = (Int32)Value;
					if (MyEnabled)
					{
						OnMouseWheelY();
						if (MyMouseButton == MouseButtons.None)
						{
							OnMouseMove(false);
						}
						else
						{
						}
					}
					else
					{
					}
					return;
				case EvreRaMessage.MouseDoubleClick:
					if (MyEnabled)
					{
						OnMouseDoubleClick();
					}
					else
					{
					}
					return;
				case EvreRaMessage.KeyPress:
					OnKeyPress((KeyPressEventArgs)Value);
					return;
				case EvreRaMessage.KeyDown:
					// The Alt and Control state is taken from each key event, including KeyUp, so
					// releasing Alt clears the flag before the handler runs.
					KeyEventArgs eingabeDown;
					eingabeDown = ((KeyEventArgs)Value);
					MyKeyAltDown = eingabeDown.Alt;
					MyKeyControlDown = eingabeDown.Control;
					OnKeyDown(eingabeDown);
					return;
				case EvreRaMessage.KeyUp:
					KeyEventArgs eingabeUp;
					eingabeUp = ((KeyEventArgs)Value);
					MyKeyAltDown = eingabeUp.Alt;
					MyKeyControlDown = eingabeUp.Control;
					OnKeyUp(eingabeUp);
					return;
				case EvreRaMessage.DragEnter:
					MyDragEventArgs = (DragEventArgs)Value;
					// The drag coordinates are converted by the device's PointToClient before the
					// same half-open test and child routing that MouseMove uses, here with
					// MyDragDropControl as the holder.
					Point DragEnterPoint = MyDevice.PointToClient(MyDragEventArgs.X, MyDragEventArgs.Y);
					MoveX = DragEnterPoint.X;
					MoveY = DragEnterPoint.Y;
					if ((MoveX >= MyDisplayRect.X) && (MoveX < MyDisplayRect.Right) && (MoveY >= MyDisplayRect.Y) && (MoveY < MyDisplayRect.Bottom))
					{
						if (MyEnabled)
						{
							if (MyChildList != null)
							{
								for(Int32 id1 = 0; id1 < MyChildList.Count; id1++)
								{
									Kontrol = MyChildList[id1];
									if ((MoveX >= Kontrol.MyDisplayRect.X) && (MoveX < Kontrol.MyDisplayRect.Right) && (MoveY >= Kontrol.MyDisplayRect.Y) && (MoveY < Kontrol.MyDisplayRect.Bottom))
									{
										Kontrol.Message(EvreRaMessage.DragEnter, Value);
										return;
									}
								}
							}
							else
							{
							}
						}
						else
						{
						}
						MyMouseLocation = new Point(MoveX - MyDisplayRect.X, MoveY - MyDisplayRect.Y);
						// A DragEnter on the control that is already the target is handled as a
						// drag over.
						if ((object)MyDevice.MyDragDropControl == (object)this)
						{
							if (MyEnabled)
							{
								OnDragOver(MyDragEventArgs);
							}
						}
						else
						{
							// Effect is reset to None when the target changes, so OnDragEnter must
							// set an effect for the drop to be accepted.
							MyDragEventArgs.Effect = DragDropEffects.None;
							if (MyDevice.MyDragDropControl != null)
							{
								MyDevice.MyDragDropControl.Message(EvreRaMessage.DragLeave, null);
							}
							MyDevice.MyDragDropControl = this;
							if (MyEnabled)
							{
								OnDragEnter(MyDragEventArgs);
							}
						}
					}
					else
					{
						// Outside this control, the effect is refused and the current target gets
						// DragLeave and is cleared.
						MyDragEventArgs.Effect = DragDropEffects.None;
						if (MyDevice.MyDragDropControl != null)
						{
							MyDevice.MyDragDropControl.Message(EvreRaMessage.DragLeave, null);
							MyDevice.MyDragDropControl = null;
						}
						else
						{
						}
					}
					return;
				case EvreRaMessage.DragOver:
					// DragOver follows the same routing as DragEnter, so the first drag over a new
					// control calls OnDragEnter.
					MyDragEventArgs = (DragEventArgs)Value;
					Point DragOverPoint = MyDevice.PointToClient(MyDragEventArgs.X, MyDragEventArgs.Y);
					MoveX = DragOverPoint.X;
					MoveY = DragOverPoint.Y;
					if ((MoveX >= MyDisplayRect.X) && (MoveX < MyDisplayRect.Right) && (MoveY >= MyDisplayRect.Y) && (MoveY < MyDisplayRect.Bottom))
					{
						if (MyEnabled)
						{
							if (MyChildList != null)
							{
								for(Int32 ij = 0; ij < MyChildList.Count; ij++)
								{
									Kontrol = MyChildList[ij];
									if ((MoveX >= Kontrol.MyDisplayRect.X) && (MoveX < Kontrol.MyDisplayRect.Right) && (MoveY >= Kontrol.MyDisplayRect.Y) && (MoveY < Kontrol.MyDisplayRect.Bottom))
									{
										Kontrol.Message(EvreRaMessage.DragOver, Value);
										return;
									}
								}
							}
							else
							{
							}
						}
						else
						{
						}
						MyMouseLocation = new Point(MoveX - MyDisplayRect.X, MoveY - MyDisplayRect.Y);
						if ((object)MyDevice.MyDragDropControl == (object)this)
						{
							if (MyEnabled)
							{
								OnDragOver(MyDragEventArgs);
							}
						}
						else
						{
							MyDragEventArgs.Effect = DragDropEffects.None;
							if (MyDevice.MyDragDropControl != null)
							{
								MyDevice.MyDragDropControl.Message(EvreRaMessage.DragLeave, null);
							}
							MyDevice.MyDragDropControl = this;
							if (MyEnabled)
							{
								OnDragEnter(MyDragEventArgs);
							}
						}
					}
					else
					{
						MyDragEventArgs.Effect = DragDropEffects.None;
						if (MyDevice.MyDragDropControl != null)
						{
							MyDevice.MyDragDropControl.Message(EvreRaMessage.DragLeave, null);
							MyDevice.MyDragDropControl = null;
						}
						else
						{
						}
					}
					return;
				case EvreRaMessage.DragLeave:
					OnDragLeave();
					return;
				case EvreRaMessage.DragDrop:
					MyDragEventArgs = (DragEventArgs)Value;
					// A drop is not routed to children. The display offset is subtracted from the
					// event coordinates before PointToClient converts them.
					MyMouseLocation = MyDevice.PointToClient(MyDragEventArgs.X - MyDisplayRect.X, MyDragEventArgs.Y - MyDisplayRect.Y);
					OnDragDrop(MyDragEventArgs);
					return;
				case EvreRaMessage.DragFeedback:
					OnDragFeedback((GiveFeedbackEventArgs)Value);
					return;
				case EvreRaMessage.ClipboardViewer:
					// ClipboardViewer is accepted but has no effect.
					return;
				case EvreRaMessage.ClipboardChanged:
					// Children are told about the change before this control's own handler runs.
					if (MyChildList != null)
					{
						for(Int32 ii = 0; ii < MyChildList.Count; ii++)
						{
							MyChildList[ii].Message(EvreRaMessage.ClipboardChanged, null);
						}
					}
					OnClipboardChanged();
					return;
			}

		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(Boolean disposing)
		{
			// Both branches call ReleaseResources, so the resources are released whatever the
			// value of disposing.
			if (disposing)
				ReleaseResources();
			else
			{
				ReleaseResources();
			}
		}
		public void Dispose()
		{
			// Dispose(true) is called first, then SuppressFinalize keeps the garbage collector
			// from finalizing the object afterwards.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

	}
}
