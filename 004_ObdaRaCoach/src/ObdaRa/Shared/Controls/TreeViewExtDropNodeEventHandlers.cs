/*
 * Handlers of the drop events of TreeViewExt: DropNodeValidating may change the drop effects
 * offered for a node dragged over a target, DropNodeVerifying may cancel a drop before the node
 * is moved.
 */
namespace ObdaRa.Shared.Controls
{
	internal delegate void TreeViewExtDropNodeValidatingEventHandler(object sender, TreeViewExtDropNodeValidatingEventArgs e);

	internal delegate void TreeViewExtDropNodeVerifyEventHandler(object sender, TreeViewExtDropNodeVerifyEventArgs e);
}
