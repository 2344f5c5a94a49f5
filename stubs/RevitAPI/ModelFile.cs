// Stands in for Autodesk Revit: the model file. A document is kept in memory and read from / written to a
// plain JSON file under the model's own name (e.g. F1.rvt). Lengths are in feet, as Revit keeps them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Autodesk.Revit.DB
{
    /// <summary>The whole file: a few document settings and the elements.</summary>
    internal class ModelData
    {
        /// <summary>Revit version that last saved the file (BasicFileInfo.SavedInVersion).</summary>
        public string Version;
        /// <summary>Display unit of lengths (Document.GetUnits).</summary>
        public string LengthUnit = "DUT_MILLIMETERS";
        /// <summary>Display names of categories: BuiltInCategory name (or number) to name.</summary>
        public Dictionary<string, string> Categories;
        /// <summary>Parameters a new family instance of the listed categories gets (all when none listed).</summary>
        public List<ParamData> Bindings;
        public List<ElementData> Elements;

        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Ignore,
            Formatting = Formatting.Indented,
            Converters = { new PointConverter() },
        };

        internal static string Json(object o) => JsonConvert.SerializeObject(o, Settings);
        internal static T FromJson<T>(string s) => JsonConvert.DeserializeObject<T>(s, Settings);

        /// <summary>Reads an enum member by name or number; a missing value gives the default.</summary>
        internal static T Parse<T>(string s, T missing) where T : struct => s == null ? missing : (T)Enum.Parse(typeof(T), s);
    }

    /// <summary>Writes a point on one line: [x, y, z].</summary>
    internal class PointConverter : JsonConverter<double[]>
    {
        public override void WriteJson(JsonWriter writer, double[] value, JsonSerializer serializer) =>
            writer.WriteRawValue("[" + string.Join(", ", value.Select(d => d.ToString("R", CultureInfo.InvariantCulture))) + "]");

        public override double[] ReadJson(JsonReader reader, Type objectType, double[] existingValue, bool hasExistingValue, JsonSerializer serializer) =>
            serializer.Deserialize<List<double>>(reader)?.ToArray();
    }

    /// <summary>One element. Which fields matter depends on Class (the stand-in's class name, e.g. Space).</summary>
    internal class ElementData
    {
        public int Id;
        public string Class;
        public string Name;
        /// <summary>BuiltInCategory name or number; instances and symbols without one take their family's.</summary>
        public string Category;
        /// <summary>Id of the type element: symbol of an instance, wall type, system type.</summary>
        public int Type;
        /// <summary>Id of the family of a family symbol.</summary>
        public int Family;
        /// <summary>Id of the level of an instance, space or plan view.</summary>
        public int Level;
        /// <summary>Level elevation.</summary>
        public double Elevation;
        /// <summary>Height of a space above its level.</summary>
        public double Height;
        public double[] Point;
        /// <summary>Start and end of a straight curve (walls, lines, grids, pipes).</summary>
        public double[][] Curve;
        /// <summary>Bounding box min and max; on a family symbol, relative to the placement point.</summary>
        public double[][] Box;
        /// <summary>WallKind of a wall type, ViewType of a view, FamilyPlacementType of a family.</summary>
        public string Kind;
        /// <summary>Whether a family symbol is active.</summary>
        public bool Active;
        /// <summary>Panel ids of a curtain wall.</summary>
        public List<int> Panels;
        /// <summary>Boundary loops of a space; the first is the outer one.</summary>
        public List<List<SegmentData>> Boundary;
        /// <summary>Connectors of an MEP element; present (even empty) on MEP family instances.</summary>
        public List<ConnectorData> Connectors;
        /// <summary>Family parameters of a family (name to DisplayUnitType), seen through EditFamily.</summary>
        public Dictionary<string, string> FamilyParams;
        public List<ParamData> Params;
        /// <summary>Extensible-storage entities: schema GUID to field values.</summary>
        public Dictionary<string, Dictionary<string, string>> Entities;
    }

    internal class ParamData
    {
        public string Name;
        /// <summary>BuiltInParameter name, for built-in parameters.</summary>
        public string BuiltIn;
        [JsonConverter(typeof(StringEnumConverter))]
        public StorageType Storage;
        /// <summary>The value as text (numbers invariant; an ElementId as its number).</summary>
        public string Value;
        public bool ReadOnly;
        /// <summary>In Bindings only: the categories the parameter is bound to.</summary>
        public List<string> Categories;

        /// <summary>Whether this is that built-in parameter (by name or number).</summary>
        internal bool Is(int builtIn) => BuiltIn != null && Enum.TryParse(BuiltIn, out BuiltInParameter b) && (int)b == builtIn;
    }

    internal class SegmentData
    {
        public double[][] Curve;
        /// <summary>Id of the bounding element (wall, separation line, instance).</summary>
        public int Element;
    }

    internal class ConnectorData
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public Domain Domain;
        /// <summary>Id of the MEP system the connector belongs to; 0 for none.</summary>
        public int System;
        /// <summary>The connector it is joined to: element id and connector index.</summary>
        public int[] To;
    }
}
