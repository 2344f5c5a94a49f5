using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.UI;
using QUAVADOR.RevitUtils.ExtendInterface;

namespace QUAVADOR.RevitUtils
{
    /// <summary>
    /// The application Revit starts with the add-in. It binds the add-in's document handlers: every public class
    /// with a parameterless constructor that implements IDocumentSaved or IDocumentChanged, or derives from
    /// UpdaterRegister, in the assemblies of the add-in's folder (this assembly's folder) that reference this one.
    /// </summary>
    public class RevitEventsBingding : IExternalApplication
    {
        private readonly List<IDocumentSaved> m_Saved = new List<IDocumentSaved>();
        private readonly List<IDocumentChanged> m_Changed = new List<IDocumentChanged>();
        private readonly List<UpdaterRegister> m_Updaters = new List<UpdaterRegister>();

        /// <summary>
        /// The application as the add-in got it at start-up.
        /// </summary>
        public static UIControlledApplication CurrentApp { get; private set; }

        public Result OnStartup(UIControlledApplication application)
        {
            CurrentApp = application;
            foreach (var type in HandlerTypes())
            {
                var handler = Activator.CreateInstance(type);
                if (handler is IDocumentSaved saved)
                {
                    application.ControlledApplication.DocumentSaved += saved.Handle;
                    m_Saved.Add(saved);
                }
                if (handler is IDocumentChanged changed)
                {
                    application.ControlledApplication.DocumentChanged += changed.Handle;
                    m_Changed.Add(changed);
                }
                if (handler is UpdaterRegister updater)
                {
                    updater.Register();
                    m_Updaters.Add(updater);
                }
            }
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            m_Saved.ForEach(h => application.ControlledApplication.DocumentSaved -= h.Handle);
            m_Changed.ForEach(h => application.ControlledApplication.DocumentChanged -= h.Handle);
            m_Updaters.ForEach(u => u.Unregister());
            m_Saved.Clear();
            m_Changed.Clear();
            m_Updaters.Clear();
            return Result.Succeeded;
        }

        private static IEnumerable<Type> HandlerTypes()
        {
            var self = typeof(RevitEventsBingding).Assembly;
            var folder = Path.GetDirectoryName(self.Location);
            foreach (var file in Directory.GetFiles(folder, "*.dll").Concat(Directory.GetFiles(folder, "*.exe")).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file);
                }
                catch (Exception)
                {
                    // Not a .NET assembly.
                    continue;
                }
                if (assembly == self || assembly.GetReferencedAssemblies().All(n => n.Name != self.GetName().Name)) continue;
                foreach (var type in LoadableTypes(assembly).Where(IsHandler))
                    yield return type;
            }
        }

        private static bool IsHandler(Type type)
        {
            try
            {
                return type.IsClass && !type.IsAbstract && type.IsPublic && type.GetConstructor(Type.EmptyTypes) != null
                    && (typeof(IDocumentSaved).IsAssignableFrom(type) || typeof(IDocumentChanged).IsAssignableFrom(type)
                        || typeof(UpdaterRegister).IsAssignableFrom(type));
            }
            catch (TypeLoadException)
            {
                // A type whose base is missing here (e.g. a WPF window under Mono) is no handler.
                return false;
            }
        }

        /// <summary>
        /// The types that load; those whose base types are missing here (e.g. WPF windows) are left out.
        /// </summary>
        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
