/*
 * A serializable graph item that adds nothing to GraphItem except reporting, through
 * SupportsAnimation, that it can never be animated.
 */
#region Using Directives
using System;
using System.Drawing.Drawing2D;
using ObdaRa.Coach.Utils;
#endregion

namespace ObdaRa.Coach.Graph
{
  [Serializable]
  public class GraphItemInvalidLink : GraphItem
  {
#region default valuses
#endregion

#region enthaltene Objekte

	#endregion

#region ueberschriebene Methoden
	public GraphItemInvalidLink()
	{
	}

	public override bool SupportsAnimation {
	  get {
		return false;
	  }
	}

#endregion
  }
}
