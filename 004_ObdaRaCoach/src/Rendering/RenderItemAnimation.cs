/*
 * Precomputes, for one animated graph item, the frames at which its rendered state changes, and
 * serves each change as XML. A start state for frame 0 is kept separately and exposed through the
 * Start properties. Later states go into stateUpdates in ascending frame order. Lines get at most
 * two entries, at the sequence start and the frame after it stops; other items are sampled frame
 * by frame.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Doc;

namespace ObdaRa.Coach.Rendering
{
  public class RenderItemAnimation
  {
    public static RenderItemAnimation CreateFromGraphItem(GraphItem gi)
    {
      // Returns null for no item, a line without an animation sequence, or another item without an
      // animation; a line's Animation is never consulted.
      if (gi == null)
      {       
        return null;
      }
      if (gi is GraphItemLine)
      {
        if (((GraphItemLine)gi).AnimationSequence == null)
        {
          return null;
        }
      }
      else if (gi.Animation == null)
      {
        return null;
      }
      return new RenderItemAnimation(gi);
    }
    List<RenderItemAnimationState> stateUpdates = new List<RenderItemAnimationState>();

    private int itemID;
    private bool isPath;
    private RenderItemAnimationState startState;

    private RenderItemAnimation(GraphItem gi)
    {
      itemID = ((IDocItem)gi).DocItemID;
      isPath = gi is GraphItemLine;
      // Create the startupstate
      startState = new RenderItemAnimationState(0, gi);
      // Check if this item has a pathanimation
      if (isPath)
      {
        // Create state for the start of the animation
        RenderItemAnimationState animSequenceStart = new RenderItemAnimationState(((GraphItemLine)gi).AnimationSequence.StartFrame , gi);
        // A candidate is stored only when SetStateUpdates against the earlier state returns true.
        if (animSequenceStart.SetStateUpdates(startState))
        {
          stateUpdates.Add(animSequenceStart);
        }

        // Create state for the end of the animation 
        RenderItemAnimationState animSequenceEnd = new RenderItemAnimationState(((GraphItemLine)gi).AnimationSequence.StopFrame + 1, gi);
        // Compared with the sequence-start state even when that state was not stored.
        if (animSequenceEnd.SetStateUpdates(animSequenceStart))
        {
          stateUpdates.Add(animSequenceEnd);
        }
      }
      else // Normal animation
      {
        RenderItemAnimationState activeState = startState;
        // Runs one frame past LastAffectedFrame and compares each frame with the last stored
        // state, not with the previous frame.
        for (int i = gi.Animation.FirstAffectedFrame; i <= gi.Animation.LastAffectedFrame + 1; i++)
        {
          RenderItemAnimationState rias = new RenderItemAnimationState(i, gi);
          if (rias.SetStateUpdates(activeState))
          {
            activeState = rias;
            stateUpdates.Add(rias);
          }
        }
      }  
    }

    public bool StartVisibility
    {
      get { return startState.visible; }
    }

    public PointF StartPos
    {
      get { return startState.pos; }
    }

    public Size StartSize
    {
      get { return startState.size; }
    }

    public XmlDocumentFragment GetFrameAsXml (int framenr, XmlDocument doc)
    {
      foreach (RenderItemAnimationState rias in stateUpdates)
      {
        if (rias.FrameNr == framenr)
        {
          return rias.GetAsXml(doc);          
        }
        // The early break relies on the ascending order built in the constructor; null means the
        // frame has no change.
        if (rias.FrameNr > framenr)
        {
          break;
        }
      }
      return null;
    }
  }
}
