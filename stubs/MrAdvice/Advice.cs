// Stand-in for ArxOne.MrAdvice, a build-time weaver that nothing served can replace. It holds the
// advice types the code implements; without the weaver, advised methods run unadvised.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ArxOne.MrAdvice.Advice
{
    /// <summary>An advice around a method call.</summary>
    public interface IMethodAdvice
    {
        void Advise(MethodAdviceContext context);
    }

    /// <summary>The call an advice is given: its target, method, arguments and return value.</summary>
    public class MethodAdviceContext
    {
        private readonly Func<object> m_Proceed;

        public MethodAdviceContext(object target, MethodBase targetMethod, IList<object> parameters, Func<object> proceed)
        {
            Target = target;
            TargetMethod = targetMethod;
            TargetType = targetMethod?.DeclaringType;
            Parameters = parameters;
            m_Proceed = proceed;
        }

        public object Target { get; private set; }

        public Type TargetType { get; private set; }

        public MethodBase TargetMethod { get; private set; }

        public IList<object> Parameters { get; private set; }

        public object ReturnValue { get; set; }

        /// <summary>Runs the advised method and keeps what it returns.</summary>
        public void Proceed()
        {
            ReturnValue = m_Proceed();
        }
    }
}
