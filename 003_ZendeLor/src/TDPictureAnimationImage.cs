namespace ZendeLor
{
    /// <summary>
    /// One image of a picture paint animation, held by TDPictureAnimationImageItem.
    /// </summary>
    public class TDPictureAnimationImage
    {
    }
}
