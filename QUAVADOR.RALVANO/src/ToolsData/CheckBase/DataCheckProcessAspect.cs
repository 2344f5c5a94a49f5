/*
 * Method advice that wraps a check method. Before the method runs, it advances the shared progress
 * bar one step, labelled with the check's name, and logs a start time. After the method returns,
 * it logs the end time and the elapsed time. A target that is not ICheckBase runs with no logging.
 */
using ArxOne.MrAdvice.Advice;

using System;

namespace QUAVADOR.RALVANO.ToolsData.CheckBase
{
    [Serializable]
    public class DataCheckProcessAspect : Attribute, IMethodAdvice
    {
        public void Advise(MethodAdviceContext context)
        {
            // OnExit is not in a finally block, so if the method throws, no end time or duration
            // is logged.
            OnEntry(context);
            context.Proceed();
            OnExit(context);
        }

        /// <summary>
        /// Holds the start time on the attribute instance between OnEntry and OnExit.
        /// </summary>
        private DateTime startTime;

        public void OnEntry(MethodAdviceContext context)
        {
            var dcBase = context.Target as ICheckBase;
            if (dcBase == null) return;

            var title = dcBase?.Name;
            CheckProgressBarClient.Increase(title);
            startTime = DateTime.Now;
            CheckProgressBarClient.UpdataLog(string.Format("{0}:", title));
            CheckProgressBarClient.UpdataLog(string.Format("\t开始时间：{0}", DateTime.Now));
        }

        public void OnExit(MethodAdviceContext context)
        {
            var dcBase = context.Target as ICheckBase;
            if (dcBase == null) return;
            var diff = DateTime.Now - startTime;
            CheckProgressBarClient.UpdataLog(string.Format("\t结束时间：{0}", DateTime.Now));

            // Zero parts are left out. For example, 1 minute 5.03 seconds logs only the minute,
            // second and millisecond parts, and days are never shown.
            CheckProgressBarClient.UpdataLog(string.Format("\t耗时：{0}{1}{2}{3}",
                diff.Hours == 0 ? "" : string.Format("{0}小时", diff.Hours),
                diff.Minutes == 0 ? "" : string.Format("{0}分钟", diff.Minutes),
                diff.Seconds == 0 ? "" : string.Format("{0}秒", diff.Seconds),
                diff.Milliseconds == 0 ? "" : string.Format("{0}毫秒", diff.Milliseconds)));

        }
    }
}
