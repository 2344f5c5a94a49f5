/*
 * Exercises the data layer on real files in a temporary folder: the JSON and table adapters, the
 * XML attribute mapper, the time-stamped versioned store and StorageManager. Item carries the
 * FileKey that the versioned store turns into a folder and file name, while NoKey has none and so
 * shows the rejection path. Each test makes its own TempDir and deletes it on dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using WelraTec.Data;
using WelraTec.Tools;
using Xunit;

namespace RALVANO.Tests.WelraTec
{
    /// <summary>
    /// Under this key the versioned store writes store/items.&lt;14-digit stamp&gt;.vf, as the
    /// versioned-store test checks.
    /// </summary>
    [FileKey("store/items")]
    public class Item
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }

    public class NoKey { }

    class ItemTableDal : ITableDal<Item>
    {
        /// <summary>
        /// Reader and Writer use the same column names as this table, so a rename must change all
        /// three.
        /// </summary>
        public DataTable TableStructure { get; } = new DataTable { Columns = { { "Name", typeof(string) }, { "Count", typeof(int) } } };
        public Item Reader(DataRow row) => new Item { Name = (string)row["Name"], Count = (int)row["Count"] };
        public Dictionary<string, object> Writer(Item data) => new Dictionary<string, object> { { "Name", data.Name }, { "Count", data.Count } };
    }

    public class StoreTests
    {
        /// <summary>
        /// Count is the name's index, so Items("x", "y") gives x with 0 and y with 1.
        /// </summary>
        static Collection<Item> Items(params string[] names) => new Collection<Item>(names.Select((n, i) => new Item { Name = n, Count = i }).ToList());

        [Fact]
        public void AdaptersSaveAndAppendOnLoad()
        {
            using (var dir = new TempDir())
            {
                var json = new CommonJsonAdapter<Item>(new FileDataStore(dir.File("a.json")), new DataContractJsonSerializerJsonDal<Item>(new List<Type>()));
                var table = new CommonTableAdapter<Item>(new FileDataStore(dir.File("a.xml")), new ItemTableDal());
                foreach (var adapter in new CustomSettingLS<Item>[] { json, table })
                {
                    var into = Items("old");
                    // No file has been saved yet, so Load leaves the single item alone.
                    adapter.Load(into);
                    Assert.Single(into);
                    adapter.Save(Items("x", "y"));
                    // Load appends instead of replacing, giving old, x, y; y's Count of 1 shows
                    // the number survived the round trip.
                    adapter.Load(into);
                    Assert.Equal(new[] { "old", "x", "y" }, into.Select(i => i.Name));
                    Assert.Equal(1, into[2].Count);
                }
            }
        }

        [Fact]
        public void XmlDalMapsPropertiesToAttributes()
        {
            var doc = new XmlDocument();
            var root = doc.AppendChild(doc.CreateElement("root"));
            var dal = new BaseXmlDal<Item>();
            // A null Name is written as an empty attribute, as the assertion on the first element
            // shows.
            root.AppendChild(dal.Writer(doc, new Item { Name = null, Count = 5 }));
            var sub = root.AppendChild(doc.CreateElement("sub"));
            sub.AppendChild(dal.Writer(doc, new Item { Name = "n", Count = 6 }));
            ((XmlElement)sub.FirstChild).RemoveAttribute("Count");
            Assert.Equal("<Item Name=\"\" Count=\"5\" />", root.FirstChild.OuterXml);
            var back = dal.Reader(doc);
            Assert.Equal(new[] { "", "n" }, back.Select(i => i.Name));
            Assert.Equal(new[] { 5, 0 }, back.Select(i => i.Count));
        }

        static TimeVersionServer Server(TempDir dir) => new TimeVersionServer(k => new TimeVersionFile(dir.Path, k));

        [Fact]
        public void VersionedStoreKeepsOneStampedFilePerKey()
        {
            using (var dir = new TempDir())
            {
                var server = Server(dir);
                // IsExpired is true when nothing has been stored under the type's key.
                Assert.True(server.IsExpired<Item>(DateTime.Now.AddDays(-1)));
                Assert.True(server.SaveData(new Item { Name = "a" }));
                // The list lands under the same key as the single Item and replaces its stamped
                // file, so one file remains and it holds b.
                Assert.True(server.SaveData(new List<Item> { new Item { Name = "b" } }));
                var files = Directory.GetFiles(Path.Combine(dir.Path, "store"));
                Assert.Single(files);
                Assert.Matches(@"items\.\d{14}\.vf$", files[0]);
                Assert.Equal("b", server.LoadData<List<Item>>().Single().Name);
                // A stamp newer than the given time is not expired; a time a minute ahead of the
                // stamp counts as expired.
                Assert.False(server.IsExpired<Item>(DateTime.Now.AddMinutes(-1)));
                Assert.True(server.IsExpired<Item>(DateTime.Now.AddMinutes(1)));
                server.ClearData<Item>();
                Assert.Null(server.LoadData<Item>());
                // NoKey has no FileKey: saving it throws ArgumentException and loading it gives
                // null.
                Assert.Throws<ArgumentException>(() => server.SaveData(new NoKey()));
                Assert.Null(server.LoadData<NoKey>());
                // Delete returns false when the file's folder does not exist.
                Assert.False(new TimeVersionFile(Path.Combine(dir.Path, "none"), "k").Delete());
            }
        }

        [Fact]
        public void DottedKeyReadsItsStamp()
        {
            using (var dir = new TempDir())
            {
                // A dot inside the key still yields a readable stamp, and the server finds it by
                // the same string key.
                var file = new TimeVersionFile(dir.Path, "app.items");
                file.WriteFileContent("{}");
                Assert.Matches(@"^\d{14}$", file.ReadVersion());
                Assert.True(Server(dir).IsExpired("app.items", DateTime.Now.AddMinutes(1)));
            }
        }

        [Fact]
        public void WrittenVersionIsReadBack()
        {
            using (var dir = new TempDir())
            {
                var file = new TimeVersionFile(dir.Path, "k");
                // WriteVersion reports false until a content file exists; once one does, the given
                // stamp replaces the current one and the content stays intact.
                Assert.False(file.WriteVersion("20000101000000"));
                file.WriteFileContent("x");
                Assert.True(file.WriteVersion("20000101000000"));
                Assert.Equal("20000101000000", file.ReadVersion());
                Assert.Equal("x", file.ReadFileContent());
            }
        }

        [Fact]
        public void StorageManagerKeepsTempAndLastingValues()
        {
            using (var dir = new TempDir())
            {
                var path = dir.File("h/history.json");
                var types = new List<Type> { typeof(Item), typeof(List<Item>) };
                var m = new StorageManager(path, types);
                // SaveTempData keeps a value only in this instance: LoadData sees it,
                // TryLoadAbidingData does not, and a new manager on the same path does not.
                m.SaveTempData("t", 1);
                m.SaveData(new Dictionary<string, object> { { "k", new List<Item> { new Item { Name = "a" } } }, { "n", 9 } });
                Assert.Equal(1, m.LoadData("t"));
                Assert.False(m.TryLoadAbidingData("t", out _));
                int got = 0;
                // TryGetData hands the stored value to the callback and returns true; with a null
                // callback it returns false.
                Assert.True(m.TryGetData("n", 0, (v, _) => got = (int)v));
                Assert.Equal(9, got);
                Assert.False(m.TryGetData("n", 0, null));
                Assert.Null(m.LoadData("none"));

                var sw = Stopwatch.StartNew();
                StorageManager again;
                while ((again = new StorageManager(path, types)).LoadData("n") == null && sw.ElapsedMilliseconds < 5000) Thread.Sleep(20);
                Assert.Null(again.LoadData("t"));
                // The type list given to the constructor lets the stored List<Item> come back as
                // Items.
                Assert.Equal("a", TypeUtil.ConvertToList<Item>(again.LoadData("k")).Single().Name);
                Assert.Equal(new[] { "k", "n" }, again.LoadData().Keys.OrderBy(k => k));

                // Unreadable JSON in the file gives an empty store rather than an exception.
                File.WriteAllText(path, "{broken");
                Assert.Empty(new StorageManager(path).LoadData());
            }
        }
    }
}
