// Stand-in for Prism 4's modularity (Microsoft.Practices.Prism.Modularity) with its MEF module
// export, which no registry serves: only the members this project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public interface IModuleManager
    {
        void LoadModule(string moduleName);
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }
    }

    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    public class ModuleInfo
    {
        public string ModuleName { get; set; }

        public string ModuleType { get; set; }

        public InitializationMode InitializationMode { get; set; }
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _items = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules
        {
            get { return _items; }
        }

        /// <summary>
        /// Reads a XAML catalog compiled as a Resource, e.g. "/Assembly;component/Folder/File.xaml",
        /// from that assembly's .g.resources, and takes one ModuleInfo per ModuleInfo element.
        /// </summary>
        public static ModuleCatalog CreateFromXaml(Uri builderResourceUri)
        {
            string[] parts = builderResourceUri.OriginalString.TrimStart('/').Split(new[] { ";component/" }, 2, StringSplitOptions.None);
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == parts[0]) ?? Assembly.Load(parts[0]);

            ModuleCatalog catalog = new ModuleCatalog();
            using (Stream resources = assembly.GetManifestResourceStream(parts[0] + ".g.resources"))
            using (ResourceReader reader = new ResourceReader(resources))
            {
                Stream xaml = (Stream)reader.Cast<DictionaryEntry>().Single(e => (string)e.Key == parts[1].ToLowerInvariant()).Value;
                // Prism builds the catalog with XamlReader, so every ModuleInfo property in the
                // XAML is kept; this stub reads only the ModuleName, ModuleType and
                // InitializationMode attributes.
                foreach (XElement element in XDocument.Load(xaml).Descendants().Where(e => e.Name.LocalName == "ModuleInfo"))
                {
                    catalog._items.Add(new ModuleInfo
                    {
                        ModuleName = (string)element.Attribute("ModuleName"),
                        ModuleType = (string)element.Attribute("ModuleType"),
                        InitializationMode = (InitializationMode)Enum.Parse(typeof(InitializationMode), (string)element.Attribute("InitializationMode") ?? "WhenAvailable")
                    });
                }
            }
            return catalog;
        }
    }

    /// <summary>
    /// Creates a catalog module through its MEF export (matched on the type name of
    /// ModuleInfo.ModuleType) and initializes it once.
    /// </summary>
    [Export(typeof(IModuleManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ModuleManager : IModuleManager
    {
        private readonly IModuleCatalog _moduleCatalog;
        private readonly HashSet<string> _initialized = new HashSet<string>();

        [ImportingConstructor]
        public ModuleManager(IModuleCatalog moduleCatalog)
        {
            _moduleCatalog = moduleCatalog;
        }

        [ImportMany(typeof(IModule))]
        public IEnumerable<Lazy<IModule, IDictionary<string, object>>> ModuleExports { get; set; }

        /// <summary>
        /// Prism throws ModuleNotFoundException for an unknown name and also loads the modules a
        /// module depends on; this stub throws InvalidOperationException and initializes only the
        /// named module.
        /// </summary>
        public void LoadModule(string moduleName)
        {
            ModuleInfo info = _moduleCatalog.Modules.FirstOrDefault(m => m.ModuleName == moduleName);
            if (info == null)
                throw new InvalidOperationException("Module " + moduleName + " is not in the module catalog.");

            lock (_initialized)
            {
                if (_initialized.Contains(moduleName))
                    return;

                string typeName = info.ModuleType.Split(',')[0].Trim();
                Lazy<IModule, IDictionary<string, object>> export = ModuleExports.FirstOrDefault(e => ((Type)e.Metadata["ModuleType"]).FullName == typeName);
                if (export == null)
                    throw new InvalidOperationException("Module " + moduleName + " has no export of type " + typeName + ".");

                export.Value.Initialize();
                _initialized.Add(moduleName);
            }
        }
    }
}

namespace Microsoft.Practices.Prism.MefExtensions.Modularity
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleExportAttribute : ExportAttribute
    {
        public ModuleExportAttribute(Type moduleType)
            : base(typeof(Microsoft.Practices.Prism.Modularity.IModule))
        {
            ModuleType = moduleType;
        }

        public Type ModuleType { get; private set; }
    }
}
