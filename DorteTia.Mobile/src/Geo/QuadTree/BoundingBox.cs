/*
 * Rectangle bounds held as four public doubles, with no check on their order.
 */
namespace DorteTia.Mobile.Geo.QuadTree
{
	public struct BoundingBox
	{
		public double x0, y0, xf, yf;
	}
}
