/*
 * Enumerations shared by the graph items and the tools that work on them: the flip state of an
 * item (stored as an int whose two lowest bits are the flags), the kind of grips an item shows,
 * the steps of an interactive position change, the purpose of a hit test, and the tab the
 * properties dialog opens with.
 */
using System;

namespace ObdaRa.Coach.Graph
{
    /// <summary>
    /// Flags: an item can be flipped horizontally, vertically or both. Only the two lowest bits
    /// are kept when an item is read back (GraphItem.DeserializeItemFlip).
    /// </summary>
    [Flags]
    public enum FlipStates
    {
        Unflipped = 0x00,
        Horz = 0x01,
        Vert = 0x02,
    }

    /// <summary>
    /// Which grips a selected item shows: size grips, rotation grips, or the size grips that
    /// crop a picture. The default value shows the size grips.
    /// </summary>
    public enum EHandleViewMode
    {
        viewHandle,
        viewRotateHandle,
        viewClipHandle,
    }

    /// <summary>
    /// Steps of an interactive move, resize or crop, passed to BeginPosChange, EndPosChange and
    /// OnPosChange.
    /// </summary>
    public enum EPosChangeAction
    {
        changeBeginMove,
        changeEndMove,
        changeBeginSize,
        changeEndSize,
        changeBeginClip,
        changeEndClip,
        changeCancel,
    }

    /// <summary>
    /// What a hit test is made for; GraphItem.HitTest picks the area of the item that counts.
    /// </summary>
    public enum HitMode
    {
        HitForSelect,
        HitForSelectExtend,
        HitForSelectAnimation,
        HitForHover,
        HitForAction,
        HitForMove,
        HitForResize,
        HitForRotate,
        HitForMenu,
    }

    /// <summary>
    /// Chooses which tab OnLoad selects: Normal restores the last tab used, and the other modes
    /// open a fixed page type.
    /// </summary>
    public enum EditPropertiesMode
    {
        Normal,
        Label,
        Rotation,
        Flip,
    };
}
