/*
 * Tests the data helpers: key and number builders, a two-stage lookup cache, collections of
 * unordered or ordered pairs with merge rules, small containers, singleton and factory access,
 * attribute-driven property initialisation, validation through data annotations, and typed
 * parameter bags. The DigitNumberBuilder counters are global per flag, so the tests use fresh GUID
 * flags to keep their counters separate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;
using WelraTec.Data;
using WelraTec.Data.Builder;
using WelraTec.DataFramework;
using WelraTec.Tools;
using Xunit;

namespace RALVANO.Tests.WelraTec
{
    /// <summary>
    /// Bll gets its Instance from BaseBll, and that instance is the same one
    /// SingleInstance&lt;Bll&gt; returns.
    /// </summary>
    public class Bll : BaseBll<Bll> { }

    /// <summary>
    /// PrivateBll has only a private constructor and ArgBll only a constructor that takes an
    /// argument, so they test the two ways BllFactory can construct a type.
    /// </summary>
    public class PrivateBll
    {
        private PrivateBll() { }
    }

    public class ArgBll
    {
        public ArgBll(int a) { }
    }

    /// <summary>
    /// When a Ctx is built, each [Init] property is filled: concrete classes get an instance even
    /// behind a private setter, a string gets empty text, an interface type stays null, and
    /// unmarked properties stay null.
    /// </summary>
    public class Ctx : BaseContext<Ctx>
    {
        [Init] public List<int> List { get; set; }
        [Init] public string Text { get; set; }
        [Init] public Shape Shape { get; private set; }
        [Init] public IList<int> Iface { get; set; }
        public List<int> NotMarked { get; set; }
    }

    public class Person : BasePropertyChanged
    {
        string m_Name;
        /// <summary>
        /// Required and a maximum length of 3 decide the error text the indexer returns for Name.
        /// </summary>
        [Required, StringLength(3)]
        public string Name { get => m_Name; set { m_Name = value; RaisePropertyChanged(() => Name); } }
    }

    public class DataTests
    {
        [Fact]
        public void KeyBuildersMakeFreshKeys()
        {
            // The GUID key is 32 lowercase hex digits with no dashes; the time key is 21 digits
            // beginning with today's yyyyMMdd, and its last four characters are not 0000.
            KeyBuilder guid = new GuidKeyBuilder(), time = new TimeKeyBuilder();
            Assert.Matches("^[0-9a-f]{32}$", guid.CreateKey());
            Assert.NotEqual(guid.CreateKey(), guid.CreateKey());
            var key = time.CreateKey();
            Assert.Matches(@"^\d{21}$", key);
            Assert.StartsWith(DateTime.Now.ToString("yyyyMMdd"), key);
            Assert.NotEqual("0000", key.Substring(17));
        }

        [Fact]
        public void NumbersCountPerFlagAndPlusOneCarries()
        {
            // Each fresh GUID flag has its own counter, which starts at 1; ClearIdFlag restarts
            // it.
            string f = Guid.NewGuid().ToString(), g = Guid.NewGuid().ToString();
            Assert.Equal(1, DigitNumberBuilder.CreateId(f));
            Assert.Equal(2, DigitNumberBuilder.CreateId(f));
            Assert.Equal(1, DigitNumberBuilder.CreateId(g));
            DigitNumberBuilder.ClearIdFlag(f);
            Assert.Equal(1, DigitNumberBuilder.CreateId(f));
            // PlusOne increments the trailing digits and keeps their width, so 0099 becomes 0100;
            // when every digit is 9 the number widens, so 999 becomes 1000.
            Assert.Equal("0100", DigitCompute.PlusOne("0099"));
            Assert.Equal("1000", DigitCompute.PlusOne("999"));
            Assert.Equal("0124", DigitCompute.PlusOne("0123"));
            // Text with no trailing digits comes back unchanged, and a letter prefix is kept, so
            // AB0099 becomes AB0100.
            Assert.Equal("AB", DigitCompute.PlusOne("AB"));
            Assert.Equal("AB0100", DigitCompute.PlusOne("AB0099"));
        }

        [Fact]
        public void CacheLoadsAllOnceThenMisses()
        {
            int all = 0, miss = 0;
            // The first delegate loads the full map, the second is called for a key that map
            // lacks, and the third turns the int key into a string key, so 1 becomes k1.
            var cache = new CacheItems<int, string>(k => { all++; return new Dictionary<string, string> { { "k1", "one" } }; },
                k => { miss++; return new Dictionary<string, string> { { "k9", "nine" }, { "k8", "eight" } }; }, k => "k" + k);
            // Trace: 1 finds k1 after the single full load; 9 misses and calls the miss loader,
            // whose k9 and k8 are both kept, so 8 is then served without another call; 7 calls it
            // again and finds nothing. The counts end at all = 1 and miss = 2.
            Assert.Equal("one", cache.GetItem(1));
            Assert.Equal("nine", cache.GetItem(9));
            Assert.Equal("eight", cache.GetItem(8));
            Assert.Null(cache.GetItem(7));
            Assert.Equal(1, all);
            Assert.Equal(2, miss);
            // A cache built with only the full loader returns null for a missing key.
            Assert.Null(new CacheItems<string, string>(k => new Dictionary<string, string>()).GetItem("x"));
        }

        [Fact]
        public void RelationsKeyPairsByOrderAndMerge()
        {
            // Passing false makes pairs unordered, so (a,b) and (b,a) are the same entry.
            var unordered = new BinaryRelationCollection<string, int>(false);
            unordered.Add(new BinaryRelationItem<string, int>("a", "b") { Value = 1 });
            Assert.True(unordered.Exist(new BinaryRelationItem<string, int>("b", "a")));
            // Update with false keeps the stored value 1; a merge function combines the old and
            // new values, 1 + 2 = 3; Update with true overwrites, giving 5.
            unordered.Update(new BinaryRelationItem<string, int>("b", "a") { Value = 2 }, false);
            Assert.Equal(1, unordered.Single().Value);
            unordered.Update(new BinaryRelationItem<string, int>("b", "a") { Value = 2 }, (old, neu) => old.Value + neu.Value);
            Assert.Equal(3, unordered.Single().Value);
            unordered.Update(new BinaryRelationItem<string, int>("a", "b") { Value = 5 }, true);
            Assert.Equal(5, unordered.Find(new BinaryRelationItem<string, int>("b", "a")).Value);
            Assert.True(unordered.Remove(new BinaryRelationItem<string, int>("b", "a")));
            Assert.Empty(unordered);

            // The pairs are ordered and keyed through ToUpper, so (a,b) and (A,b) both become
            // (A,B) and clash, while (B,A) stays separate, leaving 2 pairs.
            var ordered = new BinaryRelationCollection<string>(true, s => s.ToUpper());
            ordered.Add(new BinaryRelationItem<string>("a", "b"));
            ordered.Add(new BinaryRelationItem<string>("B", "A"));
            ordered.Add(new BinaryRelationItem<string>("A", "b"));
            Assert.Equal(2, ordered.Count());
            var pair = ordered.First();
            // For the first pair (a,b), the arguments (b,A) match in reverse once the key function
            // is applied, while (a,c) does not match; GetAnother returns the stored partner "b".
            Assert.Equal(BinaryMatchResult.Opposite, pair.IsMatch("b", "A"));
            Assert.Equal(BinaryMatchResult.None, pair.IsMatch("a", "c"));
            Assert.Equal("b", pair.GetAnother("A"));
            Assert.True(pair.Contains("b"));
        }

        [Fact]
        public void DefaultUpdateDoesNotMergeAPairWithItself()
        {
            // Even with IsOverride and a merge action set, adding a new pair keeps its value at 2
            // instead of summing it with itself.
            var c = new BinaryRelationCollection<string, int>(false);
            c.SetSetting(new BinaryCollectionSetting<string, int> { IsOverride = true, UpdateAction = (a, b) => a.Value + b.Value });
            c.Update(new BinaryRelationItem<string, int>("a", "b") { Value = 2 });
            Assert.Equal(2, c.Single().Value);
        }

        [Fact]
        public void SmallHoldersHeadTailMomentAndWrapper()
        {
            // Items go in at both ends: after tail 1, tail 2 and head 0 the order is 0,1,2;
            // DenTail then takes 2 and PopHead takes 0, leaving 1 as both head and tail.
            var q = new HeadTailQueue<int>();
            q.EnTail(1);
            q.EnTail(2);
            q.PushHead(0);
            Assert.Equal(new[] { 0, 1, 2 }, q);
            Assert.Equal(2, q.DenTail());
            Assert.Equal(0, q.PopHead());
            Assert.Equal(q.PeekHead(), q.PeekTail());
            q.PopHead();
            Assert.True(q.IsEmpty);
            // Peeking at an empty queue throws instead of returning a default value.
            Assert.Throws<ArgumentOutOfRangeException>(() => q.PeekTail());

            // A MomentVariable returns the set value on the first read only, then goes back to its
            // initial false.
            var moment = new MomentVariable<bool>(false) { Value = true };
            Assert.True(moment.Value);
            Assert.False(moment.Value);

            // A missing name reads as null, and GetValue with no name gives 0 for int.
            var w = new DataWrapper { ["n"] = 3 };
            Assert.Equal(3, w.GetValue<int>("n"));
            Assert.Null(w["none"]);
            Assert.Equal(0, w.GetValue<int>());
        }

        [Fact]
        public void SingletonsFactoriesAndInit()
        {
            Assert.Same(Bll.Instance, Bll.Instance);
            Assert.Same(SingleInstance<Bll>.Instance, Bll.Instance);
            // The factory creates an instance through a private constructor and keeps returning
            // that same instance, but it gives null for a type whose constructor needs an
            // argument.
            Assert.NotNull(BllFactory<PrivateBll>.Instance);
            Assert.Same(BllFactory<PrivateBll>.Instance, BllFactory<PrivateBll>.Instance);
            Assert.Null(BllFactory<ArgBll>.Instance);

            var ctx = new Ctx();
            Assert.NotNull(ctx.List);
            Assert.Equal("", ctx.Text);
            Assert.IsType<Shape>(ctx.Shape);
            Assert.Null(ctx.Iface);
            Assert.Null(ctx.NotMarked);
        }

        [Fact]
        public void PropertyChangedValidatesWithDataAnnotations()
        {
            var p = new Person();
            var raised = new List<string>();
            p.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            // A fresh Person already fails Required, so the indexer returns an error and
            // ErrorProperties lists Name; seven letters break the length limit, while "ok" passes.
            Assert.NotNull(p["Name"]);
            Assert.False(p.IsValidated);
            Assert.Equal(new[] { "Name" }, p.ErrorProperties);
            p.Name = "toolong";
            Assert.NotNull(p["Name"]);
            p.Name = "ok";
            Assert.Null(p["Name"]);
            Assert.True(p.IsValidated);
            // Each set of Name raises PropertyChanged once, so two sets give two events.
            Assert.Equal(new[] { "Name", "Name" }, raised);
            Assert.Null(p.Error);
            // An empty property name throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => p[""]);
        }

        [Fact]
        public void ParameterOwnerChecksTypesAndFallsBackToDefault()
        {
            // The third argument is the default value, returned until a value is set.
            var size = new ParameterProperty("Size", typeof(int), 5);
            var o = new ParameterOwnerObject();
            Assert.Equal(5, o.GetValue(size));
            o.SetValue(size, 7);
            Assert.Equal(7, o.GetValue(size));
            // A value of the wrong type throws, and so does null for a value type; both leave the
            // stored 7 in place, while null is accepted for a string parameter.
            Assert.Throws<ArgumentException>(() => o.SetValue(size, "x"));
            Assert.Throws<ArgumentException>(() => o.SetValue(size, null));
            Assert.Equal(7, o.GetValue(size));
            var text = new ParameterProperty("Text", typeof(string));
            o.SetValue(text, null);
            Assert.Null(o.GetValue(text));
        }
    }
}
