/*
 * Exposes a replaceable static delegate for the world rectangle, returning default(Rect) until
 * reassigned.
 */
using System;
using DorteTia.Mobile.Model;

namespace DorteTia.Mobile.Geo.QuadTree
{
   public class ClusteringManager
    {
	    public ClusteringManager ()
	    {		
	    }

		
		public static Func<Rect> GetWorldRect = () => default(Rect);
    }

}
