/*
 * Tests the extension methods and tools: string and number conversion, enum display text from
 * Description attributes, double comparison within a tolerance, splitting lists into blocks, type
 * hierarchy queries, relative paths, XML attributes, shallow cloning, property paths, type
 * changes, attribute-driven deep equality, comparers and list text converters. The Part class
 * supplies marked and unmarked properties, nested parts, lists, arrays, sequences and a jagged
 * array for these tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml;
using WelraTec.SystemExtensions;
using WelraTec.SystemInterface;
using WelraTec.Tools;
using Xunit;

namespace RALVANO.Tests.WelraTec
{
    /// <summary>
    /// Red has a Description and Green does not, so both display paths are covered.
    /// </summary>
    public enum Color { [Description("red colour")] Red, Green }

    [Flags]
    public enum Side { Left = 1, Right = 2 }

    public class Base<T> { }
    public class Mid : Base<int> { }
    public class Leaf : Mid { }

    public class Part
    {
        /// <summary>
        /// EqualOp marks the properties that AdvancedEquals compares by default; Note is unmarked.
        /// </summary>
        [EqualOp] public string Code { get; set; }
        public string Note { get; set; }
        [EqualOp, Description("the inner part")] public Part Inner { get; set; }
        [EqualOp] public List<Part> Parts { get; set; }
        public Part[] Array { get; set; }
        public IEnumerable<int> Seq { get; set; }
        public int[][] Grid { get; set; }
    }

    public class LabelledPart : Part { public string Label { get; set; } }

    public class ExtensionTests
    {
        [Fact]
        public void StringsConvert()
        {
            Assert.Equal(2.5, "2.5".ToDouble());
            Assert.Equal(1.2, "1.25".ToDouble(1));
            // A value outside the int range converts to 0 instead of throwing.
            Assert.Equal(0, "9999999999".ToInt());
            // "True" parses as true, while "yes", "untrue" and null all give false.
            Assert.True("True".ToBoolean());
            Assert.False("yes".ToBoolean());
            Assert.False("untrue".ToBoolean());
            Assert.False(((string)null).ToBoolean());
            // ToGuid is deterministic: the same text always gives the same Guid, and different
            // text gives a different one.
            Assert.Equal("a".ToGuid(), "a".ToGuid());
            Assert.NotEqual("a".ToGuid(), "b".ToGuid());
        }

        [Fact]
        public void EnumsShowTheirDescription()
        {
            Assert.Equal("red colour", Color.Red.GetDisplay());
            Assert.Equal("Green", Color.Green.GetDisplay());
            // GetEnumItems lists only members that have a Description, so just Red; lookup by
            // description finds Red, the bare name "Red" finds nothing, and EnumItem equality
            // compares only Item and ignores the text.
            Assert.Equal(Color.Red, EnumExtensions.GetEnumItems<Color>().Single().Item);
            Assert.Equal(Color.Red, EnumExtensions.GetEnumItem<Color>("red colour").Item);
            Assert.Equal(Color.Green, new EnumItem<Color>("Green").Item);
            Assert.Null(EnumExtensions.GetEnumItem<Color>("Red"));
            Assert.Equal(new EnumItem<Color>(Color.Red), new EnumItem<Color>(Color.Red, "other"));
            Assert.Equal(1, Color.Green.ToInteger());
            Assert.Equal(0, 5L.ToInteger());
        }

        [Fact]
        public void CombinedFlagsShowTheirName()
        {
            // A combined flag value with no Description shows the member names joined by a comma
            // and a space.
            Assert.Equal("Left, Right", (Side.Left | Side.Right).GetDisplay());
        }

        [Fact]
        public void NumbersCompareWithinPrecision()
        {
            // The default tolerance treats a difference of 5e-7 as equal, so for 1.0000005 against
            // 1 More is false and MoreEqual is true.
            Assert.True(1.0.IsEqual(1.0000005));
            Assert.False(1.0000005.More(1));
            Assert.True(1.0000005.MoreEqual(1));
            Assert.True(1.1.More(1));
            Assert.True(1.0.Less(1.1));
            // With a tolerance of 0.5, LessEqual holds for 1.1 against 1.2, but a tolerance of 0.1
            // does not make 1.0 equal to 1.1.
            Assert.True(1.1.LessEqual(1.2, 0.5));
            Assert.False(1.0.IsEqual(1.1, 0.1));
            Assert.True(1e-7.IsZero());
            Assert.Equal(3, ((object)"3").ToDouble());
            Assert.Equal(0, ((object)null).ToDouble());
            // GetDigit counts decimal digits and ignores the sign: 0 has 1, -99 has 2 and 12345
            // has 5.
            Assert.Equal(1, 0.GetDigit());
            Assert.Equal(2, (-99).GetDigit());
            Assert.Equal(5, 12345.GetDigit());
            Assert.True('e'.IsNumeric());
            Assert.False('x'.IsNumeric());
        }

        [Fact]
        public void SplitBlockMergesASmallRemainder()
        {
            var ten = Enumerable.Range(0, 10).ToList();
            // Ten items in blocks of 3 give 3,3,4, because the remainder of 1 is folded into the
            // last block; eleven items leave a remainder of 2, which stays as its own block.
            Assert.Equal(new[] { 3, 3, 4 }, ten.SplitBlock(3).Select(b => b.Count));
            Assert.Equal(new[] { 3, 3, 3, 2 }, Enumerable.Range(0, 11).ToList().SplitBlock(3).Select(b => b.Count));
            // Fewer items than the block size give one block, the original order is kept across
            // blocks, and a block size of 0 throws.
            Assert.Equal(new[] { 2 }, new List<int> { 1, 2 }.SplitBlock(5).Select(b => b.Count));
            Assert.Equal(ten, ten.SplitBlock(3).SelectMany(b => b));
            Assert.ThrowsAny<Exception>(() => ten.SplitBlock(0));
        }

        [Fact]
        public void TypesKnowTheirBases()
        {
            // IsGenericType walks up the base types, so Leaf matches Base<> through Mid.
            Assert.True(typeof(Leaf).IsGenericType(typeof(Base<>)));
            Assert.False(typeof(Leaf).IsGenericType(typeof(List<>)));
            Assert.True(typeof(Leaf).IsBaseType(typeof(Mid)));
            Assert.False(typeof(Mid).IsBaseType(typeof(Leaf)));
            // For Mid, the result includes Mid itself alongside its subclass Leaf.
            Assert.Equal(new[] { typeof(Leaf), typeof(Mid) }, typeof(Mid).GetSubTypes(GetType().Assembly).OrderBy(t => t.Name));
            Assert.Equal(new[] { typeof(Leaf), typeof(Mid) }, typeof(Base<int>).GetSubTypes(new List<Assembly> { GetType().Assembly }).OrderBy(t => t.Name));
            // An enum counts as a basic system type, but decimal does not.
            Assert.True(typeof(Color).IsSystemBasicType());
            Assert.False(typeof(decimal).IsSystemBasicType());
        }

        [Fact]
        public void PathsXmlAndClone()
        {
            // Each .. removes one trailing folder and each . is skipped; a trailing backslash on
            // the base makes no difference, and climbing above the drive root throws.
            Assert.Equal(@"E:\1\2\D", @"E:\1\A\B".CombineRelativePath(@"..\..\2\D"));
            Assert.Equal(@"E:\1\A\x", @"E:\1\A\".CombineRelativePath(@".\x"));
            Assert.Equal(@"E:\A\x", @"E:\A".CombineRelativePath(@".\.\.\x"));
            Assert.ThrowsAny<Exception>(() => @"E:\A".CombineRelativePath(@"..\..\..\x"));
            var doc = new XmlDocument();
            doc.LoadXml("<a k=\"v\"/>");
            Assert.Equal("v", doc.DocumentElement.Attributes.GetAttributeValue("k"));
            // A missing attribute and a null collection both give empty text.
            Assert.Equal("", doc.DocumentElement.Attributes.GetAttributeValue("x"));
            Assert.Equal("", ((XmlAttributeCollection)null).GetAttributeValue("k"));
            var part = new Part { Code = "c", Parts = new List<Part>() };
            var copy = part.Clone();
            Assert.NotSame(part, copy);
            Assert.Equal("c", copy.Code);
            // Clone is shallow: it returns a new Part, but its Parts list is the same instance.
            Assert.Same(part.Parts, copy.Parts);
            IList<int> list = new List<int> { 1 };
            Assert.Equal(list, list.Clone());
        }

        [Fact]
        public void PropertyPathsWalkListsArraysAndSequences()
        {
            var item = new Part
            {
                Parts = new List<Part> { new Part { Code = "p0", Array = new[] { new Part { Code = "a0" }, new Part { Code = "a1" } } } },
                Seq = new Queue<int>(new[] { 5, 6, 7 }), Grid = new[] { new[] { 1, 2 }, new[] { 3, 4 } },
            };
            // Paths mix property names with [index] steps, which work on lists, arrays, any
            // IEnumerable such as a Queue, and jagged arrays.
            Assert.Equal("p0", ObjectUtil.GetPropertyValue(item, "Parts[0].Code"));
            Assert.Equal("a1", ObjectUtil.GetPropertyValue(item, "Parts[0].Array[1].Code"));
            Assert.Equal(6, ObjectUtil.GetPropertyValue(item, "Seq[1]"));
            Assert.Equal(3, ObjectUtil.GetPropertyValue(item, "Grid[1][0]"));
            // A null part-way along the path gives null, an unknown property name returns the last
            // value reached (here the Parts list), and an empty path returns the object itself.
            Assert.Null(ObjectUtil.GetPropertyValue(item, "Note.Length"));
            Assert.Same(item.Parts, ObjectUtil.GetPropertyValue(item, "Parts.Nope"));
            Assert.Same(item, ObjectUtil.GetPropertyValue(item, ""));

            var child = new LabelledPart { Label = "keep" };
            // AutoCopy copies Part's properties onto the derived object, sharing the same
            // references, and leaves the object's own Label alone.
            ObjectUtil.AutoCopy<Part, LabelledPart>(item, child);
            Assert.Same(item.Parts, child.Parts);
            Assert.Equal("keep", child.Label);
        }

        [Fact]
        public void ChangeTypeAndConvertToList()
        {
            // ChangeType parses text, unwraps nullable targets, turns enum names or numbers into
            // enum values, and parses Guid and Version text.
            Assert.Equal(5, TypeUtil.ChangeType("5", typeof(int)));
            Assert.Equal(5, TypeUtil.ChangeType(5L, typeof(int?)));
            Assert.Equal(Color.Green, TypeUtil.ChangeType("Green", typeof(Color)));
            Assert.Equal(Color.Green, TypeUtil.ChangeType(1, typeof(Color)));
            Assert.Equal(new Guid("9a8e0f3c-0d43-4c3e-8a44-5b7d4c3c2a10"), TypeUtil.ChangeType("9a8e0f3c-0d43-4c3e-8a44-5b7d4c3c2a10", typeof(Guid)));
            Assert.Equal(new Version(1, 2), TypeUtil.ChangeType("1.2", typeof(Version)));
            // Null becomes an empty list for a List target and null for a string target.
            Assert.Empty((List<int>)TypeUtil.ChangeType(null, typeof(List<int>)));
            Assert.Null(TypeUtil.ChangeType(null, typeof(string)));
            // ConvertToList keeps only items of the requested type, dropping 1 and null, and gives
            // an empty list for a null source.
            Assert.Equal(new[] { "a", "b" }, TypeUtil.ConvertToList<string>(new object[] { "a", 1, null, "b" }));
            Assert.Empty(TypeUtil.ConvertToList<string>(null));
        }

        [Fact]
        public void NullToNullableIsNull()
        {
            Assert.Null(TypeUtil.ChangeType(null, typeof(int?)));
        }

        [Fact]
        public void AdvancedEqualsComparesMarkedPropertiesInDepth()
        {
            // A builds parts that can differ in Code, Note or Inner.Code.
            Part A(string code, string note, string inner) => new Part { Code = code, Note = note, Inner = new Part { Code = inner } };
            // Note is unmarked, so different notes still compare equal, but a different Code or
            // Inner.Code does not.
            Assert.True(A("c", "x", "i").AdvancedEquals(A("c", "y", "i")));
            Assert.False(A("c", "x", "i").AdvancedEquals(A("d", "x", "i")));
            Assert.False(A("c", "x", "i").AdvancedEquals(A("c", "x", "j")));
            // With MaxLevel 1, the difference in Inner.Code is no longer found.
            Assert.True(A("c", "x", "i").AdvancedEquals(A("c", "x", "j"), new EqualitySetting { MaxLevel = 1 }));
            // With an explicit setting, every property except the named ones is compared, so the
            // difference in Note now counts.
            Assert.False(A("c", "x", "i").AdvancedEquals(A("c", "y", "i"), EqualitySetting.CreateNoNames(new List<string> { "Inner" })));
            // Objects of different runtime types are unequal even when every shared value matches.
            Assert.False(new Part().AdvancedEquals(new LabelledPart()));
            Assert.Equal("Code", PropertyUtil.PropertyName(() => new Part().Code));
            // PropertyDescription returns the Description text, or the property name when there is
            // none.
            Assert.Equal("the inner part", typeof(Part).PropertyDescription(() => new Part().Inner));
            Assert.Equal("Note", typeof(Part).PropertyDescription(() => new Part().Note));
        }

        [Fact]
        public void AdvancedEqualsComparesListItems()
        {
            Part A(string inner) => new Part { Code = "c", Parts = new List<Part> { new Part { Code = inner } } };
            // List items are compared one by one through their marked properties.
            Assert.True(A("i").AdvancedEquals(A("i")));
            Assert.False(A("i").AdvancedEquals(A("j")));
            // Every property is compared, Inner pointing back at its own part included.
            Part Loop(string code) { var p = new Part { Code = code }; p.Inner = p; return p; }
            // The self-reference does not recurse without end, and Code decides the result.
            Assert.True(Loop("c").AdvancedEquals(Loop("c"), new EqualitySetting()));
            Assert.False(Loop("c").AdvancedEquals(Loop("d"), new EqualitySetting()));
        }

        [Fact]
        public void ComparersAndListConverter()
        {
            // Distinct keeps the first string of each length, so "a" and "bb" remain.
            var byLength = new global::WelraTec.SystemInterface.EqualityComparer<string>((a, b) => a.Length == b.Length);
            Assert.Equal(new[] { "a", "bb" }, new[] { "a", "b", "bb", "cc" }.Distinct(byLength));
            // With a null predicate, Equals is false even for identical strings.
            Assert.False(new global::WelraTec.SystemInterface.EqualityComparer<string>(null).Equals("a", "a"));
            var withHash = new EqualityComparerWithHash<string>((a, b) => a == b);
            Assert.Equal(new[] { "a", "b" }, new[] { "a", "b", "a" }.Distinct(withHash));

            // ConvertFrom splits on commas and skips empty and non-numeric parts, so ",1,x,3,"
            // gives 1 and 3; blank text gives null, and so does a value that is not a string.
            var conv = new DoulbeListConvert();
            Assert.Equal(new List<double> { 1, 3 }, (List<double>)conv.ConvertFrom(",1,x,3,"));
            Assert.Null(conv.ConvertFrom(" "));
            Assert.Null(conv.ConvertFrom(null, null, 5));
            // ConvertTo joins the values with commas; an empty list, or a target type other than
            // string, gives empty text.
            Assert.Equal("1,3", conv.ConvertTo(new List<double> { 1, 3 }, typeof(string)));
            Assert.Equal("", conv.ConvertTo(new List<double>(), typeof(string)));
            Assert.Equal("", conv.ConvertTo(null, null, new List<double> { 1 }, typeof(int)));
        }

        [Fact]
        public void ListConverterGivesEmptyTextForANonList()
        {
            // A value that is not a list gives empty text, even when it is a string.
            Assert.Equal("", new StringListConvert().ConvertTo("a,b", typeof(string)));
        }
    }
}
