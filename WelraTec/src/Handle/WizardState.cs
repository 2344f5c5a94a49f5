/*
 * Models a wizard as linked states: each state runs a handler on a shared context, and the string
 * the handler returns picks the next state from that state's own key table. Execute runs the
 * handler and looks up the returned key. If a state is registered under that key, it calls Execute
 * on that state with the same context, so a run continues until a key has no match. The
 * non-generic class fixes the context type to object.
 */
using System;
using System.Collections.Generic;

namespace WelraTec.Handle
{
    /// <summary>
    /// 用于状态向导的状态类
    /// </summary>
    public class WizardState : WizardState<object>
    {
        public WizardState(string state) : base(state)
        {
        }

        public WizardState(string state, Func<object,string> handle) : base (state, handle)
        {
        }
    }

    /// <summary>
    /// 用于状态向导的状态类
    /// </summary>
    public class WizardState<T>
    {
        /// <summary>
        /// 状态到上一步
        /// </summary>
        public const string PreState = "{126AF564-6AB0-4CE6-A46A-90FCCCFC5E43}";
        /// <summary>
        /// 状态到下一步
        /// </summary>
        public const string NextState = "{8E00F92C-BC45-4211-83BF-E0C8125A7B0E}";
        /// <summary>
        /// 状态到取消
        /// </summary>
        public const string CancelState = "{C653CC51-5F4E-4AB7-95B4-7C85FFAAD442}";
        /// <summary>
        /// 状态到完成
        /// </summary>
        public const string CompletedState = "{55EED926-731F-4E8D-B656-3FF3FBCEB197}";

        /// <summary>
        /// 当前状态
        /// </summary>
        public WizardState(string state)
        {
            RefStates = new Dictionary<string, WizardState<T>>();
            State = state;
        }

        /// <summary>
        /// 当前状态
        /// </summary>
        /// <param name="state">状态值,</param>
        /// <param name="handle">状态处理方法，方法返回指向下一个状态的键</param>
        public WizardState(string state, Func<T, string> handle) :this(state)
        {
            m_RealHandle = handle;
        }

        /// <summary>
        /// Set by the constructor or by SetHandle; the most recent one is used.
        /// </summary>
        private Func<T, string> m_RealHandle;

        /// <summary>
        /// 设置处理程序
        /// </summary>
        /// <param name="handle">处理程序，返回字符串指向下一个状态</param>
        public void SetHandle(Func<T, string> handle)
        {
            m_RealHandle = handle;
        }

        /// <summary>
        /// 当前状态
        /// </summary>
        public string State { get; private set; }

        /// <summary>
        /// 执行向导处理
        /// </summary>
        public void Execute(T context)
        {
            // Example: with states A and B, A.AddState("next", B), and A's handler returning
            // "next", A.Execute(ctx) runs A's handler and then B.Execute(ctx). Each step nests one
            // call deeper, so a cycle of keys keeps recursing.
            string key = InExecute(context);
            WizardState<T> state = GetState(key);
            if (state != null)
                state.Execute(context);
        }

        /// <summary>
        /// 获取指定键的状态对象
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected virtual WizardState<T> GetState(string key)
        {
            WizardState<T> next = null;
            // A null key from the handler makes TryGetValue throw ArgumentNullException; an
            // unregistered key yields null and ends the run.
            RefStates.TryGetValue(key, out next);
            return next;
        }

        private string InExecute(T context)
        {
            // Without a handler the key is empty, so the run ends unless a state is registered
            // under the empty string.
            if (m_RealHandle != null)
                return m_RealHandle(context);
            else
                return string.Empty;
        }

        /// <summary>
        /// 引用的状态
        /// </summary>
        private Dictionary<string, WizardState<T>> RefStates { get; set; }

        /// <summary>
        /// 添加状态
        /// </summary>
        /// <param name="key">处理程序返回的键</param>
        /// <param name="state">要添加的状态对象</param>
        public void AddState(string key, WizardState<T> state)
        {
            // An existing key is overwritten.
            RefStates[key] = state;
        }

        /// <summary>
        /// 添加状态
        /// </summary>
        /// <param name="state">要添加的状态对象，以其状态值作为键</param>
        public void AddState(WizardState<T> state)
        {
            // Keys by the state's State value, so two states with the same value replace each
            // other.
            RefStates[state.State] = state;
        }

        /// <summary>
        /// 移除状态
        /// </summary>
        /// <param name="key"></param>
        public void RemoveState(string key)
        {
            // A missing key is ignored.
            RefStates.Remove(key);
        }
    }
}
