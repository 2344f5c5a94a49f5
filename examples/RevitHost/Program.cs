// Does Revit's part for the add-in, over the Revit stand-in: reads the add-in manifest, starts
// its application entries, opens a model file as the active document, runs the named command
// and prints its Result and message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public static class Program
    {
        /// <summary>RevitHost manifest.addin model.rvt CommandClassName</summary>
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: RevitHost <manifest.addin> <model.rvt> <command class name>");
                return 2;
            }
            string message;
            var result = Run(args[0], args[1], args[2], out message);
            Console.WriteLine("Result: {0}", result);
            Console.WriteLine("Message: {0}", message);
            return result == Result.Succeeded ? 0 : 1;
        }

        /// <summary>
        /// Starts the manifest's applications, opens the model and runs the command whose class name
        /// (full or short) is given; events raised by the command run before it returns, then the
        /// applications are shut down.
        /// </summary>
        public static Result Run(string manifest, string model, string command, out string message)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(manifest));
            var addIns = XDocument.Load(manifest).Root.Elements("AddIn").ToList();
            var uiapp = new UIApplication(new Application());
            var applications = Start(manifest, uiapp);
            uiapp.OpenAndActivateDocument(Path.GetFullPath(model));
            var commandEntry = addIns.First(a => (string)a.Attribute("Type") == "Command"
                && new[] { command, "." + command }.Any(n => ((string)a.Element("FullClassName")).EndsWith(n)));
            message = "";
            var result = ((IExternalCommand)Create(folder, commandEntry)).Execute(new ExternalCommandData(uiapp), ref message, new ElementSet());
            uiapp.Idle();
            Stop(uiapp, applications);
            return result;
        }

        /// <summary>Revit's start-up: starts the manifest's application entries on the UIApplication.</summary>
        public static List<IExternalApplication> Start(string manifest, UIApplication uiapp)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(manifest));
            var applications = new List<IExternalApplication>();
            foreach (var entry in XDocument.Load(manifest).Root.Elements("AddIn").Where(a => (string)a.Attribute("Type") == "Application"))
            {
                uiapp.Application.ActiveAddInId = new AddInId(new Guid((string)entry.Element("AddInId")));
                var application = (IExternalApplication)Create(folder, entry);
                application.OnStartup(new UIControlledApplication(uiapp));
                applications.Add(application);
            }
            return applications;
        }

        /// <summary>Revit's exit: shuts the started applications down.</summary>
        public static void Stop(UIApplication uiapp, List<IExternalApplication> applications)
        {
            applications.ForEach(a => a.OnShutdown(new UIControlledApplication(uiapp)));
        }

        static object Create(string folder, XElement entry)
        {
            var assembly = Assembly.LoadFrom(Path.Combine(folder, (string)entry.Element("Assembly")));
            return Activator.CreateInstance(assembly.GetType((string)entry.Element("FullClassName"), true));
        }
    }
}
