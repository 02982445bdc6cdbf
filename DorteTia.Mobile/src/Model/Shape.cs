using System.Collections.Generic;
using System.Linq;

namespace DorteTia.Mobile.Model
{
    /// <summary>
    /// A polygon, or a polyline when IsOpen.
    /// </summary>
    public class Shape
    {
        public List<Point> Points { get; set; } = new List<Point>();

        public bool IsOpen { get; set; }

        public static explicit operator Shape(Point[] points)
        {
            return new Shape { Points = points.ToList() };
        }
    }
}
