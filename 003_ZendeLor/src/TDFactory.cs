/*
 * Holds shared static pointers to a Direct2D factory and a WIC imaging factory, both starting as
 * null.
 */
namespace ZendeLor
{
    public class TDFactory
    {
        internal unsafe static ID2D1Factory* pRender = null;
        internal unsafe static IWICImagingFactory* pImage = null;
    }
}
