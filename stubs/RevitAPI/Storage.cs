// Stands in for Autodesk Revit: extensible storage. An entity's values are kept as text in its element's record
// (ElementData.Entities), so they are saved with the model file and follow transactions. Only string fields.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class SchemaBuilder
    {
        private readonly Schema m_Schema;

        public SchemaBuilder(Guid guid) { m_Schema = new Schema(guid); }

        public void SetSchemaName(string schemaName) { m_Schema.SchemaName = schemaName; }

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType)
        {
            if (fieldType != typeof(string)) throw new NotSupportedException("The stand-in keeps string fields only.");
            m_Schema.Fields.Add(fieldName);
            return new FieldBuilder();
        }

        /// <summary>Registers the schema for the session; Schema.Lookup finds it from then on.</summary>
        public Schema Finish()
        {
            Schema.Schemas[m_Schema.GUID] = m_Schema;
            return m_Schema;
        }
    }

    public class FieldBuilder
    {
        internal FieldBuilder() { }
    }

    public class Schema
    {
        internal static readonly Dictionary<Guid, Schema> Schemas = new Dictionary<Guid, Schema>();
        internal readonly List<string> Fields = new List<string>();

        internal Schema(Guid guid) { GUID = guid; }

        public Guid GUID { get; }
        public string SchemaName { get; internal set; }

        /// <summary>The schema built with that GUID in this session, or null.</summary>
        public static Schema Lookup(Guid guid) => Schemas.TryGetValue(guid, out var schema) ? schema : null;
    }

    public class Entity
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        /// <summary>An invalid entity (what GetEntity gives for an element without one).</summary>
        public Entity() { }

        public Entity(Schema schema) { Schema = schema; }

        internal Entity(Schema schema, Dictionary<string, string> values) : this(schema) { Values = new Dictionary<string, string>(values); }

        public Schema Schema { get; }

        public bool IsValid() => Schema != null;

        /// <summary>The field's value; an empty string when it was never set.</summary>
        public FieldType Get<FieldType>(string fieldName) =>
            (FieldType)(object)(Values.TryGetValue(Field(fieldName), out var value) ? value : string.Empty);

        public void Set<FieldType>(string fieldName, FieldType value) { Values[Field(fieldName)] = (string)(object)value; }

        private string Field(string fieldName)
        {
            if (Schema == null || !Schema.Fields.Contains(fieldName)) throw new ArgumentException($"No field '{fieldName}' in the entity's schema.");
            return fieldName;
        }
    }

    /// <summary>An element that only carries entities.</summary>
    public class DataStorage : Element
    {
        public static DataStorage Create(Document document) =>
            (DataStorage)document.Add(new ElementData { Class = nameof(DataStorage) });
    }
}
