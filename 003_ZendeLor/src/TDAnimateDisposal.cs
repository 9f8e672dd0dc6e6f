namespace ZendeLor
{
    //GifDisposal in Image Descriptor
    public enum TDAnimateDisposal : int
    {
        None = 0x01,
        Background = 0x02,
        Previous = 0x03,
        /// <summary>
        /// The value 0 is listed last, but it still means no disposal was given.
        /// </summary>
        Undefined = 0x00
    }
}
