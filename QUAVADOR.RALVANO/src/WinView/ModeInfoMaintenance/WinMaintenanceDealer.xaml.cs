/*
 * A WPF dialog for choosing the maintenance dealer of one piece of equipment, optionally recording
 * a replacement time, and writing the choice into the equipment's info points. When the window
 * loads, it reads the project's dealers into BaseVenders and copies them into the bound Venders
 * collection. It then preselects the dealer whose id matches the "DPMaintainerID" stored on the
 * equipment. Save and cancel only set DialogResult; UpdateWPG then turns CurrentVender into a
 * MaintainerUpdateItem, writes it through UpdateInfos and, if that succeeds, puts display text
 * into a property-grid value. The static GetValueDisplay overloads build that text from an update
 * item or from an equipment's stored JSON.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Newtonsoft.Json;

using Com.FirmLib.Bll;
using Com.FirmLib.UI;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Windows;
using WPfPointInfo.InfoProperty;
using QUAVADOR.RALVANO.DataArrange;

using WelraTec.DataFramework;
using WelraTec.Wpf.Controls;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
	public partial class WinMaintenanceDealer : WinBase, INotifyPGUpdate, INotifyPropertyChanged
	{
        /// <summary>
        /// Placeholder returned by the static GetValueDisplay when there is no equipment or no
        /// stored dealer id.
        /// </summary>
        public static readonly string NullDisplay = "请选择维修商";

        #region  成员变量

        /// <summary>
        /// Replacement time as a 14-digit yyyyMMddHHmmss string. It is set only when a time is
        /// confirmed in BtnSaveChange_OnClick, and UpdateInfos copies it only while IsChange is
        /// true.
        /// </summary>
        public string ChangeRealTime { get; set; } = "";
		/// <summary>
		/// Equipment whose stored JSON GotoMatchInfo reads and whose id UpdateInfos writes to; it
		/// stays null when the parameterless constructor is used.
		/// </summary>
		MEquipment m_MEquipment;
        ObservableCollection<MMaintenanceDealer> m_Venders;
        MMaintenanceDealer m_CurrentVender = null;
		#endregion

		public WinMaintenanceDealer()
		{
			InitializeComponent();
			this.Loaded += WinManufacturer_Loaded;
            m_Venders = new ObservableCollection<MMaintenanceDealer>();
		}

        /// <summary>
        /// Unfiltered list for the project. Search always filters from this copy, so clearing the
        /// search text brings back every dealer.
        /// </summary>
        private List<MMaintenanceDealer> BaseVenders { get; set; } = null;

        public WinMaintenanceDealer(MEquipment equipment):this()
		{
			m_MEquipment = equipment;
        }

        void WinManufacturer_Loaded(object sender, RoutedEventArgs e)
		{
            TryCatchWrapper.HandleUI(() =>
            {
                InitData();
                // DataContext is assigned after InitData, so bindings first attach when Venders
                // and CurrentVender are already filled.
                this.DataContext = this;
            });
		}

		public void InitData()
		{
            // Reloads from the data layer on every call, which is why Add_Mode and Update_Mode
            // call InitData after their modal windows close, to pick up edits made there.
            BaseVenders = DalManufacturerLibrary.GetMaintenanceDealers(RALVANOControl.ProjectCur.Id);
            Venders = new ObservableCollection<MMaintenanceDealer>(BaseVenders);

            // Preselection searches Venders, so it has to run after Venders is reassigned.
            GotoMatchInfo(m_MEquipment);
        }

        public ObservableCollection<MMaintenanceDealer> Venders
        {
            get { return m_Venders; }
            // The whole collection is replaced rather than edited in place; raising
            // PropertyChanged makes bound lists rebind to the new instance.
            set
            {
                m_Venders = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Venders"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public MMaintenanceDealer CurrentVender
        {
            get { return m_CurrentVender; }
            set
            {
                m_CurrentVender = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CurrentVender"));
            }
        }

        /// <summary>
        /// True when the replacement radio button is checked. Saving then asks for a time, and
        /// UpdateInfos stamps that time on the update item.
        /// </summary>
        public bool IsChange
        {
            get
            {
                return Rdo_Change.IsChecked == true;
            }
        }

        private void Add_Mode(object sender, RoutedEventArgs e)
        {
            WinFirmMain winMain = new WinFirmMain(new Com.FirmLib.UI.Maintainer.WinMaintainerBaseInfo());
            winMain.Title += "--维修商管理";
            winMain.ShowDialog();

            InitData();
        }

        private void Update_Mode(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {
                Window winMain = null;
                // With a selection, the window for that dealer is opened by path with
                // MaintainerId; otherwise the general dealer management window is opened.
                if (CurrentVender != null)
                {
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("MaintainerId", CurrentVender.Id);
                    winMain = FirmLibPost.StartWindow("WinMaintainerBaseInfo\\WinMaintainerInfo\\WinMaintainerProjectAsset", parameters);
                }
                else
                {
                    winMain = new WinFirmMain(new Com.FirmLib.UI.Maintainer.WinMaintainerBaseInfo());
                }
                winMain.Title += "--维修商管理";
                winMain.ShowDialog();

                InitData();
            });
        }

        private void SearchInputEditor_Click(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {
                var edit = sender as DotNetUtils.WPF.SearchInputEditor;
                if (edit == null)
                    return;
                var inputKey = edit.Text;
                List<MMaintenanceDealer> rets = null;
                // Empty text restores the full list. Otherwise the name is matched
                // case-insensitively, while Pinyin is compared as stored against the upper-cased
                // input: typing "ab" matches the name "Abc" or a Pinyin containing "AB".
                if (string.IsNullOrEmpty(inputKey))
                {
                    rets = new List<MMaintenanceDealer>(BaseVenders);
                }
                else
                {
                    string newInput = inputKey.ToUpper();
                    rets = BaseVenders.Where(c => c.Name.ToUpper().Contains(newInput) || c.Pinyin.Contains(newInput)).ToList();
                }
                // Only the list is replaced; CurrentVender keeps its value even when it is
                // filtered out.
                Venders = new ObservableCollection<MMaintenanceDealer>(rets);
            });
        }

        #region  更新更改时间

        private void BtnSaveChange_OnClick(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {
                if (CurrentVender == null)
                {
                    MessageShow.Infomation("没有选中任何供应商信息");
                    return;
                }
                var bOk = true;

                // When recording a replacement, the time dialog must be confirmed; cancelling it
                // leaves bOk false and keeps this window open.
                if (IsChange)
                {
                    WinRealityUpdateTime winTime = new WinRealityUpdateTime();
                    winTime.Host = "维修商";
                    winTime.Owner = this;
                    bOk = winTime.ShowDialog() == true;
                    if (bOk)
                    {
                        // A confirmed dialog with no time also keeps the window open, after
                        // showing a message.
                        if (winTime.DateTime == null)
                        {
                            MessageShow.Infomation("更换时间不能为空");
                            return;
                        }
                        ChangeRealTime = winTime.DateTime?.ToString("yyyyMMddHHmmss");
                    }
                }

                if (bOk)
                {
                    // Closes the modal window, so ShowDialog returns true.
                    DialogResult = true;
                }
            });
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        #region  更新信息点

        /// <summary>
        /// 将分支具体信息保存到更新流程中的属性Value中
        /// </summary>
        /// <param name="obj"></param>
        public void UpdateWPG(object obj)
        {
            try
            {
                // Without a selection nothing is written. Exceptions are shown to the user instead
                // of being propagated.
                if (CurrentVender == null)
                    return;
                var updateItem = InitUpdateItem(CurrentVender);
                // The grid property is changed only when the info-point write succeeded.
                if (UpdateInfos(updateItem))
                {
                    var property = obj as WPG.Data.Property;
                    if (property != null)
                    {
                        property.Value = GetValueDisplay(updateItem);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex);
            }
        }

        private static MaintainerUpdateItem InitUpdateItem(MMaintenanceDealer showItem)
        {
            var updateItem = new MaintainerUpdateItem();
            updateItem.VenderId = showItem.Id;
            updateItem.VenderName = showItem.Name;
            // The website is not on the dealer row, so it is looked up by id; it falls back to an
            // empty string when the lookup returns null.
            updateItem.WebSite = BllFactory<MaintainerBll>.Instance.GetItem(updateItem.VenderId)?.Website ?? string.Empty;
            updateItem.Phone = showItem.PhoneNumber;
            updateItem.Contactor = showItem.Negotiator;
            return updateItem;
        }

        private static MaintainerUpdateItem InitUpdateItem(Newtonsoft.Json.Linq.JObject infos)
        {
            var updateItem = new MaintainerUpdateItem();
            try
            {
                // Null input or a parse error both give back an empty, non-null item; the error is
                // also shown.
                if (infos == null)
                    return updateItem;

                updateItem.PraseJsonObject(infos);
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex);
            }
            return updateItem;
        }

        public bool UpdateInfos(MaintainerUpdateItem updateItem)
        {
            if (IsChange)
            {
                updateItem.VenderUpdateTime = ChangeRealTime;
            }

            // Without a replacement, VenderUpdateTime is left as the item already had it.
            var needUpdate = updateItem.CreateJsonObject();

            // Writes to the equipment held by this window. A false result shows a message and is
            // returned to the caller.
            var ret = CommonConvert.UpdateInfosSigle(m_MEquipment.Id, needUpdate);

            if (ret == false)
            {
                MessageShow.Infomation("更新信息点失败");
            }
            return ret;
        }

        /// <summary>
        /// 清除信息点
        /// </summary>
        /// <returns></returns>
        public void ClearInfos()
        {
            // Writes an item with empty fields. If IsChange is checked, ChangeRealTime is still
            // stamped on it.
            UpdateInfos(new MaintainerUpdateItem());
        }

        public void GotoMatchInfo(MRevitEquipBase equipment)
        {
            var maintainerId = equipment.CloundJObject?.GetValueEx("DPMaintainerID");
            // No stored id leaves CurrentVender unchanged. An id with no matching dealer sets it
            // to null.
            if (string.IsNullOrEmpty(maintainerId))
                return;
            CurrentVender = Venders.FirstOrDefault(v => v.Id == maintainerId);
        }

        #endregion

        /// <summary>
        /// 维修商界面下的显示
        /// </summary>
        /// <param name="updateItem"></param>
        /// <returns></returns>
        public static string GetValueDisplay(MaintainerUpdateItem updateItem)
        {
            // Example: VenderName "A", Contactor "B", Phone "1" gives "A+B+1". With an empty
            // Contactor the result is just "A", and the phone is omitted.
            if (string.IsNullOrEmpty(updateItem.Contactor))
                return string.Format("{0}", updateItem.VenderName);
            else
                return string.Format("{0}+{1}+{2}",
                    updateItem.VenderName, updateItem.Contactor, updateItem.Phone);
        }

        /// <summary>
        /// 获取显示维修商信息
        /// </summary>
        /// <param name="equipment"></param>
        /// <returns></returns>
        public static string GetValueDisplay(MRevitEquipBase equipment)
        {
            var nullDisplay = NullDisplay;
            if (equipment == null)
                return nullDisplay;
            var info = InitUpdateItem(equipment.CloundJObject);
            // InitUpdateItem never returns null, so in practice the placeholder comes from an
            // empty VenderId.
            if (info == null || string.IsNullOrEmpty(info.VenderId))
                return nullDisplay;

            return GetValueDisplay(info);
        }
	}
}
