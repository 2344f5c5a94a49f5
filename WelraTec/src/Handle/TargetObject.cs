namespace WelraTec.Handle
{
    /// <summary>
    /// 目标和源
    /// 其中Target可能由Assemble<T,S>的X1和X2产生.
    /// </summary>
    /// <typeparam name="T">目标类型</typeparam>
    /// <typeparam name="S">源类型</typeparam>
    public class TargetObject<T, S>
    {
        /// <summary>
        /// 目标对象
        /// </summary>
        public T Category { get; set; }

        /// <summary>
        /// 原始对象
        /// </summary>
        public S RefSourceObject { get; set; }

        /// <summary>
        /// 目标是否可用
        /// </summary>
        public bool IsUsable { get; set; }
    }

    /// <summary>
    /// 带引用目标对象的目标和源
    /// </summary>
    /// <typeparam name="T">目标类型</typeparam>
    /// <typeparam name="S">源类型</typeparam>
    /// <typeparam name="G">为目标类型添加的属性类型</typeparam>
    public class TargetObject<T,S,G> : TargetObject<T,S>
    {
        /// <summary>
        /// 引用的目标对象
        /// </summary>
        public G RefTargetObject { get; set; }
    }
}
