/*
 * Defines combinable connection bits in a uint, where Nothing is the empty set.
 */
using System;

namespace ZendeLor
{
    // CONNECTED FLAGS in ZendeLor::TDInternetStream
    [Flags]
    public enum TDInternetConnectedFlags : uint
    {
        Nothing = 0x00000000,
        Modem = 0x00000001,
        Lan = 0x00000002,
        Proxy = 0x00000004,
        /// <summary>
        /// Bit 0x08 is unnamed, so RAS sits at 0x10. For example, Lan | Proxy combines to 6.
        /// </summary>
        RAS = 0x00000010,
        Offline = 0x00000020,
        Configured = 0x00000040
    }
}
