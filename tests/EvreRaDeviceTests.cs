using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using EvreRa;
using Xunit;

namespace Tests
{
    public unsafe class DeviceTests
    {
        const uint Teal = 0xFF008080;

        // A program's control: paints itself teal and notes the messages it gets.
        class HostedControl : EvreRaControl
        {
            public readonly List<string> Got = new List<string>();
            protected override void OnDevice() { Got.Add("Device"); }
            protected override void OnResize() { Got.Add("Resize"); }
            protected override void OnPaint() { Got.Add("Paint"); FillRectangle(0, 0, 4000, 4000, Teal); }
            protected override void OnFocus() { Got.Add("Focus"); }
            protected override void OnMouseDown(MouseButtons Button) { Got.Add("Down " + Button); }
            protected override void OnKeyDown(KeyEventArgs Args) { Got.Add("Key " + Args.KeyCode); }
            public void Repaint() { DrawControl(); }
        }

        // The window's own events, as Windows Forms raises them.
        class InputDevice : EvreRaDevice
        {
            public void Move(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0)); }
            public void Down(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void Key(Keys k) { OnKeyDown(new KeyEventArgs(k)); }
        }

        static Color Screen(Control c, int x, int y)
        {
            using (var b = new Bitmap(1, 1))
            {
                using (var g = Graphics.FromImage(b)) g.CopyFromScreen(c.PointToScreen(new Point(x, y)), Point.Empty, b.Size);
                return b.GetPixel(0, 0);
            }
        }

        [Fact] // the device hands its control the buffer, shows what it drew and routes input
        public void DeviceHostsAControl()
        {
            using (var form = new Form { ClientSize = new Size(80, 60), StartPosition = FormStartPosition.Manual, Location = new Point(20, 20) })
            {
                var device = new InputDevice { Dock = DockStyle.Fill };
                form.Controls.Add(device);
                var c = new HostedControl();
                device.RootControl = c;
                form.Show();
                c.Repaint();
                Application.DoEvents();
                Assert.Equal(new[] { "Device", "Resize", "Paint" }, c.Got.GetRange(0, 3));
                Assert.Equal(Teal, (uint)Screen(device, 40, 30).ToArgb());
                device.Move(10, 10);
                device.Down(10, 10);
                device.Key(Keys.A);
                Assert.Equal(new[] { "Focus", "Down Left", "Key A" }, c.Got.GetRange(c.Got.Count - 3, 3));
                // a larger window: a new buffer, the control told its size and painted, all of it shown
                form.ClientSize = new Size(120, 90);
                Application.DoEvents();
                Assert.Equal(new[] { "Resize", "Paint" }, c.Got.GetRange(c.Got.Count - 2, 2));
                Assert.Equal(Teal, (uint)Screen(device, 110, 80).ToArgb());
            }
        }

        [Fact] // shapes combined into a window region
        public void RegionShapesTheWindow()
        {
            using (var form = new Form { ClientSize = new Size(100, 100) })
            {
                var r = new EvreRaRegion();
                r.AddRectangle(EvreRaRegionPosX.Left, EvreRaRegionPosY.Top, false, false, 0, 0, 100, 50, EvreRaRegionCombine.Normal);
                r.AddElliptic(EvreRaRegionPosX.Left, EvreRaRegionPosY.Top, false, false, 0, 0, 100, 100, EvreRaRegionCombine.OR);
                r.UpdateRegion(form, 100, 100);
                Assert.NotNull(form.Region);
                Assert.True(form.Region.IsVisible(2, 2));   // the rectangle's corner
                Assert.True(form.Region.IsVisible(50, 95)); // the ellipse's bottom
                Assert.False(form.Region.IsVisible(2, 97)); // outside both
            }
        }

        [Fact] // an image block from a Bitmap, encoded and decoded again
        public void ImageBlockRoundTrip()
        {
            using (var b = new Bitmap(4, 4))
            {
                b.SetPixel(1, 2, Color.FromArgb(255, 10, 20, 30));
                var img = new EvreRaImage(b);
                Assert.Equal(0xFF0A141Eu, ((uint*)img.Memory)[2 * 4 + 1]);
                var back = EvreRaImage.FromStream(img.ToStreamMemory(ImageFormat.Png));
                Assert.Equal((4, 4), (back.Width, back.Height));
                Assert.Equal(img.ToArray(), back.ToArray());
            }
        }

        [Fact] // an image of 4 GB or more, past malloc's 32-bit size, stays empty instead of getting a cut block
        public void ImageTooLargeStaysEmpty()
        {
            var img = new EvreRaImage(65536, 16384, false);
            Assert.Equal((0, 0L), (img.Width, (long)img.Memory));
        }
    }
}
