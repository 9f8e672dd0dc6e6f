/*
 * Extracts an embedded preview bitmap from document data, read from memory or from a path through
 * one ZendeLorReader, and draws it into caller-owned 32-bit pixel buffers. OpenSource reads a
 * four-byte mark and dispatches to one of five header parsers. Each parser skips fixed fields,
 * checks size or format values and, when a preview is flagged, reads an image blob of 100 to
 * 100,000,000 bytes, recording the bitmap, its size and whether it has alpha. The MakeImage and
 * MakeImageQuality overloads scale that bitmap into the buffer, and Release clears state before
 * every open and on dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace ZendeLor
{
    public class TDDocumentThumbnail : IDisposable
    {
        public bool HasAlpha
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return MyHasAlpha;
            }
        }

        public bool HasImage
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // True only after a parser has stored a non-null bitmap; a successful open with no
                // flagged preview leaves this false.
                return MyBitmap != null;
            }
        }

        public int Width
        {
            get
            {
                return MyWidth;
            }
        }

        public int Height
        {
            get
            {
                return MyHeight;
            }
        }

        public Size Size
        {
            get
            {
                return new Size(MyWidth, MyHeight);
            }
        }

        public TDFileType FileType
        {
            get
            {
                return MyFileType;
            }
        }

        private void OnDispose()
        {
            Release();
        }

        private void OnFinalize()
        {
            Release();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool MakeHelpWriterPreview()
        {
            // The leading 32-bit value is read only to move past it.
            MyReader.GetInt32();

            //8 byte size
            //8 byte expanded size
            long MySize = MyReader.GetInt64();
            long MyExpandedSize = MyReader.GetInt64();

            // The reader's total length must equal one of the two stored sizes; for example,
            // stored sizes 4096 and 9000 accept a 9000-byte source and reject an 8000-byte one.
            if (MyReader.MySize != MySize && MyReader.MySize != MyExpandedSize)
                return false;

            MyReader.GetUInt8();

            //2 byte flags
            bool Available = (MyReader.GetUInt16() & 1) != 0;

            // With bit 0 of the flags clear there is no preview; this still counts as success as
            // long as the reader hit no error, and HasImage stays false.
            if (!Available)
                return !MyReader.MyError;

            byte Alpha = MyReader.GetUInt8();
            // Two 32-bit values and four bytes after the alpha byte are skipped; only the alpha
            // byte is kept, and any non-zero value marks the preview as having alpha.
            MyReader.GetInt32();
            MyReader.GetInt32();
            MyReader.GetUInt8();
            MyReader.GetUInt8();
            MyReader.GetUInt8();
            MyReader.GetUInt8();

            int Size = MyReader.GetInt32();

            if (Size <= 0)
                return !MyReader.MyError;

            // Zero and negative sizes were handled above; subtracting 100 and comparing unsigned
            // rejects everything outside 100 to 100,000,000 in one test. For example, 50 becomes
            // -50, which wraps to 4,294,967,246 and fails, while 100,000,000 gives exactly
            // 99,999,900 and passes.
            if ((uint)(Size - 100) > 99999900U)
                return false;

            Bitmap Look = MyReader.GetBitmap(Size);
            MyBitmap = Look;

            // If GetBitmap returns null, no size or alpha is recorded, and the result rests only
            // on the reader's error flag.
            if (Look == null)
                return !MyReader.MyError;

            MyHasAlpha = Alpha > 0;
            MyWidth = Look.Width;
            MyHeight = MyBitmap.Height;
            // Every read above goes through the same reader, so this one error-flag check at the
            // end covers all the skipped and checked fields.
            return !MyReader.MyError;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool MakeHelpReaderPreview()
        {

            // Same layout as the help writer header up to the flags, but after the alpha byte only
            // two 32-bit values are skipped before the image size.
            MyReader.GetInt32();

            //8 byte size
            //8 byte expanded size
            long MySize = MyReader.GetInt64();
            long MyExpandedSize = MyReader.GetInt64();

            if (MyReader.MySize != MySize && MyReader.MySize != MyExpandedSize)
                return false;

            MyReader.GetUInt8();

            //2 byte flags
            bool Available = (MyReader.GetUInt16() & 1) != 0;

            if (!Available)
                return !MyReader.MyError;


            byte Alpha = MyReader.GetUInt8();
            MyReader.GetInt32();
            MyReader.GetInt32();


            int Size = MyReader.GetInt32();

            if (Size <= 0)
                return !MyReader.MyError;

            // Same unsigned range test as in MakeHelpWriterPreview: only sizes from 100 to
            // 100,000,000 pass.
            if ((uint)(Size - 100) > 99999900U)
                return false;

            Bitmap Look = MyReader.GetBitmap(Size);
            MyBitmap = Look;

            if (Look == null)
                return !MyReader.MyError;

            bool myHasAlpha = Alpha > 0;
            MyHasAlpha = myHasAlpha;
            MyWidth = Look.Width;
            MyHeight = MyBitmap.Height;
            return !MyReader.MyError;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool MakeTextWriterPreview()
        {
            MyReader.GetUInt8();

            // Format values 0 to 3 are accepted; any higher value fails the whole open.
            byte Format = MyReader.GetUInt8();
            if (Format > 3)
            {
                return false;
            }

            byte Flags = MyReader.GetUInt8();
            // Bit 3 (value 8) of the flags byte marks an embedded preview; without it the parse
            // succeeds with no image.
            if ((Flags & 8) == 0)
            {
                return !MyReader.MyError;
            }

            int Size = MyReader.GetInt32();

            if (Size <= 0)
            {
                return !MyReader.MyError;
            }

            if ((uint)(Size - 100) <= 99999900U)
            {
                Bitmap Look = MyReader.GetBitmap(Size);
                MyBitmap = Look;
                if (Look == null)
                {
                    return !MyReader.MyError;
                }

                // Previews from this format are always treated as opaque, which later selects the
                // 24-bit drawing path.
                MyHasAlpha = false;
                MyWidth = Look.Width;
                MyHeight = MyBitmap.Height;
                return !MyReader.MyError;
            }

            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool MakePicturePaintProjectPreview()
        {
            // The first 64-bit value must equal the reader's total size, and the byte that follows
            // must be 1, or the file is rejected.
            long Signature = MyReader.GetInt64();

            if (MyReader.MySize != Signature)
            {
                return false;
            }

            if (MyReader.GetUInt8() != 1)
            {
                return false;
            }

            int Size = MyReader.GetInt32();

            if (Size <= 0)
            {
                return !MyReader.MyError;
            }

            if ((uint)(Size - 100) <= 99999900U)
            {
                Bitmap Look = MyReader.GetBitmap(Size);
                MyBitmap = Look;
                if (Look == null)
                {
                    return !MyReader.MyError;
                }

                // Previews from this format are always marked as having alpha, which later selects
                // the 32-bit drawing path.
                MyHasAlpha = true;
                MyWidth = Look.Width;
                MyHeight = MyBitmap.Height;
                return !MyReader.MyError;
            }

            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool MakePicturePaintCollectionPreview()
        {
            long Mark = MyReader.GetInt64();
            if (MyReader.MySize != Mark)
            {
                return false;
            }

            if (MyReader.GetUInt8() != 1)
            {
                return false;
            }

            // A negative entry count is rejected; zero entries is a success with no image.
            int Count = MyReader.GetInt32();
            if (Count < 0)
            {
                return false;
            }

            if (Count == 0)
            {
                return true;
            }

            // A first entry is parsed only when this byte is zero: two strings, a byte, two 32-bit
            // values and a 64-bit value are skipped to reach its image size. Any other byte value
            // returns success without an image.
            if (MyReader.GetUInt8() == 0)
            {
                MyReader.GetString();
                MyReader.GetString();
                MyReader.GetUInt8();
                MyReader.GetInt32();
                MyReader.GetInt32();
                MyReader.GetInt64();
                int Size = MyReader.GetInt32();
                // The error flag is checked before the size is used, since a failed read leaves
                // the size meaningless; a size of zero or less then falls through to success with
                // no image.
                if (MyReader.MyError)
                {
                    return false;
                }

                if (Size > 0)
                {
                    if ((uint)(Size - 100) <= 99999900U)
                    {
                        Bitmap Look = MyReader.GetBitmap(Size);
                        MyBitmap = Look;
                        if (Look == null)
                        {
                            return !MyReader.MyError;
                        }

                        MyHasAlpha = true;
                        MyWidth = Look.Width;
                        MyHeight = MyBitmap.Height;
                        return !MyReader.MyError;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public void Release()
        {
            // Disposes the held bitmap and clears the reference, so HasImage reads false
            // afterwards.
            Bitmap Look = MyBitmap;
            if (Look != null)
            {
                Look.Dispose();
                MyBitmap = null;
            }

            MyWidth = 0;
            MyHeight = 0;
            MyFileType = TDFileType.Unknown;
            // The reader is released last; because every OpenSource overload calls Release first,
            // each open starts the reader from a reset state.
            MyReader.Release();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool OpenSource(IntPtr Memory, long MemorySize)
        {
            // Any checking of the pointer and size is left to the overload that takes a
            // TDMemoryPointer.
            TDMemoryPointer memory = new TDMemoryPointer(Memory, MemorySize);
            return OpenSource(memory);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool OpenSource(TDMemoryPointer Memory)
        {
            Release();
            if (!MyReader.OpenSource(Memory))
            {
                return false;
            }

            bool result;
            // The first 32-bit value selects the parser, and an unknown mark fails the open; each
            // parser continues reading just after this value.
            uint Mark = MyReader.GetUInt32();
            switch (Mark)
            {
                case 0x43504454:
                    result = MakePicturePaintCollectionPreview();
                    break;
                case 0x50504454:
                    result = MakePicturePaintProjectPreview();
                    break;
                case 0x52484454:
                    result = MakeHelpReaderPreview();
                    break;
                case 0x57484454:
                    result = MakeHelpWriterPreview();
                    break;
                case 0x57544454:
                    result = MakeTextWriterPreview();
                    break;
                default:
                    result = false;
                    break;
            }

            // A failed parse calls Release again, so a bitmap stored before the failure is
            // disposed and no partial state remains. For example, a help file whose preview is
            // read but whose reader then reports an error ends with HasImage false.
            if (!result)
            {
                Release();
                return false;
            }

            // Set even when no preview was flagged, so FileType can be Document while HasImage is
            // false.
            MyFileType = TDFileType.Document;
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool OpenSource(string FilePath)
        {
            // Same dispatch as the memory overload, applied to a file the reader opens by path.
            Release();
            if (!MyReader.OpenSource(FilePath))
            {
                return false;
            }

            bool result;
            uint Mark = MyReader.GetUInt32();
            switch (Mark)
            {
                case 0x43504454:
                    result = MakePicturePaintCollectionPreview();
                    break;
                case 0x50504454:
                    result = MakePicturePaintProjectPreview();
                    break;
                case 0x52484454:
                    result = MakeHelpReaderPreview();
                    break;
                case 0x57484454:
                    result = MakeHelpWriterPreview();
                    break;
                case 0x57544454:
                    result = MakeTextWriterPreview();
                    break;
                default:
                    result = false;
                    break;
            }

            if (!result)
            {
                Release();
                return false;
            }

            MyFileType = TDFileType.Document;
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool MakeImage(IntPtr Memory, int MemoryWidth, int MemoryHeight, RectangleF DestRectF, RectangleF SourceRectF)
        {

            if (Memory.ToPointer() == null)
                return false;

            if (MyBitmap == null)
                return false;

            // The bitmap is built over the caller's buffer with a stride of four bytes per pixel,
            // so drawing writes straight into that memory. The buffer must hold at least
            // MemoryWidth × MemoryHeight × 4 bytes, for example 1,440,000 bytes for 600 by 600.
            Bitmap memoryBitmap = new Bitmap(MemoryWidth, MemoryHeight, MemoryWidth * 4, PixelFormat.Format32bppArgb, Memory);

            Graphics memoryGraphics = Graphics.FromImage(memoryBitmap);
            memoryGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;
            memoryGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            // Source and destination rectangles are both in pixels, so a caller can crop the
            // preview and scale the crop into any part of the buffer.
            memoryGraphics.DrawImage(MyBitmap, DestRectF, SourceRectF, GraphicsUnit.Pixel);

            if (memoryGraphics != null)
            {
                memoryGraphics.Dispose();
            }

            // Called once drawing is finished and the Graphics object is disposed, while the
            // wrapper bitmap over the caller's buffer still exists.
            ZendeLorGraphics.WriteBack(memoryBitmap);
            if (memoryBitmap != null)
            {
                memoryBitmap.Dispose();
            }


            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool MakeImage(IntPtr Memory, int MemoryWidth, int MemoryHeight, Rectangle Rect)
        {
            if (Memory.ToPointer() == null)
            {
                return false;
            }

            if (MyBitmap == null)
            {
                return false;
            }

            Bitmap thumbnail = new Bitmap(MemoryWidth, MemoryHeight, MemoryWidth * 4, PixelFormat.Format32bppArgb, Memory);

            Graphics graphicsFromImage = Graphics.FromImage(thumbnail);
            graphicsFromImage.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;
            graphicsFromImage.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            // Draws the whole preview scaled into Rect; unlike the overload that takes two
            // rectangles, this one cannot crop.
            graphicsFromImage.DrawImage(MyBitmap, Rect);

            if (graphicsFromImage != null)
            {
                graphicsFromImage.Dispose();
            }

            ZendeLorGraphics.WriteBack(thumbnail);
            if (thumbnail != null)
            {
                thumbnail.Dispose();
            }
            
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool MakeImageQuality(IntPtr Memory, int MemoryWidth, int MemoryHeight, RectangleF DestRectF, RectangleF SourceRectF)
        {
            if (Memory.ToPointer() == null)
            {
                return false;
            }

            if (MyBitmap == null)
            {
                return false;
            }

            Bitmap thumbnail = new Bitmap(MemoryWidth, MemoryHeight, MemoryWidth * 4, PixelFormat.Format32bppArgb, Memory);
            Graphics graphicsFromImage = Graphics.FromImage(thumbnail);
            // Differs from the matching MakeImage overload only in using high-quality bilinear
            // interpolation for the same crop-and-scale draw.
            graphicsFromImage.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
            graphicsFromImage.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            graphicsFromImage.DrawImage(MyBitmap, DestRectF, SourceRectF, GraphicsUnit.Pixel);

            if (graphicsFromImage != null)
            {
                graphicsFromImage.Dispose();
            }

            ZendeLorGraphics.WriteBack(thumbnail);
            if (thumbnail != null)
            {
                thumbnail.Dispose();
            }

            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool MakeImageQuality(IntPtr Memory, int MemoryWidth, int MemoryHeight, Rectangle Rect)
        {
            if (Memory.ToPointer() == null)
            {
                return false;
            }
            if (MyBitmap == null)
            {
                return false;
            }

            Bitmap thumbnail = new Bitmap(MemoryWidth, MemoryHeight, MemoryWidth * 4, PixelFormat.Format32bppArgb, Memory);
            Graphics graphicsFromImage = Graphics.FromImage(thumbnail);
            // Uses high-quality bicubic interpolation, where the matching MakeImage overload uses
            // plain bicubic.
            graphicsFromImage.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            graphicsFromImage.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            graphicsFromImage.DrawImage(MyBitmap, Rect);

            if (graphicsFromImage != null)
            {
                graphicsFromImage.Dispose();
            }

            ZendeLorGraphics.WriteBack(thumbnail);
            if (thumbnail != null)
            {
                thumbnail.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Hands the scaling to ZendeLorGraphics. It picks the 32-bit routine when the preview has
        /// alpha and the 24-bit one otherwise.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool MakeImageQuality(double QualityFactor, int MaxFactor, IntPtr Memory, int MemoryWidth, int MemoryHeight, Rectangle Rect)
        {
            if (Memory.ToPointer() == null)
                return false;


            Bitmap Look = MyBitmap;
            if (Look == null)
                return false;


            // Alpha comes from the parser: project and collection previews always have it, text
            // writer previews never do, and help previews follow their stored alpha byte.
            if (MyHasAlpha)
            {
                ZendeLorGraphics.DrawImageQualityStretch32Bit(QualityFactor, MaxFactor, Look, Memory, MemoryWidth, MemoryHeight, Rect);
            }
            else
            {
                // 24 bit:
                ZendeLorGraphics.DrawImageQualityStretch24Bit(QualityFactor, MaxFactor, Look, Memory, MemoryWidth, MemoryHeight, Rect);
            }

            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool MakeImageQuality(double QualityFactor, int MaxFactor, IntPtr Memory, int MemoryWidth, int MemoryHeight)
        {
            if (Memory.ToPointer() == null)
                return false;

            Bitmap Look = MyBitmap;

            if (Look == null)
                return false;


            // Same choice as the overload with a rectangle, but no Rect is passed, so
            // ZendeLorGraphics receives only the buffer and its size.
            if (MyHasAlpha)
            {
                ZendeLorGraphics.DrawImageQualityStretch32Bit(QualityFactor, MaxFactor, Look, Memory, MemoryWidth, MemoryHeight);
            }
            else
            {
                ZendeLorGraphics.DrawImageQualityStretch24Bit(QualityFactor, MaxFactor, Look, Memory, MemoryWidth, MemoryHeight);
            }

            return true;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches end in Release; the disposing flag does not change what is freed.
            if (disposing)
            {
                Release();
                return;
            }
            Release();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool MyHasAlpha;

        private int MyWidth;

        private int MyHeight;

        private Bitmap MyBitmap;

        /// <summary>
        /// Created once per thumbnail and reused across opens; Release resets it rather than
        /// replacing it.
        /// </summary>
        private ZendeLorReader MyReader = new ZendeLorReader();

        private TDFileType MyFileType;
    }
}
