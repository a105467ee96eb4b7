/*
 * Enumerations of the drawing layer: the shape a drawing tool creates, the state of a tool that
 * creates an item by dragging, and, for one drawing pass, the target the output is meant for, the
 * kind of device behind the Graphics, and the drawing flags.
 */
using System;

namespace ObdaRa.Coach.Drawing
{
    /// <summary>
    /// The kind of item a drawing tool creates or works on; given to each tool when the
    /// DrawToolManager registers it.
    /// </summary>
    public enum EDrawShape
    {
        drawSelect,
        drawGroup,
        drawFrame,
        drawCutoff,
        drawImage,
        drawClipImage,
        drawText,
        drawLine,
        drawLineDef,
        drawLink,
        drawVideo,
        drawSymbol,
        drawColorSubst,
    }

    /// <summary>
    /// State of a creating tool: nothing started, a drag started, more points follow (lines),
    /// or the creation was cancelled.
    /// </summary>
    public enum ECreationMode
    {
        createNone,
        createStart,
        createContinue,
        createCancel,
    }

    /// <summary>
    /// What the output of a drawing pass is for.
    /// </summary>
    public enum DrawTarget
    {
        Screen,
        Printer,
        Clipboard,
        Bitmap,
        Export,
        VideoFrame,
    }

    /// <summary>
    /// The kind of device behind the Graphics of a drawing pass.
    /// </summary>
    public enum DrawDevice
    {
        Screen,
        Printer,
        Image,
        Metafile,
    }

    /// <summary>
    /// OriginalImage draws pictures as they are, without transparency and colour attributes,
    /// which keeps drawing fast (hover previews).
    /// </summary>
    [Flags]
    public enum DrawFlags
    {
        Normal = 0x00,
        OriginalImage = 0x01,
    }
}
