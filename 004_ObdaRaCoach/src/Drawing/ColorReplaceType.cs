/*
 * How one colour replacement of a symbol applies (ColorSubstitution). The value is stored as an
 * int with the item and by name in symbol XML.
 */
using System;

namespace ObdaRa.Coach.Utils
{
    public enum ColorReplaceType
    {
        /// <summary>Replaces the colour in fills and lines alike.</summary>
        Any,
        /// <summary>Replaces the colour in fills only.</summary>
        Brush,
        /// <summary>Replaces the colour in lines only.</summary>
        Pen,
        /// <summary>Replaces exactly this colour.</summary>
        Color,
        /// <summary>Replaces the whole colour-scheme group of the colour.</summary>
        ColorScheme,
        /// <summary>
        /// Chosen when the replacement is made: ColorScheme when the colour lies in a scheme
        /// group, otherwise Color.
        /// </summary>
        Auto,
        /// <summary>Same as Auto.</summary>
        Same = Auto,
    }
}
