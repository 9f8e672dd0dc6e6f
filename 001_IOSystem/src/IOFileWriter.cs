/*
 * Writes the binary values IOFileReader reads back: strings as an Int32 char count followed by
 * UTF-16 chars, four-byte floats, single bytes, and fonts as name, size, style byte and unit byte.
 * Create must succeed first. Every write goes through WriteBytes, which adds the bytes written to
 * MySize and latches MyHasError on a failed write, so later writes return false without calling
 * WriteFile. MySize doubles as the write position, and the Position setter moves the file pointer
 * and MySize together.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace IOSystem {
    public partial class IOFileWriter : IDisposable {
        internal unsafe void* MyHandle;
        /// <summary>
        /// Bytes written since Create, or the offset last set through Position; it backs both Size
        /// and Position.
        /// </summary>
        internal long MySize;
        internal string MyPath;
        internal bool MyHasError;

        public bool HasError {
            get { return MyHasError; }
        }

        public long Size {
            get { return MySize; }
        }

        public unsafe long Position {
            get { return MySize; }
            set {
                if (MyHandle != null) {
                    // MySize follows the new pointer only when SetFilePointer returns something
                    // other than 0xFFFFFFFF; otherwise MySize keeps its value.
                    if (Module1.SetFilePointer(MyHandle, (int)value, null, 0) != 0xFFFFFFFF) {
                        MySize = value;
                    }
                }
            }
        }

        public string Path {
            get { return MyPath; }
        }

        public static bool IsLastErrorDiskFull {
            // Compares the last error code with 112, so check it straight after the failing write,
            // before another call can replace that code.
            get { return Module1.GetLastError() == 112; }
        }

        public IOFileWriter() { }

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

        /// <summary>
        /// Creates the file, or empties one that exists, for writing at position 0; false when it
        /// cannot be created.
        /// </summary>
        public unsafe bool Create(string path) {
            // Closing any earlier handle lets the same instance be reused, and resetting first
            // means a failed create leaves MySize 0 and MyHasError false.
            Close();
            MyHasError = false;
            MySize = 0;
            // GENERIC_WRITE, FILE_SHARE_READ, CREATE_ALWAYS, FILE_ATTRIBUTE_NORMAL.
            void* Handle = Module1.CreateFileW(path, 0x40000000, 1, null, 2, 0x80, null);
            if (Handle == (void*)-1) return false;
            MyHandle = Handle;
            MyPath = path;
            return true;
        }

        // Writes Count bytes; a failed write, or an earlier error, sets MyHasError and leaves the
        // last error for IsLastErrorDiskFull.
        private unsafe bool WriteBytes(void* Buffer, uint Count) {
            if (MyHasError) return false;
            uint Done = 0;
            // Unlike the reader, a short write is not an error here: only a zero return from
            // WriteFile sets MyHasError, and MySize still grows by Done.
            if (Module1.WriteFile(MyHandle, Buffer, Count, &Done, null) == 0) MyHasError = true;
            MySize += Done;
            return !MyHasError;
        }

        /// <summary>
        /// An Int32 count of chars, then the UTF-16 chars; IOFileReader.ReadString reads it back.
        /// </summary>
        public unsafe bool WriteString(string Value) {
            // A null string writes nothing and leaves MyHasError unset. For example, "Hi" writes
            // the count 2 in 4 bytes, then 4 bytes of chars, adding 8 to MySize; an empty string
            // writes only the count.
            if (Value == null) return false;
            int Length = Value.Length;
            if (!WriteBytes(&Length, 4)) return false;
            fixed (char* pChars = Value) {
                return WriteBytes(pChars, (uint)Length * 2);
            }
        }

        public unsafe bool WriteSingle(float Value) {
            return WriteBytes(&Value, 4);
        }

        public unsafe bool WriteUInt8(byte Value) {
            return WriteBytes(&Value, 1);
        }

        /// <summary>
        /// Returns false when no file is open or when FlushFileBuffers fails; MyHasError is not
        /// changed.
        /// </summary>
        public unsafe bool FlushBuffer() {
            if (MyHandle == null) return false;
            return Module1.FlushFileBuffers(MyHandle) != 0;
        }

		public unsafe void Close() {
            if (MyHandle != null) {
                Module1.CloseHandle(MyHandle);
                MyHandle = null;
            }
		}

        /// <summary>
        /// Checks everything before writing, so a null or empty name, or a size that is not above
        /// zero, writes no bytes. The !(Size &gt; 0) form also rejects NaN.
        /// </summary>
        public unsafe bool WriteFont(string Name, float Size, FontStyle Style, GraphicsUnit Unit) {
            if (MyHandle == null) return false;
            if (MyHasError) return false;
            if (Name == null) return false;
            if (Name == string.Empty) return false;
            if (!(Size > 0.0f)) return false;
            // Order must match IOFileReader.ReadFont; a failure partway leaves the earlier fields
            // already in the file.
            if (this.WriteString(Name) == false) return false;
            if (this.WriteSingle(Size) == false) return false;
            if (this.WriteUInt8((byte)Style) == false) return false;
            if (this.WriteUInt8((byte)Unit) == false) return false;
            return true;
        }

        /// <summary>
        /// Same layout taken from an existing Font, without the name and size checks of the other
        /// overload.
        /// </summary>
        public unsafe bool WriteFont(Font Value) {
            if (MyHandle == null) return false;
            if (MyHasError) return false;
            if (Value == null) return false;
            if (this.WriteString(Value.Name) == false) return false;
            if (this.WriteSingle(Value.Size) == false) return false;
            if (this.WriteUInt8((byte)Value.Style) == false) return false;
            if (this.WriteUInt8((byte)Value.Unit) == false) return false;
            return true;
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
