/*
 * Serializable auto-text item that adds nothing to GraphItemSimpleText beyond an empty
 * constructor.
 */
namespace ObdaRa.Coach.Graph
{
	[System.Serializable()]
	public class GraphItemAutoText : GraphItemSimpleText
	{	
		#region Constructor

		public GraphItemAutoText()
		{
		}
		#endregion
	}
}
