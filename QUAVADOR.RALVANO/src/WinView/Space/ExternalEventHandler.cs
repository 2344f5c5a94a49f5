/*
 * Wraps a delegate as an IExternalEventHandler: Execute passes Revit's UIApplication to it, does
 * nothing when the delegate is null, and GetName reports the class name.
 */
using System;
using Autodesk.Revit.UI;

namespace QUAVADOR.RALVANO.WinView.Space
{
    /// <summary>
    /// 外部事件处理：Revit响应事件时执行给定的操作
    /// </summary>
    public class ExternalEventHandler : IExternalEventHandler
    {
        private readonly Action<UIApplication> m_Action;

        public ExternalEventHandler(Action<UIApplication> action)
        {
            m_Action = action;
        }

        public void Execute(UIApplication app)
        {
            m_Action?.Invoke(app);
        }

        public string GetName()
        {
            return nameof(ExternalEventHandler);
        }
    }
}
