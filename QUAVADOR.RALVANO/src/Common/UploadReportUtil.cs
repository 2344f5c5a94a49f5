/*
 * Reports, after a floor upload, the cloud records marked as deleted: it counts the deleted duties
 * and relations in the cloud context, lists each deleted duty in the report text, and writes that
 * text both to the log and to the problem mailbox. Nothing is sent when there are no deletions.
 */
using System.Linq;
using System.Text;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.Calc;

namespace QUAVADOR.RALVANO.Common
{
    /// <summary>
    /// 楼层上传后的报告：云端上下文中被删除的数据逐条记入日志，并以邮件发给问题邮箱
    /// </summary>
    public class UploadReportUtil
    {
        public static void SendReport(CalcContext cloudContext)
        {
            // After WrapperContext only the cloud records without a local match carry Delete.
            var dutys = cloudContext.GetAllDutys().Where(t => t.Operator == DocumentChangedOperator.Delete).ToList();
            // Relations are only counted; unlike duties, they are not listed one by one in the
            // report.
            var relations = cloudContext.GetAllRelations().Count(t => t.Operator == DocumentChangedOperator.Delete);
            // Returning here means an upload with no deletions produces no log entry and no mail.
            if (dutys.Count == 0 && relations == 0) return;

            var sb = new StringBuilder();
            sb.AppendLine($"楼层:{cloudContext.MFloor};删除数据:{dutys.Count};删除关系:{relations}");
            foreach (var duty in dutys)
            {
                // One tab-separated line per duty: runtime type name, Id, BimID, then its ToString
                // text.
                sb.AppendLine($"{duty.GetType().Name}\t{duty.Id}\t{duty.BimID}\t{duty}");
            }
            var report = sb.ToString();
            Log4Net.Info(report);
            MailLog.Log("楼层上传报告", report);
        }
    }
}
