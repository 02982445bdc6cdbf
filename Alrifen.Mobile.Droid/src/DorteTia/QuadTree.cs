using System.Collections.Generic;
using DorteTia.Mobile.Geo.QuadTree;

namespace DorteTia.Mobile.Droid
{
    /// <summary>
    /// Region quad tree of the map's pins (x latitude, y longitude): a node splits in four once it
    /// holds more than Consts.kNodeCapacity items.
    /// </summary>
    public class QuadTree<T>
    {
        private readonly BoundingBox _box;
        private readonly List<KeyValuePair<Model.Point, T>> _items = new List<KeyValuePair<Model.Point, T>>();
        private QuadTree<T>[] _children;

        public QuadTree(BoundingBox box)
        {
            _box = box;
        }

        public bool Insert(Model.Point point, T item)
        {
            if (!Contains(_box, point))
            {
                // A point outside the box is refused. The caller gets false and the item ends up
                // in no node.
                return false;
            }
            if (_children == null)
            {
                if (_items.Count < Consts.kNodeCapacity)
                {
                    _items.Add(new KeyValuePair<Model.Point, T>(point, item));
                    return true;
                }
                // A full leaf splits but keeps its own items. This item and later ones go to the
                // children, and Query reads both.
                Split();
            }
            // Half-open boxes place the point in exactly one child.
            foreach (var child in _children)
            {
                if (child.Insert(point, item))
                {
                    return true;
                }
            }
            return false;
        }

        public void Query(BoundingBox range, List<T> found)
        {
            // Closed comparison, so a range that only touches the box edge is still searched;
            // Contains does the exact test.
            if (range.x0 > _box.xf || range.xf < _box.x0 || range.y0 > _box.yf || range.yf < _box.y0)
            {
                return;
            }
            foreach (var item in _items)
            {
                if (Contains(range, item.Key))
                {
                    found.Add(item.Value);
                }
            }
            if (_children != null)
            {
                foreach (var child in _children)
                {
                    child.Query(range, found);
                }
            }
        }

        private void Split()
        {
            // The midpoints of both axes cut the box into four equal quadrants.
            double xm = (_box.x0 + _box.xf) / 2, ym = (_box.y0 + _box.yf) / 2;
            _children = new[]
            {
                new QuadTree<T>(new BoundingBox { x0 = _box.x0, y0 = _box.y0, xf = xm, yf = ym }),
                new QuadTree<T>(new BoundingBox { x0 = xm, y0 = _box.y0, xf = _box.xf, yf = ym }),
                new QuadTree<T>(new BoundingBox { x0 = _box.x0, y0 = ym, xf = xm, yf = _box.yf }),
                new QuadTree<T>(new BoundingBox { x0 = xm, y0 = ym, xf = _box.xf, yf = _box.yf }),
            };
        }

        // Half-open on the far edges, so a point on a border belongs to one box only.
        private static bool Contains(BoundingBox box, Model.Point point)
        {
            return point.X >= box.x0 && point.X < box.xf && point.Y >= box.y0 && point.Y < box.yf;
        }
    }
}
