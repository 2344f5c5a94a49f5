/*
 * Holds a topology graph's name and whether to upload it with the floor; the flag notifies bound
 * views.
 */
using QUAVADOR.DotNetUtils.WPF;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 可随楼层上传的系统拓扑图
    /// </summary>
    public class MTopologyGriph : BaseViewModelStub
    {
        private bool m_IsUpload;

        public string Name { get; set; }

        /// <summary>
        /// Change-notified so a bound check box and the view model stay in step; Name is not
        /// notified.
        /// </summary>
        public bool IsUpload
        {
            get { return m_IsUpload; }
            set { m_IsUpload = value; NotifyPropertyChanged(nameof(IsUpload)); }
        }
    }
}
