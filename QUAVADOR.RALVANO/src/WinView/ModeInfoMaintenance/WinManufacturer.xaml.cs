/*
 * Lets the user pick the manufacturer and product-type entry for one equipment item and writes
 * that choice into the equipment's info points. When the window loads, it fetches candidates for
 * the equipment's family code and keeps them in BaseVenders. It then publishes a copy as the bound
 * Venders list and preselects the entry whose ProductTypeId equals the equipment's stored
 * "DPSpecificationID". UpdateWPG turns the current selection into a ManufacturerUpdateItem, merges
 * in that entry's parameter info, writes it through CommonConvert.UpdateInfosSigle and, on
 * success, sets the property item's display text. The static GetValueDisplay overloads build the
 * same text from stored JSON without opening the window.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using Com.FirmLib.UI;
using Com.FirmLib.UI.Manufacturer;

using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Windows;
using WPG.Data;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// WinManufacturer.xaml 的交互逻辑
    /// </summary>
    public partial class WinManufacturer:WinBase,INotifyPropertyChanged,INotifyPGUpdate 
    {
        /// <summary>
        /// Returned by the static GetValueDisplay when there is no equipment or the stored JSON has
        /// no product type id.
        /// </summary>
        public static readonly string NullDisplay = "请选择型号";
        private MEquipment m_MEquipment;
        /// <summary>
        /// The bound list is replaced as a whole, never edited in place, so that the Venders
        /// setter's PropertyChanged is what refreshes the view.
        /// </summary>
        private ObservableCollection<MManufacturer> m_Venders;
        private MManufacturer m_CurrentVender;
        public WinManufacturer()
        {
            InitializeComponent();
            Loaded += WinManufacturer_Loaded;
            // Starts empty so the list is never null before Loaded runs InitData.
            m_Venders = new ObservableCollection<MManufacturer>();
        }
        /// <summary>
        /// Unfiltered result of the last InitData; search always filters from this list, so
        /// clearing the search text restores every candidate.
        /// </summary>
        private List<MManufacturer> BaseVenders { get; set; }

        public WinManufacturer(MEquipment equipment):this()
        {
            // InitData, UpdateInfos and GotoMatchInfo all read m_MEquipment, so windows that are
            // loaded or updated need this constructor.
            m_MEquipment = equipment;
        }
        private void WinManufacturer_Loaded(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {
                InitData();
                // Set after InitData so the first binding pass already sees the loaded Venders and
                // the preselected CurrentVender.
                DataContext = this;
            });
        }

        public void InitData()
        {
            BaseVenders = DalManufacturerLibrary.GetMManufacturers(m_MEquipment.Family.Code);
            Venders = new ObservableCollection<MManufacturer>(BaseVenders);
            // Runs after Venders is filled because GotoMatchInfo searches Venders, not
            // BaseVenders.
            GotoMatchInfo(m_MEquipment);
        }

        public ObservableCollection<MManufacturer> Venders
        {
            get { return m_Venders; }
            set
            {
                m_Venders = value;
                PropertyChanged?.Invoke(this,new PropertyChangedEventArgs("Venders"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public MManufacturer CurrentVender
        {
            get { return m_CurrentVender; }
            set
            {
                m_CurrentVender = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentVender"));
            }
        }

        /// <summary>
        /// With a selection, opens that manufacturer's info page, addressed by a path string and an
        /// argument dictionary; otherwise opens the general manufacturer management window.
        /// </summary>
        private void Add_Mode(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {
                Window company = null;
                if (CurrentVender != null)
                {
                    Dictionary<string, object> innerWinArgs = new Dictionary<string, object>();
                    innerWinArgs.Add("ManufactureId", CurrentVender.VenderId);
                    company = FirmLibPost.StartWindow("WinManufactureBaseInfo\\WinManufactureInfo",innerWinArgs);
                }
                else
                {
                    company = new WinFirmMain(new WinManufactureBaseInfo());
                }
                company.Title += "--生产商管理";
                company.ShowDialog();
                // Reloads after the modal window closes so edits made there appear. If the
                // equipment has a stored id, the selection is reset to the matching entry.
                InitData();
            });
        }
        private void Update_Type(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {

                Window company = null;
                if (CurrentVender != null)
                {
                    Dictionary<string, object> innerWinArgs = new Dictionary<string, object>();
                    innerWinArgs.Add("ManufactureId", CurrentVender.VenderId);
                    innerWinArgs.Add("BrandId",CurrentVender.BrandId);
                    innerWinArgs.Add("ProductId",CurrentVender.ProductId);
                    // Goes one level deeper than Add_Mode, to the product type page, and so also
                    // passes the brand and product ids.
                    company = FirmLibPost.StartWindow("WinManufactureBaseInfo\\WinManufactureInfo\\WinProductType",innerWinArgs);
                }
                else
                {
                    company = new WinFirmMain(new WinManufactureBaseInfo());
                }
                company.Title += "--生产商管理";
                company.ShowDialog();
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

                List<MManufacturer> results = null;
                if (string.IsNullOrEmpty(newInput))
                {
                    // Empty text restores a copy of the full list rather than sharing BaseVenders.
                    results = new List<MManufacturer>(BaseVenders);
                }
                else
                {
                    // Ordinal, case-sensitive substring match on Name, Brand or ModeNumber. For
                    // example, "AB" matches brand "ABC" but not "abc".
                    results = BaseVenders.Where(c =>
                        c.Name.Contains(newInput) || c.Brand.Contains(newInput) || c.ModeNumber.Contains(newInput)).ToList();
                }

                Venders = new ObservableCollection<MManufacturer>(results);
            });
        }

        private void BtnSaveChange_OnClick(object sender, RoutedEventArgs e)
        {
            // Only closes the dialog with a result; nothing is written here.
            DialogResult = true;
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Does nothing without a selection, and exceptions are shown instead of rethrown. The
        /// passed object's Value is changed only when it is a WPG.Data.Property and the write
        /// succeeded.
        /// </summary>
        public void UpdateWPG(object obj)
        {
            try
            {
                if (CurrentVender == null)return;
                ManufacturerUpdateItem updateItem = InitUpdateItem(CurrentVender);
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
        private static ManufacturerUpdateItem InitUpdateItem(MManufacturer showItem)
        {
            ManufacturerUpdateItem updateItem = new ManufacturerUpdateItem();
            updateItem.VenderId = showItem.VenderId;
            updateItem.VenderName = showItem.Name;
            updateItem.BrandId = showItem.BrandId;
            updateItem.BrandName = showItem.Brand;
            updateItem.ProductTypeId = showItem.ProductTypeId;
            // ModeNumber is what is stored as the product type name.
            updateItem.ProductTypeName = showItem.ModeNumber;

            return updateItem;
        }
        /// <summary>
        /// A null JSON object gives an empty item. On a parse error the exception is shown and the
        /// item is still returned, not null.
        /// </summary>
        private static ManufacturerUpdateItem InitUpdateItem(JObject infos)
        {
            ManufacturerUpdateItem updateItem = new ManufacturerUpdateItem();
            try
            {
                if (infos == null)return updateItem;
                updateItem.PraseJsonObject(infos);
            }
            catch (Exception exception)
            {
                MessageShow.Show(exception);
            }

            return updateItem;
        }

        public bool UpdateInfos(ManufacturerUpdateItem updateItem)
        {
            JObject ParamItems = updateItem.CreateJsonObject();
            if (CurrentVender != null)
            {
                // Parameter info is added only while a selection exists, which is what lets
                // ClearInfos write an item without it.
                JObject TypeItems = ManufacturerUpdateItem.CreateParameterInfos(CurrentVender.Parameters,m_MEquipment.Family.Code);
                ParamItems = JObjectExt.Merge(ParamItems, TypeItems);
            }

            // A single write keyed by the equipment Id. A false result is reported to the user and
            // also returned to the caller.
            bool result = CommonConvert.UpdateInfosSigle(m_MEquipment.Id, ParamItems);
            if (!result)
            {
                MessageShow.Infomation("更新信息点失败");
            }
            return result;
        }
        public void ClearInfos()
        {
            // Nulls the backing field directly, bypassing the setter so no PropertyChanged fires,
            // so that UpdateInfos writes an empty item with no merged parameters. The finally
            // block restores the selection even if the write throws.
            MManufacturer current = m_CurrentVender;
            m_CurrentVender = null;
            try
            {
                UpdateInfos(new ManufacturerUpdateItem());
            }
            finally
            {
                m_CurrentVender = current;
            }
        }
        public void GotoMatchInfo(MRevitEquipBase equipment)
        {
            string specificationId = equipment.CloundJObject?.GetValueEx("DPSpecificationID");
            if (string.IsNullOrEmpty(specificationId))return;
            // Without a stored id the current selection is left unchanged. With an id that has no
            // match, the selection becomes null.
            CurrentVender = Venders.FirstOrDefault(v => v.ProductTypeId == specificationId);
        }
        public static string GetValueDisplay(ManufacturerUpdateItem updateItem)
        {
            List<string> displayList = new List<string>()
            {
                updateItem.BrandName,
                updateItem.ProductTypeName,
                updateItem.VenderName
            };

            // Blank parts are dropped before joining. For example, brand "B", type "" and vender
            // "V" give "B+V", and all blank gives "".
            displayList = displayList.Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
            return string.Join("+", displayList);
        }
        public static string GetValueDisplay(MRevitEquipBase equipment)
        {
            string result = NullDisplay;
            if (equipment == null)return result;

            ManufacturerUpdateItem updateItem = InitUpdateItem(equipment.CloundJObject);
            // An item without ProductTypeId counts as unset, even if names are present.
            if(updateItem == null || string.IsNullOrEmpty(updateItem.ProductTypeId))return result;
            return GetValueDisplay(updateItem);
        }

        #endregion
    }
}
