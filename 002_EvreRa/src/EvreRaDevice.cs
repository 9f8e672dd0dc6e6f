using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreRa
{
    /// <summary>
    /// The window that hosts EvreRaControls and shows the 32-bit buffer they draw into.
    /// </summary>
    public unsafe class EvreRaDevice : Control
    {
        internal uint* pMem;
        internal int MyWidth;
        internal ITDMessage MyMouseControl;
        internal ITDMessage MyDragDropControl;
        internal ITDMessage MyFocusControl;

        public void SetClip(int x0, int y0, int x1, int y1)
        {
        }

        public void ToDeviceClip()
        {
        }

        public Point PointToClient(int X, int Y)
        {
            return PointToClient(new Point(X, Y));
        }
    }
}
