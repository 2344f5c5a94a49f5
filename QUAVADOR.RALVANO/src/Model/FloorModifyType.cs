namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 楼层数据的变更类型
    /// </summary>
    public enum FloorModifyType
    {
        /// <summary>
        /// No change.
        /// </summary>
        None,
        
        /// <summary>
        /// 楼层中数据带有的属性发生了变化(设备,设备分区,信标)
        /// </summary>
        ItemChange,

        /// <summary>
        /// 作为父级数据新增
        /// </summary>
        ParentAdd,

        /// <summary>
        /// 作为独立的一条数据新增
        /// </summary>
        ItemAddUp,

        /// <summary>
        /// 作为已有数据的子层新增
        /// </summary>
        ItemAddDown,

        /// <summary>
        /// 被删除的楼层数据(设备,设备分区,信标)
        /// </summary>
        ItemDel
    }
    
    

}
