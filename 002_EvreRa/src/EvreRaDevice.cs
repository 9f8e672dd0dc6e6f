using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace EvreRa
{
    /// <summary>
    /// The window that hosts EvreRaControls. It owns a packed 32-bit buffer the size of its
    /// client area, which the controls draw into, and shows the part of it set by SetClip when
    /// ToDeviceClip is called (and all of it when the window paints). Its root control fills the
    /// client area and reaches its children through its own child list.
    /// </summary>
    public unsafe class EvreRaDevice : Control
    {
        internal uint* pMem;
        // Row stride of pMem in pixels; rows are packed, so it is also the buffer width.
        internal int MyWidth;
        private int MyHeight;
        private EvreRaMemory MyMemory;
        // The buffer seen as a bitmap without copying. Format32bppRgb, because many routines
        // leave the alpha byte 0.
        private Bitmap MyBitmap;
        private Rectangle MyClip;
        private EvreRaControl MyRootControl;

        // The control under the mouse, the one under a drag, and the one that takes the keys.
        internal ITDMessage MyMouseControl;
        internal ITDMessage MyDragDropControl;
        internal ITDMessage MyFocusControl;

        public EvreRaDevice()
        {
            // The buffer covers every pixel, so no background is drawn under it.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.Selectable, true);
            AllowDrop = true;
        }

        /// <summary>
        /// The control that fills the client area. Setting it hands it this device, its size, and
        /// a first paint; the control it replaces is given no device.
        /// </summary>
        public EvreRaControl RootControl
        {
            get { return MyRootControl; }
            set
            {
                if (MyRootControl != null)
                    MyRootControl.Message(EvreRaMessage.Device, null);
                MyMouseControl = null;
                MyDragDropControl = null;
                MyFocusControl = null;
                MyRootControl = value;
                if (value != null)
                {
                    value.Message(EvreRaMessage.Device, this);
                    UpdateSize();
                }
            }
        }

        /// <summary>
        /// Sets the part of the buffer that ToDeviceClip shows: begin points and exclusive end
        /// points in buffer coordinates, limited to the buffer.
        /// </summary>
        public void SetClip(int x0, int y0, int x1, int y1)
        {
            MyClip = Rectangle.Intersect(Rectangle.FromLTRB(x0, y0, x1, y1), new Rectangle(0, 0, MyWidth, MyHeight));
        }

        /// <summary>
        /// Shows the clip set by SetClip in the window.
        /// </summary>
        public void ToDeviceClip()
        {
            if (MyBitmap != null && IsHandleCreated && MyClip.Width > 0 && MyClip.Height > 0)
            {
                using (Graphics g = CreateGraphics())
                    DrawBuffer(g, MyClip);
            }
        }

        private void DrawBuffer(Graphics g, Rectangle Rect)
        {
            g.CompositingMode = CompositingMode.SourceCopy;
            g.DrawImage(MyBitmap, Rect, Rect, GraphicsUnit.Pixel);
        }

        public Point PointToClient(int X, int Y)
        {
            return PointToClient(new Point(X, Y));
        }

        /// <summary>
        /// Gives the buffer the client size, then sends the root control its rectangle and a
        /// paint.
        /// </summary>
        private void UpdateSize()
        {
            int Width = ClientSize.Width;
            int Height = ClientSize.Height;
            if (Width != MyWidth || Height != MyHeight)
            {
                ReleaseBuffer();
                if (Width > 0 && Height > 0)
                {
                    MyMemory = new EvreRaMemory((long)Width * Height * 4, true);
                    if (MyMemory.pMem != null)
                    {
                        pMem = MyMemory.pMem;
                        MyWidth = Width;
                        MyHeight = Height;
                        MyBitmap = new Bitmap(Width, Height, Width * 4, PixelFormat.Format32bppRgb, (IntPtr)pMem);
                    }
                }
            }
            if (MyRootControl != null)
            {
                MyRootControl.Message(EvreRaMessage.Resize, new Rectangle(0, 0, MyWidth, MyHeight));
                MyRootControl.Message(EvreRaMessage.Paint, null);
            }
            Invalidate();
        }

        private void ReleaseBuffer()
        {
            if (MyBitmap != null)
            {
                MyBitmap.Dispose();
                MyBitmap = null;
            }
            if (MyMemory != null)
            {
                MyMemory.Dispose();
                MyMemory = null;
            }
            pMem = null;
            MyWidth = 0;
            MyHeight = 0;
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            UpdateSize();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (MyBitmap != null)
                DrawBuffer(e.Graphics, Rectangle.Intersect(e.ClipRectangle, new Rectangle(0, 0, MyWidth, MyHeight)));
            base.OnPaint(e);
        }

        // Mouse: a move with no button held goes to the root, which finds the control under
        // it and makes it MyMouseControl; presses, moves with a button held, releases, double
        // clicks and the wheel go to that control.
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.None)
            {
                if (MyRootControl != null)
                    MyRootControl.Message(EvreRaMessage.MouseMove, e);
            }
            else if (MyMouseControl != null)
                MyMouseControl.Message(EvreRaMessage.MouseMoveDown, e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (MyMouseControl != null)
            {
                MyMouseControl.Message(EvreRaMessage.MouseLeave, null);
                MyMouseControl = null;
            }
        }

        // A press also gives the pressed control the focus.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            ITDMessage Control = MyMouseControl;
            if (Control == null)
                return;
            if (MyFocusControl != Control)
            {
                if (MyFocusControl != null)
                    MyFocusControl.Message(EvreRaMessage.LostFocus, EvreRaMessageLostFocus.MouseDown);
                MyFocusControl = Control;
                Control.Message(EvreRaMessage.Focus, null);
            }
            Control.Message(EvreRaMessage.MouseDown, e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (MyMouseControl != null)
                MyMouseControl.Message(EvreRaMessage.MouseUp, e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (MyMouseControl != null)
                MyMouseControl.Message(EvreRaMessage.MouseDoubleClick, e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (MyMouseControl != null)
                MyMouseControl.Message(EvreRaMessage.MouseWheelY, e.Delta);
        }

        // The horizontal wheel has no Windows Forms event: WM_MOUSEHWHEEL, delta in the high word.
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x020E && MyMouseControl != null)
                MyMouseControl.Message(EvreRaMessage.MouseWheelX, (int)(short)((long)m.WParam >> 16));
            base.WndProc(ref m);
        }

        // Keys go to the focused control; every key is one, so arrows and Tab reach it too.
        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (MyFocusControl != null)
                MyFocusControl.Message(EvreRaMessage.KeyDown, e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (MyFocusControl != null)
                MyFocusControl.Message(EvreRaMessage.KeyUp, e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (MyFocusControl != null)
                MyFocusControl.Message(EvreRaMessage.KeyPress, e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (MyFocusControl != null)
                MyFocusControl.Message(EvreRaMessage.Focus, null);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (MyFocusControl != null)
                MyFocusControl.Message(EvreRaMessage.LostFocus, EvreRaMessageLostFocus.Control);
        }

        // Drags: enter and over go to the root, which finds the control under the drag and
        // makes it MyDragDropControl; leave and drop go to that control.
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            if (MyRootControl != null)
                MyRootControl.Message(EvreRaMessage.DragEnter, e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            if (MyRootControl != null)
                MyRootControl.Message(EvreRaMessage.DragOver, e);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            if (MyDragDropControl != null)
            {
                MyDragDropControl.Message(EvreRaMessage.DragLeave, null);
                MyDragDropControl = null;
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            if (MyDragDropControl != null)
            {
                MyDragDropControl.Message(EvreRaMessage.DragDrop, e);
                MyDragDropControl = null;
            }
        }

        // Feedback comes to the drag's source: the pressed control that started it.
        protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            base.OnGiveFeedback(e);
            if (MyMouseControl != null)
                MyMouseControl.Message(EvreRaMessage.DragFeedback, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && MyRootControl != null)
                MyRootControl.Message(EvreRaMessage.Closed, null);
            ReleaseBuffer();
            base.Dispose(disposing);
        }
    }
}
