/*
 * A mutable two-dimensional point contract with settable X and Y doubles.
 */
namespace DorteTia.Mobile.Model
{
	public interface IPoint
	{
		double X { get; set; }

		double Y { get; set; }
	}
}
