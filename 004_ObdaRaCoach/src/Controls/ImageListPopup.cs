/*
 * Shows a borderless, always-on-top grid of the images in an ImageList and reports the image the
 * user picks, by mouse or keyboard, through ItemClick. Init must run first: it sizes the form and
 * draws the empty grid and all the images once into a cached bitmap. Mouse moves and arrow keys
 * set the highlighted cell, and OnPaintBackground copies the cached bitmap and draws the highlight
 * over it. Picking an item, pressing Escape or losing activation hides the form rather than
 * closing it, so it can be shown again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace  ObdaRa.Coach.Controls
{
	public class ImageListPopup : Form
	{		
		protected Bitmap		_Bitmap;
		protected ImageList     _imageList;
		protected int			_nBitmapWidth;
		protected int			_nBitmapHeight;
		protected int			_nItemWidth;
		protected int			_nItemHeight;
		protected int			_nRows;
		protected int			_nColumns;
		protected int			_nHSpace;
		protected int			_nVSpace;
	
		/// <summary>
		/// True between mouse down and mouse up. It starts a drag when EnableDragDrop is set and
		/// draws the highlighted image shifted by one pixel.
		/// </summary>
		protected bool			_bIsMouseDown = false;
		
		public bool    EnableDragDrop = false;			

		public event ImageListPopupEventHandler ItemClick;
		
		/// <summary>
		/// Column and row of the highlighted cell; -1 in either means no cell is highlighted.
		/// </summary>
		protected int		_nCoordX = -1;
		protected int		_nCoordY = -1;
	
		public Color BackgroundColor = Color.FromArgb( 255, 255, 255 );
		public Color BackgroundOverColor = Color.FromArgb( 241, 238, 231 );
		public Color HLinesColor = Color.FromArgb( 222, 222, 222 );
		public Color VLinesColor = Color.FromArgb( 165, 182, 222 );
		public Color BorderColor = Color.FromArgb( 0, 16, 123 );
		   				    						
		public ImageListPopup()
		{				
			FormBorderStyle = FormBorderStyle.None;

			// Workaround a problem with not displaying the 
			// pallet. Strange, but it works!
			WindowState = FormWindowState.Minimized;
			Show();
			this.Hide();
			WindowState = FormWindowState.Normal;

			ShowInTaskbar = false;
			TopMost = true;
			MaximizeBox = false;
			MinimizeBox = false;
			ControlBox = false;											
		}				
		
		public bool Init(ImageList imageList, int nHSpace, int nVSpace, int nColumns, int nRows)
		{
			_imageList = imageList;			
			
			_nColumns = nColumns;
			_nRows = nRows;

			_nHSpace = nHSpace;
			_nVSpace = nVSpace;
						
			// With 16 by 16 images, spacing 4 and 4, 5 columns and 2 rows, each cell is 20 by 20
			// and the form is 101 by 41. The extra pixel holds the closing right and bottom
			// border.
			_nItemWidth = _imageList.ImageSize.Width + nHSpace;
			_nItemHeight = _imageList.ImageSize.Height + nVSpace;
			
			_nBitmapWidth = _nColumns * _nItemWidth + 1;
			_nBitmapHeight = _nRows * _nItemHeight + 1;
									
			Width = _nBitmapWidth;
			Height = _nBitmapHeight;
																
			_Bitmap = new System.Drawing.Bitmap(_nBitmapWidth, _nBitmapHeight);
			Graphics g = Graphics.FromImage(_Bitmap);
			

			using (SolidBrush brush = new SolidBrush(BackgroundColor))
				g.FillRectangle(brush, 0, 0, _nBitmapWidth, _nBitmapHeight);

			int i;
			for(i=0; i<_nColumns; i++)			
				using (Pen pen = new Pen(VLinesColor))
					g.DrawLine(pen, i*_nItemWidth, 0, i*_nItemWidth, _nBitmapHeight-1);

			int j;
			for(j=0; j<_nRows; j++)			
				using (Pen pen = new Pen(HLinesColor))
					g.DrawLine(pen, 0, j*_nItemHeight, _nBitmapWidth-1, j*_nItemHeight);
				
			using (Pen pen = new Pen(BorderColor))
				g.DrawRectangle(pen, 0, 0, _nBitmapWidth-1, _nBitmapHeight-1);

			int r, c;			
			for(c=0; c<_nColumns; c++)
			{
				for(r=0; r<_nRows; r++)
				{
					// Images are laid out row by row: the cell at row r, column c shows image
					// r*columns+c, so with 5 columns image 7 sits at row 1, column 2. Cells past
					// the image count stay blank, and images beyond rows*columns are not shown.
					if ((r*_nColumns)+c < imageList.Images.Count)
						imageList.Draw(g, (c*_nItemWidth)+_nHSpace/2, (r*_nItemHeight)+nVSpace/2, imageList.ImageSize.Width, imageList.ImageSize.Height, (r*_nColumns)+ c);
				}
			}			

			g.Dispose();
			return true;
		}
		
		/// <summary>
		/// Shows (dropdown)this control relative to the caller control
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void Show(int x, int y)
		{			
			// The point is applied as given to Left and Top.
			Left = x;
			Top = y;							
			base.Show();
		}
		

		
		protected override void OnMouseLeave(EventArgs ea)
		{
			base.OnMouseLeave (ea);
			_nCoordX = -1;
			_nCoordY = -1;
			this.Invalidate();			
		}

		/// <summary>
		/// Hiding on deactivation makes the popup close like a dropdown when the user clicks
		/// elsewhere.
		/// </summary>
		protected override void OnDeactivate(System.EventArgs ea)
		{            
            this.Hide();
		}

		protected override void OnKeyDown(KeyEventArgs kea)
		{
			// With nothing highlighted, the first key only highlights the top-left cell and is
			// otherwise ignored.
			if (_nCoordX == -1 || _nCoordY == -1)
			{
				_nCoordX = 0;
				_nCoordY = 0;
				this.Invalidate();
				return;
			}
			switch(kea.KeyCode)
			{
				case Keys.Down:
					if (_nCoordY < (_nRows-1))
					{
                        _nCoordY++;
						this.Invalidate();
					}
					break;
				case Keys.Up:
					if (_nCoordY > 0)
					{
                        _nCoordY--;
						this.Invalidate();
					}
					break;
				case Keys.Right:
					if (_nCoordX < (_nColumns-1))
					{
                        _nCoordX++;
						this.Invalidate();
					}
					break;
				case Keys.Left:
					if (_nCoordX > 0)
					{
                        _nCoordX--;
						this.Invalidate();
					}
					break;
				case Keys.Enter:
				case Keys.Space:
					// The cell may lie past the last image; then Enter does nothing and the popup
					// stays open.
					int selectedItem = (_nCoordY*_nColumns) + _nCoordX;
					if (ItemClick != null && selectedItem >=0 && selectedItem < _imageList.Images.Count)
					{
						ItemClick(this, new ImageListPopupEventArgs(selectedItem));
						_nCoordX = -1;
						_nCoordY = -1;
						this.Hide();
					}
					break;
				case Keys.Escape:
					_nCoordX = -1;
					_nCoordY = -1;
					this.Hide();
					break;
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.End:
				case Keys.Home:
				default: return;
			}
		}
		
		protected override void OnMouseMove(MouseEventArgs mea)
		{
			
			if (this.ClientRectangle.Contains(new Point(mea.X, mea.Y)))
			{
				if (EnableDragDrop && _bIsMouseDown && (_nCoordY*_nColumns) + _nCoordX >= 0 && (_nCoordY*_nColumns) + _nCoordX < _imageList.Images.Count)
				{
					// The drag carries the cell highlighted before this move, both as its index
					// text and as its bitmap.
					int selectedItem = (_nCoordY*_nColumns) + _nCoordX;
					DataObject dataObj = new DataObject();
					dataObj.SetData(DataFormats.Text, selectedItem.ToString());								
					dataObj.SetData(DataFormats.Bitmap, _imageList.Images[selectedItem]);

					DoDragDrop(dataObj, DragDropEffects.Copy | DragDropEffects.Move);					
					_bIsMouseDown = false;
				}
			
				// The cell comes from integer division: at X=45 with 20-pixel cells the column is
				// 2.
				if (Math.Min(mea.X / _nItemWidth, _nColumns-1) != _nCoordX
					|| Math.Min(mea.Y / _nItemHeight, _nRows-1) != _nCoordY)
				{
					// Redraw the rectangle

					_nCoordX = Math.Min(mea.X / _nItemWidth, _nColumns-1);
					_nCoordY = Math.Min(mea.Y / _nItemHeight, _nRows-1);
						
					this.Invalidate();
				 }
			}	
			else
			{
				// Erase the rectangle		
				_nCoordX = -1;
				_nCoordY = -1;
				this.Invalidate();
			}					
			
			base.OnMouseMove(mea);
		}

		protected override void OnMouseDown(MouseEventArgs mea)
		{			
			
			base.OnMouseDown (mea);
			_bIsMouseDown = true;
			this.Invalidate();
		}
				
		protected override void OnMouseUp(MouseEventArgs mea)
		{			

			base.OnMouseUp (mea);
			_bIsMouseDown = false;
			
			// Uses the cell from the last mouse move. After leaving the form both coordinates are
			// -1, giving a negative index that the check rejects.
			int selectedItem = (_nCoordY*_nColumns) + _nCoordX;
			if (ItemClick != null && selectedItem >=0 && selectedItem < _imageList.Images.Count) 
			{
				ItemClick(this, new ImageListPopupEventArgs(selectedItem));
				this.Hide();
			}			
		}
		
		
		protected override void OnPaintBackground(PaintEventArgs pea) 
		{
			// Implemented to get rid off flicker						
			
			
			Graphics g = pea.Graphics;						
			g.PageUnit = GraphicsUnit.Pixel;
			
			// Each paint composes into a fresh off-screen bitmap and draws it in one call, so the
			// screen never shows the grid without its highlight.
			Bitmap bmp = new Bitmap(_nBitmapWidth, _nBitmapHeight);
			Graphics gdev = Graphics.FromImage(bmp);

			gdev.DrawImage(_Bitmap, 0, 0);				
		
			if (_nCoordX != -1 && _nCoordY != -1 && ((_nCoordY*_nColumns)+_nCoordX) < _imageList.Images.Count)
			{															
				using (SolidBrush brush = new SolidBrush(BackgroundOverColor))
					gdev.FillRectangle(brush, _nCoordX*_nItemWidth+1, _nCoordY*_nItemHeight+1, _nItemWidth-1, _nItemHeight-1);
				
				if (_bIsMouseDown)
				{
					// While the button is down the image is drawn one pixel right and down, giving
					// a pressed look.
					_imageList.Draw(gdev, (_nCoordX*_nItemWidth)+_nHSpace/2+1, (_nCoordY*_nItemHeight)+_nVSpace/2+1, _imageList.ImageSize.Width, _imageList.ImageSize.Height, (_nCoordY*_nColumns)+_nCoordX);					
				}
				else
				{
					_imageList.Draw(gdev, (_nCoordX*_nItemWidth)+_nHSpace/2, (_nCoordY*_nItemHeight)+_nVSpace/2, _imageList.ImageSize.Width, _imageList.ImageSize.Height, (_nCoordY*_nColumns)+_nCoordX);					
				}						
				using (Pen pen = new Pen(BorderColor))
					gdev.DrawRectangle(pen, _nCoordX*_nItemWidth, _nCoordY*_nItemHeight, _nItemWidth, _nItemHeight);
			}		
			 g.DrawImage(bmp, 0, 0);
			gdev.Dispose();
			bmp.Dispose();
		}

	}

	public class ImageListPopupEventArgs : EventArgs 
	{		
		/// <summary>
		/// Index of the picked image in the ImageList, counted row by row across the grid.
		/// </summary>
		public int SelectedItem;

		public ImageListPopupEventArgs(int selectedItem)
		{
			SelectedItem = selectedItem;
		}
	}
}
