/*
 * Interfaces of the graph items. GraphItem implements IGraphItem (its modified and dirty state)
 * and ISupportsAnimation; frames and images implement ISupportsTransparency, whose value is the
 * alpha of the item (0 fully see-through, 255 opaque).
 */
using System;

namespace ObdaRa.Coach.Graph
{
    /// <summary>
    /// Modified is the item's own change flag; IsDirty also looks at the children, and SetDirty
    /// marks the item and all its children modified.
    /// </summary>
    public interface IGraphItem
    {
        bool Modified { get; set; }

        bool IsDirty();

        void SetDirty();
    }

    /// <summary>
    /// Tells whether an item type can carry an animation sequence.
    /// </summary>
    public interface ISupportsAnimation
    {
        bool SupportsAnimation { get; }
    }

    /// <summary>
    /// Items whose alpha can be set on the transparency page and animated.
    /// </summary>
    public interface ISupportsTransparency
    {
        bool SupportsTransparency { get; }

        bool IsTransparent { get; }

        byte Transparency { get; set; }
    }
}
