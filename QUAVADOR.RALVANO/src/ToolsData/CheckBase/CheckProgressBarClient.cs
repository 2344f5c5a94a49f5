/*
 * Drives one shared progress window through static state. Start opens the window with a maximum,
 * each Increase moves the count up by one, and if Start asked for it the window closes once the
 * count reaches the maximum.
 */
using System.Windows;

namespace QUAVADOR.RALVANO.ToolsData.CheckBase
{
    class CheckProgressBarClient
    {
        private static int MaxValue { get; set; }

        private static int CurValue { get; set; }

        private static WinDataCheckProgressBar m_ProgressBar { get; set; }

        private static bool IsCloseAfterEnd { get; set; }

        /// <summary>
        /// 更新信息
        /// </summary>
        /// <param name="tip"></param>
        public static void UpdateBigTip(string tip)
        {
            m_ProgressBar.UpdateBigTip(tip);
        }

        /// <summary>
        /// Stop runs first, so a window left from an earlier run is closed and the count starts
        /// again from zero.
        /// </summary>
        public static void Start(string tip, int max, bool isclose = true)
        {
            Stop();
            MaxValue = max;
            m_ProgressBar = WinDataCheckProgressBar.Init(tip, max);
            m_ProgressBar.Show();
            IsCloseAfterEnd = isclose;
        }

        public static void Increase(string tip)
        {
            if (m_ProgressBar == null)
                return;
            // The count never goes past MaxValue, so calls after that point do not update the bar,
            // although they can still reach Stop below.
            if (CurValue < MaxValue)
            {
                CurValue++;
                m_ProgressBar.Update(tip, CurValue);
            }

            if (CurValue >= MaxValue && IsCloseAfterEnd)
            {
                Stop();
            }
        }

        public static void Stop()
        {
            m_ProgressBar?.CloseExt();


            CurValue = 0;
        }

        public static void UpdataLog(string tip)
        {
            m_ProgressBar?.UpdataLog(tip);
        }

    }
}
