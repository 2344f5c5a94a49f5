/*
 * Loads and saves a Collection<T> as an XML-serialized DataTable held in an IDataStore, with
 * ITableDal<T> converting between one T and one row.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace WelraTec.Data
{
    public class CommonTableAdapter<T> : CustomSettingLS<T> where T : new()
    {
        private readonly ITableDal<T> m_TableDal;
        public CommonTableAdapter(IDataStore dataStore, ITableDal<T> tableDal) : base(dataStore)
        {
            if (tableDal == null) throw new ArgumentNullException("数据操作接口不能为空");
            m_TableDal = tableDal;
        }

        public override void Load(Collection<T> colection)
        {
            var xmlStr = m_DataStore.GetString();
            if (string.IsNullOrEmpty(xmlStr))
                return;
            var reader = new StringReader(xmlStr);
            var xmlReader = XmlReader.Create(reader);
            var serializer = new XmlSerializer(typeof(DataTable));
            var resultDt = serializer.Deserialize(xmlReader) as DataTable;
            // Each row becomes one item appended to the collection; existing items stay.
            foreach (DataRow dr in resultDt.Rows)
            {
                colection.Add(m_TableDal.Reader(dr));
            }
        }

        public override void Save(Collection<T> colection)
        {
            // Clone copies only the schema, so each Save starts from an empty table with the DAL's
            // columns.
            var dt = m_TableDal.TableStructure.Clone();
            foreach (var item in colection)
            {
                var resultSet = m_TableDal.Writer(item);
                var newRow = dt.NewRow();
                foreach (var column in resultSet)
                {
                    // Each key must name a column of TableStructure; an unknown name makes the row
                    // indexer throw.
                    newRow[column.Key] = column.Value;
                }

                dt.Rows.Add(newRow);
            }


            // XmlSerializer can't write a DataTable without a TableName, so a fixed name is set
            // before serializing.
            dt.TableName = "Serializer";
            var sb = new StringBuilder();
            var xmlWriter = XmlWriter.Create(sb);
            var serializer = new XmlSerializer(typeof(DataTable));
            serializer.Serialize(xmlWriter, dt);
            // Closing flushes the writer; reading sb before this could miss buffered output.
            xmlWriter.Close();
            m_DataStore.SaveString(sb.ToString());
        }
    }
}
