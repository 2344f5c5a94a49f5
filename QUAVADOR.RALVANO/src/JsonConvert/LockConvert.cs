/*
 * Reads, takes and releases the edit lock on a floor through LockRequest. Ownership is judged by
 * comparing the lock holder's phone number with RALVANOControl.ManageInfo.Phone_Num. LockFloor and
 * UnLockFloor both attach a log object from GetLockLogJObject that names the floor, its parent
 * building and the current project. When a lock or unlock request fails, the reply body is read
 * for the holder's name and phone so that the caller gets a message naming who holds the floor.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;

namespace QUAVADOR.RALVANO.JsonConvert
{
    public class LockConvert
    {
        /// <summary>
        /// 获取楼层锁定状态
        /// </summary>
        /// <param name="floorid"></param>
        /// <returns></returns>
        public static MFloorLock QueryFloorLockState(string floorid)
        {
            MFloorLock fLock = new MFloorLock();
            // The state stays Unknow when the query request fails, so callers can tell an
            // unreachable server from an unlocked floor.
            MFloorLockState state = MFloorLockState.Unknow;
            var responseJson = LockRequest.QueryFloorLockState(floorid);
            if (responseJson.IsSuccessRequest())
            {
                var jObj = JObject.Parse(responseJson);
                var userName = jObj.GetValueEx("name");
                var userPhone = jObj.GetValueEx("phoneNum");
                // A floor counts as unlocked only when both name and phone are empty; a reply with
                // just one of them is treated as locked.
                if (userName.IsNullOrEmptyExt() && userPhone.IsNullOrEmptyExt())//不存在 则未锁定
                {
                    state = MFloorLockState.ULock;
                }
                else//存在,则已锁定
                {
                    // The holder is identified by phone number alone, not by name.
                    if (userPhone == RALVANOControl.ManageInfo.Phone_Num)
                        state = MFloorLockState.LockBySelf;
                    else
                        state = MFloorLockState.LockByOther;
                    fLock.UserName = userName;
                    fLock.UserPhone = userPhone;
                }
            }
            fLock.LockState = state;
            return fLock;
        }
        /// <summary>
        /// 锁定楼层
        /// </summary>
        public static bool LockFloor(string floorid, ref string msg)
        {
            var returnValue = false;
            var jLockLog = GetLockLogJObject(floorid);
            var responseJson = LockRequest.LockFloor(floorid, RALVANOControl.ManageInfo.Phone_Num, jLockLog);
            // IsSuccessRequest may set msg on failure; msg is overwritten below only when another
            // user holds the lock.
            if (responseJson.IsSuccessRequest(ref msg))
            {
                returnValue = true;
            }
            else
            {
                // The failure body is parsed as JSON. A reply that is not JSON returns false here,
                // and msg keeps whatever IsSuccessRequest set.
                JObject jObj;
                try { jObj = JObject.Parse(responseJson); }
                catch { return false; }
                var userName = jObj.GetValueEx("name");
                var userPhone = jObj.GetValueEx("phoneNum");
                // Both name and phone must be present here; if either is missing, the method
                // returns false with msg as IsSuccessRequest left it.
                if (userName.IsNotNullEmpty() && userPhone.IsNotNullEmpty())//存在,则已锁定
                {
                    // A failed request whose reply names the current user as holder is taken as
                    // success, since the floor is already locked by that user.
                    if (userPhone == RALVANOControl.ManageInfo.Phone_Num)
                        returnValue = true;
                    else
                    {
                        msg = $"申请锁失败：\r\n本层已被用户 {userName} 锁定,手机号为 {userPhone}";
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 解除楼层锁定
        /// </summary>
        public static bool UnLockFloor(string floorid, ref string msg)
        {
            var returnValue = false;
            var jLockLog = GetLockLogJObject(floorid);
            var responseJson = LockRequest.UnLockFloor(floorid, RALVANOControl.ManageInfo.Phone_Num, jLockLog);
            if (responseJson.IsSuccessRequest(ref msg))
            {
                returnValue = true;
            }
            else
            {
                returnValue = false;
                JObject jObj;
                try { jObj = JObject.Parse(responseJson); }
                catch { return false; }
                var userName = jObj.GetValueEx("name");
                var userPhone = jObj.GetValueEx("phoneNum");
                // Unlike LockFloor, a holder reported here never turns the result into success,
                // even when it is the current user; without a holder, msg takes the server's
                // ResultMsg.
                if (userName.IsNotNullEmpty() && userPhone.IsNotNullEmpty())//存在,则已锁定
                    msg = $"解锁失败！\r\n本层加锁用户为 {userName} ,手机号为 {userPhone}";
                else
                {
                    msg = jObj.GetValueEx("ResultMsg");
                }
            }
            return returnValue;
        }

        private static JObject GetLockLogJObject(string floorid)
        {
            // The object stays empty when the floor id is not in the tree. Otherwise the
            // null-conditional calls add keys with null values when the node items are not MFloor
            // or MBuilding, or when no project is open.
            JObject jsonLog = new JObject();
            var floorNode = DalModeFileManange.GetFloorTreeById(floorid);
            if (floorNode != null)
            {
                var floorInfo = floorNode.Item as MFloor;

                jsonLog.Add("floorName", floorInfo?.ToString());

                var buildingNode = floorNode.Parent;
                var buildingInfo = buildingNode.Item as MBuilding;
                jsonLog.Add("buildingId", buildingInfo?.Id);
                jsonLog.Add("buildingName", buildingInfo?.ToString());

                MProject prj = RALVANOControl.ProjectCur;
                jsonLog.Add("projectId", prj?.Id);
                jsonLog.Add("projectName", prj?.ToString());

            }
            return jsonLog;
        }
    }
}
