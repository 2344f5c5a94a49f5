/*
 * Handles the Revit Idling event by opening the maintenance window for the selected element
 * whenever the selection moves to a new element id. The static curElement keeps the last handled
 * id between calls. RefrushInstance resets it to zero so the current selection is handled again.
 * Any exception is shown and the window is closed.
 */
using Autodesk.Revit.UI.Events;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Extend;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using System;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    public class IdlingEditInstance
    {
        private static int curElement = 0;
        /// <summary>
        /// Always returns true. Zero is used as the "nothing handled yet" id.
        /// </summary>
        public static bool RefrushInstance()
        {
            curElement = 0;
            return true;
        }

        public static void EditInstance_Idling(object sender, IdlingEventArgs e)
        {
            try
            {
                var elem = ExternalDataWrapper.Current.UiApp.GetSelectedElement();
                if (elem != null && elem.Id.IntegerValue != curElement)
                {
                    // Recorded before the lookup, so an element that matches no equipment or
                    // whose lookup fails is not looked up again on every Idling call.
                    curElement = elem.Id.IntegerValue;
                    MRevitEquipBase elem1 = DalCommon.GetEquipmentQueryId(elem);
                    elem1 = elem1.QueryEquipByBIMRelation();
                    // When no equipment is resolved, the window is not opened, and curElement
                    // still blocks a retry until the selection changes.
                    if (elem1 != null)
                    {
                        var view = WinModeInfoMaintenance.GetWindow();
                        view.Show(elem1);
                    }
                }
            }
            catch (Exception ex)
            {
                // The window is closed so it does not keep showing the previous element after a
                // failed lookup.
                MessageShow.Show(ex, false, "");
                var view = WinModeInfoMaintenance.GetWindow();
                view.Close();
            }
        }
    }
}
