/*
 * Marks a plugin class with its required licence bits, a config flag and its category. The
 * framework exposes these to the host as metadata, which is read through ICAPluginMetaDescription
 * by matching property names.
 */
using System;
using System.ComponentModel.Composition;

namespace ObdaRa.Coach.Plugins.Utils
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public class PluginMetaDescriptionAttribute : Attribute
    {
        public PluginMetaDescriptionAttribute(long requieredPayload, bool hasConfig, PluginType pluginType)
        {
            RequieredPayload = requieredPayload;
            HasConfig = hasConfig;
            this.PluginType = pluginType;
        }
        public bool IsLicensed(long payload)
        {
            // For example, required bits 0x3 pass with a payload of 0x7 and fail with 0x5.
            return (payload & RequieredPayload) == RequieredPayload;
        }
        public long RequieredPayload { get; private set; }
        public bool HasConfig { get; private set; }
        public PluginType PluginType { get; private set; }
    }
}
