using Xamarin.Forms.Maps;

namespace DorteTia.Mobile.Model
{
    /// <summary>
    /// A pin of the map with the id the app knows it by.
    /// </summary>
    public class PinPoint
    {
        public Pin Pin { get; set; }

        public string Id { get; set; }
    }

    public class PinPoint<TAnnotation, TCoordinate> : PinPoint
    {
        public TAnnotation Annotation { get; set; }

        public virtual TCoordinate Coordinate { get; set; }
    }
}
