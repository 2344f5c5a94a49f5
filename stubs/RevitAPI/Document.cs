// Stands in for Autodesk Revit: the document, an in-memory element store opened from and saved to a model file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        private readonly SortedDictionary<int, Element> m_Elements = new SortedDictionary<int, Element>();
        private readonly ModelData m_Model;
        private int m_NextId = 1;
        private Family m_EditedFamily;

        internal Transaction OpenTransaction;
        /// <summary>The current selection (UIDocument.Selection).</summary>
        internal readonly List<ElementId> Selected = new List<ElementId>();

        private Document(Application application, string path, ModelData model)
        {
            Application = application;
            PathName = path ?? string.Empty;
            m_Model = model;
            foreach (var data in model.Elements ?? new List<ElementData>())
            {
                if (m_Elements.ContainsKey(data.Id) || data.Id <= 0) throw new InvalidDataException($"{path}: bad or repeated element id {data.Id}.");
                m_Elements[data.Id] = Element.Create(data, this);
                m_NextId = Math.Max(m_NextId, data.Id + 1);
            }
            model.Elements = null;
        }

        internal static Document Open(Application application, string path) =>
            new Document(application, path, ModelData.FromJson<ModelData>(File.ReadAllText(path)));

        public Application Application { get; }

        /// <summary>The model file's path as it was opened; empty for a family opened with EditFamily.</summary>
        public string PathName { get; }

        /// <summary>True after a committed change, until the next save.</summary>
        public bool IsModified { get; private set; }

        /// <summary>False once closed.</summary>
        public bool IsValidObject { get; private set; } = true;

        public Creation.Document Create => new Creation.Document(this);

        public Settings Settings => new Settings(this);

        /// <summary>Null unless this is a family document opened with EditFamily.</summary>
        public FamilyManager FamilyManager => m_EditedFamily == null ? null : new FamilyManager(m_EditedFamily.Data.FamilyParams);

        internal IEnumerable<Element> Elements => m_Elements.Values;

        public Element GetElement(ElementId id) =>
            id != null && m_Elements.TryGetValue(id.IntegerValue, out var element) ? element : null;

        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            CheckModifiable();
            var deleted = new List<ElementId>();
            foreach (var id in elementIds)
            {
                if (!m_Elements.TryGetValue(id.IntegerValue, out var element)) continue;
                m_Elements.Remove(id.IntegerValue);
                element.Deleted = true;
                deleted.Add(id);
            }
            return deleted;
        }

        /// <summary>Nothing to recompute: every value is read from the element records.</summary>
        public void Regenerate() { }

        public Units GetUnits()
        {
            var units = new Units(UnitSystem.Imperial);
            units.SetFormatOptions(UnitType.UT_Length, new FormatOptions(ModelData.Parse(m_Model.LengthUnit, DisplayUnitType.DUT_MILLIMETERS)));
            return units;
        }

        /// <summary>A family document whose FamilyManager holds the family's parameters from the model file.</summary>
        public Document EditFamily(Family family) =>
            new Document(Application, string.Empty, new ModelData()) { m_EditedFamily = family };

        /// <summary>Loads a family file (a model file holding a Family and its FamilySymbols); the family takes the
        /// file's name. False, with no family, when a family of that name is already loaded.</summary>
        public bool LoadFamily(string filename, out Family family)
        {
            family = null;
            var name = Path.GetFileNameWithoutExtension(filename);
            if (m_Elements.Values.OfType<Family>().Any(f => f.Name == name)) return false;
            var elements = ModelData.FromJson<ModelData>(File.ReadAllText(filename)).Elements ?? new List<ElementData>();
            var familyData = elements.Single(e => e.Class == nameof(Family));
            familyData.Name = name;
            family = (Family)Add(familyData);
            foreach (var symbol in elements.Where(e => e.Class == nameof(FamilySymbol)))
            {
                symbol.Family = family.Data.Id;
                Add(symbol);
            }
            return true;
        }

        public void Save()
        {
            if (string.IsNullOrEmpty(PathName)) throw new InvalidOperationException("The document has no file to save to.");
            if (OpenTransaction != null) throw new InvalidOperationException("The document cannot be saved while a transaction is open.");
            m_Model.Version = Application.VersionName;
            m_Model.Elements = m_Elements.Values.Select(e => e.Data).ToList();
            File.WriteAllText(PathName, ModelData.Json(m_Model));
            m_Model.Elements = null;
            IsModified = false;
            Application.OnDocumentSaved(this);
        }

        /// <summary>Closes with saving when modified.</summary>
        public bool Close() => Close(true);

        public bool Close(bool saveModified)
        {
            if (Application.ActiveDocument == this) throw new InvalidOperationException("The active document cannot be closed.");
            if (saveModified && IsModified) Save();
            Application.Remove(this);
            IsValidObject = false;
            return true;
        }

        internal void CheckModifiable()
        {
            if (!IsValidObject) throw new InvalidOperationException("The document is closed.");
            if (OpenTransaction == null) throw new ModificationOutsideTransactionException();
        }

        internal Category GetCategory(string key)
        {
            var category = ModelData.Parse(key, default(BuiltInCategory));
            string name = null;
            if (m_Model.Categories != null
                && !m_Model.Categories.TryGetValue(key, out name)
                && !m_Model.Categories.TryGetValue(category.ToString(), out name))
                m_Model.Categories.TryGetValue(((int)category).ToString(), out name);
            return new Category(category, name ?? category.ToString());
        }

        /// <summary>The categories named in the file's category list or used by an element.</summary>
        internal IEnumerable<Category> AllCategories() =>
            (m_Model.Categories?.Keys ?? Enumerable.Empty<string>())
                .Concat(m_Elements.Values.Select(e => e.CategoryKey).Where(k => k != null))
                .Distinct().Select(GetCategory);

        internal FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level)
        {
            if (!symbol.IsActive) throw new InvalidOperationException("The family symbol is not active.");
            var category = symbol.Category;
            var box = symbol.Data.Box;
            var data = new ElementData
            {
                Class = nameof(FamilyInstance),
                Type = symbol.Data.Id,
                Level = level?.Data.Id ?? 0,
                Point = location.ToArray(),
                Box = box?.Select(p => (XYZ.Of(p) + location).ToArray()).ToArray(),
                Connectors = symbol.Data.Connectors?.Select(c => new ConnectorData { Domain = c.Domain }).ToList(),
                Params = (m_Model.Bindings ?? new List<ParamData>())
                    .Where(b => b.Categories == null || category != null && b.Categories.Any(c => GetCategory(c).Id == category.Id))
                    .Select(b => new ParamData { Name = b.Name, BuiltIn = b.BuiltIn, Storage = b.Storage }).ToList(),
            };
            return (FamilyInstance)Add(data);
        }

        internal Element Add(ElementData data)
        {
            CheckModifiable();
            data.Id = m_NextId++;
            var element = Element.Create(data, this);
            m_Elements[data.Id] = element;
            return element;
        }

        // Transactions: a snapshot is the JSON of every element record, keyed by id, with the element object
        // so that a rollback restores the same objects the callers hold.

        internal Dictionary<int, KeyValuePair<Element, string>> TakeSnapshot() =>
            m_Elements.ToDictionary(kv => kv.Key, kv => new KeyValuePair<Element, string>(kv.Value, ModelData.Json(kv.Value.Data)));

        internal void Restore(Dictionary<int, KeyValuePair<Element, string>> snapshot)
        {
            foreach (var element in m_Elements.Values.Where(e => !snapshot.ContainsKey(e.Data.Id)).ToList())
            {
                m_Elements.Remove(element.Data.Id);
                element.Deleted = true;
            }
            foreach (var kv in snapshot)
            {
                var element = kv.Value.Key;
                element.Data = ModelData.FromJson<ElementData>(kv.Value.Value);
                element.Deleted = false;
                m_Elements[kv.Key] = element;
            }
        }

        /// <summary>What changed since the snapshot: added, modified and deleted ids.</summary>
        internal Changes Diff(Dictionary<int, KeyValuePair<Element, string>> snapshot) => new Changes
        {
            Added = m_Elements.Keys.Where(id => !snapshot.ContainsKey(id)).Select(id => new ElementId(id)).ToList(),
            Modified = m_Elements.Where(kv => snapshot.TryGetValue(kv.Key, out var old) && old.Value != ModelData.Json(kv.Value.Data))
                .Select(kv => new ElementId(kv.Key)).ToList(),
            Deleted = snapshot.Keys.Where(id => !m_Elements.ContainsKey(id)).Select(id => new ElementId(id)).ToList(),
        };

        /// <summary>Ends a committed transaction: runs the updaters, then marks the document modified and raises DocumentChanged.</summary>
        internal void Committed(Dictionary<int, KeyValuePair<Element, string>> snapshot)
        {
            UpdaterRegistry.Run(this, snapshot, Diff(snapshot));
            OpenTransaction = null;
            Changed(Diff(snapshot));
        }

        internal void Changed(Changes changes)
        {
            if (!changes.Any) return;
            IsModified = true;
            Application.OnDocumentChanged(this, changes);
        }

        internal class Changes
        {
            public List<ElementId> Added, Modified, Deleted;
            public bool Any => Added.Count + Modified.Count + Deleted.Count > 0;
        }
    }

    /// <summary>A fixed set of documents, taken when Application.Documents is read.</summary>
    public class DocumentSet : IEnumerable<Document>
    {
        private readonly List<Document> m_Documents;

        internal DocumentSet(IEnumerable<Document> documents) { m_Documents = documents.ToList(); }

        public bool IsEmpty => m_Documents.Count == 0;

        public IEnumerator<Document> GetEnumerator() => m_Documents.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BasicFileInfo
    {
        private BasicFileInfo(string savedInVersion) { SavedInVersion = savedInVersion; }

        /// <summary>Reads the saving version from a model file without opening it.</summary>
        public static BasicFileInfo Extract(string file) =>
            new BasicFileInfo((string)JObject.Parse(File.ReadAllText(file))["Version"]);

        public string SavedInVersion { get; }
    }

    public class Settings
    {
        private readonly Document m_Document;

        internal Settings(Document document) { m_Document = document; }

        public Categories Categories => new Categories(m_Document);
    }

    public class Categories
    {
        private readonly Document m_Document;

        internal Categories(Document document) { m_Document = document; }

        /// <summary>The category of that name, or null.</summary>
        public Category this[string name] => m_Document.AllCategories().FirstOrDefault(c => c.Name == name);
    }

    public class CategorySet { }

    public class ElementSet { }

    public class Units
    {
        private readonly Dictionary<UnitType, FormatOptions> m_Options = new Dictionary<UnitType, FormatOptions>();

        public Units(UnitSystem unitSystem)
        {
            m_Options[UnitType.UT_Length] = new FormatOptions(DisplayUnitType.DUT_DECIMAL_FEET);
        }

        public FormatOptions GetFormatOptions(UnitType unitType) => m_Options[unitType];

        public void SetFormatOptions(UnitType unitType, FormatOptions options) { m_Options[unitType] = options; }
    }

    public class FormatOptions
    {
        public FormatOptions(DisplayUnitType displayUnits) { DisplayUnits = displayUnits; }

        public DisplayUnitType DisplayUnits { get; }
    }

    public class FamilyManager
    {
        private readonly Dictionary<string, string> m_Parameters;

        internal FamilyManager(Dictionary<string, string> parameters) { m_Parameters = parameters ?? new Dictionary<string, string>(); }

        /// <summary>The family parameter of that name, or null.</summary>
        public FamilyParameter get_Parameter(string name) =>
            m_Parameters.TryGetValue(name, out var unit) ? new FamilyParameter(ModelData.Parse(unit, DisplayUnitType.DUT_MILLIMETERS)) : null;
    }

    public class FamilyParameter
    {
        internal FamilyParameter(DisplayUnitType displayUnitType) { DisplayUnitType = displayUnitType; }

        public DisplayUnitType DisplayUnitType { get; }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Document
    {
        private readonly DB.Document m_Document;

        internal Document(DB.Document document) { m_Document = document; }

        /// <summary>Places an instance of an active symbol at the point, with the symbol's box and connectors and the bound parameters.</summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) =>
            m_Document.NewFamilyInstance(location, symbol, null);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            m_Document.NewFamilyInstance(location, symbol, level);
    }
}
