/*
 * Serializable link item that adds nothing to GraphItemLink.
 */
using System;

namespace ObdaRa.Coach.Graph
{
  /// <summary>
  /// Internal link item
  /// </summary>
  [Serializable] public class GraphItemLinkInt : GraphItemLink
  {
    public GraphItemLinkInt()
    {
    }
  }
}
