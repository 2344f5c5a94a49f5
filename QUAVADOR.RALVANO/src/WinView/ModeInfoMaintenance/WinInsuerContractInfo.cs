/*
 * Edits one equipment's contract number and linked document, then saves them back. The view model
 * built from the equipment is the window's DataContext. On save, UpdateWPG copies ContractNO and
 * FileKey into an InsureContractUpdateItem. UpdateInfos uploads any chosen local file first, then
 * sends the item as JSON keyed by the equipment Id. Only a successful save rewrites the grid
 * property's text. Static helpers rebuild the item from an equipment's CloundJObject to show
 * display text or to download the linked file.
 */
using WelraTec;
using WelraTec.DataFramework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Windows;
using System;
using System.CodeDom;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using Color = System.Drawing.Color;
using WPG.Data;
using Com.FirmLib.Bll;
using Com.FirmLib.Models;
using System.IO;
using FirmHttpDao;
using System.Xaml;
using System.Windows.Markup;
using WelraTec.Wpf;
using System.Windows.Media.Effects;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    public partial class WinInsuerContractInfo : WinBase, IComponentConnector,INotifyPGUpdate
    {

        /// <summary>
        /// Display text returned by GetValueDisplay(MRevitEquipBase) when there is no equipment or
        /// no contract number.
        /// </summary>
        public static readonly string NullDisplay = "请选择保单号";

        VMInsuerContractInfo m_Vm;
        MEquipment m_MEquipment;

        private WinInsuerContractInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model becomes the DataContext, so the bindings edit m_Vm, and UpdateWPG later
        /// reads its values from m_Vm.
        /// </summary>
        public WinInsuerContractInfo(MEquipment equipment)
            : this()
        {
            QUAVADOR.RALVANO.Common.TryCatchWrapper.HandleUI(() =>
            {
                m_MEquipment = equipment;

                m_Vm = new VMInsuerContractInfo(
                    m_MEquipment
                    );
                DataContext = m_Vm;
            });
        }

        /// <summary>
        /// obj is expected to be the grid Property being edited. Its Value changes only after
        /// UpdateInfos returns true. Exceptions are shown in a message rather than rethrown.
        /// </summary>
        public void UpdateWPG(object obj)
        {
            try
            {
                InsureContractUpdateItem updateItem;

                if (UpdateInfos(updateItem = InitUpdateItem(m_Vm)))
                {
                    Property ppObj;


                    if ((ppObj = obj as Property) != null)
                    {
                        ppObj.Value = GetValueDisplay(updateItem);
                    }
                }
            }
            catch (Exception e)
            {
                MessageShow.Show(e, false);
            }
        }

        static InsureContractUpdateItem InitUpdateItem(VMInsuerContractInfo vmInfo)
        {
            InsureContractUpdateItem info = new InsureContractUpdateItem();
            info.ContractNo = vmInfo.ContractNO;
            // A null FileKey becomes an empty string, so the sent item never carries null for the
            // key.
            info.FileKey = vmInfo.FileKey ?? string.Empty;
            return info;
        }

        /// <summary>
        /// A null JObject yields a blank item whose ContractNo is empty, which the callers below
        /// treat as "no contract".
        /// </summary>
        static InsureContractUpdateItem InitUpdateItem(JObject infos)
        {
            InsureContractUpdateItem info = new InsureContractUpdateItem();
            if (infos == null) return info;

            info.PraseJsonObject(infos);
            return info;
        }

        /// <summary>
        /// The upload runs before the info update, so the item sent carries the new key. If
        /// FilePath is empty or the file is missing, the item keeps whatever key it arrived with. A
        /// failed upload returns false before any update is sent.
        /// </summary>
        public bool UpdateInfos(InsureContractUpdateItem updateItem)
        {
            var res = false;

            InsureContractUpdateItem infos = updateItem;
            var filePath = m_Vm.FilePath;

            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                // The key is built from the file's name plus VenderId, with a null id replaced by
                // an empty string.
                var fileKey = BllFactory<FileBll>.Instance.CreateKey(new FileInfo(filePath).Name, new string[] { m_Vm.VenderId ?? string.Empty });

                var docStreamBytes = File.ReadAllBytes(filePath);
                var upRes = BllFactory<FileBll>.Instance.UploadFile(BllHttpSetting.Instance.Default, fileKey, docStreamBytes);

                if (!upRes)
                {
                    MessageShow.Infomation(BllFactory<FileBll>.Instance.ErrorMessage ?? string.Empty);
                    return res;
                }

                infos.FileKey = fileKey;
            }

            // This step runs whether or not a file was uploaded, so the contract number is saved
            // even with no file.
            res = CommonConvert.UpdateInfosSigle(m_MEquipment.Id, infos.CreateJsonObject());

            if (!res)
            {
                MessageShow.Infomation("更新信息点失败");
            }

            return res;
        }

        /// <summary>
        /// Sends a freshly constructed item in place of the view model's values.
        /// </summary>
        public void ClearInfos()
        {
            UpdateInfos(new InsureContractUpdateItem());
        }

        public static string GetValueDisplay(InsureContractUpdateItem updateItem)
        {
            return string.Format("{0}", updateItem.ContractNo);
        }

        /// <summary>
        /// A null equipment, or a stored item with an empty ContractNo, gives NullDisplay. A stored
        /// contract "A1" gives "A1".
        /// </summary>
        public static string GetValueDisplay(MRevitEquipBase equipment)
        {
            var res = NullDisplay;
            if (equipment == null) return res;
            var info = InitUpdateItem(equipment.CloundJObject);

            if (info == null || string.IsNullOrEmpty(info.ContractNo)) return res;

            return GetValueDisplay(info);
        }

        /// <summary>
        /// Returns silently when there is no contract number. Shows a message when there is no file
        /// key, and stops if the save dialog is cancelled. Any exception is shown in a message.
        /// </summary>
        public static void DownLoadPolicy(MRevitEquipBase equipment)
        {
            try
            {
                var info = InitUpdateItem(equipment.CloundJObject);

                if (info == null || string.IsNullOrEmpty(info.ContractNo)) return;

                if (string.IsNullOrEmpty(info.FileKey))
                {
                    MessageShow.Infomation("没有关联保单文件");
                    return;
                }

                var df = new Microsoft.Win32.SaveFileDialog();
                df.Title = "下载保单";
                // The dialog is pre-filled with the stored FileName.
                df.FileName = info.FileName;

                if (df.ShowDialog() != true) return;

                // The download URL comes from the default HTTP setting and the stored file key,
                // and the file is written to the path the user picked.
                var url = BllFactory<FileBll>.Instance.CreateFileUrl(BllHttpSetting.Instance.Default, info.FileKey);

                var res = BllFactory<FileBll>.Instance.DownLoadFile(
                    url,
                    df.FileName);

                if (res)
                {
                    MessageShow.Infomation("下载保单成功");
                }
                else
                {
                    MessageShow.Infomation("下载保单失败");
                }
            }
            catch (Exception e)
            {
                MessageShow.Show(e, false);
            }
        }
    }
}
