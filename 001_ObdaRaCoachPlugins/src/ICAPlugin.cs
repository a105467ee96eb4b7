/*
 * Declares the base contract every plugin implements, the metadata the host reads without creating
 * a plugin, and the plugin categories. A plugin's optional configuration offers a settings
 * control, a string form of its settings and a Modified event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObdaRa.Coach.Plugins
{
    public interface ICAPluginConfig
    {
        string ConfigString { get; set; }
        Control Control { get; }
        void SaveChanges();

        event EventHandler Modified;
    }

    public interface ICAPlugin : IDisposable
    {
        bool IsLicensed(long payload);
        string Name { get; }
        Image Icon { get; }
        ICAPluginConfig Config { get; }
        string Version { get; }
        string Author { get; }
        string Description { get; }
    }

    public interface ICAPluginMetaDescription
    {
        long RequieredPayload { get; }
        bool HasConfig { get; }
        PluginType PluginType { get; }
    }
    /// <summary>
    /// PluginManager compares these values with each plugin's metadata to build its typed lists; no
    /// list asks for None.
    /// </summary>
    public enum PluginType { None=0, FileSource=1, VideoExport=2, Symbole=3 }
    
}
