using System;
using System.Windows.Forms;

namespace IOSystem {
    /// <summary>
    /// Specifies effects constants that are used for drag-and-drop operations.
    /// Dieser Enumerationstyp unterstützt einen bitweisen Vergleich der Elementwerte.
    /// </summary>
    /// <remarks>All = 0x80000007, Copy = 0x1, Link = 0x4, Move = 0x2, None = 0x0, Scroll = 0x80000000</remarks>
    [Flags]
    public enum IODragDropEffect : uint {
        /// <summary>
        /// All is Copy, Move and Link (0x7) plus the Scroll bit, so a test against All needs every
        /// one of those bits set.
        /// </summary>
        All = 0x80000007u,
        Copy = 0x00000001u,
        Link = 0x00000004u,
        Move = 0x00000002u,
        None = 0x00000000u,
        Scroll = 0x80000000u,
    }
}
