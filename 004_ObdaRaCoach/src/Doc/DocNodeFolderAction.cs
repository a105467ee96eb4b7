/*
 * Marks every derived folder as an action folder through IsActionFolder.
 */
namespace ObdaRa.Coach.Doc
{
	public abstract class DocNodeFolderAction : DocNodeFolder
	{
		public override bool IsActionFolder
		{
			get
			{
				return true;
			}
		}
	}
}
