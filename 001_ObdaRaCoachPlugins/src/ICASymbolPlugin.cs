/*
 * Contract for plugins that create a symbol string for a parent form.
 */
using System.Windows.Forms;

namespace ObdaRa.Coach.Plugins
{
    public interface ICASymbolPlugin : ICAPlugin
    {
        string CreateSymbol(Form parent);
    }
}
