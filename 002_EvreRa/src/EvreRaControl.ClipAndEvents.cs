/*
 * Lets a control draw straight into a 32-bit-per-pixel buffer that it shares with its device, and
 * tell the device which area changed. The SetClip overloads set pMem to the pixel at the control's
 * display origin and set the bounds MyBeginX..MyMaxX and MyBeginY..MyMaxY in control coordinates.
 * The pixel helpers clip every write or read against those bounds. SetClip must therefore run
 * before any drawing. The SetDeviceClip, UpdateDeviceClip, DrawControl and UpdatePaint methods
 * clip a requested area against the same bounds and shift it by the MyDisplayRect origin into
 * device coordinates before calling the device's SetClip. The Draw and Update variants also run
 * OnPaint and send Paint to child controls first. The file also holds the overridable event hooks
 * and a tolerant value parser.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
#pragma warning disable CS1591
namespace EvreRa {
    /// <summary>
    /// Binds the C runtime _wtof, which turns a null-terminated UTF-16 string into a Double.
    /// TryParseValue uses it only as a fallback when a Double conversion overflows, and it checks
    /// the result for infinity.
    /// </summary>
    internal static unsafe class CrtMethods {
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern Double _wtof(Char* Text);
    }

    public unsafe partial class EvreRaControl : ITDMessage, IDisposable {

        /// <summary>
        /// Copies ColorArray into row PosY, starting at column PosX and running right. Pixels
        /// outside [MyBeginX, MyMaxX) and rows outside [MyBeginY, MyMaxY) are skipped, so a partly
        /// visible span is trimmed rather than rejected. The do/while(false) block only lets each
        /// rejection test leave with break.
        /// </summary>
        protected void DrawPixelXColorArray(Int32 PosX, Int32 PosY, UInt32[] ColorArray) {
            Int32 p, mx, bx;
            Int32 length = ColorArray.Length;
            do {
                // After a reset SetClip, MyMaxY is Int32.MinValue, so PosY >= MyMaxY holds for any
                // row and nothing is written even though pMem is null.
                if (length < 1 || PosY >= MyMaxY || PosY < MyBeginY) break;
                Int32 end = MyMaxX;
                if (PosX >= end) break;

                Int32 last = MyBeginX;
                // The whole span ends at or left of the first visible column, so nothing is
                // visible.
                if (PosX + length <= last) break;

                // mx and bx become the visible column range [mx, bx). For example, PosX = -3 with
                // length 10, MyBeginX = 0 and MyMaxX = 5 gives mx = 0 and bx = 5.
                mx = PosX;
                bx = PosX + length;
                if (PosX < last) {
                    mx = last;
                }
                if (bx > end) {
                    bx = end;
                }
                // pMem already points at the control's display origin, and MyMemWidth is the full
                // row stride of the buffer in pixels, so this is the start of control row PosY.
                UInt32* lp = pMem + MyMemWidth * PosY;
                p = mx;
                Int32 b3 = mx - PosX;
                if (mx < bx) {
                    // l2 works out to -PosX, so column p reads ColorArray[p - PosX]. In the
                    // example above, column 0 reads ColorArray[3], which is the first element that
                    // falls inside the clip.
                    Int32 l2 = b3 - mx;
                    do {
                        lp[p] = ColorArray[l2 + p];
                        ++p;
                    } while (p < bx);
                }
            } while (false);
        }

        /// <summary>
        /// Writes Count entries of ColorArray, starting at Index, down column PosX from row PosY.
        /// Rows are trimmed to [MyBeginY, MyMaxY). The column, however, must lie inside [MyBeginX,
        /// MyMaxX), or nothing is drawn at all.
        /// </summary>
        protected void DrawPixelYColorArray(Int32 PosX, Int32 PosY, UInt32[] ColorArray, Int32 Index, Int32 Count) {
            do {
                if (Count < 1) break;

                Int32 my = MyMaxY;
                if (PosY >= my) break;

                Int32 mb = MyBeginY;
                if (Count + PosY <= mb) break;
                if (PosX >= MyMaxX) break;
                if (PosX < MyBeginX) break;

                // mx and mz become the visible row range [mx, mz). For example, PosY = -2 with
                // Count 6 and MyBeginY = 0 starts at row 0 and ends at row 4.
                Int32 mx = PosY;
                Int32 mz = Count + PosY;
                if (PosY < mb) {
                    mx = mb;
                }
                if (mz > my) {
                    mz = my;
                }
                UInt32* lp = pMem + PosX;
                Int32 mw = MyMemWidth;
                Int32 m1 = mx;
                if (mx < mz) {
                    // mv is the row stride in bytes, four bytes per UInt32 pixel. It is used to
                    // step the pointer down one row through a 64-bit address add.
                    Int32 mv = mw << 2;
                    UInt32* lp1 = lp + (mw * mx);
                    // mu makes row m1 read ColorArray[Index + (m1 - PosY)]. With Index 5 and PosY
                    // -2, the first visible row (0) reads ColorArray[7].
                    Int32 mu = Index - PosY;
                    do {
                        lp1[0] = ColorArray[mu + m1];
                        ++m1;
                        // Moves the pointer down exactly one buffer row by adding the byte stride
                        // to its address.
                        lp1 = (UInt32*)(mv + (Int64)lp1);
                    } while (m1 < mz);
                }
            } while (false);
        }

        /// <summary>
        /// Same vertical write as the Index/Count overload, but over the whole array from element
        /// 0. Row m1 reads ColorArray[m1 - PosY], because mt equals -PosY.
        /// </summary>
        protected void DrawPixelYColorArray(Int32 PosX, Int32 PosY, UInt32[] ColorArray) { 
            Int32 mx, my;
            do {
                Int32 length = ColorArray.Length;

                if (length < 1) break;

                my = MyMaxY;
                if (PosY >= my) break;

                Int32 mb = MyBeginY;
                if (PosY + length <= mb) break;
                if (PosX >= MyMaxX) break;
                if (PosX < MyBeginX) break;

                mx = PosY;
                Int32 myY = PosY + length;
                if (PosY < mb) {
                    mx = mb;
                }
                if (myY > my) {
                    myY = my;
                }
                // Column PosX of the control, still on the display-origin row. The row offset mw *
                // mx is added below.
                UInt32* lp = pMem + PosX;
                Int32 mw = MyMemWidth;
                Int32 m1 = mx;
                Int32 mv = mx - PosY;
                if (mx < myY) {
                    Int32 mu = mw << 2;
                    UInt32* lp1 = lp + (mw * mx);
                    Int32 mt = mv - mx;
                    do {
                        lp1[0] = ColorArray[mt + m1];
                        ++m1;
                        lp1 = (UInt32*)(mu + (Int64)lp1);
                    } while (m1 < myY);
                }
            } while (false);
        }
        /// <summary>
        /// Writes one pixel. Coordinates outside the clip are ignored silently, including every
        /// coordinate while the clip is in its reset state.
        /// </summary>
        protected void DrawPixel(Int32 PosX, Int32 PosY, UInt32 Color) {
            if (PosX < MyBeginX || PosX >= MyMaxX || PosY < MyBeginY || PosY >= MyMaxY) return;
            // Pixel address is row * stride + column, relative to the display origin held in pMem.
            UInt32* pColor = pMem + MyMemWidth * PosY + PosX;
            *pColor = Color;
        }
        /// <summary>
        /// Reads one pixel. It returns 0 for any point outside the clip, so a 0 result cannot tell
        /// an off-clip point from a stored zero colour.
        /// </summary>
        protected UInt32 GetPixelColor(Int32 PosX, Int32 PosY) {
            if (PosX < MyBeginX || PosX >= MyMaxX || PosY < MyBeginY || PosY >= MyMaxY) return 0;
            UInt32* pColor = pMem + MyMemWidth * PosY + PosX;
            return *pColor;
        }
#pragma warning restore CS1591
#region Override
        ///<summary>Called when device was set/clear</summary>
        protected virtual void OnDevice() { }
        ///<summary>Called when the device notifies</summary>
        protected virtual void OnDeviceNotify(Object Object) { }
        ///<summary>Called when the control closed</summary>
        protected virtual void OnClosed() { }
        ///<summary>Called when the control resized</summary>
        protected virtual void OnResize() { }
        ///<summary>Called when device call a control paint</summary>
        protected virtual void OnPaint() { }
        ///<summary>Called when the control got focus</summary>
        protected virtual void OnFocus() { }
        ///<summary>Called when the control lost focus</summary>
        protected virtual void OnLostFocus(EvreRaMessageLostFocus Type) { MyDevice.MyFocusControl = null; }
        ///<summary>Called when the inner scroll bar of the control is called</summary>
        protected virtual void OnAutoScroll() { }
        ///<summary>Called when the mouse was moved,Activated represents if the control gets mouse input before</summary>
        protected virtual void OnMouseMove([MarshalAs(UnmanagedType.U1)] Boolean Activated) { }
        ///<summary>Called when the mouse was moved with button down</summary>
        protected virtual void OnMouseMoveDown() { }
        ///<summary>Called when the mouse was moved out of the control</summary>
        protected virtual void OnMouseLeave() { }
        ///<summary>Called when the mouse button was down</summary>
        protected virtual void OnMouseDown(MouseButtons Button) { }
        ///<summary>Called when the mouse button was up</summary>
        protected virtual void OnMouseUp(MouseButtons Button) { }
        ///<summary>Called when the control was double clicked by the mouse</summary>
        protected virtual void OnMouseDoubleClick() { }
        ///<summary>Called when the mouse wheel was moved horizontally on the control</summary>
        protected virtual void OnMouseWheelX() { }
        ///<summary>Called when the mouse wheel was moved vertically on the control</summary>
        protected virtual void OnMouseWheelY() { }
        ///<summary>Called when keyboard was pressed by the control</summary>
        protected virtual void OnKeyPress(KeyPressEventArgs Args) { }
        ///<summary>Called when keyboard was down</summary>
        protected virtual void OnKeyDown(KeyEventArgs Args) { }
        ///<summary>Called when keyboard was up</summary>
        protected virtual void OnKeyUp(KeyEventArgs Args) { }
        ///<summary>Called when an OLE drag drop event was entered into the control</summary>
        protected virtual void OnDragEnter(DragEventArgs Args) { }
        ///<summary>Called when an OLE drag drop event moved on the control</summary>
        protected virtual void OnDragOver(DragEventArgs Args) { }
        ///<summary>Called when an OLE drag drop event was dropped on the control</summary>
        protected virtual void OnDragDrop(DragEventArgs Args) { }
        ///<summary>Called when an OLE drag drop event was moved out of the control</summary>
        protected virtual void OnDragLeave() { }
        ///<summary>Called when an OLE drag drop event was show feedback on the control</summary>
        protected virtual void OnDragFeedback(GiveFeedbackEventArgs Args) { }
        ///<summary>Called when the clipboard has new content</summary>
        protected virtual void OnClipboardChanged() { }
#endregion

        ///<summary>Calls OnAutoScroll</summary>
        public void SetAutoScroll() {
            // Lets outside code run the control's OnAutoScroll hook directly.
            OnAutoScroll();
        }
        ///<summary>Set the rectangle that device can draw</summary>
        public void SetClip(TDClipRectangle Rect, Int32 Width, Int32 Height) {
            // The bounds come from Rect.GetRect(Width, Height), while the buffer origin comes from
            // Rect.DisplayRect. Unlike SetClip(TDClipRectangle), this overload leaves MyClipRect
            // unchanged. Both Rect and the derived clip must be non-empty, and a device must be
            // attached.
            TDClipRectangle clip = Rect.GetRect(Width, Height);
            if (MyDevice != null && !Rect.IsEmpty && !clip.IsEmpty) {
                MyDisplayRect = Rect.DisplayRect;
                // Offset of the display origin inside the device buffer. For example, with a
                // device width of 800 and a display rect at (10, 20), pMem moves 20 * 800 + 10 =
                // 16010 pixels from the device's buffer start.
                Int32 PosY0 = MyDisplayRect.Y * MyDevice.MyWidth;
                EvreRaDevice d = MyDevice;
                pMem = d.pMem + (MyDisplayRect.X + PosY0);
                // The control uses the device's full row width as its stride, because it writes
                // inside the device's buffer.
                MyMemWidth = d.MyWidth;
                MyBeginX = clip.BeginX;
                MyBeginY = clip.BeginY;
                MyMaxX = clip.MaxX;
                MyMaxY = clip.MaxY;
                MyWidth = clip.DrawWidth;
                MyHeight = clip.DrawHeight;
            } else {
                // Reset state. A null buffer and Int32.MinValue maxima make every later bounds
                // test fail, so the pixel helpers draw nothing, and the device clip and paint
                // methods return early on the null pMem.
                MyDisplayRect = new Rectangle();
                pMem = null;
                MyMemWidth = 0;
                MyBeginX = 0;
                MyBeginY = 0;
                MyMaxX = Int32.MinValue;
                MyMaxY = Int32.MinValue;
                MyWidth = 0;
                MyHeight = 0;
            }
        }
        ///<summary>Set the rectangle that device can draw</summary>
        public void SetClip(TDClipRectangle Rect) {
            // MyClipRect is stored before the test, so an empty rect is still remembered even
            // though the drawing state is reset.
            MyClipRect = Rect;
            if (MyDevice != null && !Rect.IsEmpty) {
                MyDisplayRect = Rect.DisplayRect;
                Int32 PosY0 = MyDisplayRect.Y * MyDevice.MyWidth;
                EvreRaDevice d = MyDevice;
                pMem = d.pMem + (MyDisplayRect.X + PosY0);
                MyMemWidth = d.MyWidth;
                MyBeginX = Rect.BeginX;
                MyBeginY = Rect.BeginY;
                MyMaxX = Rect.MaxX;
                MyMaxY = Rect.MaxY;
                MyWidth = Rect.DrawWidth;
                MyHeight = Rect.DrawHeight;
            } else {
                MyDisplayRect = new Rectangle();
                pMem = null;
                MyMemWidth = 0;
                MyBeginX = 0;
                MyBeginY = 0;
                MyMaxX = Int32.MinValue;
                MyMaxY = Int32.MinValue;
                MyWidth = 0;
                MyHeight = 0;
            }
        }
        ///<summary>Set the rectangle that device can draw</summary>
        public void SetClip(Rectangle Rect) {
            // Uses the whole rectangle as the drawable area with its origin at (0,0), and drops
            // any stored TDClipRectangle. On failure MyDisplayRect keeps the given rectangle,
            // while the buffer state is reset.
            MyDisplayRect = Rect;
            MyClipRect = null;
            if (MyDevice != null && MyDisplayRect.Width > 0 && MyDisplayRect.Height > 0) {
                Int32 PosY0 = MyDisplayRect.Y * MyDevice.MyWidth;
                EvreRaDevice d = MyDevice;
                pMem = d.pMem + (MyDisplayRect.X + PosY0);
                MyMemWidth = d.MyWidth;
                MyBeginX = 0;
                MyBeginY = 0;
                // Bounds are exclusive, so a 100 by 50 rect allows columns 0..99 and rows 0..49.
                MyMaxX = MyDisplayRect.Width;
                MyMaxY = MyDisplayRect.Height;
                MyWidth = MyDisplayRect.Width;
                MyHeight = MyDisplayRect.Height;
            } else {
                pMem = null;
                MyMemWidth = 0;
                MyBeginX = 0;
                MyBeginY = 0;
                MyMaxX = Int32.MinValue;
                MyMaxY = Int32.MinValue;
                MyWidth = 0;
                MyHeight = 0;
            }
        }
        ///<summary>Set the rectangle that device can draw</summary>
        public void SetClip(IntPtr Ptr, Int32 MemWidth, Int32 DisplayX, Int32 DisplayY, Int32 BeginX, Int32 BeginY, Int32 MaxX, Int32 MaxY) {
            // Points the control at any caller-supplied buffer instead of the device's. MyDevice
            // and MyDisplayRect are neither needed nor changed. A null pointer or an empty bounds
            // range resets the state.
            UInt32* pGraphics = (UInt32*)Ptr.ToPointer();
            if (pGraphics != null && BeginX < MaxX && BeginY < MaxY) {
                // The origin sits DisplayY rows and DisplayX pixels into the buffer. For example,
                // MemWidth 640 with display (4, 2) gives an offset of 2 * 640 + 4 = 1284 pixels.
                pMem = pGraphics + (MemWidth * DisplayY + DisplayX);
                MyMemWidth = MemWidth;
                MyBeginX = BeginX;
                MyBeginY = BeginY;
                MyMaxX = MaxX;
                MyMaxY = MaxY;
                MyWidth = MaxX - BeginX;
                MyHeight = MaxY - BeginY;
            } else {
                pMem = null;
                MyMemWidth = 0;
                MyBeginX = 0;
                MyBeginY = 0;
                MyMaxX = Int32.MinValue;
                MyMaxY = Int32.MinValue;
                MyWidth = 0;
                MyHeight = 0;
            }
        }
        ///<summary>Set the rectangle that device can draw</summary>
        public void SetClip(Int32 X, Int32 Y, Int32 Width, Int32 Height) {
            // Changes only the bounds, within the current MyDisplayRect. The buffer origin is
            // recomputed from the existing display rect, and the new bounds run from (X, Y) to (X
            // + Width, Y + Height) exclusive, in control coordinates.
            if (MyDevice != null && Width > 0 && Height > 0) {
                Int32 PosY0 = MyDisplayRect.Y * MyDevice.MyWidth;
                EvreRaDevice d = MyDevice;
                pMem = d.pMem + (MyDisplayRect.X + PosY0);
                MyMemWidth = d.MyWidth;
                MyBeginX = X;
                MyBeginY = Y;
                MyMaxX = X + Width;
                MyMaxY = Y + Height;
                MyWidth = Width;
                MyHeight = Height;
            } else {
                pMem = null;
                MyMemWidth = 0;
                MyBeginX = 0;
                MyBeginY = 0;
                MyMaxX = Int32.MinValue;
                MyMaxY = Int32.MinValue;
                MyWidth = 0;
                MyHeight = 0;
            }
        }
        ///<summary>Set the rectangle that device can draw</summary>
        public void SetClip() {
            // Puts the control back into the reset state and also forgets the display rect and any
            // stored TDClipRectangle.
            MyDisplayRect = new Rectangle();
            MyClipRect = null;
            pMem = null;
            MyMemWidth = 0;
            MyBeginX = 0;
            MyBeginY = 0;
            MyMaxX = Int32.MinValue;
            MyMaxY = Int32.MinValue;
            MyWidth = 0;
            MyHeight = 0;
        }
        ///<summary>Returns the rectangle that device can draw</summary>
        public EvreRaClip GetClip() {
            // A default EvreRaClip is returned when there is no device or no buffer.
            if (MyDevice != null) {
                UInt32* pClip = pMem;
                if (pClip != null) {
                    // MyXb/MyYb take the inclusive start bounds and MyXe/MyYe the exclusive end
                    // bounds, so the returned clip follows the same rules as the helpers above.
                    return new EvreRaClip {
                        pMem = pClip,
                        MyMemWidth = MyMemWidth,
                        MyXb = MyBeginX,
                        MyXe = MyMaxX,
                        MyYb = MyBeginY,
                        MyYe = MyMaxY
                    };
                }
            }
            return new EvreRaClip();
        }

        #pragma warning disable CS1591
        ///<summary>Parse a string and convert it into the given type</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static Boolean TryParseValue(String Text, TypeCode Code, ref Object Value) {
            // Convert.ChangeType parses Text according to the current culture. Value changes only
            // on success, except in the Double overflow path below.
            try {
                Value = Convert.ChangeType(Text, Code);
                return true;
            } catch (OverflowException) {
                // An overflowing Double is parsed again by _wtof after commas are turned into
                // dots. A result of plus or minus infinity is clamped to Double.MaxValue or
                // Double.MinValue and counts as success. Any other result still overwrites Value
                // but returns false.
                if (Code == TypeCode.Double) {
                    Text = Text.Replace(',', '.');
                    // StringToHGlobalAuto gives an unmanaged, null-terminated UTF-16 copy that
                    // matches the Char* parameter of _wtof. It is released right after the call.
                    IntPtr ptr = Marshal.StringToHGlobalAuto(Text);
                    Value = CrtMethods._wtof((Char*)ptr.ToPointer());
                    Marshal.FreeHGlobal(ptr);
                    if (Double.IsNegativeInfinity((Double)Value)) {
                        Value = Double.MinValue;
                        return true;
                    }
                    if (Double.IsPositiveInfinity((Double)Value)) {
                        Value = Double.MaxValue;
                        return true;
                    }
                }
                // Overflow for any TypeCode other than Double is reported as failure, and Value
                // keeps its old content.
                return false;
            } catch (Exception) {
                // Any other conversion failure, such as badly formed text or an unsupported cast,
                // returns false and leaves Value as it was.
                return false;
            }
        }
        #pragma warning restore CS1591

        /// <summary>
        /// Set the device clip, after you set the device clip rect the device will only effect on the control arear
        /// </summary>
        protected void SetDeviceClip(Rectangle Rect) {
            // Intersects Rect with the control's clip bounds and, if anything remains, gives the
            // device that area in device coordinates as left, top, exclusive right and exclusive
            // bottom. An empty or fully outside rect leaves the device clip as it was. For
            // example, bounds (0,0)-(100,50), Rect (-10,40,30,20) and a display origin of
            // (200,100) give SetClip(200,140,220,150).
            if (MyDevice != null && pMem != null) {
                Int32 X = Rect.X;
                Int32 Y = Rect.Y;
                Int32 Width = Rect.Width;
                Int32 Height = Rect.Height;
                Int32 PosY1;
                do {
                    // Each break leaves the device untouched when the rect is empty or lies wholly
                    // outside one side of the clip.
                    if (Width < 1 || Height < 1) break;
                    Int32 PosXE = MyMaxX;
                    if (X >= PosXE) break;
                    Int32 PosXB = MyBeginX;
                    if (X + Width <= PosXB) break;
                    Int32 PosYE = MyMaxY;
                    if (Y >= PosYE) break;
                    Int32 PosYB = MyBeginY;
                    if (Y + Height <= PosYB) break;
                    Int32 BeginX = X;
                    Int32 EndX = X + Width;
                    if (X < PosXB) {
                        BeginX = PosXB;
                    }
                    if (EndX > PosXE) {
                        EndX = PosXE;
                    }
                    Int32 BeginY = Y;
                    PosY1 = Y + Height;
                    if (Y < PosYB) {
                        BeginY = PosYB;
                    }
                    if (PosY1 > PosYE) {
                        PosY1 = PosYE;
                    }
                    MyDevice.SetClip(MyDisplayRect.X + BeginX, MyDisplayRect.Y + BeginY, MyDisplayRect.X + EndX, MyDisplayRect.Y + PosY1);
                } while (false);
            }
        }

        /// <summary>
        /// Set the device clip, after you set the device clip rect the device will only effect on the control arear
        /// </summary>
        protected void SetDeviceClip(Int32 PosX, Int32 PosY, Int32 Width, Int32 Height) {
            // Same intersection and device call as SetDeviceClip(Rectangle), taking the rectangle
            // as separate position and size values.
            if (MyDevice != null && pMem != null) {
                Int32 PosX1, PosY1;
                do {
                    if (Width < 1 || Height < 1) break;
                    Int32 PosXE = MyMaxX;
                    if (PosX >= PosXE) break;
                    Int32 PosXB = MyBeginX;
                    if (Width + PosX <= PosXB) break;
                    Int32 PosYE = MyMaxY;
                    if (PosY >= PosYE) break;
                    Int32 PosYB = MyBeginY;
                    if (Height + PosY <= PosYB) break;
                    Int32 BeginX = PosX;
                    PosX1 = Width + PosX;
                    if (PosX < PosXB) {
                        BeginX = PosXB;
                    }
                    if (PosX1 > PosXE) {
                        PosX1 = PosXE;
                    }
                    Int32 BeginY = PosY;
                    PosY1 = Height + PosY;
                    if (PosY < PosYB) {
                        BeginY = PosYB;
                    }
                    if (PosY1 > PosYE) {
                        PosY1 = PosYE;
                    }
                    MyDevice.SetClip(MyDisplayRect.X + BeginX, MyDisplayRect.Y + BeginY, MyDisplayRect.X + PosX1, MyDisplayRect.Y + PosY1);
                } while (false);
            }
        }

        /// <summary>
        /// Set the device clip, after you set the device clip rect the device will only effect on the control arear
        /// </summary>
        protected void SetDeviceClip() {
            // Uses the whole display rect rather than the inner clip bounds, so a clip set by
            // SetClip(X, Y, Width, Height) is not applied here.
            if (MyDevice != null && pMem != null) {
                MyDevice.SetClip(MyDisplayRect.X, MyDisplayRect.Y, MyDisplayRect.Right, MyDisplayRect.Bottom);
            }
        }

        /// <summary>
        /// Set the device clip, after you set the device clip rect the device will only effect on the control arear
        /// </summary>
        protected void UpdateDeviceClip(Rectangle Rect) {
            // Same intersection as SetDeviceClip(Rectangle), followed by the device's ToDeviceClip
            // for the area just set. Nothing happens when the intersection is empty.
            if (MyDevice != null && pMem != null) {
                Int32 X = Rect.X;
                Int32 Y = Rect.Y;
                Int32 Width = Rect.Width;
                Int32 Height = Rect.Height;
                Int32 PosY1;
                do {
                    if (Width < 1 || Height < 1) break;
                    Int32 PosXE = MyMaxX;
                    if (X >= PosXE) break;
                    Int32 PosXB = MyBeginX;
                    if (X + Width <= PosXB) break;
                    Int32 PosYE = MyMaxY;
                    if (Y >= PosYE) break;
                    Int32 PosYB = MyBeginY;
                    if (Y + Height <= PosYB) break;
                    Int32 BeginX = X;
                    Int32 EndX = X + Width;
                    if (X < PosXB) {
                        BeginX = PosXB;
                    }
                    if (EndX > PosXE) {
                        EndX = PosXE;
                    }
                    Int32 BeginY = Y;
                    PosY1 = Y + Height;
                    if (Y < PosYB) {
                        BeginY = PosYB;
                    }
                    if (PosY1 > PosYE) {
                        PosY1 = PosYE;
                    }
                    MyDevice.SetClip(MyDisplayRect.X + BeginX, MyDisplayRect.Y + BeginY, MyDisplayRect.X + EndX, MyDisplayRect.Y + PosY1);
                    // ToDeviceClip is called only after SetClip, so the device uses the area that
                    // was just computed.
                    MyDevice.ToDeviceClip();
                } while (false);
            }
        }

        /// <summary>
        /// Set the device clip, after you set the device clip rect the device will only effect on the control arear
        /// </summary>
        protected void UpdateDeviceClip(Int32 PosX, Int32 PosY, Int32 Width, Int32 Height) {
            // Position-and-size form of UpdateDeviceClip, with the same trimming and the same
            // SetClip then ToDeviceClip order.
            if (MyDevice != null && pMem != null) {
                Int32 PosX1, PosY1;
                do {
                    if (Width < 1 || Height < 1) break;
                    Int32 PosXE = MyMaxX;
                    if (PosX >= PosXE) break;
                    Int32 PosXB = MyBeginX;
                    if (Width + PosX <= PosXB) break;
                    Int32 PosYE = MyMaxY;
                    if (PosY >= PosYE) break;
                    Int32 PosYB = MyBeginY;
                    if (Height + PosY <= PosYB) break;
                    Int32 BeginX = PosX;
                    PosX1 = Width + PosX;
                    if (PosX < PosXB) {
                        BeginX = PosXB;
                    }
                    if (PosX1 > PosXE) {
                        PosX1 = PosXE;
                    }
                    Int32 BeginY = PosY;
                    PosY1 = Height + PosY;
                    if (PosY < PosYB) {
                        BeginY = PosYB;
                    }
                    if (PosY1 > PosYE) {
                        PosY1 = PosYE;
                    }
                    MyDevice.SetClip(MyDisplayRect.X + BeginX, MyDisplayRect.Y + BeginY, MyDisplayRect.X + PosX1, MyDisplayRect.Y + PosY1);
                    MyDevice.ToDeviceClip();
                } while (false);
            }
        }

        /// <summary>
        /// Draw this control and the child controls imideately
        /// </summary>
        public void DrawControl([MarshalAs(UnmanagedType.U1)] Boolean PaintChildren, Int32 PosX, Int32 PosY, Int32 Width, Int32 Height) {
            // Trims the requested area to the clip bounds. If anything remains, it runs OnPaint,
            // optionally sends Paint to each child, then sets the device clip to that area and
            // calls ToDeviceClip. OnPaint does not receive the area, so the hook repaints in full
            // and the area only limits what the device is told about.
            if (MyDevice != null && pMem != null) {
                Int32 i;
                Int32 x0, x1, y1;
                x0 = PosX;
                x1 = PosX + Width;
                y1 = PosY;
                i = PosY + Height;
                Int32 MaxX1 = MyBeginX;
                if (PosX < MaxX1) {
                    x0 = MaxX1;
                }
                Int32 MaxX2 = MyMaxX;
                if (x1 > MaxX2) {
                    x1 = MaxX2;
                }
                Int32 MaxY1 = MyBeginY;
                if (PosY < MaxY1) {
                    y1 = MaxY1;
                }
                Int32 MaxY2 = MyMaxY;
                if (i > MaxY2) {
                    i = MaxY2;
                }

                // Negative or zero sizes, and areas outside the clip, give an empty range here, so
                // nothing is painted and the device is left alone.
                if (x0 < x1 && y1 < i) {
                    OnPaint();
                    if (PaintChildren) {
                        List<EvreRaControl> l1 = MyChildList;
                        if (l1 != null) {
                            // Children are sent Paint from the last list entry to the first.
                            for (Int32 i2 = l1.Count - 1; i2 >= 0; --i2) {
                                MyChildList[i2].Message(EvreRaMessage.Paint, null);
                            }
                        }
                    }
                    // The device clip is set only after all painting, so ToDeviceClip sees the
                    // finished pixels.
                    MyDevice.SetClip(MyDisplayRect.X + x0, MyDisplayRect.Y + y1, MyDisplayRect.X + x1, MyDisplayRect.Y + i);
                    MyDevice.ToDeviceClip();
                }
            }
        }
        /// <summary>
        /// Draw this control and the child controls imideately
        /// </summary>
        public void DrawControl(Int32 PosX, Int32 PosY, Int32 Width, Int32 Height) {
            // Same as DrawControl(Boolean, ...) with children always painted.
            if (MyDevice != null && pMem != null) {
                Int32 i;
                Int32 x0, x1, y1;
                x0 = PosX;
                x1 = PosX + Width;
                y1 = PosY;
                i = PosY + Height;
                Int32 MaxX1 = MyBeginX;
                if (PosX < MaxX1) {
                    x0 = MaxX1;
                }
                Int32 MaxX2 = MyMaxX;
                if (x1 > MaxX2) {
                    x1 = MaxX2;
                }
                Int32 MaxY1 = MyBeginY;
                if (PosY < MaxY1) {
                    y1 = MaxY1;
                }
                Int32 MaxY2 = MyMaxY;
                if (i > MaxY2) {
                    i = MaxY2;
                }
                if (x0 < x1 && y1 < i) {
                    OnPaint();
                    List<EvreRaControl> l1 = MyChildList;
                    if (l1 != null) {
                        for (Int32 i2 = l1.Count - 1; i2 >= 0; --i2) {
                            MyChildList[i2].Message(EvreRaMessage.Paint, null);
                        }
                    }
                    MyDevice.SetClip(MyDisplayRect.X + x0, MyDisplayRect.Y + y1, MyDisplayRect.X + x1, MyDisplayRect.Y + i);
                    MyDevice.ToDeviceClip();
                }
            }
        }
        /// <summary>
        /// Draw this control and all child controls imideately
        /// </summary>
        public void DrawControl() {
            // Paints this control and every child without any area test, then hands the whole
            // display rect to the device and calls ToDeviceClip.
            if (MyDevice != null && pMem != null) {
                OnPaint();
                List<EvreRaControl> l1 = MyChildList;
                if (l1 != null) {
                    for (Int32 i2 = l1.Count - 1; i2 >= 0; --i2) {
                        MyChildList[i2].Message(EvreRaMessage.Paint, null);
                    }
                }
                MyDevice.SetClip(MyDisplayRect.X, MyDisplayRect.Y, MyDisplayRect.Right, MyDisplayRect.Bottom);
                MyDevice.ToDeviceClip();
            }
        }
        /// <summary>
        /// Force to paint, but drawing the device buffer to window buffer is need to call myself
        /// </summary>
        public void UpdatePaint([MarshalAs(UnmanagedType.U1)] Boolean PaintChildren, Int32 PosX, Int32 PosY, Int32 Width, Int32 Height) {
            // Same trimming, painting and device SetClip as DrawControl(Boolean, ...), but without
            // ToDeviceClip. Per its summary, the caller must move the device buffer to the window.
            if (MyDevice != null && pMem != null) {
                Int32 i;
                Int32 x0, x1, y1;
                x0 = PosX;
                x1 = PosX + Width;
                y1 = PosY;
                i = PosY + Height;
                Int32 PosXB = MyBeginX;
                if (PosX < PosXB) {
                    x0 = PosXB;
                }
                Int32 PosXE = MyMaxX;
                if (x1 > PosXE) {
                    x1 = PosXE;
                }
                Int32 PosYB = MyBeginY;
                if (PosY < PosYB) {
                    y1 = PosYB;
                }
                Int32 PosYE = MyMaxY;
                if (i > PosYE) {
                    i = PosYE;
                }
                if (x0 < x1 && y1 < i) {
                    OnPaint();
                    if (PaintChildren) {
                        List<EvreRaControl> l1 = MyChildList;
                        if (l1 != null) {
                            for (Int32 i2 = l1.Count - 1; i2 >= 0; --i2) {
                                MyChildList[i2].Message(EvreRaMessage.Paint, null);
                            }
                        }
                    }
                    MyDevice.SetClip(MyDisplayRect.X + x0, MyDisplayRect.Y + y1, MyDisplayRect.X + x1, MyDisplayRect.Y + i);
                }
            }
        }
        /// <summary>
        /// Force to paint, but drawing the device buffer to window buffer is need to call myself
        /// </summary>
        public void UpdatePaint(Int32 PosX, Int32 PosY, Int32 Width, Int32 Height) {
            // Trims the area and repaints only this control, with no child Paint messages, then
            // records the area with the device's SetClip. ToDeviceClip is not called.
            if (MyDevice != null && pMem != null) {
                Int32 x0, x1, y0, y1;
                x0 = PosX;
                x1 = PosX + Width;
                y0 = PosY;
                y1 = PosY + Height;
                Int32 PosXB = MyBeginX;
                if (PosX < PosXB) {
                    x0 = PosXB;
                }
                Int32 PosXE = MyMaxX;
                if (x1 > PosXE) {
                    x1 = PosXE;
                }
                Int32 PosYB = MyBeginY;
                if (PosY < PosYB) {
                    y0 = PosYB;
                }
                Int32 PosYE = MyMaxY;
                if (y1 > PosYE) {
                    y1 = PosYE;
                }
                if (x0 < x1 && y0 < y1) {
                    OnPaint();
                    MyDevice.SetClip(MyDisplayRect.X + x0, MyDisplayRect.Y + y0, MyDisplayRect.X + x1, MyDisplayRect.Y + y1);
                }
            }
        }
        /// <summary>
        /// Force to paint, but drawing the device buffer to window buffer is need to call myself
        /// </summary>
        public void UpdatePaint([MarshalAs(UnmanagedType.U1)] Boolean PaintChildren) {
            // Repaints this control, and its children if asked, then marks the whole display rect
            // with the device's SetClip without calling ToDeviceClip.
            if (MyDevice != null && pMem != null) {
                OnPaint();
                if (PaintChildren) {
                    List<EvreRaControl> l1 = MyChildList;
                    if (l1 != null) {
                        for (Int32 i2 = l1.Count - 1; i2 >= 0; --i2) {
                            MyChildList[i2].Message(EvreRaMessage.Paint, null);
                        }
                    }
                }
                MyDevice.SetClip(MyDisplayRect.X, MyDisplayRect.Y, MyDisplayRect.Right, MyDisplayRect.Bottom);
            }
        }
        /// <summary>
        /// Force to paint, but drawing the device buffer to window buffer is need to call myself
        /// </summary>
        public void UpdatePaint() {
            // Repaints only this control and marks its whole display rect on the device. It is the
            // lightest refresh in this group.
            if (MyDevice != null && pMem != null) {
                OnPaint();
                MyDevice.SetClip(MyDisplayRect.X, MyDisplayRect.Y, MyDisplayRect.Right, MyDisplayRect.Bottom);
            }
        }
    }
}
