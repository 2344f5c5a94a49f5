using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using RALVANO.Server;
using Xunit;

// The program keeps its state in statics and user folders: its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RALVANO.Tests.Jobs
{
    /// <summary>
    /// One run of the program against the backend replacement on a free loopback port: user folders
    /// in a temporary folder, the hosts pointed at the server, the project's work folder holding the
    /// floor model, and the user signed in with the project chosen.
    /// </summary>
    public class RalvanoFixture : IDisposable
    {
        public const string ProjectId = "Pj1101010001";
        public const string BuildingId = "Bd1101010001001";
        public const string FloorId = "Fl1101010001001001";
        public const string Phone = "13800000000";

        public static readonly string DataDir = Path.Combine(Path.GetDirectoryName(typeof(RalvanoFixture).Assembly.Location), "RALVANO", "Data");

        public RalvanoFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "ralvano-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("ALIYUN_OSS_LOCAL_DIR", Path.Combine(Root, "oss"));
            DialogAnswerer.Start();

            Server = new BackendServer(BackendServer.FreePort(), Path.Combine(DataDir, "seed.json"));
            Server.Start();
            typeof(RALVANOConst).Assembly.GetType("QUAVADOR.RALVANO.App").GetMethod("InitApp").Invoke(null, null);
            foreach (var host in new[] { "DataPlatformLocalHost", "SaasLocalHost", "ImageServiceLocalHost", "Html5DetailLocalHost", "Html5ImageLocalHost", "Html5ScanLocalHost", "GplotViewHost" })
                ProjectDirOperate.SaveConfigureInfo(host, Server.BaseUrl);
            ProjectDirOperate.SaveConfigureInfo("GoodHandLocalHost", Server.BaseUrl + "godhand/");
            ProjectDirOperate.SaveConfigureInfo("ScanBuildingLocalHost", Server.BaseUrl + "ScanBuilding/");
            // The vendor library's hosts (Com.FirmLib.dll.config).
            Com.FirmLib.Models.BllHttpSetting.Instance.Default.Host = Server.BaseUrl;
            Com.FirmLib.Models.BllHttpSetting.Instance.Default.FileHost = Server.BaseUrl;

            WorkDir = Path.Combine(Root, "work");
            ProjectDirOperate.SaveProjectDir(ProjectId, WorkDir);

            // Sign in as the program's login window does, and choose the project.
            string msg = null;
            Assert.True(LoginRequest.SendIdentifyingCode(Phone, ref msg), msg);
            var login = LoginRequest.Login(Phone, Server.CodeFor(Phone));
            RALVANOControl.ManageInfo = LoginRequest.GetManageInfo(login);
            RALVANOControl.ProjectCur = LoginRequest.GetProjects(login).Find(p => p.Id == ProjectId);
            ProjectDirOperate.LocalizeCurProject();

            FloorPath = Path.Combine(WorkDir, ProjectId, BuildingId, FloorId + ".rvt");
            Directory.CreateDirectory(Path.GetDirectoryName(FloorPath));
            File.Copy(Path.Combine(DataDir, FloorId + ".rvt"), FloorPath, true);
        }

        public BackendServer Server { get; }
        public string Root { get; }
        public string WorkDir { get; }
        public string FloorPath { get; }

        /// <summary>The manifest beside the program, as Revit finds it.</summary>
        public string Manifest => Path.Combine(Path.GetDirectoryName(typeof(RALVANOConst).Assembly.Location), "QUAVADOR.RALVANO.addin");

        /// <summary>Runs a command of the manifest on the floor model, as Revit does (RevitHost).</summary>
        public Result RunCommand(string command, out string message)
        {
            return global::RevitHost.Program.Run(Manifest, FloorPath, command, out message);
        }

        /// <summary>Revit started as RevitHost starts it, with the floor model open as the active document.</summary>
        public RevitSession OpenFloor() => new RevitSession(Manifest, FloorPath);

        /// <summary>
        /// The floor-upload core on the floor model, outside Revit's command context: brings the
        /// cloud's records of the floor in line with the model.
        /// </summary>
        public void Upload()
        {
            ExternalDataWrapper.Current = new ExternalDataWrapper(new UIApplication(new Application()));
            DalUploadFloor.UploadDataOperate(DalProjectTree.GetFloorByFloorId(FloorId));
        }

        public void Dispose()
        {
            Server.Stop();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Revit with the manifest's applications started (RevitHost's steps) and a model open as the
    /// active document; disposing shuts the applications down (the model is left unsaved).
    /// </summary>
    public sealed class RevitSession : IDisposable
    {
        readonly List<IExternalApplication> m_Applications;

        public RevitSession(string manifest, string model)
        {
            UiApp = new UIApplication(new Application());
            m_Applications = global::RevitHost.Program.Start(manifest, UiApp);
            Document = UiApp.OpenAndActivateDocument(model).Document;
        }

        public UIApplication UiApp { get; }
        public Document Document { get; }

        public void Dispose()
        {
            global::RevitHost.Program.Stop(UiApp, m_Applications);
        }
    }

    [CollectionDefinition("RALVANO")]
    public class RalvanoCollection : ICollectionFixture<RalvanoFixture> { }
}
