/*
 * Tests the IOSystem library. Record writes go through IOFileWriter into a temporary file and are
 * read back with IOFileReader, including reads past the end. Other tests cover memory-backed
 * streams, Windows file-time conversion, find data turned into an entry through a listener,
 * special folders, shutdown, global memory handles, protected handles and memory, and
 * version-string sizes. Each test gets its own temporary file through MyPath, which Dispose
 * deletes. Write and Reader wrap the create and open asserts. The shutdown and handle tests read
 * back values that the calls left in Module1's static fields.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using IOSystem;
using Xunit;

namespace Tests {
    public unsafe class IOSystemTests : IDisposable {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test has its own file;
        /// GetTempFileName creates it empty.
        /// </summary>
        private readonly string MyPath = Path.GetTempFileName();
        private static readonly string Family = FontFamily.GenericSansSerif.Name;

        /// <summary>
        /// File.Delete does not throw when the file is already gone, as it is after
        /// ProtectedHandleAndMemory.
        /// </summary>
        public void Dispose() { File.Delete(MyPath); }

        /// <summary>
        /// Only IOMessageFileBefore does work: it copies the entry during the callback, because
        /// GetEntry returns null once the callback is over.
        /// </summary>
        private class Listener : IIOSystemMessage {
            public IOSystemMessage Message;
            public IOSystemEntry Entry;
            public void IOMessageFileBefore() { Entry = Message.GetEntry(); }
            public void IOMessageDirectoryBefore() { }
            public void IOMessageDirectoryAfter() { }
            public void IOMessageDirectoryError(IOSystemError Error) { }
            public void IOMessageFileWorking(IOSystemWorking Type) { }
            public void IOMessageFileAfter() { }
            public void IOMessageFileError(IOSystemError Error) { }
        }

        /// <summary>
        /// Fields chains its writes with &amp;&amp;, so the first failure skips the rest and fails
        /// the assert; disposing the writer closes the file before it is read.
        /// </summary>
        private void Write(Func<IOFileWriter, bool> Fields) {
            using (IOFileWriter w = new IOFileWriter()) {
                Assert.True(w.Create(MyPath) && Fields(w));
            }
        }

        /// <summary>
        /// The caller disposes the reader; an open that fails fails the test here.
        /// </summary>
        private IOFileReader Reader() {
            IOFileReader r = new IOFileReader();
            Assert.True(r.Open(MyPath));
            return r;
        }

        [Fact]
        public void FontRecordWrittenAndReadBack() {
            // A NaN size is refused before anything is written.
            Write(w => !w.WriteFont(Family, float.NaN, FontStyle.Regular, GraphicsUnit.Pixel) && w.WriteFont(Family, 12.5f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Pixel) && w.FlushBuffer());
            using (IOFileReader r = Reader()) {
                // Size is the whole file length, and EndOfFile becomes true only after the last
                // record is read.
                Assert.Equal(new FileInfo(MyPath).Length, r.Size);
                Font f = r.ReadFont();
                Assert.Equal((Family, 12.5f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Pixel), (f.Name, f.Size, f.Style, f.Unit));
                Assert.True(r.EndOfFile && !r.HasError);
            }
        }

        [Fact]
        public void MemoryBlockAsStream() {
            // A stream over its own 8-byte block; the eight bytes written fill it exactly.
            using (IOFileStream s = new IOFileStream(8L)) {
                s.Write(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 0, 8);
                s.Position = 2;
                byte[] b = new byte[3];
                Assert.Equal(3, s.Read(b, 0, 3));
                Assert.Equal(new byte[] { 3, 4, 5 }, b);
                // An IOMemoryPointer over the stream's Memory and Length gives all eight bytes
                // again through a second stream.
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new IOMemoryPointer(s.Memory, s.Length).GetStream().ToArray());
            }
            using (IOFileMemory m = new IOFileMemory(4L)) {
                // A borrowed block outlives its stream.
                new IOFileStream(m.Memory, m.SLargeSize).Write(new byte[] { 9, 9, 9, 9 }, 0, 4);
                Assert.Equal(9, Marshal.ReadByte(m.Memory, 3));
            }
        }

        [Fact]
        public void FileTimeAndMilliTicks() {
            // A Windows file time counts 100-nanosecond ticks since 1601 UTC; FileToDateTime takes
            // it as high and low 32-bit halves.
            ulong ft = 133000000000000000ul;
            Assert.Equal(DateTime.FromFileTimeUtc((long)ft).Ticks, IOTime.FileToDateTime(ft >> 32, (uint)ft).Ticks);
            long t = IOTime.MilliTicks;
            Thread.Sleep(50);
            // A 50 ms sleep should move MilliTicks by at least 45, with a wide upper bound for
            // slow machines.
            Assert.InRange(IOTime.MilliTicks - t, 45L, 5000L);
        }

        [Fact]
        public void EntryFromFindDataAndErrors() {
            Listener l = new Listener();
            // The message takes the listener when it is built, so the listener gets the message
            // afterwards to call GetEntry in its callback.
            IOSystemMessage m = new IOSystemMessage(l);
            l.Message = m;
            m.SetFind(true, false, false, false, true);
            ulong ft = IOTime.DateToFileTime(new DateTime(2020, 5, 6));
            // Attribute 0x21 combines the Win32 read-only (0x1) and archive (0x20) bits. The size
            // halves make (1 << 32) + 5 bytes.
            _WIN32_FIND_DATAW d = new _WIN32_FIND_DATAW { dwFileAttributes = 0x21, nFileSizeHigh = 1, nFileSizeLow = 5 };
            d.ftLastWriteTime = new _FILETIME { dwLowDateTime = (uint)ft, dwHighDateTime = (uint)(ft >> 32) };
            // The entry path joins the directory and the name as given, so the directory keeps its
            // trailing slash.
            m.FileBefore("b.txt", "/tmp/a/", null, &d);
            Assert.Equal("/tmp/a/b.txt", l.Entry.Path);
            Assert.Equal((1L << 32) + 5, l.Entry.Size);
            Assert.True(l.Entry.IsReadOnly && l.Entry.IsArchive && !l.Entry.IsDirectory);
            Assert.Equal(new DateTime(2020, 5, 6), l.Entry.LastWriteTime);
            Assert.Null(m.GetEntry()); // the find data was the walker's, for the callback only
            m.FileError(IOSystemErrorType.NoOpen, IOSystemAction.Copy, "b.txt", "/tmp/a/", "/tmp/c/", &d);
            // Error.ToString lists its fields comma-separated in this order, starting with a flag
            // that is False here.
            Assert.Equal("False, NoOpen, Copy, b.txt, /tmp/a/, /tmp/c/", m.Error.ToString());
            Assert.True(m.HasError);
            // Clear resets the error that FileError set.
            m.Clear();
            Assert.False(m.HasError);
        }

        [Fact]
        public void SpecialFolders() {
            Assert.True(Path.IsPathRooted(IOSpecialFolderInfo.Desktop));
            Assert.NotNull(IOSpecialFolderInfo.ProgramFilesX86);
        }

        [Fact]
        public void UnusedPhysicalMemory() {
            // At least 1 MiB of free physical memory is expected.
            Assert.InRange(IOMemory.UnusedPhyscialMemory, 1L << 20, long.MaxValue);
        }

        [Fact]
        public void ShutDownAsksForReboot() {
            // Run returns true, and the flags and reason it passed along are read back from
            // Module1's fields.
            Assert.True(IOShutDown.Run(IOShutDownEnum.Reboot));
            Assert.Equal(2u, Module1.ExitFlags);
            Assert.Equal(0x40001u, Module1.ExitReason);
        }

        [Fact]
        public void GlobalMemoryHandleCarriesTheValue() {
            IODragGlobalMemoryHandle h = new IODragGlobalMemoryHandle(new IntPtr(0x12345678));
            // The handle's global block holds the pointer value as a 64-bit number, read through
            // GlobalLock.
            Assert.Equal(0x12345678L, *(long*)Module1.GlobalLock(h.Handle.ToPointer()));
            // Release zeroes Handle, so the second call has nothing to free; a default handle
            // starts at zero.
            h.Release();
            h.Release(); // a second Release frees nothing
            Assert.Equal(IntPtr.Zero, h.Handle);
            Assert.Equal(IntPtr.Zero, new IODragGlobalMemoryDefault().Handle);
        }

        [Fact]
        public void ProtectedHandleAndMemory() {
            IOFileProtectedHandle h = new IOFileProtectedHandle(MyPath);
            // With no handle opened, Delete fails and the file stays.
            Assert.False(h.Delete());
            Assert.True(File.Exists(MyPath));
            // The container format that opens it is not in the library; open it as it would.
            h.MyHandle = Module1.CreateFileW(MyPath, 0xC0000000, 0, null, 3, 0x80, null);
            Assert.True(h.FlushBuffer());
            Assert.True(h.Delete());
            Assert.False(File.Exists(MyPath));
            using (IOFileProtectedMemory m = new IOFileProtectedMemory(100, 64)) {
                // After Reset, Index takes the first argument while Size stays at the 64 it was
                // built with, not 500.
                m.Reset(10, 500);
                Assert.Equal(new uint[] { 10, 64 }, new uint[] { m.Index, m.Size });
                m.Release();
                Assert.Equal(0u, m.MemorySize);
            }
            bool UseChar = false;
            // "abc" gives 3 with UseChar set, one unit per character. Once Ω is present, "aΩ"
            // gives 2 × 2 = 4 with UseChar cleared.
            Assert.True(IOFileProtectedMemory.GetStringLength("abc", ref UseChar) == 3u && UseChar);
            Assert.True(IOFileProtectedMemory.GetStringLength("a\u03a9", ref UseChar) == 4u && !UseChar);
        }

        [Fact]
        public void VersionString() {
            IOResourceVersionString v = new IOResourceVersionString(IOResourceVersionStringKey.CompanyName, null);
            // Sizes count UTF-16 bytes with a terminator: "CompanyName" is 11 characters plus one,
            // times 2, giving 24; a null value is the terminator alone, giving 2.
            Assert.Equal(24u, v.KeySize);
            Assert.Equal(2u, v.ValueSize);
            // A four-letter value gives ValueLength 5 with the terminator and ValueSize 10 bytes.
            v.Value = "Acme";
            Assert.Equal(10u, v.ValueSize);
            Assert.Equal(5, v.ValueLength);
            // A key name outside the enumeration maps to Comments.
            Assert.Equal(IOResourceVersionStringKey.Comments, new IOResourceVersionString("Bogus", "x").KeyEnum);
        }

        [Fact]
        public void RecordFieldsReadBackInOrderAndEndOfFileOnlyAtSize() {
            // A string is written as a 4-byte length and then UTF-16: 4 + 6 × 2 = 16. The float
            // brings the file to 20 bytes, the byte to 21, and the empty string's length field to
            // 25.
            Write(w => w.WriteString("Zeta \u00fc") && w.Position == 16L && w.WriteSingle(-1.25f) && w.WriteUInt8(200) && w.WriteString(""));
            using (IOFileReader r = Reader()) {
                Assert.Equal(25L, r.Size);
                Assert.Equal("Zeta \u00fc", r.ReadString());
                Assert.Equal(16L, r.Position);
                Assert.Equal(-1.25f, r.ReadSingle());
                Assert.Equal(200, r.ReadUInt8());
                // Four bytes are still left for the empty string's length field, so the end is not
                // reached yet.
                Assert.False(r.EndOfFile);
                Assert.Equal("", r.ReadString());
                Assert.True(r.EndOfFile && !r.HasError);
            }
        }

        [Fact]
        public void ReadFontPastEndSetsErrorAndLaterReadsFail() {
            Write(w => w.WriteFont(Family, 8f, FontStyle.Regular, GraphicsUnit.Point));
            using (IOFileReader r = Reader()) {
                Assert.NotNull(r.ReadFont());
                // A second font read past the single record returns null and sets HasError.
                Assert.Null(r.ReadFont());
                Assert.True(r.HasError);
            }
            // A name longer than the file fails too, and the error stops reads of the bytes left.
            File.WriteAllBytes(MyPath, new byte[] { 50, 0, 0, 0, 65, 0, 1, 2, 3 });
            using (IOFileReader r = Reader()) {
                // Position stays 4, after the length field, and once HasError is set, later reads
                // return 0 without moving, even though bytes remain.
                Assert.Null(r.ReadFont());
                Assert.True(r.HasError);
                Assert.Equal(0, r.ReadUInt8());
                Assert.Equal(4L, r.Position);
            }
        }

        [Fact]
        public void WriterOnFullDiskFailsAndReportsDiskFull() {
            using (IOFileWriter w = new IOFileWriter()) {
                // On Linux every write to /dev/full fails with "no space", while opening it
                // succeeds.
                Assert.True(w.Create("/dev/full"));
                Assert.False(w.WriteFont(Family, 9f, FontStyle.Regular, GraphicsUnit.Point));
                // The writer's static flag and IOSystemError's both report a full disk after the
                // failed write.
                Assert.True(IOFileWriter.IsLastErrorDiskFull && IOSystemError.IsFullDisk);
                Assert.True(w.HasError);
            }
        }

        [Fact]
        public void FileStreamStopsAtItsLength() {
            using (IOFileStream s = new IOFileStream(4L)) {
                s.Write(new byte[] { 1, 2, 3 }, 0, 3);
                // A write past the 4-byte length throws and leaves Position at 3.
                Assert.Throws<NotSupportedException>(() => s.Write(new byte[2], 0, 2));
                Assert.Equal(3L, s.Position);
                s.Position = 1;
                // From position 1 of a 4-byte stream only 3 bytes remain, and a read at the end
                // returns 0.
                Assert.Equal(3, s.Read(new byte[10], 0, 10));
                Assert.Equal(0, s.Read(new byte[10], 0, 10));
                // A negative position is accepted, and reading from it returns 0 bytes instead of
                // throwing.
                s.Seek(-2, SeekOrigin.Begin);
                Assert.Equal(0, s.Read(new byte[1], 0, 1));
                // The length cannot grow past the block, but shrinking to 2 is allowed.
                Assert.Throws<NotSupportedException>(() => s.SetLength(5));
                s.SetLength(2);
                Assert.Equal(2L, s.Length);
            }
        }

        [Fact]
        public void FileTimeRoundTripAndLimits() {
            DateTime d = new DateTime(2024, 2, 29, 13, 45, 10, 123);
            ulong ft = IOTime.DateToFileTime(d);
            // The round trip keeps milliseconds.
            Assert.Equal(d, IOTime.FileToDateTime(ft >> 32, (uint)ft));
            // Zero maps to FileDateTimeMin, and dates before 1601 convert to 0.
            Assert.Equal(IOTime.FileDateTimeMin, IOTime.FileToDateTime(0, 0));
            Assert.Equal(0ul, IOTime.DateToFileTime(new DateTime(1600, 12, 31)));
            // The largest file time is far past DateTime's range, so the result is clamped to
            // DateTime.MaxValue.
            Assert.Equal(DateTime.MaxValue, IOTime.FileToDateTime(0x7FFFFFFF, uint.MaxValue));
        }

        [Fact]
        public void ShutDownHibernateSkipsExitWindows() {
            // Presets a value so the test can show that hibernating returns true without writing
            // ExitFlags.
            Module1.ExitFlags = 99;
            Assert.True(IOShutDown.Run(IOShutDownEnum.PowerHibernate));
            Assert.Equal(99u, Module1.ExitFlags);
        }
    }
}
