/*
 * Reads back, from a file opened by path, the values IOFileWriter writes: length-prefixed UTF-16
 * strings, four-byte floats, single bytes and fonts made of those. Open must succeed before any
 * read, and it records the file size that EndOfFile and the string length check compare with
 * MyPosition. Every read goes through ReadBytes, which advances MyPosition by the bytes actually
 * read and latches MyHasError on any failure. After that, each read returns null or 0 without
 * touching the file until Open runs again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace IOSystem {
    public partial class IOFileReader : IDisposable {
        internal unsafe void* MyHandle;
        internal long MySize;
        internal long MyPosition;
        internal string MyPath;
        /// <summary>
        /// Sticky error flag: once set, ReadBytes refuses every later read, and only Open clears
        /// it.
        /// </summary>
        internal bool MyHasError;

        public bool HasError {
            get { return MyHasError; }
        }

        public bool EndOfFile {
            // True only when MyPosition equals MySize exactly; after a failed Open both are 0, so
            // it is true then too.
            get { return MyPosition == MySize; }
        }

        public long Position {
            get { return MyPosition; }
        }

        public long Size {
            get { return MySize; }
        }

        public string Path {
            get { return MyPath; }
        }

        public IOFileReader() { }

        private unsafe void DestroyHandle() {
            if (MyHandle != null) {
                Module1.CloseHandle(MyHandle);
                MyHandle = null;
            }
        }

        private unsafe void FinalizeHandle() {
            if (MyHandle != null) {
                Module1.CloseHandle(MyHandle);
                MyHandle = null;
            }
        }

		public unsafe void Close() {
            if (MyHandle != null) {
                Module1.CloseHandle(MyHandle);
                MyHandle = null;
            }
		}

        /// <summary>
        /// Opens an existing file for reading at position 0; false when it cannot be opened.
        /// </summary>
        public unsafe bool Open(string path) {
            // Closing first lets one instance be reopened, and the fields are reset before
            // CreateFileW so a failed open leaves position and size at zero.
            Close();
            MyHasError = false;
            MyPosition = 0;
            MySize = 0;
            // GENERIC_READ, FILE_SHARE_READ, OPEN_EXISTING, FILE_ATTRIBUTE_NORMAL.
            void* Handle = Module1.CreateFileW(path, 0x80000000, 1, null, 3, 0x80, null);
            if (Handle == (void*)-1) return false;
            long Length = 0;
            // The size is taken once here, so growth of the file after Open is not seen by
            // EndOfFile or ReadString.
            Module1.GetFileSizeEx(Handle, &Length);
            MyHandle = Handle;
            MySize = Length;
            MyPath = path;
            return true;
        }

        // Reads exactly Count bytes; a short or failed read, or an earlier error, sets MyHasError.
        private unsafe bool ReadBytes(void* Buffer, uint Count) {
            if (MyHasError) return false;
            uint Done = 0;
            // A read that stops early counts as an error. For example, asking for 4 bytes with 2
            // left gives Done 2, adds 2 to MyPosition and returns false.
            if (Module1.ReadFile(MyHandle, Buffer, Count, &Done, null) == 0 || Done != Count) MyHasError = true;
            MyPosition += Done;
            return !MyHasError;
        }

        /// <summary>
        /// The format IOFileWriter.WriteString writes: an Int32 count of chars, then UTF-16 chars.
        /// </summary>
        public unsafe string ReadString() {
            int Length = 0;
            if (!ReadBytes(&Length, 4)) return null;
            // Rejects a negative count or one whose bytes exceed what remains, before any array is
            // allocated. With MySize 100 and MyPosition 10, Length 45 needs 90 bytes and passes,
            // while 46 needs 92 and fails; 2L keeps the product in long.
            if (Length < 0 || Length * 2L > MySize - MyPosition) {
                MyHasError = true;
                return null;
            }
            char[] Chars = new char[Length];
            fixed (char* pChars = Chars) {
                if (!ReadBytes(pChars, (uint)Length * 2)) return null;
            }
            return new string(Chars);
        }

        public unsafe float ReadSingle() {
            float Value = 0;
            ReadBytes(&Value, 4);
            return Value;
        }

        public unsafe byte ReadUInt8() {
            byte Value = 0;
            ReadBytes(&Value, 1);
            return Value;
        }

        public unsafe Font ReadFont() {
            if (MyHandle == null) return null;
            if (MyHasError) return null;
            // Starting a font at or past the end is itself an error, not just a null with HasError
            // still false.
            if (MyPosition >= MySize) {
                MyHasError = true;
                return null;
            }
            string Name = ReadString();
            if (MyHasError) return null;
            float Size = ReadSingle();
            if (MyHasError) return null;
            FontStyle Style = (FontStyle)ReadUInt8();
            if (MyHasError) return null;
            GraphicsUnit Unit = (GraphicsUnit)ReadUInt8();
            if (MyHasError) return null;
            // Name and Size come straight from the file, so a value the Font constructor rejects
            // surfaces as its exception rather than as HasError.
            return new Font(Name, Size, Style, Unit);
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual unsafe void Dispose(bool disposing) {
            if (disposing) {
                if (MyHandle != null) {
                    Module1.CloseHandle(MyHandle);
                    MyHandle = null;
                }
            } else {
                FinalizeHandle();
            }
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
