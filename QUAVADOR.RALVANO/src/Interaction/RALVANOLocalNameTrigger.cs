/*
 * Registers a Revit updater that fires when the number parameter of an MEP space changes. For
 * documents whose file name starts with "Fl", it passes each modified space and its number string
 * to RevitParameterUpdate.UpdateRALVANOName. Suspend and Resume set a static flag, shared by all
 * instances, that makes the callback return at once. The trigger list and the updater come from
 * the overrides that the UpdaterRegister base class calls.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.ExtendInterface;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.Interaction
{
    public class RALVANOLocalNameTrigger : UpdaterRegister
    {
        /// <summary>
        /// A new Guid per instance, so every instance registers under a different UpdaterId, built
        /// with the active add-in id.
        /// </summary>
        private readonly Guid GUID = Guid.NewGuid();

        private static bool m_IsPause = false;

        public static void Suspend()
        {
            m_IsPause = true;
        }

        public static void Resume()
        {
            m_IsPause = false;
        }

        protected override List<RevitTrigger> GetTriggers()
        {
            //定义过滤类型
            var triggers = new List<RevitTrigger>();
            // Only a change to the ROOM_NUMBER parameter fires the trigger; other edits to a space
            // do not.
            var changeType = Element.GetChangeTypeParameter(new ElementId((int)BuiltInParameter.ROOM_NUMBER));
            triggers.Add(new RevitTrigger(new ElementCategoryFilter(BuiltInCategory.OST_MEPSpaces), changeType));
            return triggers;
        }

        protected override RevitUpdater GetUpdater()
        {
            var appId = RevitEventsBingding.CurrentApp.ActiveAddInId;

            var updater = new RevitUpdater(new UpdaterId(appId, GUID), data =>
            {
                // The flag is read each time the updater runs, not when it is registered, so
                // Suspend takes effect on the next change.
                if (m_IsPause) return;
                Document doc = data.GetDocument();

                if (!doc.PathName.GetFileName().StartsWith("Fl")) return;

                // Only modified ids are walked, matching the parameter-change trigger above.
                foreach (var eid in data.GetModifiedElementIds())
                {
                    var element = doc.GetElement(eid) as Element;
                    if (element == null) continue;

                    // Renaming runs inside the updater callback. Any failure there is discarded
                    // without notice.
                    try
                    {
                        RevitParameterUpdate.UpdateRALVANOName(element,element.GetParameterString(BuiltInParameter.ROOM_NUMBER));
                    }
                    catch (Exception)
                    {
                    }

                }
            });

            return updater;
        }
    }
}
