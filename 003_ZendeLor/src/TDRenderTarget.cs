using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZendeLor
{
    /// <summary>
    /// The composite of an animation: a 32-bit ARGB bitmap that frames are drawn over, in place of
    /// a Direct2D bitmap render target.
    /// </summary>
    internal class TDRenderTarget
    {
        internal Bitmap MyBitmap;

        private Graphics MyGraphics;

        //Colour of the last Clear; Remove empties the target to it
        private UInt32 MyClearColor;

        public void Resize(int Width, int Height)
        {
            Release();
            MyBitmap = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            MyGraphics = Graphics.FromImage(MyBitmap);
        }

        public void Clear(UInt32 Color)
        {
            MyClearColor = Color;
            Remove();
        }

        public void Remove()
        {
            if (MyGraphics != null)
                MyGraphics.Clear(System.Drawing.Color.FromArgb((int)MyClearColor));
        }

        //Sets Rect to Color, replacing what is there (GIF disposal to background)
        public void Clear(RectangleF Rect, UInt32 Color)
        {
            MyGraphics.SetClip(Rect);
            MyGraphics.Clear(System.Drawing.Color.FromArgb((int)Color));
            MyGraphics.ResetClip();
        }

        //Draws the part Rect of Frame at the same place, over what is there or replacing it
        public void DrawImage(Image Frame, RectangleF Rect, bool Replace)
        {
            MyGraphics.CompositingMode = Replace ? CompositingMode.SourceCopy : CompositingMode.SourceOver;
            MyGraphics.DrawImage(Frame, Rect, Rect, GraphicsUnit.Pixel);
            MyGraphics.CompositingMode = CompositingMode.SourceOver;
        }

        public void Release()
        {
            if (MyGraphics != null)
                MyGraphics.Dispose();
            if (MyBitmap != null)
                MyBitmap.Dispose();
            MyGraphics = null;
            MyBitmap = null;
        }
    }
}
