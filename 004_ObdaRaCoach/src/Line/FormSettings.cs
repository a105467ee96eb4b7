/*
 * Edits a line-editor Grid through a small dialog, keeping the grid and its controls in step in
 * both directions. Checkbox and text box change events write straight into the grid. The grid's
 * OnGridChanged event and RefreshGridSettings copy grid values back into the controls. The form
 * listens to one grid at a time: the constructor hooks the default grid the getter creates, and
 * assigning Grid unhooks the old grid, refreshes the controls, then hooks the new one. Setting a
 * control's value raises its change event, so every refresh also writes the shown values back into
 * the grid.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace ObdaRa.Coach.Line
{
	/// <summary>
	/// Dialog for editing the grid settings of the line editor.
	/// </summary>
	public class FormSettings : System.Windows.Forms.Form
	{
        /// <summary>
        /// Backing field for Grid; it stays null only until the Grid getter first runs, and the
        /// constructor makes that happen.
        /// </summary>
        private Grid m_grid;

        private System.Windows.Forms.TabControl tabControlSettings;
        private System.Windows.Forms.TabPage tabPageGrid;
        private System.Windows.Forms.GroupBox groupBoxGridSize;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBoxShowGrid;
        private System.Windows.Forms.CheckBox checkBoxSnapGrid;
        private System.Windows.Forms.CheckBox checkBoxSnapXAxis;
        private System.Windows.Forms.CheckBox checkBoxSnapYAxis;
        private System.Windows.Forms.TextBox textBoxXAxis;
        private System.Windows.Forms.TextBox textBoxYAxis;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Get/Set the grid to manipulate.
        /// </summary>
        public Grid   Grid
        {
            // Creates a default Grid on first read, so reads through this property return a grid
            // even before one is assigned.
            get
            {
                if (null == m_grid) 
                {
                    m_grid = new Grid();
                }
                return m_grid;
            }
            // Unhooking goes through this.Grid, so the handler is removed from the previous grid.
            // The refresh runs before the new grid is hooked, so the control events it raises
            // write into the new grid before this form listens to that grid's changes.
            set 
            {   
                //
                // Unhook event handler for the current grid.
                //
                this.Grid.OnGridChanged -= new Grid.OnGridChangedHandler(m_grid_OnGridChanged);

                //
                // Save new grid.
                //
                m_grid = value;
                RefreshGridSettings();

                //
                // Hook up to event handler in new grid.
                //
                m_grid.OnGridChanged += new Grid.OnGridChangedHandler (m_grid_OnGridChanged);
            }
        }

        /// <summary>
        /// Construct the grid settings form.
        /// </summary>
		public FormSettings()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            //
            // Hook up to event handler for Grid changes.
            //
            this.Grid.OnGridChanged += new Grid.OnGridChangedHandler(m_grid_OnGridChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
				if(m_grid != null)
					m_grid.OnGridChanged -= new Grid.OnGridChangedHandler(m_grid_OnGridChanged);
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
            this.tabControlSettings = new System.Windows.Forms.TabControl();
            this.tabPageGrid = new System.Windows.Forms.TabPage();
            this.groupBoxGridSize = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxXAxis = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxYAxis = new System.Windows.Forms.TextBox();
            this.checkBoxShowGrid = new System.Windows.Forms.CheckBox();
            this.checkBoxSnapGrid = new System.Windows.Forms.CheckBox();
            this.checkBoxSnapXAxis = new System.Windows.Forms.CheckBox();
            this.checkBoxSnapYAxis = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tabControlSettings.SuspendLayout();
            this.tabPageGrid.SuspendLayout();
            this.groupBoxGridSize.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlSettings
            // 
            this.tabControlSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlSettings.Controls.Add(this.tabPageGrid);
            this.tabControlSettings.Location = new System.Drawing.Point(8, 8);
            this.tabControlSettings.Name = "tabControlSettings";
            this.tabControlSettings.SelectedIndex = 0;
            this.tabControlSettings.Size = new System.Drawing.Size(232, 216);
            this.tabControlSettings.TabIndex = 0;
            // 
            // tabPageGrid
            // 
            this.tabPageGrid.Controls.Add(this.checkBoxSnapYAxis);
            this.tabPageGrid.Controls.Add(this.checkBoxSnapXAxis);
            this.tabPageGrid.Controls.Add(this.checkBoxSnapGrid);
            this.tabPageGrid.Controls.Add(this.checkBoxShowGrid);
            this.tabPageGrid.Controls.Add(this.groupBoxGridSize);
            this.tabPageGrid.Location = new System.Drawing.Point(4, 22);
            this.tabPageGrid.Name = "tabPageGrid";
            this.tabPageGrid.Size = new System.Drawing.Size(224, 190);
            this.tabPageGrid.TabIndex = 0;
            this.tabPageGrid.Text = "Grid";
            // 
            // groupBoxGridSize
            // 
            this.groupBoxGridSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxGridSize.Controls.Add(this.textBoxYAxis);
            this.groupBoxGridSize.Controls.Add(this.label2);
            this.groupBoxGridSize.Controls.Add(this.textBoxXAxis);
            this.groupBoxGridSize.Controls.Add(this.label1);
            this.groupBoxGridSize.Location = new System.Drawing.Point(8, 112);
            this.groupBoxGridSize.Name = "groupBoxGridSize";
            this.groupBoxGridSize.Size = new System.Drawing.Size(208, 72);
            this.groupBoxGridSize.TabIndex = 0;
            this.groupBoxGridSize.TabStop = false;
            this.groupBoxGridSize.Text = "Grid Size";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "X - Axis";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxXAxis
            // 
            this.textBoxXAxis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxXAxis.Location = new System.Drawing.Point(136, 16);
            this.textBoxXAxis.Name = "textBoxXAxis";
            this.textBoxXAxis.Size = new System.Drawing.Size(56, 20);
            this.textBoxXAxis.TabIndex = 1;
            this.textBoxXAxis.Text = "";
            this.textBoxXAxis.TextChanged += new System.EventHandler(this.textBoxXAxis_TextChanged);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.Location = new System.Drawing.Point(8, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 23);
            this.label2.TabIndex = 2;
            this.label2.Text = "Y - Axis";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxYAxis
            // 
            this.textBoxYAxis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxYAxis.Location = new System.Drawing.Point(136, 40);
            this.textBoxYAxis.Name = "textBoxYAxis";
            this.textBoxYAxis.Size = new System.Drawing.Size(56, 20);
            this.textBoxYAxis.TabIndex = 3;
            this.textBoxYAxis.Text = "";
            this.textBoxYAxis.TextChanged += new System.EventHandler(this.textBoxYAxis_TextChanged);
            // 
            // checkBoxShowGrid
            // 
            this.checkBoxShowGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxShowGrid.Location = new System.Drawing.Point(16, 8);
            this.checkBoxShowGrid.Name = "checkBoxShowGrid";
            this.checkBoxShowGrid.Size = new System.Drawing.Size(200, 24);
            this.checkBoxShowGrid.TabIndex = 1;
            this.checkBoxShowGrid.Text = "Show Grid";
            this.checkBoxShowGrid.CheckedChanged += new System.EventHandler(this.checkBoxShowGrid_CheckedChanged);
            // 
            // checkBoxSnapGrid
            // 
            this.checkBoxSnapGrid.Location = new System.Drawing.Point(16, 32);
            this.checkBoxSnapGrid.Name = "checkBoxSnapGrid";
            this.checkBoxSnapGrid.Size = new System.Drawing.Size(176, 24);
            this.checkBoxSnapGrid.TabIndex = 2;
            this.checkBoxSnapGrid.Text = "Snap to Grid";
            this.checkBoxSnapGrid.CheckedChanged += new System.EventHandler(this.checkBoxSnapGrid_CheckedChanged);
            // 
            // checkBoxSnapXAxis
            // 
            this.checkBoxSnapXAxis.Location = new System.Drawing.Point(32, 56);
            this.checkBoxSnapXAxis.Name = "checkBoxSnapXAxis";
            this.checkBoxSnapXAxis.Size = new System.Drawing.Size(160, 24);
            this.checkBoxSnapXAxis.TabIndex = 3;
            this.checkBoxSnapXAxis.Text = "X - Axis";
            this.checkBoxSnapXAxis.CheckedChanged += new System.EventHandler(this.checkBoxSnapXAxis_CheckedChanged);
            // 
            // checkBoxSnapYAxis
            // 
            this.checkBoxSnapYAxis.Location = new System.Drawing.Point(32, 80);
            this.checkBoxSnapYAxis.Name = "checkBoxSnapYAxis";
            this.checkBoxSnapYAxis.Size = new System.Drawing.Size(160, 24);
            this.checkBoxSnapYAxis.TabIndex = 4;
            this.checkBoxSnapYAxis.Text = "Y - Axis";
            this.checkBoxSnapYAxis.CheckedChanged += new System.EventHandler(this.checkBoxSnapYAxis_CheckedChanged);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(88, 232);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(168, 232);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormSettings
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(248, 261);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.tabControlSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximumSize = new System.Drawing.Size(256, 288);
            this.MinimumSize = new System.Drawing.Size(256, 288);
            this.Name = "FormSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Line Edit Settings";
            this.tabControlSettings.ResumeLayout(false);
            this.tabPageGrid.ResumeLayout(false);
            this.groupBoxGridSize.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Whenever the grid changes, refresh the grid settings.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">The changed grid settings.</param>
        private void m_grid_OnGridChanged(object sender, OnGridChangedEventArgs e)
        {
            //
            // Update the values from the new grid.
            //
            this.checkBoxShowGrid.Checked = e.ShowGrid;
            this.checkBoxSnapGrid.Checked = e.SnapToGrid;
            // The axis snap boxes can be edited only while snapping is on; when it is off they are
            // disabled and keep whatever checked state they had.
            if (e.SnapToGrid)
            {
                this.checkBoxSnapXAxis.Enabled = true;
                this.checkBoxSnapYAxis.Enabled = true;
                this.checkBoxSnapXAxis.Checked = e.SnapToXAxis;
                this.checkBoxSnapYAxis.Checked = e.SnapToYAxis;
            }
            else
            {
                this.checkBoxSnapXAxis.Enabled = false;
                this.checkBoxSnapYAxis.Enabled = false;
            }
            // Assigning the text raises TextChanged, which parses the text and writes it back as
            // GridX or GridY. The box being typed in keeps its text, so clearing it does not put the
            // fallback size into it mid-edit.
            if (!this.textBoxXAxis.Focused)
                this.textBoxXAxis.Text = e.GridSize.Width.ToString();
            if (!this.textBoxYAxis.Focused)
                this.textBoxYAxis.Text = e.GridSize.Height.ToString();
        }

        /// <summary>
        /// Does the same copying as the change handler but reads the current grid directly; the
        /// Grid setter calls it after a new grid is assigned.
        /// </summary>
        private void RefreshGridSettings()
        {
            this.checkBoxShowGrid.Checked = this.Grid.ShowGrid;
            this.checkBoxSnapGrid.Checked = this.Grid.SnapToGrid;
            if (this.Grid.SnapToGrid)
            {
                this.checkBoxSnapXAxis.Enabled = true;
                this.checkBoxSnapYAxis.Enabled = true;
                this.checkBoxSnapXAxis.Checked = this.Grid.SnapToXAxis;
                this.checkBoxSnapYAxis.Checked = this.Grid.SnapToYAxis;
            }
            else
            {
                this.checkBoxSnapXAxis.Enabled = false;
                this.checkBoxSnapYAxis.Enabled = false;
            }
            this.textBoxXAxis.Text = this.Grid.GridSize.Width.ToString();
            this.textBoxYAxis.Text = this.Grid.GridSize.Height.ToString();
        }

        private void checkBoxShowGrid_CheckedChanged(object sender, System.EventArgs e)
        {
            this.Grid.ShowGrid = this.checkBoxShowGrid.Checked;
        }

        /// <summary>
        /// Only sets SnapToGrid; the Enabled state of the axis boxes changes only in
        /// RefreshGridSettings and the grid-change handler.
        /// </summary>
        private void checkBoxSnapGrid_CheckedChanged(object sender, System.EventArgs e)
        {
            this.Grid.SnapToGrid = this.checkBoxSnapGrid.Checked;
        }

        private void checkBoxSnapXAxis_CheckedChanged(object sender, System.EventArgs e)
        {
            this.Grid.SnapToXAxis = this.checkBoxSnapXAxis.Checked;
        }

        private void checkBoxSnapYAxis_CheckedChanged(object sender, System.EventArgs e)
        {
            this.Grid.SnapToYAxis = this.checkBoxSnapYAxis.Checked;
        }

        /// <summary>
        /// Runs on every keystroke, so partial input is applied at once. Text that Int32.Parse
        /// rejects, such as an empty box, "abc" or a number beyond Int32 range, sets GridX to 25
        /// instead.
        /// </summary>
        private void textBoxXAxis_TextChanged(object sender, System.EventArgs e)
        {
            try 
            {
                // Example: typing "4" then "0" sets GridX first to 4, then to 40.
                int gridX = Int32.Parse(this.textBoxXAxis.Text);
                this.Grid.GridX = gridX;
            }
            catch (System.Exception)
            {
                this.Grid.GridX = 25;
            }
        }

        /// <summary>
        /// Works like the X handler but sets GridY, and also falls back to 25 when the text cannot
        /// be parsed.
        /// </summary>
        private void textBoxYAxis_TextChanged(object sender, System.EventArgs e)
        {
            try 
            {
                int gridY = Int32.Parse(this.textBoxYAxis.Text);
                this.Grid.GridY = gridY;
            }
            catch (System.Exception)
            {
                this.Grid.GridY = 25;
            }
        }
    }
}
