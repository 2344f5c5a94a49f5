/*
 * View model for a beacon point label that links a cloud point record to a beacon element in the
 * Revit model. When BimId is set, CreateOrUpload shows the linked element; if that element can no
 * longer be found, it clears the link locally and in the cloud through BeaconRequest. When BimId
 * is empty, it creates a new beacon and stores that beacon's cloud BIM id. ShowDetail opens the
 * point's web pages in the shared embedded browser through ExecuteCmd.ExecuteCommandOnce.
 * FloorName is looked up from FloorId on first read and cached.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RALVANO.RevitReference;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.WinView;
using QUAVADOR.RevitUtils.Windows;
using QUAVADOR.RALVANO.Common;
using System.Windows.Controls.Primitives;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.DataArrange;

namespace QUAVADOR.RALVANO.Model
{
    [Serializable]
    public class PointLabel : BaseViewModelStub
    {
        private string m_Id;
        private string m_Name;
        private string m_FloorId;
        private string m_FloorName;
        private string m_FloorIdCur;
        private MServiceAttachment m_InstallPic;
        private string m_BimId;

        public PointLabel()
        {
            // The image list starts empty, so it exists before any attachments are added.
            ServirceImages = new List<MServiceAttachment>();
        }

        public string Id
        {
            get
            {
                return m_Id;
            }
            set
            {
                m_Id = value;
                NotifyPropertyChanged("Id");
                
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        public string FloorId
        {
            get
            {
                return m_FloorId;
            }
            // This raises no notification and does not reset the cached FloorName, so changing
            // FloorId after FloorName was read keeps the old name.
            set
            {
                m_FloorId = value;
            }
        }

        public string FloorName
        {
            get
            {
                // Looked up through DalProjectTree on first read; an empty result is retried on
                // the next read.
                if (m_FloorName.IsNullOrEmpty())
                    m_FloorName = DalProjectTree.GetFloorNameByFloorId(FloorId);

                return m_FloorName;
            }

          
        }

        public string FloorIdCur
        {
            get { return m_FloorIdCur; }
            set { m_FloorIdCur = value; }
        }
        public List<MServiceAttachment> ServirceImages { get; set; }

        public MServiceAttachment InstalllPic
        {
            get { return m_InstallPic; }
            set { m_InstallPic = value; NotifyPropertyChanged("InstalllPic"); }
        }

        public string BimId
        {
            get
            {
                return m_BimId;
            }

            set
            {
                m_BimId = value;
                NotifyPropertyChanged("BimId");
            }
        }

        [Command]
        public void CreateOrUpload(object param)
        {
            try
            {
                var uiapp = ExternalDataWrapper.Current.UiApp;
                // A set BimId means a beacon was already placed, so it is located and shown
                // instead of creating another.
                if (BimId.IsNotNullEmpty())
                {
                    try
                    {
                        // Parse and lookup failures both fall into the catch below; a missing
                        // element is turned into an exception so it takes the same path.
                        var bimId = StringExtend.GetBIMID(BimId);
                        var ele = ExternalDataWrapper.Current.Doc.GetElement(bimId);
                        if (ele == null) throw new ArgumentNullException();

                        uiapp.SetShowElements(ele, true);
                    }
                    catch (Exception e)
                    {
                        // The user is informed, and the stale link is cleared both here and on the
                        // cloud point, so the next call creates a new beacon.
                        MessageShowBase.Infomation("未能在当前模型中找到此信标，可能的原因是：你已在模型中删除了此信标且尚未上传更新模型");
                        BimId = "";
                        BeaconRequest.UpdatePoint(Id, BimId);
                    }
                }
                else
                {
                    // The callback receives the created instance: its cloud BIM id is stored and
                    // sent to the cloud point, and the new element is shown.
                    RVTBeaconOperate.CreateBeacon(this, fi =>
                    {
                        // A null instance leaves BimId null, and that null is also sent to the
                        // cloud point.
                        BimId = fi?.GetCloudBIMId();
                        BeaconRequest.UpdatePoint(Id, BimId);
                        uiapp.SetShowElements(fi, true);
                    });
                }
            }
            catch (Exception e)
            {
                // Any other failure, including one thrown from the inner handler, is shown to the
                // user.
                MessageShowBase.Show(e);
            }
        }

        public bool CanCreateOrUpload(object param)
        {
            return true;
        }
        [Command]
        public void ShowDetail(object param)
        {
            try
            {
                // Both delegates passed here return Result.Succeeded; only the first one opens the
                // pages.
                ExecuteCmd.ExecuteCommandOnce(() =>
                {
                    // The point page needs the current project id, the managing user's person id
                    // and this point's Id.
                    var url =
                           $"{RALVANOConst.Html5ScanLocalHost}" +
                           $"pointDetails?perjectId={RALVANOControl.ProjectCur.Id}" +
                           $"&userId={RALVANOControl.ManageInfo.Person_Id}" +
                           $"&pointId={Id}";


                    CEFSharpWpf.WinBrowser browser = CEFSharpWpf.WinBrowser.Instance;

                    // The shared browser window is resized to 660 by 660 before both pages are
                    // shown.
                    browser.Width = 660;
                    browser.Height = 660;

                    // This is a build log page for the same project and user, opened before the
                    // point page.
                    var logUrl =
                    $"{RALVANOConst.Html5ScanLocalHost}" +
                    $"buildLog?projId={RALVANOControl.ProjectCur.Id}" +
                    $"&userId={RALVANOControl.ManageInfo.Person_Id}";

                    browser.Show(logUrl, "扫楼日志"); //先显示第二次才能平级显示
                    browser.Show(url, "点位标签编辑");

                    return Result.Succeeded;

                }, () =>
                {
                    return Result.Succeeded;
                });
                
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }

    

        /// <summary>
        /// Showing details is always allowed.
        /// </summary>
        public bool CanShowDetail(object param)
        {
            return true;
        }

    }
}
