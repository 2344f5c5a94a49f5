/*
 * Loads and saves a Collection<T> as a single JSON string, taking the text from an IDataStore and
 * the parsing and formatting from an IJsonDal<T>.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace WelraTec.Data
{
    public class CommonJsonAdapter<T> : CustomSettingLS<T> where T : new()
    {
        IJsonDal<T> m_JsonDal;

        public CommonJsonAdapter(IDataStore dataStore, IJsonDal<T> jsonDal) : base(dataStore)
        {
            if (jsonDal == null) throw new ArgumentNullException("数据操作接口不能为空");
            m_JsonDal = jsonDal;
        }
        public override void Load(Collection<T> colection)
        {

            var jsonStr = m_DataStore.GetString();
            // An absent or empty store leaves the collection as it is, and loaded items are
            // appended to whatever it already holds rather than replacing it.
            if (string.IsNullOrEmpty(jsonStr))
                return;

            var datas = m_JsonDal.Reader(jsonStr);
            if (datas != null) {
                datas.ForEach(data => colection.Add(data));
            }
            
        }

        public override void Save(Collection<T> colection)
        {
            var jsonStr = m_JsonDal.Writer(colection.ToList());
            m_DataStore.SaveString(jsonStr);
        }
    }
}
