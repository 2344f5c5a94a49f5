/*
 * Runs actions inside a try/catch and passes any exception to a handler. The static UIWrapper
 * starts with a handler that shows the exception in a message window. SetUIWrapper replaces that
 * handler, and HandleUI sends actions through the current wrapper.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.WPF.Windows;
using QUAVADOR.RevitUtils;
using System;

namespace QUAVADOR.RALVANO.Common
{
    public class TryCatchWrapper
	{
		public static TryCatchWrapper UIWrapper { get; private set; }
			= new TryCatchWrapper(e => MessageShow.Show(e));

		Action<Exception> m_ExceptionHandle;

		/// <summary>
		/// With no handler, exceptions are swallowed unless a subclass overrides ExceptionHandle.
		/// </summary>
		public TryCatchWrapper() { }

		public TryCatchWrapper(Action<Exception> exceptionHandle)
		{
			m_ExceptionHandle = exceptionHandle;
		}

		public virtual void ExceptionHandle(Exception e)
		{
			m_ExceptionHandle?.Invoke(e);
		}

		public void Handled(Action action)
		{
			try
			{
				// A null action returns without calling the handler.
				if (action == null) return;
				action();
			}
			catch (Exception e)
			{
				ExceptionHandle(e);
			}
		}

		public static void SetUIWrapper(Action<Exception> exceptionHandle)
		{
			UIWrapper = new TryCatchWrapper(exceptionHandle);
		}

		public static void HandleUI(Action action)
		{
			UIWrapper?.Handled(action);
		}
	}
}
