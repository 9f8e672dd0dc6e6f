using System;
using System.Drawing;

namespace IOSystem {
    /// <summary>
    /// Errors of IOShredder
    /// </summary>
    /// <remarks>EndOfFile = 0xD, DeleteEmpty = 0xF, Delete = 0xE, Allocation = 0xC, Time = 0xB, Flush = 0x9, Sector = 0x6, OpenExists = 0x5, OpenUsing = 0x4, Open = 0x3, Memory = 0x2, Name = 0x10, Write = 0x8, Size = 0x7, Path = 0x1, Nothing = 0x0, Position = 0xA</remarks>
    public enum IOShredderError : int {
        /// <summary>
        /// These codes run without gaps from 0 to 0x10 and are not flags, so a value holds exactly
        /// one code. Nothing, which is zero, is the default.
        /// </summary>
        Nothing = (int)0x0,
        Path = (int)0x1,
        Memory = (int)0x2,
        Open = (int)0x3,
        OpenUsing = (int)0x4,
        OpenExists = (int)0x5,
        Sector = (int)0x6,
        Size = (int)0x7,
        Write = (int)0x8,
        Flush = (int)0x9,
        Position = (int)0xA,
        Time = (int)0xB,
        Allocation = (int)0xC,
        EndOfFile = (int)0xD,
        Delete = (int)0xE,
        DeleteEmpty = (int)0xF,
        Name = (int)0x10
    }
}
