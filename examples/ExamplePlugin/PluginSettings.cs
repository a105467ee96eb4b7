/*
 * Settings of one example plug-in (job K5). The public properties of TSettings are the settings;
 * the program's options page shows them in a property grid. The program stores no config string
 * for these plug-ins, so SaveChanges writes the settings to a file of their own in the user's
 * application data and a new plug-in object reads them from there. The config string is
 * "Name=value;Name=value" with escaped values.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

using ObdaRa.Coach.Plugins;

namespace ObdaRa.Coach.ExamplePlugin
{
    public class PluginSettings<TSettings> : ICAPluginConfig where TSettings : new()
    {
        private readonly string file;
        private TSettings settings;
        private TSettings edited;
        private PropertyGrid grid;

        public PluginSettings(string pluginName)
        {
            file = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ObdaRa Coach Example Plugin"), pluginName + ".txt");
            settings = File.Exists(file) ? Parse(File.ReadAllText(file)) : new TSettings();
        }

        public event EventHandler Modified;

        public TSettings Settings
        {
            get { return settings; }
        }

        public string ConfigString
        {
            get { return Format(settings); }
            set { settings = Parse(value); }
        }

        /// <summary>
        /// The grid shows a copy of the saved settings, made afresh whenever the program fetches
        /// the control for a new options page, so a cancelled options dialog leaves no edits
        /// behind.
        /// </summary>
        public Control Control
        {
            get
            {
                if (grid == null)
                {
                    grid = new PropertyGrid();
                    grid.ToolbarVisible = false;
                    grid.PropertyValueChanged += delegate
                    {
                        if (Modified != null)
                            Modified(this, EventArgs.Empty);
                    };
                }
                edited = Parse(Format(settings));
                grid.SelectedObject = edited;
                return grid;
            }
        }

        public void SaveChanges()
        {
            if (edited != null)
                settings = Parse(Format(edited));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, Format(settings));
        }

        private static string Format(TSettings values)
        {
            StringBuilder sb = new StringBuilder();
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(typeof(TSettings)))
            {
                if (sb.Length > 0)
                    sb.Append(';');
                sb.Append(prop.Name).Append('=').Append(Uri.EscapeDataString(prop.Converter.ConvertToInvariantString(prop.GetValue(values))));
            }
            return sb.ToString();
        }

        /// <summary>Unknown names are skipped; settings not named keep their defaults.</summary>
        private static TSettings Parse(string text)
        {
            TSettings values = new TSettings();
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(TSettings));
            foreach (string pair in (text ?? string.Empty).Split(';'))
            {
                int eq = pair.IndexOf('=');
                PropertyDescriptor prop = eq > 0 ? props[pair.Substring(0, eq)] : null;
                if (prop != null)
                    prop.SetValue(values, prop.Converter.ConvertFromInvariantString(Uri.UnescapeDataString(pair.Substring(eq + 1))));
            }
            return values;
        }
    }
}
