/*
 * Tests several handling helpers: events re-exposed by name, parse and validate proxies that wrap
 * a handler and turn errors into false, XML round trips of those proxies, a wizard state machine
 * driven by the keys its handlers return, a pager that resets to page 1 when the filter changes,
 * and helpers that run work on an STA thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using WelraTec.Events;
using WelraTec.Handle;
using WelraTec.Tools;
using Xunit;

namespace RALVANO.Tests.WelraTec
{
    public class NameArgs : EventArgs { public string Name; }

    public class Source
    {
        /// <summary>
        /// Renamed has the EventHandler shape and Counted does not, which decides which of the two
        /// is exposed.
        /// </summary>
        public event EventHandler<NameArgs> Renamed;
        public event Action<int> Counted;
        public void Rename(string name) => Renamed?.Invoke(this, new NameArgs { Name = name });
        /// <summary>
        /// Lets the test check whether any subscription is left on the source.
        /// </summary>
        public bool HasHandlers => Renamed != null;
    }

    public class LengthParse : IParse<List<int>, string>, IValidate<string>
    {
        public bool Parse(List<int> target, string source)
        {
            target.Add(source.Length);
            return true;
        }

        /// <summary>
        /// Validate reads Length, so a null element throws inside the handler.
        /// </summary>
        public bool Validate(string element) => element.Length > 1;
    }

    public class Rules
    {
        public BaseParseProxy<List<int>, string> Parse { get; set; }
        public BaseValidateProxy<string> Check { get; set; }
    }

    public class HandleTests
    {
        [Fact]
        public void EventsAreReexposedByName()
        {
            var src = new Source();
            var events = new EventsWrapper();
            events.AddBindings(src);
            // Counted is an Action<int> rather than an EventHandler-style event, so it is not
            // exposed.
            Assert.Null(events["Counted"]);
            var names = new List<string>();
            EventHandler<NameArgs> h = (s, e) => names.Add(e.Name);
            // Trace: "a" reaches h; after removal "b" does not; h is added again, then
            // RemoveBindings detaches it and forgets the event, so "c" is lost and the source has
            // no handlers left.
            events["Renamed"].AddEventHandler(h);
            src.Rename("a");
            events["Renamed"].RemoveEventHandler(h);
            src.Rename("b");
            events["Renamed"].AddEventHandler(h);
            events.RemoveBindings(src);
            src.Rename("c");
            Assert.Equal(new[] { "a" }, names);
            Assert.False(src.HasHandlers);
            Assert.Null(events["Renamed"]);
        }

        [Fact]
        public void ProxiesDelegateAndTurnFailuresIntoFalse()
        {
            var list = new List<int>();
            Assert.True(new BaseParseProxy<List<int>, string>(new LengthParse()).Parse(list, "abc"));
            Assert.Equal(new[] { 3 }, list);
            // LengthParse throws on a null source and the proxy returns false instead; a proxy
            // with no handler also returns false.
            Assert.False(new BaseParseProxy<List<int>, string>(new LengthParse()).Parse(list, null));
            Assert.False(new BaseParseProxy<List<int>, string>().Parse(list, "x"));
            Assert.True(new BaseValidateProxy<string>(new LengthParse()).Validate("ab"));
            Assert.False(new BaseValidateProxy<string>(new LengthParse()).Validate(null));
            Assert.False(new BaseValidateProxy<string>().Validate("ab"));
        }

        [Fact]
        public void ProxiesRestoreTheirHandlerFromXml()
        {
            var handler = new LengthParse();
            var rules = new Rules { Parse = new BaseParseProxy<List<int>, string>(handler), Check = new BaseValidateProxy<string>(handler) };
            var ser = new XmlSerializer(typeof(Rules));
            var text = new StringWriter();
            ser.Serialize(text, rules);
            // The serialized XML records the handler's full type name, which is what lets
            // Deserialize recreate the handler.
            Assert.Contains(typeof(LengthParse).FullName, text.ToString());
            var back = (Rules)ser.Deserialize(new StringReader(text.ToString()));
            Assert.True(back.Parse.Parse(new List<int>(), "a"));
            Assert.True(back.Check.Validate("ab"));
        }

        [Fact]
        public void WizardFollowsTheHandlersKeys()
        {
            var trail = new List<string>();
            // Each handler returns the key of the next state: NextState is a predefined key,
            // AddState(first) registers first under its own name, and a key with no state, such as
            // "none", ends the run.
            var first = new WizardState<List<string>>("first", c => { c.Add("first"); return WizardState.NextState; });
            var second = new WizardState<List<string>>("second", c => { c.Add("second"); return c.Count < 3 ? "first" : "stop"; });
            var done = new WizardState<List<string>>("done");
            done.SetHandle(c => { c.Add("done"); return "none"; });
            first.AddState(WizardState.NextState, second);
            second.AddState(first);
            second.AddState("stop", done);
            first.Execute(trail);
            // Trace: first makes the count 1; second makes it 2, which is below 3, so it goes back
            // to first (3); second then makes it 4 and goes to stop, then done.
            Assert.Equal(new[] { "first", "second", "first", "second", "done" }, trail);
            second.RemoveState("stop");
            trail.Clear();
            second.Execute(trail);
            // Starting at second: the count becomes 1 and goes to first (2); second makes it 3,
            // but stop has been removed, so the run ends.
            Assert.Equal(new[] { "second", "first", "second" }, trail);
        }

        [Fact]
        public void PagerResetsThePageOnFilterChange()
        {
            var calls = new List<string>();
            // FilterChanged resets the page index from 4 to 1 and runs the pager init and then the
            // update; PageInfoChanged keeps the index at 2 and runs the filter init and then the
            // update.
            var pager = new PagerFilterControl(p => calls.Add("update " + p.CurrentPageIndex)) { CurrentPageIndex = 4 };
            pager.InitPagerAction = p => calls.Add("pager " + p.CurrentPageIndex);
            pager.InitFilterAction = p => calls.Add("filter " + p.CurrentPageIndex);
            pager.FilterChanged();
            pager.CurrentPageIndex = 2;
            pager.PageInfoChanged();
            Assert.Equal(new[] { "pager 1", "update 1", "filter 2", "update 2" }, calls);
        }

        [Fact]
        public async Task StaTasksRunOnAnStaThread()
        {
            // The overloads take a Func, a Func with a state argument, or an Action; each runs on
            // an STA thread, and an exception surfaces when the task is awaited.
            Assert.Equal(ApartmentState.STA, await TaskUtil.StartSTATask(() => Thread.CurrentThread.GetApartmentState()));
            Assert.Equal("s", await TaskUtil.StartSTATask(s => (object)s, "s"));
            ApartmentState seen = ApartmentState.Unknown;
            await TaskUtil.StartSTATask(() => { seen = Thread.CurrentThread.GetApartmentState(); });
            Assert.Equal(ApartmentState.STA, seen);
            await Assert.ThrowsAsync<InvalidOperationException>(() => TaskUtil.StartSTATask(s => throw new InvalidOperationException(), null));
        }
    }
}
