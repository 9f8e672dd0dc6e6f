using System;
using System.Windows.Forms;
using System.Security.Permissions;

namespace IOSystem {
    /// <summary>
    /// OSVersionInfo
    /// Welche Suits sind auf diesem Windows-System installiert/verfügbar.
    /// </summary>
    /// <remarks>Personal = 0x200, HomeServer = 0x8000, Terminal = 0x10, StorageServer = 0x2000, SmallBusinessRestricted = 0x20, SmallBusiness = 0x1, SingleUserNT = 0x100, EmbeddedNT = 0x40, Enterprise = 0x2, DataCenter = 0x80, ComputeServer = 0x4000, Blade = 0x400, BackOffice = 0x4, Nothing = 0x0</remarks>
    [Flags]
    public enum IOVersionSuite : ushort {
        SmallBusiness = 0x0001,
        Enterprise = 0x0002,
        BackOffice = 0x0004,
        Terminal = 0x0010,
        SmallBusinessRestricted = 0x0020,
        EmbeddedNT = 0x0040,
        DataCenter = 0x0080,
        SingleUserNT = 0x0100,
        Personal = 0x0200,
        Blade = 0x0400,
        /// <summary>
        /// 0x0008, 0x0800 and 0x1000 have no member, so a mask with any of them prints as a number.
        /// Nothing is zero, so use == rather than HasFlag.
        /// </summary>
        HomeServer = 0x8000,
        StorageServer = 0x2000,
        ComputeServer = 0x4000,
        Nothing = 0x0000
    }
}
