/*
 * Tests the configuration layer in three parts. The first is file-backed JSON and XML configs that
 * save an object, reload it, and fall back to an embedded resource when the file is missing. The
 * second is the static JsonConfig and XmlConfig helpers over a pluggable data store, which must be
 * told the concrete types behind polymorphic properties. The third is ConfigurationUtil, which
 * picks its Default configuration from a factory, then a persisted path file, and finally
 * BaseSettings.config. The ConfigurationUtil test changes a persisted file shared by all runs, so
 * it records that file first and restores it at the end.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using WelraTec.Data;
using WelraTec.Tools;
using Xunit;

namespace RALVANO.Tests.WelraTec
{
    /// <summary>
    /// A plain settings object with one string and one int, so the tests can see both kinds of
    /// value survive a round trip.
    /// </summary>
    public class Cfg
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// Shape, Circle and Drawing give a property declared as the base type but holding a derived
    /// instance, which is the case where serializers need extra known types.
    /// </summary>
    public class Shape { }
    public class Circle : Shape { public double R { get; set; } }
    public class Drawing { public Shape Item { get; set; } }

    /// <summary>
    /// Closes the generic XML config over Cfg and passes the resource name that is used when the
    /// file is absent.
    /// </summary>
    public class XmlCfg : XmlFileConfig<Cfg>
    {
        public XmlCfg(string file) : base(file, "WelraTec.cfg.xml") { }
    }

    public class ConfigTests
    {
        [Fact]
        public void JsonFileConfigSavesLoadsAndFallsBackToTheResource()
        {
            using (var dir = new TempDir())
            {
                var file = dir.File("sub/cfg.json");
                var cfg = new JsonFileConfig<Cfg>(file, "WelraTec.cfg.json") { RefObject = new Cfg { Name = "saved", Count = 3 } };
                Assert.True(cfg.Save());
                // A second instance on the same file reads back what the first one wrote, so the
                // saved state lives in the file and not in the object.
                var back = new JsonFileConfig<Cfg>(file, "WelraTec.cfg.json");
                back.Load();
                Assert.Equal("saved", back.RefObject.Name);
                Assert.Equal(3, back.RefObject.Count);

                // With no file, Load falls back to the embedded resource in the assembly given to
                // SetAssembly; the test assembly's resource has the Name "from resource".
                var res = new JsonFileConfig<Cfg>(dir.File("none.json"), "WelraTec.cfg.json");
                res.SetAssembly(GetType().Assembly);
                res.Load();
                Assert.Equal("from resource", res.RefObject.Name);
                // When neither the file nor the resource exists, Load leaves RefObject null
                // instead of throwing.
                var none = new JsonFileConfig<Cfg>(dir.File("none.json"), "no.such.resource");
                none.Load();
                Assert.Null(none.RefObject);
            }
        }

        [Fact]
        public void XmlFileConfigSavesLoadsAndFallsBackToTheResource()
        {
            using (var dir = new TempDir())
            {
                var cfg = new XmlCfg(dir.File("cfg.xml")) { RefObject = new Cfg { Name = "saved", Count = 3 } };
                Assert.True(cfg.Save());
                var back = new XmlCfg(dir.File("cfg.xml"));
                back.Load();
                Assert.Equal(3, back.RefObject.Count);
                // No assembly is set here, yet Load still finds the resource, so the XML variant
                // locates it without SetAssembly.
                var res = new XmlCfg(dir.File("none.xml"));
                res.Load();
                Assert.Equal("from resource", res.RefObject.Name);
            }
        }

        [Fact]
        public void ConfigsOverAStoreNeedTheReferencedTypes()
        {
            // The store is a pair of closures over one local string, so Save writes the text and
            // Load reads the same text without touching disk.
            string text = null;
            var store = new DelegateDataStore(() => text, s => { text = s; return true; });
            var drawing = new Drawing { Item = new Circle { R = 2 } };
            // Without Circle in the known-types list, Drawing.Item cannot be serialized, so Save
            // throws.
            Assert.ThrowsAny<Exception>(() => JsonConfig<Drawing>.Save(drawing, store, null));
            Assert.True(JsonConfig<Drawing>.Save(drawing, store, new List<Type> { typeof(Circle) }));
            // Load needs the same extra types to rebuild the Circle; R = 2 survives a JSON round
            // trip and then an XML round trip through the same store.
            Assert.Equal(2, ((Circle)JsonConfig<Drawing>.Load(store, new List<Type> { typeof(Circle) }).Item).R);
            Assert.True(XmlConfig<Drawing>.Save(drawing, store, new List<Type> { typeof(Circle) }));
            Assert.Equal(2, ((Circle)XmlConfig<Drawing>.Load(store, new List<Type> { typeof(Circle) }).Item).R);
            // A store with no getter and no setter reports failure from SaveString.
            Assert.False(new DelegateDataStore(null, null).SaveString("x"));
            // A FileDataStore over a path that does not exist reads back as empty text.
            Assert.Equal("", new FileDataStore(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).GetString());
        }

        /// <summary>
        /// A null known-types list must work on both Save and Load for a type with no polymorphic
        /// members.
        /// </summary>
        [Fact]
        public void LoadTakesNullRefTypesAsSaveDoes()
        {
            string text = null;
            var store = new DelegateDataStore(() => text, s => { text = s; return true; });
            JsonConfig<Cfg>.Save(new Cfg { Count = 4 }, store, null);
            Assert.Equal(4, JsonConfig<Cfg>.Load(store, null).Count);
            XmlConfig<Cfg>.Save(new Cfg { Count = 5 }, store, null);
            Assert.Equal(5, XmlConfig<Cfg>.Load(store, null).Count);
        }

        /// <summary>
        /// Writes a minimal app config with a single appSettings entry k, so each file can be told
        /// apart by the value it returns.
        /// </summary>
        static void WriteConfig(string path, string value) => File.WriteAllText(path,
            "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"k\" value=\"" + value + "\"/></appSettings></configuration>");

        [Fact]
        public void ConfigurationUtilFallsBackFromSetToPersistedToBaseSettings()
        {
            // The persisted file holds the chosen default path, at a location derived from the
            // ConfigurationUtil type, so its old content and whether its folder existed are
            // recorded first.
            var persisted = FileUtil.GetFilePath(typeof(ConfigurationUtil), ".txt");
            var before = File.Exists(persisted) ? File.ReadAllText(persisted) : null;
            var hadDir = Directory.Exists(Path.GetDirectoryName(persisted));
            using (var dir = new TempDir())
                try
                {
                    string a = dir.File("a.config"), b = dir.File("b.config"), c = dir.File("c.config");
                    WriteConfig(a, "a");
                    WriteConfig(b, "b");
                    WriteConfig(c, "c");
                    // SetDefaultPath rejects a missing file; on success it writes the path into
                    // the persisted file.
                    Assert.False(ConfigurationUtil.SetDefaultPath(dir.File("none.config")));
                    Assert.True(ConfigurationUtil.SetDefaultPath(a));
                    Assert.Equal(a, File.ReadAllText(persisted));
                    // Init with a null factory rebuilds Default from the persisted path, and the
                    // cast selects the Func overload.
                    ConfigurationUtil.Init((Func<Configuration>)null);
                    Assert.Equal("a", ConfigurationUtil.Default.GetSettingValue("k"));
                    Assert.Null(ConfigurationUtil.Default.GetSettingValue("none"));
                    // An unknown key and a blank key both return null.
                    Assert.Null(ConfigurationUtil.Default.GetSettingValue(" "));

                    Assert.False(ConfigurationUtil.SaveToDefault(dir.File("none.config")));
                    // SaveToDefault changes only the persisted choice: Default still reads "a"
                    // until the next Init picks up c.
                    Assert.True(ConfigurationUtil.SaveToDefault(c));
                    Assert.Equal("a", ConfigurationUtil.Default.GetSettingValue("k"));
                    ConfigurationUtil.Init((Func<Configuration>)null);
                    Assert.Equal("c", ConfigurationUtil.Default.GetSettingValue("k"));

                    // With a deleted and the persisted file pointing at b, Init loads b instead.
                    File.Delete(a);
                    File.WriteAllText(persisted, b);
                    ConfigurationUtil.Init((Func<Configuration>)null);
                    Assert.Equal("b", ConfigurationUtil.Default.GetSettingValue("k"));
                    // Once b is also gone, the persisted path leads nowhere, so Default falls back
                    // to BaseSettings.config.
                    File.Delete(b);
                    ConfigurationUtil.Init((Func<Configuration>)null);
                    Assert.Equal("BaseSettings.config", Path.GetFileName(ConfigurationUtil.Default.FilePath));

                    // A factory passed to Init supplies Default directly, here a configuration
                    // built from c.
                    ConfigurationUtil.Init(() => ConfigurationUtil.CreateConfig(c));
                    Assert.Equal("c", ConfigurationUtil.Default.GetSettingValue("k"));
                }
                finally
                {
                    // Resets Default and puts the persisted file back as it was; if there was no
                    // file before, it deletes the file, or the whole folder if that did not exist
                    // either.
                    ConfigurationUtil.Init((Func<Configuration>)null);
                    if (before != null) File.WriteAllText(persisted, before);
                    else if (hadDir) File.Delete(persisted);
                    else Directory.Delete(Path.GetDirectoryName(persisted), true);
                }
        }
    }
}
