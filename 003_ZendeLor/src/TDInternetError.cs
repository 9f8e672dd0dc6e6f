/*
 * Lists int error codes 0 to 7, with Nothing as the zero default.
 */
using System;

namespace ZendeLor
{
    public enum TDInternetError : int
    {
        Nothing = 0,
        Open = 1,
        Create = 2,
        Size = 3,
        Memory = 4,
        Read = 5,
        Write = 6,
        Connect = 7
    }
}
