namespace IOSystem {
    /// <remarks>Event = 4, Exit = 3, Error = 0, TimeOut = 2, Failed = 1</remarks>
    public enum IOSemaphoreWait : byte {
        Event = (byte)4,
        Exit = (byte)3,
        /// <summary>
        /// Error is zero, so a default or unset value reads as Error rather than as a wait result.
        /// </summary>
        Error = (byte)0,
        TimeOut = (byte)2,
        Failed = (byte)1
    }
}
