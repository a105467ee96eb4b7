/*
 * Handler of ImageListPopup.ItemClick; the event data carry the index of the picked image.
 */
namespace ObdaRa.Coach.Controls
{
	public delegate void ImageListPopupEventHandler(object sender, ImageListPopupEventArgs e);
}
