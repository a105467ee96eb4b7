/*
 * The form a RenderDocument renders a document for: nothing, an HTML page, image files (with or
 * without an alpha channel), or the animation package of the web player.
 */
using System;

namespace ObdaRa.Coach.Rendering
{
	public enum RenderTarget
	{
		None,
		HTML,
		Image,
		ImageWithoutAlpha,
		Animation,
	}
}
