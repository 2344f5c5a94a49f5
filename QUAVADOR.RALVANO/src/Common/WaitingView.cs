/*
 * Shows an indeterminate waiting window on its own STA thread, owned by the Revit main window.
 * Start returns once the window exists, while that thread runs a dispatcher loop until the window
 * closes. Close, Update and message changes are all marshalled onto the window's dispatcher, so
 * they need Start to have run first.
 */
using WelraTec.Tools;
using WelraTec.Wpf;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.WPF.Windows;
using System;
using System.Windows.Interop;
using System.Windows.Threading;
using Window = System.Windows.Window;

namespace QUAVADOR.RALVANO.Common
{
    public class WaitingView :IWaitingView
	{
		WinIndeterminationWaiting m_Win;

		public void Close()
		{
			m_Win.Dispatcher.Invoke(() => { if (IsWinValid()) m_Win.Close(); });
		}

		public void Start()
		{
			var created = new System.Threading.ManualResetEventSlim(false);
			TaskUtil.StartSTATask(() =>
			{
				try
				{
					if (!IsWinValid())
					{
						m_Win = new WinIndeterminationWaiting();
						var helper = new WindowInteropHelper(m_Win);
						helper.Owner = WindowHelper.HWndRevit.Handle;
						WindowHelper.SetWindowForeground(helper.EnsureHandle());
						// Closing the window ends the dispatcher loop, which lets the STA thread
						// finish.
						m_Win.Closed += (d, k) => { Dispatcher.ExitAllFrames(); };
					}
				}
				finally
				{
					// The event is set inside finally so that Start still returns even if creating
					// the window throws.
					created.Set();
				}
				SetMessage("正在执行，请稍等...");
				m_Win.Show();
				Dispatcher.Run();
			});
			// Returns only once the window exists, so Close and Update can use it.
			created.Wait();
		}

		public void Update(object args)
		{
			SetMessage(args.ToString());
		}

		bool IsWinValid() => m_Win != null && !m_Win.IsDisposed();

		void SetMessage(string message)
		{
			// The change is queued at Background priority, so Update returns before the text
			// actually changes.
			m_Win.Dispatcher.BeginInvoke(new Action(() => m_Win.Message = message), DispatcherPriority.Background);
		}
	}
}
