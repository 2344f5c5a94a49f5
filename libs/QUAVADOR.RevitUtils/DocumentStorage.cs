using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace QUAVADOR.RevitUtils
{
    /// <summary>
    /// The add-in's values kept in a document: string fields of one extensible-storage entity on a DataStorage element.
    /// </summary>
    internal static class DocumentStorage
    {
        public const string Version = "Version";
        public const string LogFileKey = "LogFileKey";

        private static readonly Guid SchemaId = new Guid("dd3fce3e-5bfd-4cfd-a255-dde16d61f479");

        private static Schema Schema
        {
            get
            {
                var schema = Schema.Lookup(SchemaId);
                if (schema != null) return schema;
                var builder = new SchemaBuilder(SchemaId);
                builder.SetSchemaName("QUAVADORDocumentData");
                builder.AddSimpleField(Version, typeof(string));
                builder.AddSimpleField(LogFileKey, typeof(string));
                return builder.Finish();
            }
        }

        /// <summary>
        /// The stored value; empty when none was stored.
        /// </summary>
        public static string Get(Document doc, string field)
        {
            var entity = Storage(doc)?.GetEntity(Schema);
            return entity != null && entity.IsValid() ? entity.Get<string>(field) : string.Empty;
        }

        /// <summary>
        /// Stores the value; needs an open transaction.
        /// </summary>
        public static void Set(Document doc, string field, string value)
        {
            var storage = Storage(doc) ?? DataStorage.Create(doc);
            var entity = storage.GetEntity(Schema);
            if (!entity.IsValid()) entity = new Entity(Schema);
            entity.Set(field, value);
            storage.SetEntity(entity);
        }

        private static DataStorage Storage(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(DataStorage)).OfType<DataStorage>()
                .FirstOrDefault(s => s.GetEntity(Schema).IsValid());
        }
    }
}
