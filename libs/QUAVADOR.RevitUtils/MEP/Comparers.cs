using System;
using System.Collections.Generic;

namespace QUAVADOR.RevitUtils.MEP
{
    /// <summary>
    /// Orders by the given comparison (for List.Sort).
    /// </summary>
    public class CommonComparer<T> : IComparer<T>
    {
        private readonly Comparison<T> m_Comparison;

        public CommonComparer(Comparison<T> comparison)
        {
            m_Comparison = comparison;
        }

        public int Compare(T x, T y)
        {
            return m_Comparison(x, y);
        }
    }

    /// <summary>
    /// WelraTec's comparer under the name the callers use: equal by the given function (every object of a type
    /// hashes alike, so Except and GroupBy ask the function).
    /// </summary>
    public class CommonEqualComparer<T> : WelraTec.SystemInterface.EqualityComparer<T>
    {
        public CommonEqualComparer(Func<T, T, bool> equals) : base(equals)
        {
        }
    }
}
