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
        internal bool MyHasError;

        public bool HasError {
            get { return MyHasError; }
        }

        public bool EndOfFile {
            // True only when the position equals the size exactly. A position past the size does
            // not count as end of file.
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

        public unsafe Font ReadFont() {
            if (MyHandle == null) return null;
            if (MyHasError) return null;
            // Reading at or past the end marks the whole reader as failed, so every later read
            // returns null as well.
            if (MyPosition >= MySize) {
                MyHasError = true;
                return null;
            }
            string Name = ReadString();
            // Error flags are checked after each field so that no Font is built from a half-read
            // record.
            if (MyHasError) return null;
            float Size = ReadSingle();
            if (MyHasError) return null;
            FontStyle Style = (FontStyle)ReadUInt8();
            if (MyHasError) return null;
            GraphicsUnit Unit = (GraphicsUnit)ReadUInt8();
            if (MyHasError) return null;
            // The field order must match IOFileWriter.WriteFont: name, size, style byte, unit
            // byte.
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
