using System;
using System.Windows.Forms;

namespace IOSystem {
    /// <summary>
    /// Dieser Enumerationstyp unterstützt einen bitweisen Vergleich der Elementwerte.
    /// </summary>
    /// <remarks>Alt = 0x4, Extended = 0x8, Control = 0x2, Nothing = 0x0, Shift = 0x1</remarks>
    [Flags]
    public enum IOLinkHotKey : byte {
        /// <summary>
        /// Shift|Control|Alt is 0x7. Nothing is zero, so test for it with == rather than HasFlag.
        /// </summary>
        Alt = 0x4,
        Extended = 0x8,
        Control = 0x2,
        Nothing = 0x0,
        Shift = 0x1
    }
}
