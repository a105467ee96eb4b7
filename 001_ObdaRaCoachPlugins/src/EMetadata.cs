/*
 * Keys for the text metadata a video export plugin stores.
 */
namespace ObdaRa.Coach.Plugins
{
	public enum EMetadata
	{
		Author=1,
        Title=2,
		Description=3,
		Copyright=4,
		ToolName=5,
		ToolVersion=6,
		PromotionURL=7,
		AuthorURL=8,
	}
}
