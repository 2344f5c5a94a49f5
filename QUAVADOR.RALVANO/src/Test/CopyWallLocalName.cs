/*
 * Copies two identifying parameters from each curtain wall to every panel in its curtain grid.
 * This is done floor by floor. Execute opens a floor's file, runs OperateFloor in one transaction,
 * saves and closes; ExecuteAll does this for every floor in the project tree.
 */
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.ToolsData;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAVADOR.RALVANO.Test
{
    public class CopyWallLocalName : IDataCorrect
    {
        /// <summary>
        /// Always returns null; exceptions are shown to the user.
        /// </summary>
        public string Execute(MFloor floor)
        {
            Document doc = null;
            try
            {
                var path = floor.FullPath;
                doc = ExternalDataWrapper.Current.UiApp.Application.OpenDocumentFile(path);
                OperateFloor(doc);
                doc.Save();
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
            finally
            {
                doc.CloseDoc();
            }
            return null;
        }
        public string ExecuteAll()
        {
            var floors = DalProjectTree.GetAllFloors();
            foreach (var item in floors)
            {
                Execute(item);
            }
            return null;
        }

        private void OperateFloor(Document doc)
        {
            // The transaction is not wrapped in a try, so an exception here reaches Execute's
            // catch, which skips Save and leaves the transaction to be disposed uncommitted,
            // rolling it back.
            using (Transaction trans = new Transaction(doc, "复制属性"))
            {
                trans.Start();
                var curtainWalls = doc.GetElements<Wall>().Where(t => IsCurtainWall(t));
                foreach (var wall in curtainWalls)
                {
                    // CurtainGrid can be null, and the null-conditional turns that into a skipped
                    // wall.
                    var grid = wall.CurtainGrid?.GetPanelIds();
                    if (grid != null && grid.Any())
                    {
                        foreach (var item in grid)
                        {
                            var element = doc.GetElement(item);
                            // Panel ids that do not resolve to an element are skipped.
                            if (element != null)
                                CopyPropertyValue(wall, element);
                        }
                    }
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// The local name and local ID parameters are copied from the wall to the panel.
        /// </summary>
        private void CopyPropertyValue(Element originElement, Element targetElement)
        {
            List<string> names = new List<string>()
            {
                RALVANOBuiltInParameterName.EquipLocalName,
                RALVANOBuiltInParameterName.EquipLocalID
            };

            foreach (var item in names)
            {
                // Each parameter is tried on its own, so a failure on the first does not stop the
                // second; failures are silently ignored.
                try
                {
                    targetElement.SetParameterValue(item, originElement.GetParameterString(item));
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Returns false for any element that is not a Wall.
        /// </summary>
        public bool IsCurtainWall(Element element)
        {
            bool isTrue = false;
            if (element is Wall wall)
            {
                isTrue = wall.WallType.Kind == WallKind.Curtain;
            }
            return isTrue;
        }
    }
}
