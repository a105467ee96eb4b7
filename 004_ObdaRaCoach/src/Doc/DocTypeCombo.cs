/*
 * Lists document node types in a combo box. Each item stores its DocNodeType as its value,
 * together with a localized label and an icon index into an image list loaded from the class
 * resources. The constructor runs the designer code first so that the image list exists before
 * InitializeControl gives it to the base combo for drawing. FillDocNodeTypes rebuilds the items
 * and keeps the previous selection whenever that type is still listed.
 */
using System.ComponentModel;
using ObdaRa.Coach.Controls;
using ObdaRa.Shared.Tools;
using System.Drawing;
using System.Windows.Forms;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// this combo box lists document node types with a description and an image.
	/// Each item holds its DocNodeType in the Value property to allow
	/// the easy identification of the selected type.
	/// </summary>
	public class DocTypeCombo : ComboBoxEx
	{
		private System.Windows.Forms.ImageList imageListDocType;
		private System.ComponentModel.IContainer components;

		public DocTypeCombo()
		{
			InitializeComponent();
			InitializeControl();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DocTypeCombo));
			this.imageListDocType = new System.Windows.Forms.ImageList(this.components);
			// 
			// imageListDocType
			// 
			this.imageListDocType.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListDocType.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDocType.ImageStream")));
			this.imageListDocType.TransparentColor = System.Drawing.Color.Transparent;

		}
		#endregion

		private void InitializeControl()
		{
			this.ImageList = this.imageListDocType;
		}

		#region DocNodeType Items

		/// <summary> add items to the list,
		/// all items have a text description and an code type identifier</summary>
		public void FillDocNodeTypes(params DocNodeType[] docNodeTypes)
		{
			// save the selection.
			DocNodeType selectedType = DocNodeType.Invalid;
			// The getter reports Doc when nothing is selected, so it is read only when an item is
			// actually selected; otherwise an empty selection would be restored as Doc.
			if (SelectedIndex >= 0) selectedType = this.SelectedDocNodeType;

			Items.Clear();
			foreach (DocNodeType type in docNodeTypes)
			{
				Items.Add(new DocTypeComboItem(type));
			}

			// restore selection.
			if (selectedType != DocNodeType.Invalid) this.SelectedDocNodeType = selectedType;
			// When the previous type is not in the new list, or there was none, the first item
			// becomes selected.
			if (SelectedItem == null) SelectedIndex = 0;
		} // FillDocNodeTypes

		// fill the list with ALL of the document types we support
		public void FillAllDocNodeTypes()
		{
			// DocExercise comes first, so it is the default selection after a fresh fill.
			FillDocNodeTypes(
				DocNodeType.DocExercise,
				DocNodeType.DocExerciseTemplate,
				DocNodeType.Doc);
		} // FillAllDocNodeTypes

		// currently selected item type...
		[Browsable(false)]
		public DocNodeType SelectedDocNodeType
		{
			get 
			{
			    DocTypeComboItem item;
				item = SelectedItem as DocTypeComboItem;
				if (item != null) return (DocNodeType)item.Value;
				// With no item selected, Doc is returned, the type whose label is the "all"
				// filter.
				return DocNodeType.Doc;
			}
			set
			{
				// Every item is cast to DocTypeComboItem. A value that is not listed leaves the
				// selection unchanged.
				foreach (DocTypeComboItem item in Items)
				{
					if (((DocNodeType)item.Value) == value)
					{
						SelectedItem = item;
						return;
					}
				}
			}
		} // SelectedDocNodeType
		#endregion
		// item holding:
		// an image index in the image list,
		// a localized text description
		// and a value that contains the enum identifier
		private class DocTypeComboItem : ComboBoxExItem
		{
			public DocTypeComboItem(DocNodeType docNodeType) : base()
			{
				this.Value = docNodeType;
				this.Fill(docNodeType);
			} // DocTypeComboItem

			// translate a type to a description and Image index.
			private void Fill(DocNodeType docNodeType)
			{
				// A type not handled here keeps empty text and image -1, so it is drawn without an
				// icon and ToString falls back to the enum name held in Value.
				switch(docNodeType)
				{
				case DocNodeType.Doc:
					this.Text = ResMgr.GetString("UI_DocTypeFilter_All");
					// Indexes 0, 1 and 2 are positions in imageListDocType. Because SelectedImage
					// is still -1, setting Image also sets the selected image.
					this.Image = 0;
					break;
				case DocNodeType.DocExercise:
					this.Text = ResMgr.GetString("UI_DocTypeFilter_Exercise");
					this.Image = 1;
					break;
				case DocNodeType.DocExerciseTemplate:
					this.Text = ResMgr.GetString("UI_DocTypeFilter_ExerciseTemplate");
					this.Image = 2;
					break;
				} // switch
			} // Fill
		} // class
	} // DocTypeCombo
} // namespace
