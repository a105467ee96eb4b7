/*
 * Discovers plugins with the Managed Extensibility Framework once, the first time the class is
 * used. The static constructor builds a catalog from this assembly, the executable's folder, its
 * plugins subfolder and each configured PluginPath entry, then composes it into one loader. Every
 * public property reads the loader's licence-filtered sequence, which tests each plugin's required
 * bits against the payload last set through FilterPlugins. That sequence is evaluated anew on each
 * enumeration. Load errors are only traced, and if the import was never filled, every query yields
 * nothing.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace ObdaRa.Coach.Plugins
{
    public static class PluginManager
    {
        private class PluginLoader
        {
            /// <summary>
            /// Lazy entries expose each plugin's metadata without creating the plugin, and an
            /// instance is built only when Value is read, so filtering by licence or type never
            /// creates a plugin that is filtered out.
            /// </summary>
            [ImportMany(typeof(ICAPlugin))]
            List<Lazy<ICAPlugin, ICAPluginMetaDescription>> Plugins { get; set; }

            public PluginLoader()
            {
            }

            /// <summary>
            /// For example, with required bits 0x6, a payload of 0x7 gives 0x6 &amp; 0x7 = 0x6, so
            /// the plugin is yielded, while 0x5 gives 0x4, so it is skipped. A requirement of 0 is
            /// always yielded.
            /// </summary>
            public IEnumerable<Lazy<ICAPlugin, ICAPluginMetaDescription>> LicensedPlugins
            {
                get
                {
                    if(Plugins==null)
                    {
                        Trace.WriteLine("No plugins loaded.");
                        yield break;
                    }
                    foreach(var lp in Plugins)
                    {
                        if (lp.Metadata.RequieredPayload == 0)
                        {
                            yield return lp;
                            continue;
                        }
                        if ((lp.Metadata.RequieredPayload & payload) != lp.Metadata.RequieredPayload)
                            continue;
                        yield return lp;
                    }
                    yield break;
                }
            }

            /// <summary>
            /// This starts at 0, so until FilterPlugins is called only plugins that require no bits
            /// are listed.
            /// </summary>
            public long payload;
        }

        private static PluginLoader loader;

        static PluginManager()
        {
            var catalog = new AggregateCatalog();
            // Parts exported by this assembly itself are found along with those in the searched
            // folders.
            catalog.Catalogs.Add(new AssemblyCatalog(System.Reflection.Assembly.GetExecutingAssembly()));
            var mediumDir = Path.GetDirectoryName(Application.ExecutablePath);
            AddSearchPath(catalog, mediumDir);
            AddSearchPath(catalog, Path.Combine(mediumDir, "plugins"));
            int i = 1;
            // Reads PluginPath1, PluginPath2 and onward, and stops at the first missing key. For
            // example, with PluginPath1 and PluginPath3 set but no PluginPath2, only PluginPath1
            // is searched. An empty value is skipped without ending the loop.
            while (ConfigurationManager.AppSettings["PluginPath" + i] != null)
            {
                string p = ConfigurationManager.AppSettings["PluginPath" + i];
                if (!string.IsNullOrEmpty(p))
                {
                    // Relative entries are resolved against the executable's folder.
                    if(Path.IsPathRooted(p))
                        AddSearchPath(catalog, p);
                    else
                        AddSearchPath(catalog, Path.Combine(mediumDir, p));
                }
                i++;
            }

            var container = new CompositionContainer(catalog);
            loader = new PluginLoader();
            try
            {
                // Fills the loader's ImportMany property from every catalog added above.
                container.ComposeParts(loader);
            }
            catch (System.ComponentModel.Composition.CompositionException cce)
            {
                Trace.WriteLine(cce.ToString());
            }
            catch (System.Reflection.ReflectionTypeLoadException re)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("While trying to load composable parts the follwing loader exceptions were found: ");
                foreach(Exception ree in re.LoaderExceptions)
                    sb.AppendLine(ree.ToString());
                Trace.WriteLine(sb.ToString());
            }
            Trace.WriteLine("PluginManager geladen");
        }

        public static void FilterPlugins(long payload)
        {
            Trace.WriteLine(string.Format("Set payload to filter plugins (0x{0,0:X}).",payload));
            // The new payload also applies to enumerables obtained earlier, because they run the
            // licence filter again on each pass.
            loader.payload = payload;
        }

        private static void AddSearchPath(AggregateCatalog catalog, string path)
        {
            // Missing folders are ignored and catalog errors are swallowed, so one unusable folder
            // does not keep the others from loading.
            if (!Directory.Exists(path))
                return;
            try
            {
                catalog.Catalogs.Add(new DirectoryCatalog(path));
            }
            catch { }
        }

        public static IEnumerable<ICAPlugin> AllPlugins
        {
            get
            {
                return loader.LicensedPlugins.Select(lp => lp.Value);
            }
        }

        public static IEnumerable<ICAFileSourcePlugin> FileSourcePlugins
        {
            get
            {
                // For an export whose metadata says FileSource but which lacks this interface, the
                // as cast yields a null element rather than skipping it.
                return loader.LicensedPlugins.Where(lp => lp.Metadata.PluginType == PluginType.FileSource).Select(lp => lp.Value as ICAFileSourcePlugin);
            }
        }

        public static IEnumerable<ICAVideoExportPlugin> VideoExportPlugins
        {
            get
            {
                return loader.LicensedPlugins.Where(lp => lp.Metadata.PluginType == PluginType.VideoExport).Select(lp => lp.Value as ICAVideoExportPlugin);
            }
        }

        public static IEnumerable<ICASymbolPlugin> SymbolPlugins
        {
            get
            {
                return loader.LicensedPlugins.Where(lp => lp.Metadata.PluginType == PluginType.Symbole).Select(lp => lp.Value as ICASymbolPlugin);
            }
        }
        
        public static bool HasConfigurablePlugins
        {
            get
            {
                // Reads only metadata, so no plugin is created, and returns at the first licensed
                // plugin that declares a configuration.
                foreach(Lazy<ICAPlugin,ICAPluginMetaDescription> lp in loader.LicensedPlugins)
                {
                    if (lp.Metadata.HasConfig)
                        return true;
                }
                return false;
            }
        }

        public static bool HasFileSourcePlugins
        {
            get
            {
                foreach (Lazy<ICAPlugin, ICAPluginMetaDescription> lp in loader.LicensedPlugins)
                {
                    if (lp.Metadata.PluginType == PluginType.FileSource)
                        return true;
                }
                return false;
            }
        }
        
        public static bool HasVideoExportPlugins
        {
            get
            {
                foreach (Lazy<ICAPlugin, ICAPluginMetaDescription> lp in loader.LicensedPlugins)
                {
                    if (lp.Metadata.PluginType == PluginType.VideoExport)
                        return true;
                }
                return false;
            }
        }

    }
}
