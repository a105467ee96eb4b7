/*
 * Carries the node being dragged and the node it would land under, fixed at construction and
 * read-only. The Cancel flag inherited from CancelEventArgs lets a handler reject the drop.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ObdaRa.Shared.Controls
{
   /// <summary>
   /// TreeView内部事件处理
   /// </summary>
   class TreeViewExtDropNodeVerifyEventArgs : CancelEventArgs
   {
      /// <summary>
      /// 被拖拽的节点
      /// </summary>
      private TreeNode dragNode;
      /// <summary>
      /// 目标节点
      /// </summary>
      private TreeNode parentNode;

      public TreeViewExtDropNodeVerifyEventArgs( TreeNode dragNode, TreeNode parentNode )
      {
         this.dragNode = dragNode;
         this.parentNode = parentNode;
      }

      public TreeNode DragNode
      {
         get { return this.dragNode; }
      }

      public TreeNode ParentNode
      {
         get { return this.parentNode; }
      }
   }
}
