/*
 * Lets the user pick the supplier for one equipment item and writes that choice into the
 * equipment's info points. Candidates come from the current project (RALVANOControl.ProjectCur),
 * not from the equipment, and are kept in BaseVenders while a copy is bound as Venders. On load,
 * the entry whose Id equals the equipment's stored "DPSupplierID" is preselected. UpdateWPG
 * converts the selection into a SupplyUpdateItem, looks up the seller's website and writes the
 * item through CommonConvert.UpdateInfosSigle. On success it sets the property item's display
 * text. The static GetValueDisplay overloads rebuild that text from stored JSON.
 */
using Com.FirmLib.Bll;
using Com.FirmLib.UI;
using Com.FirmLib.UI.Manufacturer;
using Com.FirmLib.UI.Seller;
using WelraTec.DataFramework;
using WelraTec.Wpf.Controls;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// WinSupply.xaml 的交互逻辑
    /// </summary>
    public partial class WinSupply: Window,INotifyPropertyChanged,INotifyPGUpdate
    {
        /// <summary>
        /// Returned by the static GetValueDisplay when there is no equipment or no stored supplier
        /// id.
        /// </summary>
        public static readonly string NullDisplay = "请选择供应商";
        private MEquipment m_MEquipment;
        /// <summary>
        /// Replaced as a whole by the Venders setter, whose PropertyChanged refreshes the bound
        /// view.
        /// </summary>
        private ObservableCollection<MSupply> m_Venders;
        private MSupply m_CurrentVender;
        public WinSupply()
        {
            InitializeComponent();
            Loaded += WinManufacturer_Loaded;
            m_Venders = new ObservableCollection<MSupply>();
        }

        /// <summary>
        /// Unfiltered project supply list from the last InitData, used as the source for every
        /// search.
        /// </summary>
        private List<MSupply> BaseVenders { get; set; }
        public WinSupply(MEquipment equipment):this()
        {
            m_MEquipment = equipment;
        }

        private void WinManufacturer_Loaded(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {
                InitData();
                // Assigned after InitData so the first binding pass sees the loaded list and
                // preselection.
                DataContext = this;
            });
        }

        public void InitData()
        {
            BaseVenders = DalManufacturerLibrary.GetSupplies(RALVANOControl.ProjectCur.Id);
            Venders = new ObservableCollection<MSupply>(BaseVenders);
            // The equipment is only used for matching here, because the list itself depends on the
            // project alone.
            GotoMatchInfo(m_MEquipment);
        }

        public ObservableCollection<MSupply> Venders
        {
            get { return m_Venders; }
            set
            {
                m_Venders = value;
                PropertyChanged?.Invoke(this,new PropertyChangedEventArgs("Venders"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public MSupply CurrentVender
        {
            get { return m_CurrentVender; }
            set
            {
                m_CurrentVender = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentVender"));
            }
        }

        private void Add_Mode(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {
                // Always opens the general seller management window, whatever the selection.
                Window company = new WinFirmMain(new WinSellerBaseInfo());
                company.Title += "--供应商管理";
                company.ShowDialog();
                InitData();
            });
        }
        private void Update_Mode(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {
                Window company = null;
                // With a selection, opens that seller's project contract page; otherwise it falls
                // back to the general management window.
                if (CurrentVender != null)
                {
                    Dictionary<string,object> innerWinArgs = new Dictionary<string, object>();
                    innerWinArgs.Add("SellerId", CurrentVender.Id);
                    company = FirmLibPost.StartWindow("WinSellerBaseInfo\\WinSellerInfo\\WinSellerProjectContract", innerWinArgs);
                }
                else
                {
                    company = new WinFirmMain(new WinSellerBaseInfo());
                }
                company.Title += "--供应商管理";
                company.ShowDialog();
                // Reloads after the dialog closes, which also re-runs the stored-id preselection.
                InitData();
            });
        }

        private void SearchInputEditor_Click(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {
                var inputWrapper = sender as SearchInputEditor;
                if (inputWrapper == null)return;
                string newInput = inputWrapper.Text;

                List<MSupply> results = null;
                if (string.IsNullOrEmpty(newInput))
                {
                    // Empty text restores a copy of the full list.
                    results = new List<MSupply>(BaseVenders);
                }
                else
                {
                    // Input and Name are both uppercased, so name matching ignores case. Pinyin is
                    // compared as stored. For example, "abc" becomes "ABC" and matches a Name of
                    // "Abc".
                    newInput = newInput.ToUpper();
                    results = BaseVenders.Where(c =>
                        c.Name.ToUpper().Contains(newInput) || c.Pinyin.Contains(newInput)).ToList();
                }

                Venders = new ObservableCollection<MSupply>(results);
            });
        }

        private void BtnSaveChange_OnClick(object sender, RoutedEventArgs e)
        {
            // Unlike cancel, confirming requires a selection; otherwise a message is shown and the
            // dialog stays open.
            if (CurrentVender == null)
            {
                MessageShow.Infomation("没有选中任何供应商信息");
                return;
            }
            DialogResult = true;
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        public void UpdateWPG(object obj)
        {
            try
            {
                // Does nothing without a selection. The object's Value changes only on a
                // successful write and only if it is a WPG.Data.Property.
                if (CurrentVender == null)return;
                SupplyUpdateItem updateItem = InitUpdateItem(CurrentVender);
                if (UpdateInfos(updateItem))
                {
                    if (obj is WPG.Data.Property item)
                        item.Value = GetValueDisplay(updateItem);
                }
            }
            catch (Exception exception)
            {
                MessageShow.Show(exception);
            }
        }
        #region 设备信息录入Json
        private static SupplyUpdateItem InitUpdateItem(MSupply supply)
        {
            SupplyUpdateItem updateItem = new SupplyUpdateItem();
            updateItem.VenderId = supply.Id;
            updateItem.VenderName = supply.Name;
            // The website is not held on MSupply, so it is fetched from the seller business layer
            // by id. A missing seller or website gives an empty string.
            updateItem.WebSite = BllFactory<SellerBll>.Instance.GetItem(updateItem.VenderId)?.Website??string.Empty;
            updateItem.Phone = supply.PhoneNumber;
            updateItem.Contactor = supply.Negotiator;

            return updateItem;
        }
        private static SupplyUpdateItem InitUpdateItem(JObject infos)
        {
            SupplyUpdateItem updateItem = new SupplyUpdateItem();
            try
            {
                if (infos == null)return updateItem;
                // A null JSON object gives an empty item. Parse errors are shown and the item is
                // still returned.
                updateItem.PraseJsonObject(infos);
            }
            catch (Exception exception)
            {
                MessageShow.Show(exception);
            }

            return updateItem;
        }

        public bool UpdateInfos(SupplyUpdateItem updateItem)
        {
            // Writes only the supplier fields, with no parameter merge. A false result is reported
            // and returned.
            bool result = CommonConvert.UpdateInfosSigle(m_MEquipment.Id, updateItem.CreateJsonObject());
            if (!result)
            {
                MessageShow.Infomation("更新信息点失败");
            }
            return result;
        }
        public void ClearInfos()
        {
            // Writing an empty item clears the stored supplier fields. The current selection is
            // not touched.
            UpdateInfos(new SupplyUpdateItem());
        }
        public void GotoMatchInfo(MRevitEquipBase equipment)
        {
            string venderId = equipment.CloundJObject?.GetValueEx("DPSupplierID");
            if (string.IsNullOrEmpty(venderId))return;
            // A stored id with no match in the project list sets the selection to null.
            CurrentVender = Venders.FirstOrDefault(v => v.Id == venderId);
        }
        public static string GetValueDisplay(SupplyUpdateItem updateItem)
        {
            // With no contactor only the name is shown. Otherwise all three parts are joined even
            // if empty: name "S", contactor "C", phone "" give "S+C+".
            if (string.IsNullOrEmpty(updateItem.Contactor))
                return $"{updateItem.VenderName}";
            
            return $"{updateItem.VenderName}+{updateItem.Contactor}+{updateItem.Phone}";
        }
        public static string GetValueDisplay(MRevitEquipBase equipment)
        {
            string result = NullDisplay;
            if (equipment == null)return result;

            SupplyUpdateItem updateItem = InitUpdateItem(equipment.CloundJObject);
            // An item without VenderId counts as unset and shows NullDisplay.
            if (updateItem == null || string.IsNullOrEmpty(updateItem.VenderId))return result;
            return GetValueDisplay(updateItem);
        }
        #endregion


    }
}
