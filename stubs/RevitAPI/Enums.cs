// Stands in for Autodesk Revit: the attributes and enumerations the add-in names. Only the members it uses;
// the values are the stand-in's own, except that BuiltInCategory values serve as category ids.
using System;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual }
    public enum RegenerationOption { Manual }
    public enum JournalingMode { NoCommandData }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class JournalingAttribute : Attribute
    {
        public JournalingAttribute(JournalingMode mode) { Mode = mode; }
        public JournalingMode Mode { get; }
    }
}

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        OST_Columns = -2000100,
        OST_Doors = -2000023,
        OST_Windows = -2000014,
        OST_GenericModel = -2000151,
        OST_RoomSeparationLines = -2000066,
        OST_MEPSpaceSeparationLines = -2000831,
        OST_MEPSpaces = -2003600,
        OST_Phases = -2000112,
        OST_StructuralColumns = -2001330,
        OST_DuctCurves = -2008000,
        OST_PipeCurves = -2008044,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        ROOM_NAME = -1006900,
        ROOM_NUMBER = -1006901,
        ALL_MODEL_INSTANCE_COMMENTS = -1010106,
        ROOM_PHASE_ID = -1006902,
        WALL_KEY_REF_PARAM = -1006903,
    }

    public enum StorageType { None, Integer, Double, String, ElementId }
    public enum TransactionStatus { Uninitialized, Started, Committed, RolledBack }
    public enum FamilyPlacementType { OneLevelBased }
    // Basic is what a wall type without a kind in the model file is.
    public enum WallKind { Basic, Curtain }
    public enum ViewType { FloorPlan }
    public enum Domain { DomainUndefined, DomainHvac, DomainPiping }
    public enum UnitSystem { Imperial }
    public enum UnitType { UT_Length }
    // DUT_DECIMAL_FEET is the length display of an Imperial Units object.
    public enum DisplayUnitType { DUT_DECIMAL_FEET, DUT_MILLIMETERS }
    public enum ChangePriority { RoomsSpacesZones }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Succeeded, Failed, Cancelled }
    public enum ExternalEventRequest { Accepted, Pending, Denied }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Element }
}
