namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 楼层文件锁状态
    /// </summary>
    public enum MFloorLockState
    {
        /// <summary>
        /// 不存在锁记录
        /// </summary>
        Unknow,
        /// <summary>
        /// 该用户锁定的
        /// </summary>
        LockBySelf,
        /// <summary>
        /// 别人锁定的，该用户不可操作的文件
        /// </summary>
        LockByOther,
        /// <summary>
        /// 没有被锁，但是可以被用户锁定的文件
        /// </summary>
        ULock
    }
}
