/*
 * Orders spaces from outermost to innermost by how deeply they contain other spaces. Sort keeps
 * only elements passing IsSpace and wraps each in a SpaceDecorator. CalcLevel then gives each a
 * level: 0 when it contains no other space, otherwise one more than the highest level among the
 * spaces it contains. Levels are memoized through IsHandled. For A containing B, and B containing
 * C, C gets 0, B gets 1 and A gets 2, and the result is A, B, C.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;
using Polygon = QUAVADOR.RevitUtils.Utils.Polygon;
using PolygonUtil = QUAVADOR.RevitUtils.Utils.PolygonUtil;

namespace QUAVADOR.RALVANO.RevitExport
{
    
    public static class SpaceSortUtils
    {
        public static List<Space> Sort(List<Space> spaces)
        {
            var decorators = spaces.Where(space => space.IsSpace())
                .Select(space => new SpaceDecorator(space)).ToList();

            foreach (var d in decorators)
            {
                CalcLevel(d, decorators);
            }

            // OrderByDescending is stable, so spaces with equal levels keep their input order.
            decorators = decorators.OrderByDescending(s => s.Level).ToList();
            List<Space> result = decorators.Select(sd => sd.Space).ToList();
            return result;
        }

        private static int CalcLevel(SpaceDecorator input, List<SpaceDecorator> decorators)
        {
            if (input.IsHandled) return input.Level;

            int maxLevel = 0;
            try
            {
                List<SpaceDecorator> containslist = new List<SpaceDecorator>();
                foreach (var d in decorators)
                {
                    // Compares by ElementId so a space is never counted as containing itself.
                    if (d.Space.Id == input.Space.Id) continue;
                    if(IsContains(input, d))
                    {
                        containslist.Add(d);
                    }
                }

                foreach (var d in containslist)
                {
                    var tmpLevel = CalcLevel(d, decorators)+1;
                    maxLevel = Math.Max(maxLevel, tmpLevel);
                }

                return maxLevel;
            }
            finally
            {
                // Set in finally so the level is stored and marked done even if a nested call
                // throws.
                input.Level = maxLevel;
                input.IsHandled = true;
            }
        }

        private static bool IsContains(SpaceDecorator aFSpace,  SpaceDecorator bSpace)
        {
            bool result = false;
            // Only outer polygons are compared, so inner polygons play no part in containment.
            if (aFSpace.Annular == null || bSpace.Annular == null)
            {
                return result;
            }
            Polygon pAAll = aFSpace.Annular?.OutPolygon;
            Polygon pBAll = bSpace.Annular?.OutPolygon;

            if (pAAll == null || pBAll == null)
            {
                return result;
            }

            if (PolygonUtil.IsIntersection(pAAll, pBAll))
            {
                var listAaAll = pAAll.ToList();
              

                bool isInner = false;
                foreach (var ptbAll in pBAll)
                {
                    var isInAAll = ptbAll.PointInPolygonByRay(listAaAll);
                    // A single vertex of b giving -1 rejects containment, and at least one vertex
                    // giving 1 is required; any other result neither rejects nor counts.
                    if (isInAAll== -1)
                    {
                        return false;
                    }
                    if (isInAAll == 1)
                    {
                        isInner = true;
                    }
                }

                result = isInner;

            }
            return result;
        }
    }
}
