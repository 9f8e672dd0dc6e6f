using System;
using System.Windows.Forms;

namespace IOSystem {
    /// <summary>
    /// Dieser Enumerationstyp unterstützt einen bitweisen Vergleich der Elementwerte.
    /// </summary>
    /// <remarks>EnhMetaFile = 0x40, MetaFilePicture = 0x20, Gdi = 0x10, Stream = 0x4, File = 0x2, GlobalMemory = 0x1, Nothing = 0x0, Storage = 0x8</remarks>
    [Flags]
    public enum IODragMediumType : uint {
        EnhMetaFile = 0x40u,
        MetaFilePicture = 0x20u,
        Gdi = 0x10u,
        Stream = 0x4u,
        File = 0x2u,
        GlobalMemory = 0x1u,
        /// <summary>
        /// Nothing is zero, so HasFlag(Nothing) is always true. Compare against it with == instead.
        /// </summary>
        Nothing = 0x0u,
        Storage = 0x8u
    }
}
