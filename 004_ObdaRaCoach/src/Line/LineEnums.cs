/*
 * The enumerations of the line model: the keys of a line's property table and their units, the
 * line kinds, dash styles and end decorations, the two ends of a line, and the widths offered in
 * the line pickers. Type, style and decoration names are written into the line XML and parsed back
 * by name.
 */
namespace ObdaRa.Coach.Line
{
    /// <summary>
    /// Keys of LineProps; each name is also the attribute name in a properties element.
    /// </summary>
    public enum LnProps
    {
        Width,
        HandleWidth,
        DecoArrowLength,
        DecoArrowWidth,
        DecoThinArrowLength,
        DecoThinArrowWidth,
        DecoArrowOverhang,
        DecoRoundDiameter,
        DecoRectangleWidth,
        DecoDiamondWidth,
        DecoBarWidth,
        StyleWaveDiameter,
        StyleWaveHeight,
        StyleZigZagDiameter,
        StyleZigZagHeight,
        Color,
        FillColor,
        HandleColor
    }

    /// <summary>
    /// Unit of a stored property value: None for values that are not sizes (colors), Pixel for
    /// device pixels, Twips for sizes converted through the draw metrics.
    /// </summary>
    public enum LnPropsValueUnit
    {
        None,
        Pixel,
        Twips
    }

    /// <summary>
    /// How the points of a line are joined; Compound marks a line made of child lines.
    /// </summary>
    public enum LnType
    {
        Straight,
        Curve,
        Compound
    }

    /// <summary>
    /// Stroke style of a line. The pickers list the values from Solid on (value 2 is their first
    /// entry); None means no style of its own and draws solid, Compound is reported by a compound
    /// line whose children differ.
    /// </summary>
    public enum LnStyle
    {
        None,
        Compound,
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        Double,
        Wave,
        ZigZag
    }

    /// <summary>
    /// Decoration at one end of a line. The value is the index in the decoration pickers, so
    /// Symbol, which they leave out, comes last.
    /// </summary>
    public enum LnDeco
    {
        None,
        Arrow,
        HalfArrow,
        ThinArrow,
        Round,
        Rectangle,
        Diamond,
        Bar,
        Symbol
    }

    public enum LnDecoPos
    {
        Start,
        End
    }

    /// <summary>
    /// Which end of a coord is linked to another coord.
    /// </summary>
    public enum LnCoordLinkPoint
    {
        FirstPoint,
        LastPoint
    }

    /// <summary>
    /// Widths offered by the width pickers; the value is the width itself and the index of its
    /// entry.
    /// </summary>
    public enum LineWidth
    {
        Width0 = 0,
        Width1 = 1,
        Width2 = 2,
        Width3 = 3,
        Width4 = 4,
        Width5 = 5,
        Width6 = 6,
        Width7 = 7,
        Width8 = 8
    }
}
