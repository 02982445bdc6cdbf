/*
 * A plain rectangle value: origin X, Y plus Width and Height.
 */
namespace DorteTia.Mobile.Model
{
    public struct Rect
    {
        public double X, Y, Width, Height;
    }
}
