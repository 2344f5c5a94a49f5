// Stands in for Autodesk Revit: elements, ids, categories and parameters. An element is a view onto its record
// in the document (ElementData); transactions snapshot and restore those records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Architecture;

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id) { IntegerValue = id; }

        public int IntegerValue { get; }

        public override bool Equals(object obj) => obj is ElementId other && other.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString(CultureInfo.InvariantCulture);

        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class Category
    {
        internal Category(BuiltInCategory category, string name) { Id = new ElementId((int)category); Name = name; }

        /// <summary>Its IntegerValue is the BuiltInCategory value.</summary>
        public ElementId Id { get; }
        public string Name { get; }
    }

    public class Element
    {
        internal ElementData Data;
        internal Document Doc;
        internal bool Deleted;

        internal Element() { }

        /// <summary>The classes a model file may name.</summary>
        private static readonly Type[] Classes =
        {
            typeof(Element), typeof(ElementType), typeof(Family), typeof(FamilySymbol), typeof(FamilyInstance),
            typeof(Wall), typeof(WallType), typeof(Space), typeof(Room), typeof(Phase), typeof(Level), typeof(LevelType),
            typeof(Grid), typeof(View), typeof(ViewPlan), typeof(CurveElement), typeof(ModelCurve), typeof(ModelLine),
            typeof(MEPSystem), typeof(MechanicalSystem), typeof(MEPSystemType), typeof(MechanicalSystemType),
            typeof(PipingSystemType), typeof(CableTrayType), typeof(Pipe), typeof(RevitLinkInstance),
            typeof(ExtensibleStorage.DataStorage),
        };

        internal static Element Create(ElementData data, Document doc)
        {
            var type = Classes.FirstOrDefault(t => t.Name == data.Class)
                ?? throw new InvalidDataException($"Element {data.Id}: unknown class '{data.Class}'.");
            var element = (Element)Activator.CreateInstance(type, true);
            element.Data = data;
            element.Doc = doc;
            return element;
        }

        public ElementId Id => new ElementId(Data.Id);

        public virtual string Name
        {
            get => Data.Name;
            set { Doc.CheckModifiable(); Data.Name = value; }
        }

        public Document Document => Doc;

        public Category Category => CategoryKey == null ? null : Doc.GetCategory(CategoryKey);

        internal virtual string CategoryKey => Data.Category;

        /// <summary>False once the element is deleted or its document closed.</summary>
        public bool IsValidObject => !Deleted && Doc.IsValidObject;

        public ElementId GetTypeId() => Data.Type == 0 ? ElementId.InvalidElementId : new ElementId(Data.Type);

        /// <summary>A LocationPoint for elements with a point, a LocationCurve for those with a curve (not grids).</summary>
        public Location Location
        {
            get
            {
                Location location = Data.Point != null ? new LocationPoint()
                    : Data.Curve != null && !(this is Grid) ? new LocationCurve() : (Location)null;
                if (location != null) location.Owner = this;
                return location;
            }
        }

        /// <summary>The box given in the model file, or the box around the element's points; null when it has none.</summary>
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            var points = Data.Box != null ? Data.Box.Select(XYZ.Of).ToList() : ShapePoints().ToList();
            if (points.Count == 0) return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)),
            };
        }

        internal virtual IEnumerable<XYZ> ShapePoints()
        {
            if (Data.Point != null) yield return XYZ.Of(Data.Point);
            if (Data.Curve != null) foreach (var p in Data.Curve) yield return XYZ.Of(p);
        }

        public Parameter get_Parameter(BuiltInParameter parameterId) =>
            parameterId != BuiltInParameter.INVALID && FindParam(parameterId, null) != null ? new Parameter(this, parameterId, null) : null;

        public Parameter LookupParameter(string name) => FindParam(null, name) != null ? new Parameter(this, null, name) : null;

        internal ParamData FindParam(BuiltInParameter? builtIn, string name) =>
            Data.Params?.FirstOrDefault(p => builtIn == null ? p.Name == name : p.Is((int)builtIn));

        /// <summary>A trigger change type: a change of the given (built-in) parameter's value.</summary>
        public static ChangeType GetChangeTypeParameter(ElementId parameterId) => new ChangeType(parameterId.IntegerValue);

        internal Element Ref(int id) => id == 0 ? null : Doc.GetElement(new ElementId(id));

        /// <summary>A box solid over the element's bounding box; null when it has none.</summary>
        public GeometryElement get_Geometry(Options options)
        {
            var box = get_BoundingBox(null);
            return box == null ? null : new GeometryElement(Solid.Box(box.Min, box.Max));
        }

        /// <summary>The element's entity of that schema, or an invalid entity.</summary>
        public ExtensibleStorage.Entity GetEntity(ExtensibleStorage.Schema schema) =>
            Data.Entities != null && Data.Entities.TryGetValue(schema.GUID.ToString(), out var values)
                ? new ExtensibleStorage.Entity(schema, values) : new ExtensibleStorage.Entity();

        public void SetEntity(ExtensibleStorage.Entity entity)
        {
            Doc.CheckModifiable();
            if (Data.Entities == null) Data.Entities = new Dictionary<string, Dictionary<string, string>>();
            Data.Entities[entity.Schema.GUID.ToString()] = new Dictionary<string, string>(entity.Values);
        }

        internal static Line LineOf(double[][] curve) => curve == null ? null : Line.CreateBound(XYZ.Of(curve[0]), XYZ.Of(curve[1]));
    }

    public class Parameter
    {
        private readonly Element m_Element;
        private readonly BuiltInParameter? m_BuiltIn;
        private readonly string m_Name;

        internal Parameter(Element element, BuiltInParameter? builtIn, string name)
        {
            m_Element = element;
            m_BuiltIn = builtIn;
            m_Name = name;
        }

        private ParamData Data => m_Element.FindParam(m_BuiltIn, m_Name)
            ?? throw new InvalidOperationException("The parameter no longer exists.");

        public StorageType StorageType => Data.Storage;
        public bool IsReadOnly => Data.ReadOnly;

        public string AsString() => Data.Storage == StorageType.String ? Data.Value : null;
        public int AsInteger() => Data.Storage == StorageType.Integer ? ToInt(Data.Value, 0) : 0;
        public double AsDouble() => Data.Storage == StorageType.Double && Data.Value != null ? double.Parse(Data.Value, CultureInfo.InvariantCulture) : 0;
        public ElementId AsElementId() => Data.Storage == StorageType.ElementId ? new ElementId(ToInt(Data.Value, -1)) : null;

        /// <summary>The value as shown: the referenced element's name for an id, the stored text otherwise (no unit conversion).</summary>
        public string AsValueString()
        {
            switch (Data.Storage)
            {
                case StorageType.None: return null;
                case StorageType.ElementId: return m_Element.Document.GetElement(AsElementId())?.Name;
                default: return Data.Value;
            }
        }

        public bool Set(string value) => Write(StorageType.String, value);
        public bool Set(int value) => Write(StorageType.Integer, value.ToString(CultureInfo.InvariantCulture));
        public bool Set(double value) => Write(StorageType.Double, value.ToString("R", CultureInfo.InvariantCulture));
        public bool Set(ElementId value) => Write(StorageType.ElementId, (value ?? ElementId.InvalidElementId).ToString());

        public bool SetValueString(string text)
        {
            switch (Data.Storage)
            {
                case StorageType.String: return Set(text);
                case StorageType.Integer: return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) && Set(i);
                case StorageType.ElementId: return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) && Set(new ElementId(id));
                case StorageType.Double: return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) && Set(d);
                default: return false;
            }
        }

        /// <summary>False for a read-only parameter or a value of another storage type.</summary>
        private bool Write(StorageType type, string value)
        {
            var data = Data;
            if (data.ReadOnly || data.Storage != type) return false;
            m_Element.Document.CheckModifiable();
            data.Value = value;
            return true;
        }

        private static int ToInt(string s, int missing) => string.IsNullOrEmpty(s) ? missing : int.Parse(s, CultureInfo.InvariantCulture);
    }

    public class ElementType : Element
    {
        /// <summary>Null: model files hold no preview images (Revit gives null for a type without one).</summary>
        public System.Drawing.Bitmap GetPreviewImage(System.Drawing.Size size) => null;
    }

    /// <summary>A linked model placed in the document; the stand-in keeps only the element.</summary>
    public class RevitLinkInstance : Element { }

    public class Family : Element
    {
        public FamilyPlacementType FamilyPlacementType => ModelData.Parse(Data.Kind, FamilyPlacementType.OneLevelBased);

        public ISet<ElementId> GetFamilySymbolIds() =>
            new HashSet<ElementId>(Doc.Elements.OfType<FamilySymbol>().Where(s => s.Data.Family == Data.Id).Select(s => s.Id));
    }

    public class FamilySymbol : ElementType
    {
        public Family Family => Ref(Data.Family) as Family;

        public bool IsActive => Data.Active;

        public void Activate()
        {
            if (Data.Active) return;
            Doc.CheckModifiable();
            Data.Active = true;
        }

        internal override string CategoryKey => Data.Category ?? Family?.CategoryKey;
    }

    public class FamilyInstance : Element
    {
        public FamilySymbol Symbol => Ref(Data.Type) as FamilySymbol;

        public override string Name
        {
            get => Data.Name ?? Symbol?.Name;
            set => base.Name = value;
        }

        internal override string CategoryKey => Data.Category ?? Symbol?.CategoryKey;

        /// <summary>The first space that holds the instance's location point, or null.</summary>
        public Space Space
        {
            get
            {
                var point = XYZ.Of(Data.Point);
                return point == null ? null : Doc.Elements.OfType<Space>().FirstOrDefault(s => s.IsPointInSpace(point));
            }
        }

        /// <summary>Non-null for MEP instances (those whose record lists connectors).</summary>
        public MEPModel MEPModel => Data.Connectors == null ? null : new MEPModel(this);
    }

    public class Wall : Element
    {
        public WallType WallType => Ref(Data.Type) as WallType;

        /// <summary>Only curtain walls have one.</summary>
        public CurtainGrid CurtainGrid => WallType?.Kind == WallKind.Curtain ? new CurtainGrid(Data.Panels) : null;
    }

    public class WallType : ElementType
    {
        public WallKind Kind => ModelData.Parse(Data.Kind, WallKind.Basic);
    }

    public class CurtainGrid
    {
        private readonly List<int> m_Panels;

        internal CurtainGrid(List<int> panels) { m_Panels = panels ?? new List<int>(); }

        public ICollection<ElementId> GetPanelIds() => m_Panels.Select(i => new ElementId(i)).ToList();
    }

    public class SpatialElement : Element
    {
        public Level Level => Ref(Data.Level) as Level;

        /// <summary>"name number", from the ROOM_NAME and ROOM_NUMBER parameters.</summary>
        public override string Name
        {
            get
            {
                var name = get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString();
                var number = get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString();
                return name == null && number == null ? Data.Name : $"{name} {number}".Trim();
            }
            set => base.Name = value;
        }

        /// <summary>Plan area of the outer loop less the inner loops; 0 without a boundary.</summary>
        public double Area
        {
            get
            {
                var loops = Loops();
                if (loops.Count == 0) return 0;
                return Math.Abs(SignedArea(loops[0])) - loops.Skip(1).Sum(l => Math.Abs(SignedArea(l)));
            }
        }

        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) =>
            (Data.Boundary ?? new List<List<SegmentData>>())
                .Select(loop => (IList<BoundarySegment>)loop.Select(s => new BoundarySegment(s)).ToList()).ToList();

        /// <summary>Each loop as its corner points (start point of every segment).</summary>
        internal List<List<XYZ>> Loops() =>
            (Data.Boundary ?? new List<List<SegmentData>>()).Select(loop => loop.Select(s => XYZ.Of(s.Curve[0])).ToList()).ToList();

        internal double BaseElevation => Level?.Elevation ?? 0;

        internal override IEnumerable<XYZ> ShapePoints()
        {
            var corners = Loops().SelectMany(l => l).ToList();
            if (corners.Count == 0) return base.ShapePoints();
            return corners.Select(p => new XYZ(p.X, p.Y, BaseElevation))
                .Concat(corners.Select(p => new XYZ(p.X, p.Y, BaseElevation + Data.Height)));
        }

        private static double SignedArea(List<XYZ> loop)
        {
            double sum = 0;
            for (int i = 0; i < loop.Count; i++)
            {
                var a = loop[i];
                var b = loop[(i + 1) % loop.Count];
                sum += a.X * b.Y - b.X * a.Y;
            }
            return sum / 2;
        }
    }

    public class SpatialElementBoundaryOptions { }

    public class BoundarySegment
    {
        private readonly SegmentData m_Data;

        internal BoundarySegment(SegmentData data) { m_Data = data; }

        public Curve GetCurve() => Element.LineOf(m_Data.Curve);

        /// <summary>The element that bounds the space along this segment.</summary>
        public ElementId ElementId => m_Data.Element == 0 ? ElementId.InvalidElementId : new ElementId(m_Data.Element);
    }

    public class Phase : Element { }

    public class Level : Element
    {
        public double Elevation => Data.Elevation;
    }

    public class LevelType : ElementType { }

    public class Grid : Element
    {
        public Curve Curve => LineOf(Data.Curve);
    }

    public class View : Element
    {
        public Level GenLevel => Ref(Data.Level) as Level;

        public ViewType ViewType => ModelData.Parse(Data.Kind, ViewType.FloorPlan);
    }

    public class ViewPlan : View { }

    public class CurveElement : Element { }

    public class ModelCurve : CurveElement { }

    public class ModelLine : ModelCurve { }

    /// <summary>Named by the add-in only as an alias target.</summary>
    public class OverrideGraphicSettings { }

    public class Reference
    {
        internal Reference(ElementId elementId) { ElementId = elementId; }

        public ElementId ElementId { get; }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : SpatialElement
    {
        /// <summary>Whether the point lies within the boundary (even-odd over all loops) and between the level and the space's height above it.</summary>
        public bool IsPointInSpace(XYZ point)
        {
            if (point == null) throw new ArgumentNullException(nameof(point));
            const double eps = 1e-9;
            if (point.Z < BaseElevation - eps || point.Z > BaseElevation + Data.Height + eps) return false;
            var inside = false;
            foreach (var loop in Loops())
            {
                for (int i = 0, j = loop.Count - 1; i < loop.Count; j = i++)
                {
                    var a = loop[i];
                    var b = loop[j];
                    if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
                        inside = !inside;
                }
            }
            return inside;
        }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement { }
}
