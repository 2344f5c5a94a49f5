/*
 * Wraps a Revit Space together with its boundary turned into an Annular, an outer polygon plus
 * inner polygons. It also carries a nesting Level and an IsHandled flag that SpaceSortUtils fills
 * in. The constructor reads the boundary loops with default options and builds the Annular at
 * once. Annular is null when the first loop is skipped or its polygon cannot be built, and a
 * failed build is only logged.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.Utils;

namespace QUAVADOR.RALVANO.RevitExport
{
    public class SpaceDecorator
    {
        public SpaceDecorator(Space space)
        {
            Space = space;
             
            var segmentsList = space.GetBoundarySegments(new SpatialElementBoundaryOptions());
             
            Annular = InitAnnular(segmentsList);
        }

        public Space Space { get; private set; }

        public int Level { get; set; }

        public Annular Annular { get; private set; }

        private  Annular InitAnnular(IList<IList<BoundarySegment>> segmentsList)
        {
            Annular annular = null;
            // Loop 0 becomes the outer polygon, and every later loop is added as an inner polygon,
            // but only once an outer polygon exists.
            for (int k = 0; k < segmentsList.Count; k++)
            {
                IList<BoundarySegment> segments = segmentsList[k];
                var hasWall = false;
                List<XYZ> points = new List<XYZ>();
                foreach (BoundarySegment bs in segments)
                {
                    if (!hasWall)
                    {
                        // A loop is kept once any segment's element is not a FamilyInstance, and a
                        // null lookup result counts as well; loops bounded only by family
                        // instances are skipped.
                        if (!(Space.Document.GetElement(bs.ElementId) is FamilyInstance))
                        {
                            hasWall = true;
                        }
                    }


                    Curve cve = bs.GetCurve();
                    IList<XYZ> seperatePoints = cve.Tessellate();
                    // The last tessellated point of each curve is dropped because the next segment
                    // starts there, so shared corners appear once.
                    for (int i = 0; i < seperatePoints.Count-1; i++)
                    {
                        points.Add(seperatePoints[i].NewZ());
                    }
                }
 
                if(!hasWall)
                {
                    continue;
                }
                
                if (k == 0)
                {
                    try
                    {
                        annular = new Annular(new RevitUtils.Utils.Polygon(points));
                    }
                    catch (System.Exception e)
                    {
                        QUAVADOR.DotNetUtils.Logger.Log4Net.Debug(e.Message+"\r\n"+e.StackTrace);
                    }    
                }
                else
                {
                    if(annular != null) 
                    {        
                        points.Reverse();
                        annular.InPolygons.Add(new RevitUtils.Utils.Polygon(points));
                    }              
                }      
            }  
            return annular;
        }
        internal bool IsHandled { get; set; }
    }
}
