using System;
using System.Drawing;
using System.Windows.Forms;

namespace IOSystem {
    /// <summary>
    /// Enumeratortyp für Aktionen im Dateisystem: Verschieben, Kopieren, Löschen, Suchen, Ändern von Namen, Änderungszeit usw.
    /// </summary>
    /// <remarks>Find = 0x9, Copy = 0x1, Time = 0x6, Delete = 0x2, Value = 0xA, Virtual = 0x8, Size = 0x7, Name = 0x5, Shredder = 0x4, Recycle = 0x3, Move = 0x0</remarks>
    public enum IOSystemAction : byte {
        /// <summary>
        /// Move is zero, so a default action means Move. These are not flags, so values must not be
        /// combined.
        /// </summary>
        Move = 0x0,
        Copy = 0x1,
        Delete = 0x2,
        Recycle = 0x3,
        Shredder = 0x4,
        /// <summary>
        /// Find is 9, not 5: members are listed out of numeric order, and Virtual takes 8.
        /// </summary>
        Find = 0x9,
        Name = 0x5,
        Time = 0x6,
        Size = 0x7,
        Virtual = 0x08,
        Value = 0x0A
    }
    /// <summary>
    /// Dateiattribute.
    /// </summary>
    /// <remarks>Virtual = 0x10000, Encrypted = 0x4000, NotContentIndexed = 0x2000, Offline = 0x1000, Compressed = 0x800, ReparsePoint = 0x400, SparseFile = 0x200, Temporary = 0x100, Normal = 0x80, Device = 0x40, Archive = 0x20, Directory = 0x10, Hidden = 0x2, ReadOnly = 0x1, Nothing = 0x0, System = 0x4</remarks>
    [Flags]
    public enum IOSystemAttribute : int {
        ReadOnly = 0x000001,
        Hidden = 0x000002,
        System = 0x000004,
        /// <summary>
        /// 0x8 is skipped. A raw value with that bit set has no name, so ToString falls back to the
        /// plain number.
        /// </summary>
        Directory = 0x000010,
        Archive = 0x000020,
        Device = 0x000040,
        Normal = 0x000080,
        Temporary = 0x000100,
        SparseFile = 0x000200,
        ReparsePoint = 0x000400,
        Compressed = 0x000800,
        Offline = 0x001000,
        NotContentIndexed = 0x002000,
        Encrypted = 0x004000,
        /// <summary>
        /// 0x8000 is skipped, so Virtual is the next named bit above Encrypted.
        /// </summary>
        Virtual = 0x010000,
        Nothing = 0x000000
    }
    /// <summary>
    /// Dieser Enumerationstyp unterstützt einen bitweisen Vergleich der Elementwerte.
    /// </summary>
    /// <remarks>CreationTime = 0x40, LastAccessTime = 0x20, LastWriteTime = 0x10, Security = 0x100, Attributes = 0x4, DirectoryName = 0x2, Size = 0x8, FileName = 0x1</remarks>
    [Flags]
    public enum IOSystemChangeFlags : uint {
        CreationTime = 0x040u,
        LastAccessTime = 0x020u,
        LastWriteTime = 0x010u,
        /// <summary>
        /// 0x80 has no member, so all named bits together make 0x7F plus 0x100, which is 0x17F.
        /// </summary>
        Security = 0x100u,
        Attributes = 0x004u,
        DirectoryName = 0x002u,
        Size = 0x008u,
        FileName = 0x001u
    }
}
