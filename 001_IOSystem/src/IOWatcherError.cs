namespace IOSystem {
    /// <remarks>Wait = 0x6, Event = 0x4, Notify = 0x3, Parameter = 0x1, Ready = 0x7, Read = 0x5, File = 0x2, Nothing = 0x0</remarks>
    public enum IOWatcherError : byte {
        /// <summary>
        /// These codes run from 0 to 7 without gaps and are not flags. Nothing, which is zero, is
        /// the default.
        /// </summary>
        Nothing = (byte)0x0,
        Parameter = (byte)0x1,
        File = (byte)0x2,
        Notify = (byte)0x3,
        Event = (byte)0x4,
        Read = (byte)0x5,
        Wait = (byte)0x6,
        Ready = (byte)0x7
    }
}
