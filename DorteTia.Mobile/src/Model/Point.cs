namespace DorteTia.Mobile.Model
{
    /// <summary>
    /// A map point: X is the latitude and Y the longitude.
    /// </summary>
    public class Point : IPoint
    {
        public Point()
        {
        }

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
