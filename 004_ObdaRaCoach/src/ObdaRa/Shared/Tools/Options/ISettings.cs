/*
 * Named values a control can read and write without knowing where they are kept (CoachOpt hands
 * out option rows this way). The two-argument indexer gives defaultValue when nothing is stored
 * under the name.
 */
namespace ObdaRa.Shared.Tools.Options
{
	public interface ISettings
	{
		object this[string name] { get; set; }
		object this[string name, object defaultValue] { get; }
	}
}
