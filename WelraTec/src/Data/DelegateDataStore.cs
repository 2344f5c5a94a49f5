/*
 * Adapts two delegates to IDataStore: a missing load delegate reads as an empty string and a
 * missing save delegate reports false.
 */
using System;

namespace WelraTec.Data
{
    public class DelegateDataStore : IDataStore
    {


        Func<string> m_Load;
        Predicate<string> m_Save;

        public DelegateDataStore(Func<string> load,Predicate<string> save)
        {
            m_Load = load;
            m_Save = save;
        }

        public string GetString()
        {
            return m_Load == null ? "" : m_Load();
        }

        public bool SaveString(string strData)
        {
            return m_Save?.Invoke(strData) ?? false;
        }
    }
}
