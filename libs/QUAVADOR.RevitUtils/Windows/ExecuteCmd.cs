using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace QUAVADOR.RevitUtils.Windows
{
    /// <summary>
    /// Runs code from a modeless window in Revit's API context: the code is queued and an external event is raised,
    /// which Revit runs when it is idle.
    /// </summary>
    public class ExecuteCmd : IExternalEventHandler
    {
        public delegate Result ExecuteCommandHandler();

        private static readonly ExecuteCmd s_Shared = new ExecuteCmd();

        private readonly Queue<ExecuteCommandHandler> m_Handlers = new Queue<ExecuteCommandHandler>();
        private ExternalEvent m_Event;

        /// <summary>
        /// Queues the handler on the one shared event; the handlers queued until the event runs run in order.
        /// </summary>
        public static void ExecuteCommand(ExecuteCommandHandler handler)
        {
            s_Shared.Enqueue(handler);
            s_Shared.Raise();
        }

        /// <summary>
        /// Runs handler, then after, on an event of their own made for this call.
        /// </summary>
        public static void ExecuteCommandOnce(ExecuteCommandHandler handler, ExecuteCommandHandler after)
        {
            var cmd = new ExecuteCmd();
            cmd.Enqueue(handler);
            cmd.Enqueue(after);
            cmd.Raise();
        }

        private void Enqueue(ExecuteCommandHandler handler)
        {
            if (handler == null) return;
            lock (m_Handlers) m_Handlers.Enqueue(handler);
        }

        private void Raise()
        {
            if (m_Event == null) m_Event = ExternalEvent.Create(this);
            m_Event.Raise();
        }

        /// <summary>
        /// Runs the queued handlers; an error of one is shown and the next still runs.
        /// </summary>
        public void Execute(UIApplication app)
        {
            while (true)
            {
                ExecuteCommandHandler handler;
                lock (m_Handlers)
                {
                    if (m_Handlers.Count == 0) return;
                    handler = m_Handlers.Dequeue();
                }
                try
                {
                    handler();
                }
                catch (Exception ex)
                {
                    MessageShow.Show(ex);
                }
            }
        }

        public string GetName()
        {
            return nameof(ExecuteCmd);
        }
    }
}
