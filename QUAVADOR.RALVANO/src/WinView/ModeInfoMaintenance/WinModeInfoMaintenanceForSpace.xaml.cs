/*
 * Shows editable property information for one model element in a single reused window. Show stops
 * watching the previous element, makes the new one the DataContext, makes the window visible,
 * rebuilds the grids, then starts watching the new element. SwitchGridVisible collapses all three
 * grids and shows one: GridHas when the element has an Id, GridNone for the recognised element
 * types, and GridNull for anything else, including no element. Closing is cancelled and turned
 * into a hide, so the one instance from GetWindow survives for later calls.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils.Windows;
using WPG;
using WPG.Data;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    ///     WinModeInfoMaintenance.xaml 的交互逻辑
    /// </summary>
    public partial class WinModeInfoMaintenanceForSpace : WinBase
    {
        /// <summary>
        /// Created lazily by GetWindow and never cleared, because closing only hides the window.
        /// </summary>
        private static WinModeInfoMaintenanceForSpace curWindow;

        private WinModeInfoMaintenanceForSpace()
        {
            InitializeComponent();

            Loaded += WinModeInfoMaintenance_Loaded;
            Closing += WinModeInfoMaintenance_Closing;
        }

        private void WinModeInfoMaintenance_Loaded(object sender, RoutedEventArgs e)
        {
            SwitchGridVisible();
        }

        private void WinModeInfoMaintenance_Closing(object sender, CancelEventArgs e)
        {
            Hide();
            // Cancelling the close keeps the window object usable for the next Show call.
            e.Cancel = true;
            EquipmentInfo?.StopWatch();
        }

        public static WinModeInfoMaintenanceForSpace GetWindow()
        {
            return curWindow ?? (curWindow = new WinModeInfoMaintenanceForSpace());
        }

        /// <summary>
        ///     显示构件的Id，构件的类别，填写的参数信息
        /// </summary>
        public MRevitEquipBase EquipmentInfo { get; set; }

        public void Show(MRevitEquipBase equipmentInfo)
        {
            // Stops watching the element being replaced, so only the current element is watched.
            EquipmentInfo?.StopWatch();
            EquipmentInfo = equipmentInfo;
            DataContext = EquipmentInfo;
            WindowShow();
        }

        private void SwitchGridVisible()
        {
            SetAllCollapsed();
            // Having an Id takes priority over the element's type; without one, the first matching
            // type branch below wins.
            if (EquipmentInfo?.Id != null)
            {
                GridHas.Visibility = Visibility.Visible;
                LoadHasData();
            }
            else if (EquipmentInfo is MBeacon pMBeacon) //信标
            {
                pMBeacon.Name = "信标";
                GridNone.Visibility = Visibility.Visible;
                CompositeItem compositeItem = NullPWGInstace.GetUnknownBeaconItems(EquipmentInfo);
                myWPG.Instance = compositeItem;
            }
            else if (EquipmentInfo is MISpace mISpace) //元空间
            {
                mISpace.Name = "元空间";
                GridNone.Visibility = Visibility.Visible;
                CompositeItem compositeItem = NullPWGInstace.GetUnknownSpaceItems(EquipmentInfo?.BimID);
                myWPG.Instance = compositeItem;
            }
            else if (EquipmentInfo is MEquipment mEquipment) //设备
            {
                // Uses the first equipment type of the family; an empty EquipmentTypes collection
                // would throw here.
                mEquipment.Name = mEquipment.Family.EquipmentTypes[0].Name;
                GridNone.Visibility = Visibility.Visible;
                LoadNoneData();
            }
            else if (EquipmentInfo is MEquipmentPart mEquipmentPart) //设备子构件
            {
                mEquipmentPart.Name = mEquipmentPart.Family.EquipmentTypes[0].Name;
                GridNone.Visibility = Visibility.Visible;
                LoadNoneData();
            }
            else
            {
                // Also reached when EquipmentInfo is null, in which case BimID is passed as null.
                GridNull.Visibility = Visibility.Visible;
                CompositeItem compositeItem = NullPWGInstace.GetUnknowItems(EquipmentInfo?.BimID);
                myWPGNull.Instance = compositeItem;
            }
        }

        private void SetAllCollapsed()
        {
            GridNull.Visibility = Visibility.Collapsed;
            GridNone.Visibility = Visibility.Collapsed;
            GridHas.Visibility = Visibility.Collapsed;
        }

        private void WindowShow()
        {
            // This parameterless call goes to Window.Show and only runs when hidden, but the grid
            // rebuild and BeginWatch below run on every call.
            if (Visibility != Visibility.Visible)
            {
                Show();
            }

            // Loaded fires only once, so this call is what refreshes the grids for each later
            // element.
            SwitchGridVisible();

            EquipmentInfo?.BeginWatch();
        }

        /// <summary>
        ///     加载无属性信息的构件
        /// </summary>
        private void LoadNoneData()
        {
            CompositeItem compositeItem = NullPWGInstace.GetItems(EquipmentInfo?.BimID);
            myWPG.Instance = compositeItem;
        }

        private void LoadHasData()
        {
            // The element's values must be written into its property grid data before that
            // CompositeItem is attached to the control.
            EquipmentInfo.SetPropertyGridValue();

            myWPGHas.Instance = EquipmentInfo.CompositeItem;
        }
        /// <summary>
        /// Hides Window.Hide rather than overriding it, so calls made through a Window reference
        /// skip the Collapsed step.
        /// </summary>
        public new void Hide()
        {
            base.Hide();
            // Window.Hide leaves the window Hidden; setting Collapsed here gives WindowShow's
            // visibility check a consistent state.
            Visibility = Visibility.Collapsed;
        }
    }
}
