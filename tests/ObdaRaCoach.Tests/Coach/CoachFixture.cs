using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.Symbols;
using ObdaRa.Shared.Tools.Options;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObdaRa.Coach.Tests.Coach
{
    [CollectionDefinition("Coach")]
    public class CoachCollection : ICollectionFixture<CoachFixture>
    {
    }

    /// <summary>
    /// Builds, through the program's own methods, what FormMain.Run and FormMain.LoadForm build
    /// once the licence check has passed (the check itself refuses on this machine), in a
    /// temporary data folder and HOME holding the shipped data.
    /// </summary>
    public class CoachFixture : IDisposable
    {
        public string Root { get; private set; }
        public string DataPath { get; private set; }
        public FormMain Main { get; private set; }

        public CoachFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "coach-tests-" + Guid.NewGuid().ToString("N"));
            DataPath = Path.Combine(Root, "data");
            Directory.CreateDirectory(Path.Combine(Root, "home"));
            Environment.SetEnvironmentVariable("HOME", Path.Combine(Root, "home"));
            CopyShippedData(DataPath);
            typeof(OptionsManager).GetField("m_appDataPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DataPath);

            // FormMain.Run
            CoachOpt.Load();
            Main = new FormMainBehindTheCheck();
            AppData.MainForm = Main;
            IntPtr handle = Main.Handle;
            // FormMain.LoadForm, without the licence check
            Call("InitCommands");
            Call("InitToolbars");
            Call("InitDatabase");
            PluginManager.FilterPlugins(0);
            using (SymbolManagerBatch bat = SymbolManager.Instance.OpenBatch())
                Call("SetSymbolToolbars");
            SymbolCache.Instance.Clear();
            Main.UpdateLineToolbars();
            // Shown, so that its document windows become active as in the program.
            Main.Show();
            Application.DoEvents();
        }

        /// <summary>The main window whose OnLoad (LoadForm with the licence check) is left out.</summary>
        class FormMainBehindTheCheck : FormMain
        {
            protected override void OnLoad(EventArgs e)
            {
            }
        }

        /// <summary>
        /// Reads the provider registration of this assembly's config before any test runs: under
        /// Mono a web-service call made first (the SharePoint tests) leaves DbProviderFactories
        /// with the machine's providers only.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ReadProviderRegistration()
        {
            System.Data.Common.DbProviderFactories.GetFactoryClasses();
        }

        /// <summary>
        /// PluginManager searches the folder of the running exe (the testhost's), its plugins
        /// folder and the PluginPath settings, once, when first used: the example plug-in, copied
        /// into the plugins folder of this assembly's output, is named as PluginPath1 before that.
        /// Mono builds the AppSettings collection anew from its kept section on each read, .NET
        /// keeps the collection: either is made writable by reflection. PluginManager is then
        /// started at once, as a web-service call later in the run makes Mono read the file anew.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void UseExamplePlugin()
        {
            string plugins = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins");
            FieldInfo monoSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            if (monoSystem != null)
            {
                object system = monoSystem.GetValue(null);
                Configuration config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
                config.AppSettings.Settings.Add("PluginPath1", plugins);
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(PluginManager).TypeHandle);
                return;
            }
            NameValueCollection settings = ConfigurationManager.AppSettings;
            PropertyInfo readOnly = typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
            readOnly.SetValue(settings, false);
            settings["PluginPath1"] = plugins;
            readOnly.SetValue(settings, true);
        }

        public static void CopyShippedData(string target)
        {
            Directory.CreateDirectory(target);
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            foreach (string file in Directory.GetFiles(shipped))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
        }

        public object Call(string method, params object[] args)
        {
            return typeof(FormMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(Main, args);
        }

        public void Dispose()
        {
            Main.Dispose();
            try { Directory.Delete(Root, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
