/*
 * Lists player states as ints, with Stop at zero, so an unset field reads as Stop.
 */
namespace ZendeLor
{
    public enum TDPlayerState : int
    {
        Stop = 0,
        Play = 1,
        Pause = 2
    }
}
