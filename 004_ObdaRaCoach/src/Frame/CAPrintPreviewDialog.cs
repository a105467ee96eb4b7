/*
 * Shows a print preview whose print button opens a printer dialog first instead of printing
 * straight away. The constructor swaps the built-in button for a copy wired to OnPrintClick and
 * adds paging with the mouse wheel.
 */
using System.Drawing.Printing;
using System.Windows.Forms;

namespace ObdaRa.Coach.Frame
{
    /// <summary>
    /// Summary description for CAPrintPreviewDialog.
    /// </summary>
    public class CAPrintPreviewDialog : PrintPreviewDialog
    {
        public CAPrintPreviewDialog(PrintDocument doc)
        {
            // Finds the built-in toolbar and button by their control names; the new button copies
            // the old one's text, image and name.
            ToolStrip ts = this.Controls["ToolStrip1"] as ToolStrip;
            if (ts != null)
            {
                ToolStripItem printButton = ts.Items["PrintToolStripButton"];
                ToolStripButton b = new ToolStripButton(printButton.Text,
                    printButton.Image, new System.EventHandler(this.OnPrintClick), printButton.Name);

                ts.Items.Remove(printButton);
                ts.Items.Insert(0, b);
            }
            else if (Utils.Helpers.IsMono)
            {
                // Mono's dialog has a ToolBar instead, whose first button (print) does nothing.
                foreach (Control c in this.Controls)
                {
                    ToolBar tb = c as ToolBar;
                    if (tb != null)
                        tb.ButtonClick += delegate(object sender, ToolBarButtonClickEventArgs e)
                        {
                            if (e.Button == tb.Buttons[0])
                                OnPrintClick(sender, e);
                        };
                }
            }

            Document = doc;
            this.Text = this.Text + " - " + doc.DocumentName;
            PrintPreviewControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(PrintPreviewControl_MouseWheel);       
        }

        private void PrintPreviewControl_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Wheel up goes back one page and stops at the first; wheel down moves forward one
            // page.
            if (e.Delta > 0 && this.PrintPreviewControl.StartPage > 0)
            {
                this.PrintPreviewControl.StartPage -= 1;
            }
            else if (e.Delta < 0)
            {
                this.PrintPreviewControl.StartPage += 1;
            }
        }

        protected void OnPrintClick(object sender, System.EventArgs e)
        {
            if (Document == null)
                return;

            PrintDialog pd = new PrintDialog();
            pd.ShowNetwork = true;
            pd.Document = Document;
            // The chosen printer settings are copied to the document before printing, and the
            // preview closes only after printing; cancelling leaves it open.
            if (pd.ShowDialog(this) == DialogResult.OK)
            {
                Document.PrinterSettings = pd.PrinterSettings;
                // Mono's preview leaves its preview controller on the document.
                if (Utils.Helpers.IsMono)
                    Document.PrintController = new StandardPrintController();
                Document.Print();
                this.Close();
            }
        }
    }
}
