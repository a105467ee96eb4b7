/*
 * The members every example plug-in shares: the descriptive ICAPlugin members, the licence test
 * read from the class's PluginMetaDescription, and settings kept in a PluginSettings object.
 */
using System;
using System.Drawing;
using System.Reflection;

using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.Plugins.Utils;

namespace ObdaRa.Coach.ExamplePlugin
{
    public abstract class ExamplePluginBase<TSettings> : ICAPlugin where TSettings : new()
    {
        private readonly PluginSettings<TSettings> config;

        protected ExamplePluginBase()
        {
            config = new PluginSettings<TSettings>(GetType().Name);
        }

        public abstract string Name { get; }
        public abstract string Description { get; }

        /// <summary>No icon: the program shows its own default image.</summary>
        public Image Icon
        {
            get { return null; }
        }

        public ICAPluginConfig Config
        {
            get { return config; }
        }

        /// <summary>The settings as last saved.</summary>
        protected TSettings Settings
        {
            get { return config.Settings; }
        }

        public string Version
        {
            get { return GetType().Assembly.GetName().Version.ToString(); }
        }

        public string Author
        {
            get { return ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(GetType().Assembly, typeof(AssemblyCompanyAttribute))).Company; }
        }

        public bool IsLicensed(long payload)
        {
            PluginMetaDescriptionAttribute meta = (PluginMetaDescriptionAttribute)Attribute.GetCustomAttribute(GetType(), typeof(PluginMetaDescriptionAttribute));
            return meta.IsLicensed(payload);
        }

        public virtual void Dispose()
        {
        }
    }
}
