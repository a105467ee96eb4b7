/*
 * The pages of the options dialog, in the order of its page buttons. FormOptions keys its pages and
 * buttons by these values, and each COptionPanel knows its own kind through PanelType.
 */
namespace ObdaRa.Coach.Options
{
    public enum OptionPanel
    {
        Path,
        Defaults,
        Line,
        Symbol,
        Plugin
    }
}
