/*
 * Holds the quadtree node capacity as a compile-time constant of 8.
 */
namespace DorteTia.Mobile.Geo.QuadTree
{
    public class Consts
    {
        public const int kNodeCapacity = 8;
    }
}
