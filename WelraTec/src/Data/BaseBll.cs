namespace WelraTec.Data
{
    /// <summary>
    /// Bll层基类
    /// </summary>
    public class BaseBll<T> : SingleInstance<T> where T : new()
    {
    }
}
