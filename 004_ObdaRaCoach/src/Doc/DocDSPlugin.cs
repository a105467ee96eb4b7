/*
 * Adapts a file-source add-in to the application's document-store interface by translating between
 * the add-in's item tree and the folder XML and document DataSets the application expects. Reads
 * walk the item tree cached in root, which is loaded on first use and replaced only by Reload.
 * Saves look at the RowState of the first row of the "folder" or "document" table to choose
 * between create, delete and update, and write the add-in's new item ID back into the row after a
 * create or move. New documents are exported to a temporary file, with an optional rendered bitmap
 * preview and PDF, before the add-in stores them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using ObdaRa.Coach;
using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;

namespace ObdaRa.Coach.Doc
{
    [Serializable]
    public class DocDSPlugin : IDocDS
    {
        /// <summary>
        /// Cached top of the add-in's tree; null until Reload runs, and both read paths call Reload
        /// when it is still null.
        /// </summary>
        private ICAFileSourceItem root = null;
        private ICAFileSourcePlugin plugin = null;
        private string tmpFilePrefix = string.Empty;

        public DocDSPlugin(ICAFileSourcePlugin plugin)
        {
            this.plugin = plugin;
            // Spaces are stripped from the add-in name, so an add-in named "Team Files" gives the
            // prefix "ucaTeamFiles." for every temporary file this class writes.
            tmpFilePrefix = "uca" + plugin.Name.Replace(" ", "") + ".";
        }

        public void Reload()
        {
            root = plugin.RootItem;
        }

        public string DSName
        {
            get { return plugin.Name; }
        }

        public XmlNode ReadFolders()
        {
            XmlDocument doc = new XmlDocument();
            // The element becomes the document element of a new document, and the returned node
            // stays owned by that document.
            XmlNode root = doc.AppendChild(doc.CreateElement("folders"));

            if (this.root == null)
            {
                Reload();
            }

            // The root item itself is not emitted; only its folder descendants become nested
            // folder elements.
            DoReadFolders(this.root, root, doc);

            return root;
        }

        /// <summary>
        /// Recurses depth-first over folder children only, so documents never appear in this XML.
        /// </summary>
        private void DoReadFolders(ICAFileSourceItem source, XmlNode root, XmlDocument doc)
        {
            if (source == null)
                return;

            foreach (ICAFileSourceItem item in source.ChildItems)
            {
                if (item.IsFolder)
                {
                    XmlElement node = doc.CreateElement("folder");
                    node.SetAttribute("id_folder", item.ID.ToString());
                    node.SetAttribute("name_folder", item.Name);
                    DoReadFolders(item, node, doc);
                    root.AppendChild(node);
                }
            }
        }

        public XmlNode ReadCategories()
        {
            XmlDocument doc = new XmlDocument();
            return doc.CreateElement("categories");
        }

        public ICollection ReadDocCategories(int idDoc)
        {
            return null;
        }

        public DataSet ReadDocs(DocFilter filter)
        {
            DataSet ds = new DataSet();
            DocSchema.ReadXmlSchema(ds);

            // Any other filter type returns a DataSet that has the schema but no rows.
            if (filter is DocFilterFolder)
            {
                if (root == null)
                {
                    Reload();
                }
                DoReadDocs(root, ds, ((DocFilterFolder)filter).Folder);
            }

            return ds;
        }

        /// <summary>
        /// Searches depth-first for the folder whose ID matches, adds only that folder's direct
        /// documents, and returns true so callers stop searching. For example, with folder 7 nested
        /// under folder 3, the root and folder 3 do not match, folder 7 does, and the true result
        /// ends the loops above it. A null folder lists the documents directly under the item
        /// passed in.
        /// </summary>
        private bool DoReadDocs(ICAFileSourceItem item, DataSet ds, DocNode folder)
        {
            if (item == null)
                return false;

            // Subfolders are only descended into to find the target; their own documents are never
            // added to the result.
            if (folder != null && folder.ID != item.ID)
            {
                foreach (ICAFileSourceItem subItem in item.ChildItems)
                {
                    if (subItem.IsFolder)
                    {
                        if (DoReadDocs(subItem, ds, folder))
                            return true; // found the folder
                    }
                }

                return false;
            }

            foreach (ICAFileSourceItem subItem in item.ChildItems)
            {
                if (!subItem.IsFolder)
                {
                    DataTable table = ds.Tables["document"];
                    DataRow row = table.NewRow();

                    row["id_doc"] = subItem.ID;

                    // Items with an ID of zero or less leave id_folder as DBNull, so their
                    // documents carry no folder.
                    if (item.ID > 0)
                    {
                        row["id_folder"] = item.ID;
                    }

                    row["name_doc"] = subItem.Name;
                    row["type_doc"] = (int)DocType.Coach;
                    row["author"] = subItem.Author;
                    row["mdate"] = subItem.LastWriteTime;
                    row["note_doc"] = subItem.Description;

                    table.Rows.Add(row);
                    // Accepting each new row marks it Unchanged, so listed documents are not later
                    // seen as Added by SaveDoc.
                    table.AcceptChanges();
                }
            }

            return true;
        }

        public IDocItem ReadDocContents(DataSet ds)
        {
            DataTable table = ds.Tables["document"];
            // Only the first row is used, and the table must hold at least one row or the indexer
            // throws.
            DataRow row = table.Rows[0];

            int id = Convert.ToInt32(row["id_doc"]);
            ICAFileSourceItem item = plugin.GetItemById(id);

            if (item != null)
            {
                // The item's local file is opened through the importer rather than returned to the
                // caller.
                DocImporter docImporter = new DocImporter();
                docImporter.SetFileName(item.LocalPath);
                docImporter.OpenDocuments();
            }

            return null;
        }

        /// <summary>
        /// The document in the item's local file, read as the importer reads it and prepared for
        /// its import, without opening it; null for an unknown item.
        /// </summary>
        public DocTransfer ReadDocTransfer(int id)
        {
            ICAFileSourceItem item = plugin.GetItemById(id);

            if (item != null)
            {
                foreach (DocTransfer transfer in DocImporter.LoadDocumentsFrom(item.LocalPath))
                    return transfer;
            }

            return null;
        }

        public bool CanSave(int id)
        {
            ICAFileSourceItem item = plugin.GetItemById(id);

            if (item != null)
            {
                return item.CanWrite;
            }

            // Unknown IDs are reported as not writable.
            return false;
        }

        public void SaveFolder(DataSet ds)
        {
            DataTable table = ds.Tables["folder"];
            DataRow row = table.Rows[0];

            // The Current values of a deleted row cannot be read, so its Original values are used
            // instead.
            DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;

            int id = Convert.ToInt32(row["id_folder", version]);
            // A missing parent maps to ID 0, which is then passed to GetItemById as the parent.
            int parentId = row["parent_folder", version] != DBNull.Value ? Convert.ToInt32(row["parent_folder", version]) : 0;
            string name = row["name_folder", version].ToString();

            if (row.RowState == DataRowState.Added)
            {
                ICAFileSourceItem newItem = null;

                // If the parent is not found or CreateFolder returns null, the row keeps the ID it
                // arrived with.
                ICAFileSourceItem parent = plugin.GetItemById(parentId);

                if (parent != null)
                {
                    newItem = parent.CreateFolder(name);
                }

                if (newItem != null)
                {
                    // Writes the add-in's ID back so that later saves of this row address the
                    // created folder.
                    row["id_folder"] = newItem.ID;
                }
            }
            else if (row.RowState == DataRowState.Deleted)
            {
                ICAFileSourceItem item = plugin.GetItemById(id);

                if (item != null)
                {
                    item.Delete();
                }
            }
            else if (row.RowState == DataRowState.Modified)
            {
                ICAFileSourceItem item = plugin.GetItemById(id);

                if (item != null)
                {
                    // Only the name is applied to an existing folder, because parent_folder is
                    // used only when creating.
                    item.Name = name;
                }
            }
            
        }

        public void SaveCategory(DataSet ds)
        {
        }

        public void SaveDoc(DataSet ds, IDocItem docItem, IDocEnv docEnv, IDocTransferable transItem, bool saveAs)
        {
            DataTable table = ds.Tables["document"];
            DataRow row = table.Rows[0];

            // An Added row without transferable content falls through every branch and changes
            // nothing.
            if (row.RowState == DataRowState.Added && transItem != null)
            {
                int folderId = row["id_folder"] != DBNull.Value ? Convert.ToInt32(row["id_folder"]) : 0;
                ICAFileSourceItem parent = plugin.GetItemById(folderId);

                // The target must exist and be a folder, otherwise the save ends with the row
                // unchanged.
                if (parent == null || !parent.IsFolder)
                {
                    return;
                }

                DocTransfer trans = new DocTransfer();
                trans.AddDoc(transItem);
                string docName = row["name_doc"].ToString();

                // The random part keeps repeated saves of the same name apart, for example
                // "ucaTeamFiles." plus a random 8.3 name plus "Drill" plus ".uca" in the temporary
                // folder.
                string path = Path.Combine(Path.GetTempPath(), tmpFilePrefix + Path.GetRandomFileName() + docName + ".uca");

                // A failed export ends the save before any preview, PDF or add-in item is created.
                if (!trans.Export(path))
                {
                    return;
                }

                Document doc = new Document(transItem as DocNode);
                Bitmap image = null;
                try
                {
                // A preview is rendered only when the document has a size and the add-in asks for
                // one, with the bitmap sized one pixel per document unit.
                if (!doc.DocumentSize.IsEmpty && plugin.CreatePreviewImage)
                {
                    image = new Bitmap(doc.DocumentSize.Width, doc.DocumentSize.Height);
                    Graphics g = Graphics.FromImage(image);

                    try
                    {
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                        // Filling with white first gives the preview an opaque background under
                        // the drawing.
                        g.FillRectangle(Brushes.White, 0, 0, image.Width, image.Height);

                        DrawContext drawContext = new DrawContext(g, DrawTarget.Bitmap);
                        doc.Draw(drawContext);
                    }
                    finally
                    {
                        // The finally block releases the Graphics even if Draw throws, while the
                        // bitmap itself stays alive until the add-in has received it.
                        if (g != null)
                            g.Dispose();
                        g = null;
                    }
                }
                // Stays empty when no PDF is requested, and that empty value is what the add-in
                // receives.
                string previewFile = string.Empty;

                if (plugin.CreatePDF)
                {
                    previewFile = Path.Combine(Path.GetTempPath(), tmpFilePrefix + Path.GetRandomFileName() + docName + ".pdf");
                    AppData.DocMgr.GeneratePDFDocument(previewFile, new GraphView(doc), false);
                }

                ICAFileSourceItem newItem = parent.CreateCoachItem(docName, path,
                        image, previewFile);

                if (newItem == null)
                {
                    return;
                }

                newItem.Author = row["author"].ToString();
                newItem.Description = row["note_doc"].ToString();

                row["id_doc"] = newItem.ID;
                }
                finally
                {
                if (image != null)
                    image.Dispose();
                }

            }
            else if (row.RowState == DataRowState.Deleted)
            {
                // The ID of a deleted row is readable only from its Original version.
                int id = Convert.ToInt32(row["id_doc", DataRowVersion.Original]);

                ICAFileSourceItem item = plugin.GetItemById(id);

                if (item != null)
                {
                    item.Delete();
                }
            }
            else if (row.RowState == DataRowState.Modified)
            {
                int id = Convert.ToInt32(row["id_doc"]);

                // Without a name column there is nothing to rename, so the update is skipped.
                if (!table.Columns.Contains("name_doc"))
                    return;

                ICAFileSourceItem item = null;
                int parent = row["id_folder"] != DBNull.Value ? Convert.ToInt32(row["id_folder"]) : 0;
                // Comparing the original and current folder detects a move; for example, original
                // 4 and current 9 call MoveItem with 9, while equal values only look the item up.
                int origParent = row["id_folder", DataRowVersion.Original] != DBNull.Value ? Convert.ToInt32(row["id_folder", DataRowVersion.Original]) : 0;

                if (parent != origParent)
                {
                    item = plugin.MoveItem(id, parent);
                }
                else
                {
                    item = plugin.GetItemById(id);
                }

                if (item != null)
                {
                    item.Name = row["name_doc"].ToString();
                    item.Author = row["author"].ToString();
                    item.Description = row["note_doc"].ToString();

                    if (parent != origParent)
                    {
                        // After a move the row is pointed at the item MoveItem returned, so later
                        // saves use its ID.
                        row["id_doc"] = item.ID;
                    }
                }
            }

        }

        public void SaveDocCategories(int idDoc, ICollection catList)
        {
        }

        public string GetLocalPreview(int idDoc)
        {
            ICAFileSourceItem item = plugin.GetItemById(idDoc);
            // Unknown IDs give an empty path instead of null.
            if (item == null)
                return string.Empty;

            return item.LocalPreview;
        }
    }
}
