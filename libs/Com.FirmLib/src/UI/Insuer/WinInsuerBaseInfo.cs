/*
 * Builds the insurer page from a contacts tab and a policy tab, both read and stored through
 * InsuerBll for the selected insurer. A button uploads a chosen file through FileBll and writes
 * the returned key into the selected policy row. The key only reaches the server when that tab's
 * save runs afterwards.
 */
using System;
using System.IO;
using System.Windows.Controls;
using Com.FirmLib.Bll;
using Com.FirmLib.Entity;
using Com.FirmLib.Models;
using Microsoft.Win32;
using WelraTec.DataFramework;

namespace Com.FirmLib.UI.Insuer
{
    /// <summary>
    /// The insurers, their contacts in projects and their policies. 上传保单文件 uploads a file for
    /// the selected policy and puts its key into the row; 保存 stores it.
    /// </summary>
    public class WinInsuerBaseInfo : VenderPage
    {
        public WinInsuerBaseInfo() : base(BllFactory<InsuerBll>.Instance, "InsuerId")
        {
            var bll = BllFactory<InsuerBll>.Instance;
            AddLinkerTab("WinInsuerInfo");
            // The returned grid is kept so the upload button can reach its selected row. Each row
            // gets the current insurer's id before SavePolicy.
            var policies = AddTab<InsuerPolicyItem>("保单", "WinInsurancePolicyEditor", v => bll.GetPolicyItems(v.VenderId), (v, row) =>
            {
                row.VenderId = v.VenderId;
                bll.SavePolicy(row);
            }, out var toolbar, ("ProjectId", "项目"), ("ContranctId", "保单号"), ("ContranctFileKey", "保单文件"));
            AddButton(toolbar, "上传保单文件", () => UploadPolicyFile(policies));
        }

        private void UploadPolicyFile(DataGrid policies)
        {
            // Commits a row still being edited, including a new one, so that SelectedItem is a
            // real InsuerPolicyItem.
            policies.CommitEdit(DataGridEditingUnit.Row, true);
            if (!(policies.SelectedItem is InsuerPolicyItem row))
                throw new InvalidOperationException("请先选择保单");

            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog() != true)
                return;

            var files = BllFactory<FileBll>.Instance;
            // The key is made from the bare file name and the selected insurer's id; with no
            // insurer selected, the array holds a single null.
            var key = files.CreateKey(Path.GetFileName(dialog.FileName), new[] { Current?.VenderId });
            if (!files.UploadFile(BllHttpSetting.Instance.Default, key, File.ReadAllBytes(dialog.FileName)))
                throw new InvalidOperationException(files.ErrorMessage);
            row.ContranctFileKey = key;
            // The row's properties raise no change notifications, so the grid is refreshed to show
            // the new key.
            policies.Items.Refresh();
        }
    }
}
