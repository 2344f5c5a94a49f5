/*
 * A dialog that picks an insurer for one equipment and writes it into that equipment's info. When
 * the window loads, InitData loads the current project's insurers into BaseVenders, copies them
 * into the bound Venders list, and preselects the insurer whose id matches the equipment's
 * "DPInsurerID" value. The search box filters BaseVenders into a fresh Venders list, and the add
 * and edit buttons open management windows and reload the list afterwards. Saving needs a
 * selection and, when the change radio button is checked, a replacement time from a second dialog
 * before the window closes with DialogResult true. UpdateWPG then builds an InsurerUpdateItem from
 * CurrentVender, sends it through UpdateInfos, and on success writes a display string into the
 * given Property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.Models;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RevitUtils.Windows;
using WPG.Data;
using QUAVADOR.RALVANO.DataArrange;
using System.ComponentModel;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Common;
using System.Windows.Documents;
using Com.FirmLib.UI;
using Com.FirmLib.UI.Insuer;
using WelraTec.DataFramework;
using Com.FirmLib.Bll;
using WelraTec.Wpf.Controls;
using QUAVADOR.RevitUtils;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{

    /// <summary>
    /// WinInsuer.xaml 的交互逻辑
    /// </summary>
    public partial class WinInsuer : WinBase, System.ComponentModel.INotifyPropertyChanged, INotifyPGUpdate
    {

        /// <summary>
        /// Returned by GetValueDisplay(MRevitEquipBase) when the equipment is null or holds no
        /// insurer id.
        /// </summary>
        public static readonly string NullDisplay = "请选择保险公司";

        /// <summary>
        /// Set only in BtnSaveChange_OnClick as a 14-digit yyyyMMddHHmmss string. UpdateInfos
        /// copies it into VenderUpdateTime only while IsChange is true; otherwise it stays empty.
        /// </summary>
        public string ChangeRealTime { get; set; } = "";

        public WinInsuer()
        {
            InitializeComponent();
            // Loading waits for Loaded, so the equipment constructor has already stored
            // m_MEquipment (it runs after this()) by the time InitData reads it.
            this.Loaded += WinManufacturer_Loaded;
            m_Venders = new ObservableCollection<MInsuer>();
        }

        /// <summary>
        /// The unfiltered list from the last InitData. Searches always filter from it, not from the
        /// currently shown Venders.
        /// </summary>
        private List<MInsuer> BaseVenders { get; set; }

        public WinInsuer(MEquipment equipment)
            : this()
        {
            m_MEquipment = equipment;
        }

        private void WinManufacturer_Loaded(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
                {
                    InitData();
                    this.DataContext = this;
                });
            
        }

        private Model.MEquipment m_MEquipment;

        private ObservableCollection<MInsuer> m_Venders;
        private MInsuer m_CurrentVender;


        /// <summary>
        /// 初始化所有保险公司信息
        /// </summary>
        public void InitData()
        {
            // Reloaded from the data layer on every call: on window load and again after each add
            // or edit dialog closes.
            BaseVenders = DalManufacturerLibrary.GetInsuer(RALVANOControl.ProjectCur.Id);
            //这里每次都new出来，是为了能够将之前搜索的东西隐藏起来
            Venders = new ObservableCollection<MInsuer>( BaseVenders );
            GotoMatchInfo(m_MEquipment);
        }

        public ObservableCollection<MInsuer> Venders
        {
            get
            {
                return this.m_Venders;
            }

            set
            {
                this.m_Venders = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Venders"));
                }
            }
        }

        public new event PropertyChangedEventHandler PropertyChanged;

        public MInsuer CurrentVender
        {
            set
            {
                this.m_CurrentVender = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("CurrentVender"));//实现INotifyPropertyChange可以确保传入的参数一致，否则无法绑定成功
                }
            }
            get
            {
                return this.m_CurrentVender;
            }
        }

        /// <summary>
        /// Read live from the radio button. The same value decides whether saving asks for a
        /// replacement time and whether UpdateInfos adds the time and the contract fields.
        /// </summary>
        public bool IsChange
        {
            get { return Rdo_Change.IsChecked == true; }
        }

        /// <summary>
        /// 搜索输入控件点击搜索按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchInputEditor_Click(object sender, RoutedEventArgs e)
        {
            SearchInputEditor se = sender as SearchInputEditor;
            if (se == null) return;
            string input = se.Text;
            List<MInsuer> newManufacturers = null;
            if (string.IsNullOrEmpty(input))
            {
                // Empty input restores a full copy of BaseVenders.
                newManufacturers = new List<MInsuer>(BaseVenders);
            }
            else
            {
                string newInput = input.ToUpper();
                // The name is upper-cased before matching, but Pinyin is compared as stored
                // against the upper-cased input. For example, input "ab" becomes "AB" and matches
                // only a Pinyin that contains "AB".
                newManufacturers = BaseVenders.Where(c => c.Name.ToUpper().Contains(newInput) || c.Pinyin.Contains(newInput)).ToList();
            }

            // A new collection replaces the shown list; CurrentVender is not cleared by the
            // search.
            Venders = new ObservableCollection<MInsuer>(newManufacturers);
        }


        private void Add_Mode(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {
                WinFirmMain p = new WinFirmMain(new WinInsuerBaseInfo());
                p.Title += "--保险商管理";
                p.ShowDialog();
                // After the reload, the selection is set again from the equipment's stored insurer
                // id, not from the previous selection.
                this.InitData();
            });
        }

        private void Update_Mode(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {
                Window p = null;
                // With a selection, the policy editor opens for that insurer's id; without one,
                // the insurer management window opens.
                if (CurrentVender != null)
                {
                    Dictionary<string, object> parm = new Dictionary<string, object>();
                    parm.Add("InsuerId", CurrentVender.Id);
                    p = FirmLibPost.StartWindow("WinInsuerBaseInfo\\WinInsuerInfo\\WinInsurancePolicyEditor", parm);
                }
                else
                {
                    p = new WinFirmMain(new WinInsuerBaseInfo());
                }
                p.Title += "--保险商管理";
                p.ShowDialog();
                this.InitData();
            });
        }

        /// <summary>
        /// 确定保存按钮。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSaveChange_OnClick(object sender, RoutedEventArgs e)
        {
            TryCatchWrapper.HandleUI(() =>
            {
                if (this.CurrentVender == null)
                {
                    MessageShow.Infomation( "没有选中任何供应商信息");
                    return;
                }

                // When the change radio button is unchecked, saving closes at once with true. When
                // it is checked, the time dialog must return true and supply a DateTime;
                // cancelling it, or leaving the time empty, keeps this window open.
                var isUpdate = true;

                if (IsChange)
                {
                    isUpdate = false;
                    var win = new WinRealityUpdateTime();
                    win.Host = "保险公司";
                    win.Owner = this;
                    isUpdate = win.ShowDialog() == true;
                    if (isUpdate)
                    {
                        if (win.DateTime == null)
                        {
                            MessageShow.Infomation("更换时间不能为空");
                            return;
                        }
                        ChangeRealTime = win.DateTime?.ToString("yyyyMMddHHmmss");
                    }
                }
                if (isUpdate)
                {
                    // Setting DialogResult closes a window shown with ShowDialog.
                    DialogResult = true;
                }
            });
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        #region IUpdateInfo
        /// <summary>
        /// Does nothing without a selection. Exceptions are shown to the user and not rethrown.
        /// </summary>
        public void UpdateWPG(object obj)
        {
            try
            {
                if (this.CurrentVender == null)
                    return;

                var updateItem = InitUpdateItem(this.CurrentVender);

                //更新属性信息
                if (this.UpdateInfos(updateItem))
                {
                    var p = obj as Property;
                    if (p != null)
                        p.Value = GetValueDisplay(updateItem);
                }
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false, "");
            }
        }

        private static InsurerUpdateItem InitUpdateItem(MInsuer showItem)
        {
            var updateItem = new InsurerUpdateItem();
            try
            {
                updateItem.VenderId = showItem.Id;
                updateItem.VenderName = showItem.Name;
                // The website comes from InsuerBll by id and becomes an empty string when no item
                // is found. If any step throws, the error is shown and the partly filled item is
                // still returned.
                updateItem.WebSite = BllFactory<InsuerBll>.Instance.GetItem(updateItem.VenderId)?.Website ?? string.Empty;
                updateItem.Phone = showItem.PhoneNumber;     //联系方式
                updateItem.Contactor = showItem.Negotiator;
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false, "");
            }

            return updateItem;
        }

        private static InsurerUpdateItem InitUpdateItem(JObject infos)
        {
            var updateItem = new InsurerUpdateItem();
            // For null JSON an empty item is returned. Its empty VenderId makes
            // GetValueDisplay(MRevitEquipBase) return NullDisplay.
            if (infos == null)
                return updateItem;
            updateItem.PraseJsonObject(infos);
            return updateItem;
        }

        public bool UpdateInfos(InsurerUpdateItem updateItem)
        {
            if (IsChange)
            {
                updateItem.VenderUpdateTime = ChangeRealTime;
            }

            var jObj = updateItem.CreateJsonObject();
            if (IsChange)
            {
                var contractItem = new InsureContractUpdateItem();
                var jCmdObj = contractItem.CreateJsonObject();
                // In change mode, the JSON of a new InsureContractUpdateItem is merged into the
                // insurer JSON, so both are written in one call.
                jObj = JObjectExt.Merge(jObj, jCmdObj);
            }

            // Writes to the equipment by its Id. On failure the user sees a message and false is
            // returned.
            var flag = CommonConvert.UpdateInfosSigle(this.m_MEquipment.Id, jObj);
            if (!flag)
            {
                MessageShow.Infomation("更新信息点失败");
            }
            return flag;
        }

        public void ClearInfos()
        {
            // Sends an empty item. While IsChange is true, the replacement time and the contract
            // fields are still added.
            this.UpdateInfos(new InsurerUpdateItem());
        }

        #endregion

        #region 显示
        /// <summary>
        /// 根据设备从已有的信息中调过来
        /// </summary>
        /// <param name="equipment"></param>
        public void GotoMatchInfo(MRevitEquipBase equipment)
        {
            // Reads "DPInsurerID" from the equipment's JSON. A missing object or an empty id
            // leaves the current selection unchanged. An id that matches no insurer sets
            // CurrentVender to null through FirstOrDefault.
            var venderId = equipment.CloundJObject?.GetValueEx("DPInsurerID");
            if (string.IsNullOrEmpty(venderId))
                return;
            CurrentVender = Venders.FirstOrDefault(v => v.Id == venderId);
        }

        public static string GetValueDisplay(InsurerUpdateItem updateItem)
        {
            // Example: name "A", contactor "B", phone "C" gives "A+B+C". With no contactor, only
            // "A" is shown and the phone is dropped.
            if (string.IsNullOrEmpty(updateItem.Contactor))
            {
                return $"{updateItem.VenderName}";
            }
            else
            {
                return $"{updateItem.VenderName}+{updateItem.Contactor}+{updateItem.Phone}";
            }
        }

        public static string GetValueDisplay(MRevitEquipBase equipment)
        {
            string nullDisplay = NullDisplay;
            if (equipment == null)
                return nullDisplay;
            var updateItem = InitUpdateItem(equipment.CloundJObject);

            if (updateItem == null || string.IsNullOrEmpty(updateItem.VenderId))
                return nullDisplay;

            return GetValueDisplay(updateItem);
        }
        #endregion
    }

}
