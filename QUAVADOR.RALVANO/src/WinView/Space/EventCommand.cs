using Autodesk.Revit.UI;

namespace QUAVADOR.RALVANO.WinView.Space
{
    /// <summary>
    /// 于WPF执行Revit API操作的事件
    /// </summary>
    public class EventCommand
    {
        /// <summary>
        /// 用于在WPF窗口执行Revit API操作
        /// </summary>
        /// <param name="handler">The m_ handler.</param>
        public EventCommand(ExternalEventHandler handler)
        {
            m_Handler = handler;
        }  
        private ExternalEventHandler m_Handler;  
        /// <summary>
        /// Revit执行响应的事件
        /// </summary>
        public ExternalEvent Event { get; private set; }
        /// <summary>
        /// 注册WPF发送到Revit的指示
        /// </summary>
        public void Register()
        {
            // Creates the event only once, so repeated calls reuse it. With a null handler Event
            // stays null and Raise does nothing.
            if (m_Handler != null && Event == null)
            {
                Event = ExternalEvent.Create(m_Handler);
            }
        }
        /// <summary>
        /// Revit主窗口响应指示，执行相应操作
        /// </summary>
        public void Raise()
        {
            if (Event == null)
            {
                // Creates the event on first use if Register was never called.
                Register();
            }
            Event?.Raise();
        }
    } 
}
