/*
 * A single reused window that shows the properties of the selected Revit element in one of three
 * property grids. Show swaps in a new element: it stops watching the old one, sets it as
 * DataContext, makes the window visible and starts watching the new one. Making the window visible
 * subscribes an Idling handler, and closing unsubscribes it. Closing hides the window and cancels
 * the close, so GetWindow keeps returning the same instance. SwitchGridVisible picks the grid: one
 * for elements with an Id, one for known unmatched types, and one for anything else.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Autodesk.Revit.UI.Events;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.Windows;
using WPG;
using WPG.Data;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// WinModeInfoMaintenance.xaml 的交互逻辑
    /// </summary>
    public partial class WinModeInfoMaintenance
    {
        private static WinModeInfoMaintenance curWindow;

        private WinModeInfoMaintenance()
        {
            InitializeComponent();
            Loaded += WinModeInfoMaintenance_Loaded;
            Closing += WinModeInfoMaintenance_Closing;
        }
        private void WinModeInfoMaintenance_Loaded(object sender, RoutedEventArgs e)
        {
            SwitchGridVisible();      //根据是否匹配来激活窗口中的存储方式
        }

        //窗口关闭执行退出程序
        private void WinModeInfoMaintenance_Closing(object sender, CancelEventArgs e)
        {
            ExecuteCmd.ExecuteCommandOnce(() =>
                {
                    // This removes the Idling handler that WindowShow added, so the handler runs
                    // only while the window is shown.
                    ExternalDataWrapper.Current.UiApp.Idling -= IdlingEditInstance.EditInstance_Idling;
                    return Autodesk.Revit.UI.Result.Succeeded;
                },
                () => Autodesk.Revit.UI.Result.Succeeded);
            // Hiding and cancelling keeps the singleton alive for the next Show. The argument is
            // null when Show's error path calls this handler directly.
            Visibility = Visibility.Collapsed;
            if (e != null) e.Cancel = true;

            if (EquipmentInfo != null) EquipmentInfo.StopWatch();
        }

        public static WinModeInfoMaintenance GetWindow()
        {
            // The window is created lazily on first use and then reused, because closing is always
            // cancelled.
            return curWindow ?? (curWindow = new WinModeInfoMaintenance());
        }
        public MRevitEquipBase EquipmentInfo { get; set; }

        public void Show(MRevitEquipBase equipmentInfo)
        {
            try
            {
                // The previous element stops being watched before it is replaced, so only the
                // current one is watched.
                if (EquipmentInfo != null) EquipmentInfo.StopWatch();
                EquipmentInfo = equipmentInfo;
                DataContext = EquipmentInfo;
                WindowShow();
                if (EquipmentInfo != null) EquipmentInfo.BeginWatch();
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false, "网络异常，请稍后重试");
                WinModeInfoMaintenance_Closing(null, null);
            }
        }

        private void SwitchGridVisible()
        {
            SetAllCollapsed();
            // A non-null Id means the element is already matched, so its own property grid data is
            // used. This check also guarantees EquipmentInfo is non-null for LoadHasData.
            if (EquipmentInfo?.Id != null)
            {
                GridHas.Visibility = Visibility.Visible;
                LoadHasData();
            }
            else
            {
                // Unmatched known types get a default display name and a grid of items built for
                // their type. Beacons and spaces have their own item builders, while equipment and
                // parts share LoadNoneData.
                if (EquipmentInfo is MBeacon)
                {
                    ((MBeacon)EquipmentInfo).Name = "信标";
                    GridNone.Visibility = Visibility.Visible;
                    CompositeItem temSender = NullPWGInstace.GetUnknownBeaconItems(EquipmentInfo);
                    var pwg = this.myWPG as PropertyGrid;
                    pwg.Instance = temSender;
                }
                else if (EquipmentInfo is MISpace)
                {
                    ((MISpace)EquipmentInfo).Name = "元空间";
                    GridNone.Visibility = Visibility.Visible;
                    var temSender = NullPWGInstace.GetUnknownSpaceItems(EquipmentInfo?.BimID);
                    var pwg = this.myWPG as PropertyGrid;
                    pwg.Instance = temSender;
                }
                else if (EquipmentInfo is MEquipment)
                {
                    ((MEquipment)EquipmentInfo).Name = ((MEquipment)EquipmentInfo).EquipClassName;
                    GridNone.Visibility = Visibility.Visible;
                    LoadNoneData();
                }
                else if (EquipmentInfo is MEquipmentPart)
                {
                    ((MEquipmentPart)EquipmentInfo).Name = ((MEquipmentPart)EquipmentInfo).EquipClassName;
                    GridNone.Visibility = Visibility.Visible;
                    LoadNoneData();
                }
                else
                {
                    // This branch also handles a null EquipmentInfo, in which case a null BimID is
                    // passed on.
                    GridNull.Visibility = Visibility.Visible;
                    CompositeItem temSender = NullPWGInstace.GetUnknowItems(EquipmentInfo?.BimID);
                    var pwg = this.myWPGNull as PropertyGrid;
                    pwg.Instance = temSender;
                }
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

            // The Idling handler is subscribed only when the window becomes visible, after the
            // instance is refreshed. This pairs one subscription with each unsubscription in the
            // Closing handler. When Show is called again while the window is already visible, only
            // the grids are refreshed.
            if (Visibility != Visibility.Visible)
            {
                Show();
                ExecuteCmd.ExecuteCommandOnce(() =>
                    {
                        IdlingEditInstance.RefrushInstance();
                        ExternalDataWrapper.Current.UiApp.Idling += IdlingEditInstance.EditInstance_Idling;
                        return Autodesk.Revit.UI.Result.Succeeded;
                    },
                    () => Autodesk.Revit.UI.Result.Succeeded);
            }
            // The Loaded handler also calls SwitchGridVisible, so the grids can be chosen twice on
            // first display.
            SwitchGridVisible();
        }

        private void LoadNoneData()
        {
            var temSender = NullPWGInstace.GetItems(EquipmentInfo?.BimID);
            var pwg = this.myWPG as PropertyGrid;
            pwg.Instance = temSender;
        }

        private void LoadHasData()
        {
            EquipmentInfo.SetPropertyGridValue();
            var pwg = this.myWPGHas as PropertyGrid;
            pwg.Instance = EquipmentInfo.CompositeItem;
        }
    }
}
