/*
 * Provides a drawing tool whose constructor and Init override both do nothing at all.
 */
namespace ObdaRa.Coach.Drawing
{
	/// <summary>
	/// Summary description for DrawToolNull.
	/// </summary>
	public class DrawToolNull : DrawTool
	{
		public DrawToolNull()
		{
		}
    /// <summary>
    /// Initialize this class
    /// </summary>
  public override void Init()
  {
  }


  }
}
