/*
 * Tells GplotWatch to refresh its space data, its system data or both after a change to a document
 * whose file name starts with "Fl". Deleted elements can't be looked up, so any deletion flags
 * both refreshes. Otherwise the handler reads the added and modified ids that pass CreateFilter
 * and sorts them by category. Spaces, doors and windows flag a space refresh. Pipes, ducts and
 * family instances that carry an MEP model flag a system refresh.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RevitUtils.ExtendInterface;

namespace QUAVADOR.RALVANO.Interaction
{
    public class RALVANOGplotChanged : IDocumentChanged
    {
        public void Handle(object sender, DocumentChangedEventArgs e)
        {
            var doc = e.GetDocument();
            var path = doc.PathName;
            // A null path gives a null name, and the check below then returns before any work is
            // done.
            var filename = path?.GetFileName();

            if (string.IsNullOrWhiteSpace(filename)
                || !filename.StartsWith("Fl")) return;

            var hasSpace = false;
            var hasSystem = false;
            //添加过过滤
            var filter = CreateFilter();

            //删除没有办法过滤
            var deleteset = e.GetDeletedElementIds();

            // A deleted id no longer resolves to an element, so its category is unknown and both
            // refreshes are assumed.
            if (deleteset.Any())
            {
                hasSpace = true;
                hasSystem = true;
            }
            else
            {
                //添加的
                var addset = e.GetAddedElementIds(filter);
                //修改的,这里包含了添加和编辑
                var editset = e.GetModifiedElementIds(filter);

                var set = new List<ElementId>();

                set.AddRange(addset);
                set.AddRange(editset);

                foreach (var id in set.Distinct())
                {
                    var ele = doc.GetElement(id);
                    if (!ele.IsValidObject) continue;

                    var cateId = ele?.Category?.Id;
                    if (cateId == null) continue;

                    if (!hasSpace)
                    {
                        // Doors and windows are not in the category list of CreateFilter; they get
                        // through the FamilyInstance class filter.
                        if (cateId.IntegerValue == (int)BuiltInCategory.OST_MEPSpaces
                            || cateId.IntegerValue == (int)BuiltInCategory.OST_Doors
                            || cateId.IntegerValue == (int)BuiltInCategory.OST_Windows)
                        {
                            hasSpace = true;
                        }
                    }


                    if (!hasSystem)
                    {
                        if ((cateId.IntegerValue == (int)BuiltInCategory.OST_PipeCurves
                             || cateId.IntegerValue == (int)BuiltInCategory.OST_DuctCurves))
                        {
                            hasSystem = true;
                        }
                        else if(ele is FamilyInstance fi)
                        {
                            // This is an assignment, so a family instance without an MEP model
                            // leaves the flag false, and a later element can still set it.
                            hasSystem = fi.MEPModel != null;
                        }
                    }

                    // Once both flags are set, no further element can change the outcome.
                    if (hasSpace & hasSystem) break;
                }
            }

            // Both refresh calls get the same timestamp.
            var date = System.DateTime.Now;

            if (hasSpace)
            {
                GplotWatch.RefreshSpace(date);
            }

            if (hasSystem)
            {
                GplotWatch.RefreshSystem(date);
            }
        }

        /// <summary>
        /// Builds an OR of a category filter and a class filter. An element passes if it is in one
        /// of the four listed categories or is any FamilyInstance.
        /// </summary>
        private ElementFilter CreateFilter()
        {
            var filterList = new List<BuiltInCategory>()
            {
                BuiltInCategory.OST_MEPSpaces,
                BuiltInCategory.OST_MEPSpaceSeparationLines,
                BuiltInCategory.OST_PipeCurves,
                BuiltInCategory.OST_DuctCurves
            };

            var filter1 = new ElementMulticategoryFilter(filterList);

            var filter2 = new ElementClassFilter(typeof(FamilyInstance));

            //组合过滤
            var orFilter = new LogicalOrFilter(new List<ElementFilter>()
            {
                filter1,
                filter2
            });

            return orFilter;
        }
    }
}
