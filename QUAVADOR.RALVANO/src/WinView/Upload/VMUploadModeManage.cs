/*
 * View model for the upload window. Upload sends each checked floor in list order through
 * UploadFloor, then sends the checked topology graph names in one batch. Finally it closes the
 * upload window, reporting whether every floor succeeded. CanUpload enables the command only while
 * at least one floor is checked. Both collections are swapped as a whole through setters that
 * raise change notices.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.Gplot;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;

namespace QUAVADOR.RALVANO.WinView.Upload
{
    /// <summary>
    /// 上传设置：待上传的楼层和随楼层上传的拓扑图
    /// </summary>
    public class VMUploadModeManage : BaseViewModelStub
    {
        private ObservableCollection<UploadFloor> m_UploadFloors;
        private ObservableCollection<MTopologyGriph> m_MTopologyGriphs;

        /// <summary>
        /// 待上传楼层
        /// </summary>
        public ObservableCollection<UploadFloor> UploadFloors
        {
            get { return m_UploadFloors; }
            set
            {
                m_UploadFloors = value;
                NotifyPropertyChanged("UploadFloors");
            }
        }

        /// <summary>
        /// 拓扑图
        /// </summary>
        public ObservableCollection<MTopologyGriph> MTopologyGriphs
        {
            get { return m_MTopologyGriphs; }
            set
            {
                m_MTopologyGriphs = value;
                NotifyPropertyChanged("MTopologyGriphs");
            }
        }

        /// <summary>
        /// 上传勾选的楼层
        /// </summary>
        [Command]
        public void Upload(object param)
        {
            // The floors are captured once, so checking or unchecking floors during the upload
            // does not change this pass; floors.Count is passed on as the total for progress.
            var floors = UploadFloors.Where(t => t.IsUpload).Select(t => t.MFloor).ToList();
            int successcount = 0;
            try
            {
                // Floors go one after another and the pass stops at the first failed model file,
                // as the download does.
                for (int i = 0; i < floors.Count; i++)
                {
                    // Example: with three floors where the second fails, successcount ends at 1,
                    // the third floor is never tried, and the window closes reporting failure.
                    if (!UploadFloor(floors[i], floors.Count, i + 1)) break;
                    successcount++;
                }
                // Graphs are still uploaded after a floor returns false, but not after an
                // exception, because the catch skips this line.
                var graphTypes = MTopologyGriphs.Where(t => t.IsUpload).Select(t => t.Name).ToList();
                if (graphTypes.Count > 0) GplotFilesUpload.UploadGplotData(graphTypes);
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
            // An exception leaves successcount below floors.Count, so the window reports failure;
            // when no floor is checked, the window is not closed here.
            if (floors.Count > 0) UpLoadFileRequest.CloseUploadWindow(floors.Count == successcount, true);
        }

        public bool CanUpload(object param)
        {
            return UploadFloors != null && UploadFloors.Any(t => t.IsUpload);
        }

        /// <summary>
        /// 上传一个楼层：数据，模型文件，然后解除映射、解锁、清理日志和备份。
        /// 模型文件上传失败时楼层保持锁定，日志保留，下次上传仍会列出它。
        /// </summary>
        /// <param name="floor">楼层</param>
        /// <param name="count">本次上传的楼层数</param>
        /// <param name="cur">本楼层的序号，从1起</param>
        public static bool UploadFloor(MFloor floor, int count, int cur)
        {
            DalUploadFloor.UploadDataOperate(floor);
            if (!FloorFileOperate.UploadFile(floor.ToString(), floor.FullPath, count, cur)) return false;
            DalUploadFloor.AfterUploadOperate(floor);
            return true;
        }
    }
}
