/*
 * Paragraph alignment of the rich-text box. The members carry the native PARAFORMAT alignment
 * numbers, because RichTextBoxEx.SelectionAlignment casts between the two; Unknown stands for a
 * selection whose paragraphs are aligned differently.
 */
using System;

namespace ObdaRa.Coach.RichText
{
	public enum RichTextAlign
	{
		Unknown = 0,
		Left = 1,		// PFA_LEFT
		Right = 2,		// PFA_RIGHT
		Center = 3,		// PFA_CENTER
		Justify = 4,	// PFA_JUSTIFY
	}
}
