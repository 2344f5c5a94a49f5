using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 项目、楼栋、楼层的公共部分：平台Id、本地路径、信息点和编辑面板
    /// </summary>
    public abstract class MFileBase : CloudDataBase
    {
        private bool m_State;
        private string m_PathDisplay;
        // Kept as object so that the model loads where no WPF is present; the panels are built
        // only when the editor asks for them.
        private object m_UserControlUp;
        private object m_UserControlDown;
        private MFileBase m_Snapshot;

        /// <summary>
        /// 是否有未保存的修改
        /// </summary>
        public bool State
        {
            get { return m_State; }
            set { m_State = value; NotifyPropertyChanged(nameof(State)); }
        }

        public string PathDisplay
        {
            get { return m_PathDisplay; }
            set { m_PathDisplay = value; NotifyPropertyChanged(nameof(PathDisplay)); }
        }

        /// <summary>
        /// 相对于项目工作目录的路径
        /// </summary>
        public string RelativePath { get; set; }

        /// <summary>
        /// 本地文件夹：项目工作目录加相对路径
        /// </summary>
        public virtual string LocalPath
        {
            get { return Path.Combine(RALVANOControl.ProjectBasePath ?? "", RelativePath ?? ""); }
        }

        /// <summary>
        /// 树上显示的名称；赋值只刷新显示
        /// </summary>
        public string TvItemName
        {
            get { return ToString(); }
            set { NotifyPropertyChanged(nameof(TvItemName)); }
        }

        public UserControl UserControlUp
        {
            get { return (UserControl)(m_UserControlUp ?? (m_UserControlUp = CreateUserControlUp())); }
            set { m_UserControlUp = value; }
        }

        public UserControl UserControlDown
        {
            get { return (UserControl)(m_UserControlDown ?? (m_UserControlDown = new UserControl())); }
            set { m_UserControlDown = value; }
        }

        /// <summary>
        /// The upper panel; object so that the model's virtual methods name no WPF type.
        /// </summary>
        protected virtual object CreateUserControlUp()
        {
            return new UserControl();
        }

        /// <summary>
        /// 由平台信息点填写带Description的属性，信息点为平的{"KEY":值}
        /// </summary>
        public void SetJsonProperty(string infosJson)
        {
            SetPropertyValue(infosJson);
        }

        private System.Collections.Generic.IEnumerable<System.Reflection.PropertyInfo> InfoProperties()
        {
            return GetType().GetProperties().Where(p => p.CanWrite && p.IsDefined(typeof(DescriptionAttribute), true));
        }

        /// <summary>
        /// 记下当前值，供Cancel恢复
        /// </summary>
        public void Clone()
        {
            m_Snapshot = (MFileBase)MemberwiseClone();
        }

        /// <summary>
        /// 恢复到Clone时的值
        /// </summary>
        public void Cancel()
        {
            if (m_Snapshot == null) return;
            foreach (var property in InfoProperties())
                property.SetValue(this, property.GetValue(m_Snapshot));
            Restore(m_Snapshot);
            State = false;
        }

        protected virtual void Restore(MFileBase snapshot)
        {
            PathDisplay = snapshot.PathDisplay;
        }

        /// <summary>
        /// 项目和楼栋在此没有可编辑的内容
        /// </summary>
        public virtual bool Save()
        {
            State = false;
            return true;
        }
    }
}
