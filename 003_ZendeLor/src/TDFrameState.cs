/*
 * Lists seven int states numbered 0 to 6, with Nothing as the zero default.
 */
namespace ZendeLor
{
    public enum TDFrameState : int
    {
        Nothing = 0,
        Error = 1,
        Ended = 2,
        Audio = 3,
        Video = 4,
        VideoError = 5,
        Update = 6
    }
}
