/*
 * A pin that stands for a group of pins: its coordinate is fixed when it is built, and the grouped
 * pins are held in Annotations.
 */
using System.Collections.Generic;
using DorteTia.Mobile.Model;

namespace DorteTia.Mobile.Geo.QuadTree
{
    public class AnnotationCluster<TAnnotation, TCoordinate> : PinPoint<TAnnotation, TCoordinate>
        where TCoordinate : IPoint, new()
    {
        private TCoordinate _coordinate;

        public AnnotationCluster(TCoordinate coordinate)
        {
            _coordinate = coordinate;
        }

        /// <summary>
        /// Lets a cluster be used wherever a TAnnotation is expected, yielding its Annotation
        /// value.
        /// </summary>
        public static implicit operator TAnnotation(AnnotationCluster<TAnnotation, TCoordinate> cluster)
        {
            return cluster.Annotation;
        }

        public override TCoordinate Coordinate
        {
            get {
                return _coordinate;
            }
        }

        public List<PinPoint<TAnnotation, TCoordinate>> Annotations;
    }
}
