/*
 * Requests and releases the cloud edit lock on a floor model file and reports the outcome in a tip
 * window. Before locking, the cloud and local file versions are compared, and the request is
 * refused when the cloud copy is newer. Detail text from LockConvert comes back through a ref
 * string.
 */
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.WinView.CommonView;
using System.Windows;

namespace QUAVADOR.RALVANO.DataArrange
{
    public class DalLock
    {
        public static bool LockFloor(string floor, bool hasTip = false)
        {
            var msg = "";
            var caption = "申请楼层模型编辑权限结果";

            var cloudVision = DalVisionOperate.GetCloudFileVision(floor);
            var localVision = DalVisionOperate.GetLocalFileVision(floor);
            // A newer cloud version blocks the request and shows the tip even when hasTip is
            // false; equal versions pass.
            var resut = cloudVision.Vision > localVision.Vision;
            if (resut)
            {
                var win = new WinCommonTip();
                win.Show("模型文件版本发生变化，请更新本层后重新申请文件", msg, caption, "确定", MessageBoxButton.OK, 17);
                return false;
            }
            // On success msg is replaced with the editing reminder; on failure the text
            // LockConvert wrote into msg is kept as the tip's detail.
            var isSucess = LockConvert.LockFloor(floor, ref msg);
            var msga = "";
            var prj = DalProjectTree.GetFloorFullName(floor);
            if (isSucess)
            {
                msga = "已成功";
                msg = "编辑完成后请务必及时上传模型，在您编辑期间其他用户无权编辑此模型文件。";
            }
            else
            {
                msga = "未能";
            }
            // The floor's full name from the project tree goes into the result line.
            msga = $"你{msga}获取【{prj}】模型文件的编辑权限。";

            if (hasTip)
            {
                var win = new WinCommonTip();
                win.Show(msga, msg, caption, "确定", MessageBoxButton.OK, 17);
            }
            return isSucess;
        }
        public static bool UnLockFloor(string floor, bool hasTip = false)
        {
            var msg = "";
            // Unlocking does no version check, and its result tip appears only when hasTip is
            // true.
            var isSucess = LockConvert.UnLockFloor(floor, ref msg);

            var caption = "解锁楼层模型编辑权限结果";
            var msga = "";
            var prj = DalProjectTree.GetFloorFullName(floor);
            if (isSucess)
            {
                msga = "已成功";
                msg = "如需编辑，请重新申请对本模型的编辑权限。";
            }
            else
            {
                msga = "未能";
            }
            msga = $"你{msga}解锁【{prj}】模型文件的编辑权限。";

            var win = new WinCommonTip();
            if (hasTip) win.Show(msga, msg, caption, "确定", MessageBoxButton.OK, 17);
            return isSucess;
        }
    }
}
