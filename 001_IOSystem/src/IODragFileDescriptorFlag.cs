using System;

namespace IOSystem {
    /// <summary>
    /// Dieser Enumerationstyp unterstützt einen bitweisen Vergleich der Elementwerte.
    /// </summary>
    /// <remarks>FileSize = 0x40, AccessTime = 0x10, Attributes = 0x4, LinkUI = 0x8000, ProgressUI = 0x4000, WriteTime = 0x20, CreateTime = 0x8, SizePoint = 0x2, ClsID = 0x1</remarks>
    [Flags]
    public enum IODragFileDescriptorFlag : uint {
        /// <summary>
        /// There is no zero member, so an empty combination prints as 0. The bits between 0x40 and
        /// 0x4000 are unnamed.
        /// </summary>
        AccessTime = 0x000010u,
        Attributes = 0x000004u,
        ClsID = 0x000001u,
        CreateTime = 0x000008u,
        FileSize = 0x000040u,
        LinkUI = 0x008000u,
        ProgressUI = 0x004000u,
        SizePoint = 0x000002u,
        WriteTime = 0x000020u
    }
}
