/*
 * Hands a handler the dragged node, the node it would be dropped under and a DragDropEffects
 * value. The two nodes are fixed at construction and read-only.
 */
using System;
using System.Windows.Forms;

namespace ObdaRa.Shared.Controls
{
   /// <summary>
   /// TreeViewEx参数类
   /// </summary>
   public class TreeViewExtDropNodeValidatingEventArgs : EventArgs
   {
      /// <summary>
      /// 拖拽的结点
      /// </summary>
      private TreeNode dragNode;
      /// <summary>
      /// 父节点
      /// </summary>
      private TreeNode parentNode;
      /// <summary>
      /// 得到此节点使用DragDrop拖放的效果DragDropEffects
      /// </summary>
      private DragDropEffects effects;

      public TreeViewExtDropNodeValidatingEventArgs( TreeNode dragNode, TreeNode parentNode, DragDropEffects effects )
      {
         this.dragNode = dragNode;
         this.parentNode = parentNode;
         // Goes through the Effects setter, which only stores the value, so this is the same as
         // assigning the field.
         this.Effects = effects;
      }

      public TreeNode DragNode
      {
         get { return this.dragNode; }
      }

      public TreeNode ParentNode
      {
         get { return this.parentNode; }
      }

      /// <summary>
      /// Unlike the two nodes, Effects stays writable, so a handler can replace the effect passed
      /// in at construction.
      /// </summary>
      public DragDropEffects Effects
      {
         get
         {
            return effects;
         }
         set
         {
            this.effects = value;
         }
      }
   }
}
