/*
 * Sets up the beacon placement window: the floor-id constructor stores the id, builds a VMBeacon
 * from it and makes it the DataContext, so the XAML bindings read from that view model.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUAVADOR.RALVANO.Service;
using QUAVADOR.RALVANOAssistData.Model;
using QUAVADOR.RevitUtils.Utils;
using QUAVADOR.RevitUtils.Windows;
using System.Windows;
using System.Windows.Controls;

namespace QUAVADOR.RALVANO.WinView.PositionBeaconModeling
{
    /// <summary>
    /// Beacon布置
    /// </summary>
    public partial class WinBeacon : WinBase
    {
        string m_FloorId;//主楼层

        /// <summary>
        /// This constructor sets no DataContext.
        /// </summary>
        public WinBeacon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the XAML controls exist before the
        /// view model is attached.
        /// </summary>
        public WinBeacon(string floorId):this()
        {
            m_FloorId = floorId; VMBeacon vMBeacon=new VMBeacon(m_FloorId);
            DataContext = vMBeacon;//VM模式
        }
    }


}
