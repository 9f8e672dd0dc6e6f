/*
 * Opens a 320 by 200 window whose only child is an EvreRa device, hands the device a control that
 * paints a fixed scene, and closes the window from a timer after 1.5 seconds. The control's
 * OnPaint draws through the protected drawing calls of its base class, while the image and text it
 * uses are built once in its constructor. When a path is given, the tick handler grabs the
 * device's area of the screen before closing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using EvreRa;

static class EvreRaExample
{
    // A light control that draws shapes, an image and text into its device's buffer.
    private class DemoControl : EvreRaControl
    {
        private readonly EvreRaImage MyImage;
        private readonly EvreRaTextLetter MyText = new EvreRaTextLetter();

        public DemoControl()
        {
            using (Bitmap b = new Bitmap(48, 48))
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.Gold);
                g.FillEllipse(Brushes.DarkRed, 8, 8, 32, 32);
                MyImage = new EvreRaImage(b);
            }
            // The font is sized with GraphicsUnit.Pixel, so 16f means 16 pixels, not points.
            MyText.Install(false, true, EvreRaTextAlignment.Left, "EvreRa draws text into a 32-bit buffer.",
                new EvreRaFont(FontFamily.GenericSansSerif, 16f, GraphicsUnit.Pixel), 8, 0xFF000080, 8, 1000, ' ', 150, 1.0, 1.0);
        }

        protected override void OnPaint()
        {
            // The background goes first because each later call paints over what is already there;
            // drawn last, it would cover every shape.
            FillRectangle(0, 0, 320, 200, 0xFFF0F0F0);
            FillEllipse(10, 10, 80, 50, 0xFF2080C0);
            DrawRectangleRound(100, 10, 90, 50, 12, 12, 0xFFC02020);
            DrawLine(10, 70, 190, 90, 0xFF008000);
            DrawImage(true, MyImage, 210, 10);
            DrawTextLetter(MyText, 10, 100, 10, 100, 300, 90);
        }
    }

    public static void Run(string screenshot)
    {
        Form form = new Form { ClientSize = new Size(320, 200), Text = "EvreRa" };
        EvreRaDevice device = new EvreRaDevice { Dock = DockStyle.Fill };
        form.Controls.Add(device);
        device.RootControl = new DemoControl();
        // The window shows for a moment; with a path given, what it shows is saved as a PNG.
        Timer timer = new Timer { Interval = 1500 };
        timer.Tick += (s, e) =>
        {
            // Stopping first makes the handler run once; Close then makes Application.Run return.
            timer.Stop();
            if (screenshot != null)
                using (Bitmap shot = new Bitmap(device.Width, device.Height))
                {
                    using (Graphics g = Graphics.FromImage(shot))
                        g.CopyFromScreen(device.PointToScreen(Point.Empty), Point.Empty, shot.Size);
                    shot.Save(screenshot, ImageFormat.Png);
                }
            form.Close();
        };
        timer.Start();
        Application.Run(form);
        // Reached only after the form closes, since Application.Run blocks until then.
        Console.WriteLine("EvreRa: window shown" + (screenshot != null ? ", saved to " + screenshot : ""));
    }
}
