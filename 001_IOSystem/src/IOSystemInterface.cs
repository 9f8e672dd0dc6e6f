/*
 * Declares the contract for a binary input/output layer and the value sets used around it. A
 * reader and a writer interface largely mirror each other over primitives, strings, Windows Forms
 * and System.Drawing geometry, fonts, raw memory and arrays. Fixed-size opaque structs, a drag
 * handle, and callback interfaces for file-system work and watchers sit alongside enums for
 * devices, version resources, volumes, errors and OS versions. Nothing here holds state; the
 * interfaces fix method shapes, and the MarshalAs attributes fix how bool and char values cross a
 * native boundary.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualC;

namespace IOSystem
{
    /// <summary>
    /// Read side of the binary contract. Getters return the value itself rather than a success
    /// flag, so within this interface a caller can detect failure only through HasError,
    /// HasEndOfFile, LastID and LastMessage.
    /// </summary>
    public interface IIOBinaryReader
    {
        /// <summary>
        /// U1 marshals the bool as a single byte instead of the four-byte Win32 BOOL, so native
        /// implementers must return exactly one byte here.
        /// </summary>
        bool HasOpen
        { [return: MarshalAs(UnmanagedType.U1)] get; }

        bool HasError
        { [return: MarshalAs(UnmanagedType.U1)] get; }

        bool HasEndOfFile
        { [return: MarshalAs(UnmanagedType.U1)] get; }

        /// <summary>
        /// Writable as well as readable, so callers can reset or overwrite the last error code and
        /// message between operations.
        /// </summary>
        int LastID
        { get; set; }

        String LastMessage
        { get; set; }

        long Size
        { get; }

        long Position
        { get; }

        /// <summary>
        /// Unlike the getters, repositioning reports success directly, so a failed seek can be
        /// checked without reading HasError.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPosition(long Position);
        void Release();

        void Close();

        byte GetUInt8();
        UInt16 GetUInt16();
        UInt32 GetUInt32();
        UInt64 GetUInt64();

        sbyte GetInt8();
        Int16 GetInt16();
        Int32 GetInt32();
        Int64 GetInt64();

        [return: MarshalAs(UnmanagedType.U1)]
        bool GetBoolean();

        /// <summary>
        /// U2 marshals the char as an unsigned 16-bit value, matching a UTF-16 code unit on the
        /// native side.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U2)]
        char GetWChar();

        float GetSingle();

        double GetDouble();

        String GetString();

        /// <summary>
        /// The caller supplies the length, so a fixed-length string read this way does not carry
        /// its own size in the call; GetString and GetStringFormat take no length and leave that to
        /// the implementation.
        /// </summary>
        String GetStringChar(int Length);

        String GetStringWChar(int Length);

        String GetStringFormat();
        String GetStringFourChar();

        Padding GetPadding();
        /// <summary>
        /// The FromSByte and FromInt16 variants pair with the writer's ToSByte and ToInt16 setters,
        /// which take narrower widths for each component than the plain form.
        /// </summary>
        Padding GetPaddingFromSByte();
        Padding GetPaddingFromInt16();

        Rectangle GetRectangle();
        Rectangle GetRectangleFromSByte();
        Rectangle GetRectangleFromInt16();

        Size GetSize();
        Size GetSizeFromSByte();
        Size GetSizeFromInt16();

        Point GetPoint();
        Point GetPointFromSByte();
        Point GetPointFromInt16();

        /// <summary>
        /// Font wraps a GDI+ handle and is IDisposable, so whoever receives it from this call
        /// should dispose it.
        /// </summary>
        Font GetFont();

        /// <summary>
        /// Takes a raw pointer, so the implementation sees only ByteSize and Offset, not the real
        /// extent of the buffer; the caller owns that memory and must make sure the addressed range
        /// exists.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetMemory(
             IntPtr Memory,
             long Offset,
             long ByteSize);

        /// <summary>
        /// None of the array getters takes a count, so the number of elements returned is decided
        /// by the implementation, not the caller.
        /// </summary>
        sbyte[] GetInt8Array();

        Int16[] GetInt16Array();

        Int32[] GetInt32Array();

        Int64[] GetInt64Array();

        byte[] GetByteArray();

        char[] GetWCharArray();
        UInt16[] GetUInt16Array();

        UInt32[] GetUInt32Array();

        UInt64[] GetUInt64Array();

        Single[] GetSingleArray();

        Double[] GetDoubleArray();
    }

    /// <summary>
    /// Write side of the binary contract; every setter reports success as a one-byte bool, unlike
    /// the reader, whose getters return values.
    /// </summary>
    public interface IIOBinaryWriter
    {
        #region Tamanno
        bool HasOpen
        { [return: MarshalAs(UnmanagedType.U1)] get; }

        bool HasError
        { [return: MarshalAs(UnmanagedType.U1)] get; }

        int LastID
        { get; set; }

        String LastMessage
        { get; set; }

        Int64 Size
        { get; }

        Int64 Position
        { get; }

        #endregion

        /// <summary>
        /// The only member here that flushes explicitly; any buffered output depends on the
        /// implementation behind this call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool FlushBuffers();

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPosition(Int64 Position);

        void Delete();
        void Release();

        /// <summary>
        /// Unlike the reader's Close, this one reports success, which matters when the final write
        /// out happens at close time.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool Close();

        #region Set
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetUInt8(byte Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetUInt16(UInt16 Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetUInt32(UInt32 Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetUInt64(UInt64 Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetInt8(sbyte Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetInt16(Int16 Value);
            
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetInt32(Int32 Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetInt64(Int64 Value);

        /// <summary>
        /// The parameter, and not only the return value, is marshalled as one byte, so a native
        /// implementation receives a single-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetBoolean([MarshalAs(UnmanagedType.U1)]
                        bool Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetWChar([MarshalAs(UnmanagedType.U2)]
                       char Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetSingle(float Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetDouble(double Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetString(String Value);

        /// <summary>
        /// Takes no length, unlike the reader's GetStringChar(int Length), so the reading side must
        /// already know the length to read the string back.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetStringChar(String Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetStringWChar(String Value);

        /// <summary>
        /// Returns a byte code rather than a bool and carries no MarshalAs attribute; it inspects a
        /// string without writing it.
        /// </summary>
        byte GetStringFormatType(String Value);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetStringFormat(String Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetStringFourChar(String Value);

        /// <summary>
        /// Each geometry setter comes as a component overload and a struct overload, so callers can
        /// write either loose integers or a Padding, Rectangle, Size or Point.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPadding(int Left,
                        int Top,
                        int Right,
                        int Bottom);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPadding(Padding Value);

        /// <summary>
        /// The components are passed as int but named for an sbyte width, whose range is -128 to
        /// 127; a Left of 200, for example, lies outside that range.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPaddingToSByte(int Left,
                               int Top,
                               int Right,
                               int Bottom);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPaddingToSByte(Padding Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPaddingToInt16(int Left,
                               int Top,
                               int Right,
                               int Bottom);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPaddingToInt16(Padding Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetRectangle(int X,
                          int Y,
                          int Width,
                          int Height);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetRectangle(Rectangle Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetRectangleToSByte(int X,
                                 int Y,
                                 int Width,
                                 int Height);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetRectangleToSByte(Rectangle Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetRectangleToInt16(int X,
                                 int Y,
                                 int Width,
                                 int Height);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetRectangleToInt16(Rectangle Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetSize(int Width,
                     int Height);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetSize(Size Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetSizeToSByte(int Width,
                            int Height);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetSizeToSByte(Size Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetSizeToInt16(int Width,
                            int Height);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetSizeToInt16(Size Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPoint(int X,
                      int Y);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPoint(Point Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPointToSByte(int X,
                             int Y);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPointToSByte(Point Value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPointToInt16(int X,
                             int Y);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetPointToInt16(Point Value);

        /// <summary>
        /// Pairs with the Font overload below; GetFont on the reader returns a Font object rather
        /// than these four parts.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetFont(String Name,
                     float Size,
                     FontStyle Style,
                     GraphicsUnit Unit);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetFont(Font Value);

        /// <summary>
        /// Mirrors the reader's GetMemory: a raw pointer plus an offset and byte count, with the
        /// caller responsible for the memory behind the pointer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetMemory(IntPtr Memory,
                       long Offset,
                       long ByteSize);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetInt8Array(sbyte[] ValueArray);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetInt16Array(Int16[] ValueArray);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetInt32Array(Int32[] ValueArray);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetInt64Array(Int64[] ValueArray);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetByteArray(byte[] ValueArray);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetWCharArray(char[] ValueArray);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetUInt16Array(UInt16[] ValueArray);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetUInt32Array(UInt32[] ValueArray);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetUInt64Array(UInt64[] ValueArray);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetSingleArray(float[] ValueArray);

        [return: MarshalAs(UnmanagedType.U1)]
        bool SetDoubleArray(double[] ValueArray);
        #endregion
    }

    /// <summary>
    /// The values are not contiguous; 1 and 4 have no member, so a cast from an arbitrary uint can
    /// yield an unnamed value.
    /// </summary>
    public enum IODeviceType : uint
    {
        Nothing = 0x00000000,

        Volume = 0x00000002,

        Port = 0x00000003,

        Interface = 0x00000005,

        Handle = 0x00000006
    }

    /// <summary>
    /// Backed by int, yet the members fall into two bands, small codes below 0x20 and codes from
    /// 0x8000 up, plus 0xFFFF, all of which fit within int.
    /// </summary>
    public enum IODeviceChangeType : int
    {
        Nothing = 0x0000,

        DevNodesChanged = 0x0007,

        QueryChangedConfig = 0x0017,

        ConfigChanged = 0x0018,

        ConfigChangeCanceled = 0x0019,

        DeviceArrival = 0x8000,  // Device(s) have been inserted into the system.

        DeviceQueryRemove = 0x8001,  // Query request to remove device(s). The app can request that the system not remove the device(s) by returning an error code for this message.

        DeviceQueryRemoveFailed = 0x8002,  // Device(s) removal has been canceled.

        DeviceRemovePending = 0x8003,  // Device(s) will be removed and are no longer available.

        DeviceRemoveComplete = 0x8004,  // Device(s) have been removed.

        DeviceTypeSpecific = 0x8005,  // Device-specific event.

        CustomEvent = 0x8006,  // User-defined event.

        UserDefinded = 0xFFFF
    }

    /// <summary>
    /// Declares no managed fields, only a fixed byte size, so managed code can store or copy it as
    /// an opaque 40-byte block but cannot read its contents.
    /// </summary>
    [StructLayout(
        LayoutKind.Sequential, 
        Size = 40)]
    [DebugInfoInPDB()]
    [MiscellaneousBits(64)]
    [NativeCppClass()]
    internal struct IODragDataObject
    {
    };

    public enum IODragDropKey : uint
    {
        MouseButtonLeft = 0x0001,

        MouseButtonRight = 0x0002,

        KeyboardShift = 0x0004,

        KeyboardControl = 0x0008,

        MouseButtonMiddle = 0x0010
    }

    /// <summary>
    /// Same opaque pattern with a different fixed size; each of these structs has its own Size,
    /// ranging from 16 to 48 bytes, and code that allocates them must use that value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    [NativeCppClass()]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB()]
    internal struct IODragFileIStream
    { };

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [DebugInfoInPDB()]
    [MiscellaneousBits(64)]
    [NativeCppClass()]
    internal struct IODragMemoryIStream
    {
    };

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [DebugInfoInPDB()]
    [MiscellaneousBits(64)]
    [NativeCppClass()]
    internal struct IODragProtectedIStream
    {
    };

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [DebugInfoInPDB()]
    [MiscellaneousBits(64)]
    [NativeCppClass()]
    internal struct IODragSource
    {
    };

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [DebugInfoInPDB()]
    [NativeCppClass()]
    [MiscellaneousBits(64)]
    internal struct IODragUnknown
    {
    };

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [DebugInfoInPDB()]
    [NativeCppClass()]
    [MiscellaneousBits(64)]
    internal struct IODrawDataObjectEnum
    {
    };

    /// <summary>
    /// A settable Tag lets callers attach their own object to the handle; Release is the only
    /// operation the contract declares.
    /// </summary>
    public interface IIODragHandle
    {
        #region Property
        IntPtr Handle
        { get; }
        IODragMediumType HandleType
        { get; }
        object Tag
        { get; set; }
        #endregion
        #region Functions
        void Release();
        #endregion
    }

    /// <summary>
    /// Nothing is 0 and OK is 1, and the remaining members are distinct codes from 2 through 20,
    /// declared in descending order; compare by value, not by position.
    /// </summary>
    public enum IOFileProtectedError : int
    {
        Nothing = 0,
        OK = 1,
        FileNoRead = 20,
        FileNoWrite = 19,
        FileNoOpen = 18,
        FileNoCreate = 17,
        MemoryNoAllocate = 16,
        MemoryValueSize = 15,
        MemorySize = 14,
        MemoryIndex = 13,

        ProtectedWrongPass = 12,
        ProtectedOutOfMemory = 11,
        ProtectedNoFileList = 10,
        ProtectedNoFileHandle = 9,
        ProtectedNoValuePageMemory = 8,
        ProtectedNoValueMemory = 7,
        ProtectedNoHeaderMemory = 6,
        ProtectedNoFactorMemory = 5,
        ProtectedCountMax = 4,
        ProtectedVersion = 3,
        ProtectedParameter = 2
    }

    /// <summary>
    /// Only 0, 1, 3 and 7 are named, so other numeric values pass through as unnamed members.
    /// </summary>
    public enum IOLinkShowCmd : int
    {
        Nothing = 0,
        Normal = 1,
        Maximized = 3,
        NoActive = 7
    }

    /// <summary>
    /// Holds only Unknown, so any other value stored in it has no name.
    /// </summary>
    public enum IOResourceVersionDriver : uint
    {
        Unknown = 0x00000000,
    }

    /// <summary>
    /// Marked Flags, so members combine with bitwise OR; for example, Debug | PreRelease is
    /// 0x00000003. They are declared out of numeric order.
    /// </summary>
    [Flags()]
    public enum IOResourceVersionFileFlags : uint
    {
        Nothing = 0x00000000,
        Debug = 0x00000001,
        InfoInferred = 0x00000010,
        Patched = 0x00000004,
        PreRelease = 0x00000002,
        PrivateBuild = 0x00000008,
        SpecialBuild = 0x00000020
    }

    /// <summary>
    /// Not marked Flags, but the combined members equal an OR of the single ones: Dos 0x00010000 |
    /// Windows32 0x00000004 gives 0x00010004, which is DOS_Windows32. A combination with no member,
    /// such as NT | Windows16, formats as a number.
    /// </summary>
    public enum IOResourceVersionFileOS : uint
    {
        Unknown = 0x00000000,
        Windows16 = 0x00000001,
        Windows32 = 0x00000004,
        Dos = 0x00010000,
        NT = 0x00040000,
        WindowsCE = 0x00050000,
        DOS_Windows16 = 0x00010001,
        DOS_Windows32 = 0x00010004,
        NT_Windows32 = 0x00040004
    }

    /// <summary>
    /// Contiguous from 0 to 11, so a key can index a twelve-element array directly.
    /// </summary>
    public enum IOResourceVersionStringKey : int
    {
        Comments = 0,
        CompanyName = 1,
        FileDescription = 2,
        FileVersion = 3,
        InternalName = 4,
        LegalCopyright = 5,
        LegalTrademarks = 6,
        OriginalFilename = 7,
        PrivateBuild = 8,
        ProductName = 9,
        ProductVersion = 10,
        SpecialBuild = 11
    }

    /// <summary>
    /// The members run in sequence from 0 to 4 with no gaps.
    /// </summary>
    public enum IOShutDownEnum : int
    {
        LogOff = 0,
        Shutdown = 1,
        Reboot = 2,
        PowerOff = 3,
        PowerHibernate = 4,
    }

    /// <summary>
    /// Byte-backed and contiguous from 0 to 12, where Nothing (0) is the only member that is not an
    /// error kind.
    /// </summary>
    public enum IOSystemErrorType : byte
    {
        Nothing = 0,

        Unknown = 1,

        NoExists = 2,

        NoCreated = 3,

        NoOpen = 4,

        NoOverride = 5,

        NoCombine = 6,

        NoMove = 7,

        NoDelete = 8,

        NoComplete = 9,

        NoWriteable = 10,

        NoMemory = 11,

        NoRecycle = 12,

    }

    /// <summary>
    /// The action codes run from 1 to 5, while TimeOut and Overlapped sit in high bits far above
    /// that range, so they cannot collide with an action value.
    /// </summary>
    public enum IOSystemFileAction : uint
    {

        Added = 0x00000001,

        Removed = 0x00000002,

        Modified = 0x00000003,

        OldName = 0x00000004,

        NewName = 0x00000005,

        TimeOut = 0x20000000,

        Overlapped = 0x10000000
    }

    /// <summary>
    /// Indexes the three timestamps of a file system entry; LastAcress is the member name as
    /// declared.
    /// </summary>
    public enum IOSystemTimeType : byte
    {

        Creation = 0,

        LastAcress = 1,

        LastWrite = 2
    }

    public enum IOSystemType : byte
    {
        Nothing = 0,
        Root = 1,
        Directory = 2,
        File = 3,
    }

    /// <summary>
    /// Marked Flags, so volume capabilities combine with bitwise OR; the bits jump from 0x100 to
    /// 0x8000, with nothing named in between.
    /// </summary>
    [Flags()]
    public enum IOSystemVolumeFlags : uint
    {

        Nothing = 0x00000000,

        CaseSensitiveSearch = 0x00000001,

        CasePreservedNames = 0x00000002,

        UnicodeOnDisk = 0x00000004,

        PersistentACLS = 0x00000008,

        FileCompression = 0x00000010,

        VolumeQuotas = 0x00000020,

        SupportsSparseFiles = 0x00000040,

        SupportsRepasePoints = 0x00000080,

        SupportsRemoteStorage = 0x00000100,

        VolumeIsCompressed = 0x00008000,

        SupportsObjectIDS = 0x00010000,

        SupportsEncryption = 0x00020000,

        NamedStreams = 0x00040000,

        ReadOnlyVolume = 0x00080000,

        SequentialWriteOnce = 0x00100000,

        SupportsTransactions = 0x00200000,

        SupportsHardLinks = 0x00400000,

        SupportsExtendedAttributes = 0x00800000,

        SupportsOpenByFileID = 0x01000000,

        SupportsUSNJournal = 0x02000000,
    }

    public enum IOSystemVolumeType : byte
    {
        Unknown = 0,

        NoRootDirectory = 1,

        Removable = 2,

        Fixed = 3,

        Network = 4,

        CDRom = 5,

        Ram = 6
    }

    public enum IOSystemWorking : byte
    {
        Read = 0,

        Write = 1,

        ReadWrite = 2
    }
    public enum IOVersionProduct : byte
    {
        Nothing = 0x00,
        Workstation = 0x01,
        DomainController = 0x02,
        Server = 0x03
    }

    /// <summary>
    /// Numeric order follows declaration order, with WinLower and WinHigher at the ends, so a range
    /// check such as greater than Win7 selects by the listed values rather than by release date.
    /// </summary>
    public enum IOVersionWindow : byte
    {
        Nothing = 0x00,
        WinLower = 0x01,
        Win2000 = 0x02,
        WinXP = 0x03,
        WinServer2003 = 0x04,
        WinServerHome = 0x05,
        WinServer2003R2 = 0x06,
        WinServer2008 = 0x07,
        WinServer2008R2 = 0x08,
        WinVista = 0x09,
        Win7 = 0x0A,
        Win8 = 0x0B,
        WinServer2012 = 0x0C,
        WinServer2012R2 = 0x0D,
        Win10 = 0x0E,
        WinServer2016 = 0x0F,
        WinHigher = 0x10
    }

    /// <summary>
    /// Callback surface with before, after and error hooks for directory and file work, plus a
    /// working hook that receives whether the file is being read, written or both.
    /// </summary>
    public interface IIOSystemMessage
    {
        void IOMessageDirectoryBefore();
        void IOMessageDirectoryAfter();

        void IOMessageDirectoryError(IOSystemError Error);

        void IOMessageFileBefore();

        void IOMessageFileWorking(
            IOSystemWorking Type);

        void IOMessageFileAfter();

        void IOMessageFileError(IOSystemError Error);
    };

    /// <summary>
    /// Watcher callbacks: one receives the changed object itself, the other a count.
    /// </summary>
    public interface IIOWatcherMessage
    {
        #region Fuction
        void IOWatcherMessageChanged(
            object Object);

        void IOWatcherMessageNotify(int Count);
        #endregion
    }
}
