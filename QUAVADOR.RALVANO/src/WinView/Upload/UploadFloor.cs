/*
 * Acts as the view-model for one floor row in an upload list, holding building and floor names,
 * the model file path and an upload flag. Setting IsUpload raises change notification, copies the
 * same flag onto every topology graph in ReferGriphs, and then calls NotifyParentAction so the
 * owning list can adjust itself. MFloor and CalcContext carry floor data and calculation state for
 * the upload but raise no notifications, so bindings to them will not refresh when they are
 * reassigned.
 */
using System.Collections.Generic;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.Model;


namespace QUAVADOR.RALVANO.WinView.Upload
{
    public class UploadFloor : BaseViewModelStub
    {
        private string m_BuildingName;
        private string m_FloorName;
        private string m_FloorPath;
        private bool m_IsUpload;
        private MFloor m_MFloor;

        /// <summary>
        /// 构造
        /// </summary>
        public UploadFloor()
        {
            // Starting with an empty list lets ChangeGriphCheckState run before any graphs are
            // attached; if ReferGriphs is later set to null, the IsUpload setter throws.
            this.ReferGriphs = new List<MTopologyGriph>();
        }

        /// <summary>
        /// 建筑名称
        /// </summary>
        public string BuildingName
        {
            get { return m_BuildingName; }
            set
            {
                m_BuildingName = value;
                NotifyPropertyChanged("BuildingName");
            }
        }

        /// <summary>
        /// 楼层名称
        /// </summary>
        public string FloorName
        {
            get { return m_FloorName; }
            set
            {
                m_FloorName = value;

                NotifyPropertyChanged("FloorName");
            }
        }

        /// <summary>
        /// 模型文件名称
        /// </summary>
        public string FloorPath
        {
            get { return m_FloorPath; }
            set
            {
                m_FloorPath = value;

                NotifyPropertyChanged("FloorPath");
            }
        }

        /// <summary>
        /// 是否上传
        /// </summary>
        public bool IsUpload
        {
            get { return m_IsUpload; }
            set
            {
                m_IsUpload = value;
                NotifyPropertyChanged("IsUpload");
                // The graphs are updated before the parent callback, so the parent already sees
                // them in the new state; this runs even when the value is unchanged.
                ChangeGriphCheckState(value);
                // When no parent has set the callback, the null-conditional call is skipped.
                NotifyParentAction?.Invoke();
            }
        }

        /// <summary>
        /// 通知并调整父类列表的方法
        /// </summary>
        public System.Action NotifyParentAction { get; set; }

        private void ChangeGriphCheckState(bool value)
        {
            ReferGriphs.ForEach(t => t.IsUpload = value);
        }

        /// <summary>
        /// 引用的拓扑图集合
        /// </summary>
        public List<MTopologyGriph> ReferGriphs { get; set; }

        /// <summary>
        /// 楼层信息
        /// </summary>
        public MFloor MFloor
        {
            get { return this.m_MFloor; }
            set { this.m_MFloor = value; }
        }

        /// <summary>
        /// 计算上下文
        /// </summary>
        public CalcContext CalcContext { get; set; }
    }
}
