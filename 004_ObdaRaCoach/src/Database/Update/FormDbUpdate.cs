/*
 * Shows a dialog with the version and note messages and the backup file name taken from a
 * DbUpdater, and runs that updater when OK is pressed. The constructor copies the three texts
 * once, so later changes in the updater do not show. OK closes the dialog with OK on success, or
 * with Abort after the error is reported. Cancel closes it with Cancel and runs nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;
using ObdaRa.Coach.Database;
using ObdaRa.Coach.Database.Update;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Database.Update
{
    public class FormDbUpdate : Form
    {
        private Label labelBackup;
        private TextBox textBoxBackupFile;
        private Button buttonOK;
        private Button buttonCancel;
        private Label labelUpdate;
        private System.ComponentModel.Container components;
        private PictureBox pictureBoxDb;
        private TextBox textBoxMsgUpdateVersion;
        private TextBox textBoxMsgUpdateNote;

        private DbUpdater dbUpdater = null;

        /// <summary>
        /// Leaves dbUpdater null, so OK on a form built this way returns without updating or
        /// closing.
        /// </summary>
        private FormDbUpdate()
        {
            InitializeComponent();
        }

        public FormDbUpdate(DbUpdater updater)
        {
            InitializeComponent();

            dbUpdater = updater;
            textBoxMsgUpdateVersion.Text = dbUpdater.MessageUpdateVersion;
            textBoxMsgUpdateNote.Text = dbUpdater.MessageUpdateNote;
            textBoxBackupFile.Text = dbUpdater.BackupFileName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDbUpdate));
            this.textBoxMsgUpdateVersion = new System.Windows.Forms.TextBox();
            this.labelBackup = new System.Windows.Forms.Label();
            this.textBoxBackupFile = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelUpdate = new System.Windows.Forms.Label();
            this.pictureBoxDb = new System.Windows.Forms.PictureBox();
            this.textBoxMsgUpdateNote = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBoxMsgUpdateVersion
            // 
            resources.ApplyResources(this.textBoxMsgUpdateVersion, "textBoxMsgUpdateVersion");
            this.textBoxMsgUpdateVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMsgUpdateVersion.Name = "textBoxMsgUpdateVersion";
            this.textBoxMsgUpdateVersion.ReadOnly = true;
            this.textBoxMsgUpdateVersion.TabStop = false;
            // 
            // labelBackup
            // 
            resources.ApplyResources(this.labelBackup, "labelBackup");
            this.labelBackup.Name = "labelBackup";
            // 
            // textBoxBackupFile
            // 
            resources.ApplyResources(this.textBoxBackupFile, "textBoxBackupFile");
            this.textBoxBackupFile.Name = "textBoxBackupFile";
            this.textBoxBackupFile.ReadOnly = true;
            this.textBoxBackupFile.TabStop = false;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // labelUpdate
            // 
            resources.ApplyResources(this.labelUpdate, "labelUpdate");
            this.labelUpdate.Name = "labelUpdate";
            // 
            // pictureBoxDb
            // 
            resources.ApplyResources(this.pictureBoxDb, "pictureBoxDb");
            this.pictureBoxDb.Name = "pictureBoxDb";
            this.pictureBoxDb.TabStop = false;
            // 
            // textBoxMsgUpdateNote
            // 
            resources.ApplyResources(this.textBoxMsgUpdateNote, "textBoxMsgUpdateNote");
            this.textBoxMsgUpdateNote.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMsgUpdateNote.Name = "textBoxMsgUpdateNote";
            this.textBoxMsgUpdateNote.ReadOnly = true;
            this.textBoxMsgUpdateNote.TabStop = false;
            // 
            // FormDbUpdate
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.pictureBoxDb);
            this.Controls.Add(this.labelUpdate);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxBackupFile);
            this.Controls.Add(this.textBoxMsgUpdateVersion);
            this.Controls.Add(this.textBoxMsgUpdateNote);
            this.Controls.Add(this.labelBackup);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDbUpdate";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
        #endregion

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (dbUpdater == null)
                return;

            // The busy object is disposed when the block exits, whether the update succeeds or
            // throws.
            using (new BusyClass())
            {
                try
                {
                    dbUpdater.PerformUpdate();
                    
                    MsgBox.ShowRes("Messages_Db_UpdateSuccess", MessageBoxIcon.Information);
                    // Setting DialogResult closes a form shown with ShowDialog and hands the
                    // outcome to the caller.
                    DialogResult = DialogResult.OK;
                }
                catch (Exception err)
                {
                    string msgErr = ResMgr.GetString("Messages_Db_ErrUpdate");
                    // Example: if the update failed and the updater restored the backup, the
                    // report reads the error text, a line break, then the restored-backup text,
                    // with the original exception attached as the inner exception.
                    if (dbUpdater.BackupRestored)
                    {
                        msgErr += Environment.NewLine;
                        msgErr += ResMgr.GetString("Messages_Db_UpdateBackupRestored");
                    }

                    Exception errMsg = new Exception(msgErr, err);
                    ErrorHandler.ReportError(errMsg);
                    DialogResult = DialogResult.Abort;
                }
            }
        }
    }
}
