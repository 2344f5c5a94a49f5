/*
 * Marks which items of a CalcContext are to be modified by setting the Operator of every item in
 * MEquipments, MEquipmentParts and MBeacons. Each select command overwrites all three collections
 * in one pass, so the last command run decides the state. Both delete commands close the Window
 * passed as the parameter. DelContext must be set before any command runs, and any exception,
 * including one from a null DelContext, is shown through MessageShowBase.
 */
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Calc;
using System;
using System.Windows;
using QUAVADOR.RALVANO.Model;
using MessageBox = System.Windows.MessageBox;

namespace QUAVADOR.RALVANO.WinView.Login
{
    public class VmSelectSaveDuty : BaseViewModelStub
    {
        /// <summary>
        /// The commands change Operator values on this context's items in place and return nothing,
        /// so the choice is only visible through this object.
        /// </summary>
        public CalcContext DelContext { get; set; }


        [Command]
        public void SelectAll(object param)
        {
            try
            {
                DelContext.MEquipments.ForEach(t => t.Operator = DocumentChangedOperator.Modify);
                DelContext.MEquipmentParts.ForEach(t => t.Operator = DocumentChangedOperator.Modify);
                DelContext.MBeacons.ForEach(t => t.Operator = DocumentChangedOperator.Modify);
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }

        /// <summary>
        /// Each Can method here returns true, so every command stays enabled.
        /// </summary>
        public bool CanSelectAll(object param)
        {
            return true;
        }

        [Command]
        public void SelectHasFM(object param)
        {
            try
            {
                // Equipment and parts are marked only when HasFM is true, so an item with HasFM
                // false ends as DoNothing even if an earlier command set it to Modify. Beacons are
                // marked regardless.
                DelContext.MEquipments.ForEach(t => t.Operator = t.HasFM ? DocumentChangedOperator.Modify : DocumentChangedOperator.DoNothing);
                DelContext.MEquipmentParts.ForEach(t => t.Operator = t.HasFM ? DocumentChangedOperator.Modify : DocumentChangedOperator.DoNothing);
                DelContext.MBeacons.ForEach(t => t.Operator = DocumentChangedOperator.Modify);
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }

        public bool CanSelectHasFM(object param)
        {
            return true;
        }

        [Command]
        public void SelectHasChecked(object param)
        {
            try
            {
                // Works like SelectHasFM but filters on HasFMChecked, and again marks every
                // beacon.
                DelContext.MEquipments.ForEach(t => t.Operator = t.HasFMChecked ? DocumentChangedOperator.Modify : DocumentChangedOperator.DoNothing);
                DelContext.MEquipmentParts.ForEach(t => t.Operator = t.HasFMChecked ? DocumentChangedOperator.Modify : DocumentChangedOperator.DoNothing);
                DelContext.MBeacons.ForEach(t => t.Operator = DocumentChangedOperator.Modify);
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }

        public bool CanSelectHasChecked(object param)
        {
            return true;
        }

        [Command]
        public void DeleteAll(object param)
        {
            try
            {
                // Every item is reset to DoNothing before the window closes, so nothing stays
                // marked.
                DelContext.MEquipments.ForEach(t => t.Operator = DocumentChangedOperator.DoNothing);
                DelContext.MEquipmentParts.ForEach(t => t.Operator = DocumentChangedOperator.DoNothing);
                DelContext.MBeacons.ForEach(t => t.Operator = DocumentChangedOperator.DoNothing);
                var win = param as Window;
                win?.Close();
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }

        public bool CanDeleteAll(object param)
        {
            return true;
        }

        [Command]
        public void DeleteNotSelected(object param)
        {
            try
            {
                // Closes without touching any Operator, keeping what the select commands last set.
                // A param that is not a Window closes nothing.
                var win = param as Window;
                win?.Close();
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }

        public bool CanDeleteNotSelected(object param)
        {
            return true;
        }
    }
}
