namespace WelraTec.Wpf.Controls
{
    /// <summary>
    /// 控件复制器
    /// </summary>
    public interface ICopy
    {
        /// <summary>
        /// 用于复制源值
        /// </summary>
        /// <param name="baseItem">源控件</param>
        /// <param name="targetItem">目标控件</param>
        void CopyValue(object baseItem, object targetItem);
    }
    
}
