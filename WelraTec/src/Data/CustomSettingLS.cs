/*
 * Base for classes that load a Collection<T> from the IDataStore given at construction and save it
 * back there; subclasses supply the format.
 */
using System.Collections.ObjectModel;

namespace WelraTec.Data
{
    public abstract class CustomSettingLS<T> where T : new()
    {
        protected IDataStore m_DataStore;
        public abstract void  Load(Collection<T> colection);
        public abstract void Save(Collection<T> colection);

        public CustomSettingLS(IDataStore dataStore) {
            m_DataStore = dataStore;
        }
    }


}
