using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ObdaRa.Coach.Graph.Pages;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Rendering;
using ObdaRa.Coach.Drawing;

namespace ObdaRa.Coach.Graph
{
	/// <summary>
	/// GraphItemLink is a class that represents a Symbol or GraphItem in the GraphItem tree
	/// </summary>
	/// It has a Group (Saved User Symbols), Symbol name and definition
	/// Note - this group for symbols does not correspond to the description in the actual
	///  GraphItem group class.  It is needed to support Dynamic symbols.

	[Serializable] public class GraphItemLink : GraphItem
	{
        #region Constructors
        public GraphItemLink() 
        {
            m_background = Color.Transparent;
        }
        #endregion

        // Serialization
        protected GraphItemLink(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {	// nothing to do
        }

        public override void SetClipBoardData(System.Windows.Forms.IDataObject dataObject)
        {
            base.SetClipBoardData(dataObject);
        }
        public override bool SupportsAnimation
        {
            get { return false; }
        }
    }
}
