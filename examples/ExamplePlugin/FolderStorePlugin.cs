/*
 * File-source plug-in (job H9): a document store in a folder. The folder holds an index,
 * store.xml, whose elements are the item tree (the root "store" element has ID 0, "folder" and
 * "document" elements below it), and beside it one <id>.uca file per document with its preview
 * (<id>.png) and PDF (<id>.pdf) if the program made them. The program lists the tree, opens a
 * document's .uca, and saves new documents, folders, names, moves and deletions through it.
 * Like the program's licensed document store, it is listed only with a licence that holds the
 * SharePoint feature bit (0x1000) (job P1).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms.Design;
using System.Xml;

using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.Plugins.Utils;

namespace ObdaRa.Coach.ExamplePlugin
{
    public class FolderStoreSettings
    {
        public FolderStoreSettings()
        {
            StoreFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Coach Folder Store");
            CreatePreviewImage = true;
            CreatePDF = true;
        }

        [Description("Folder that holds the documents and the store index.")]
        [Editor(typeof(FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string StoreFolder { get; set; }

        [Description("Store a preview picture with each new document.")]
        public bool CreatePreviewImage { get; set; }

        [Description("Store a PDF with each new document.")]
        public bool CreatePDF { get; set; }
    }

    [Export(typeof(ICAPlugin))]
    [PluginMetaDescription(0x1000, true, PluginType.FileSource)]
    public class FolderStorePlugin : ExamplePluginBase<FolderStoreSettings>, ICAFileSourcePlugin
    {
        private XmlDocument index;
        private string folder;

        public override string Name
        {
            get { return "Folder Store"; }
        }

        public override string Description
        {
            get { return "Keeps documents in a folder of the file system."; }
        }

        public bool CreatePreviewImage
        {
            get { return Settings.CreatePreviewImage; }
        }

        public bool CreatePDF
        {
            get { return Settings.CreatePDF; }
        }

        /// <summary>Reads the index again, from the folder the settings name now.</summary>
        public ICAFileSourceItem RootItem
        {
            get
            {
                Load();
                return new FolderStoreItem(this, index.DocumentElement);
            }
        }

        public ICAFileSourceItem GetItemById(int id)
        {
            XmlElement element = FindElement(id);
            return element != null ? new FolderStoreItem(this, element) : null;
        }

        public ICAFileSourceItem MoveItem(int id, int idNewParent)
        {
            XmlElement element = FindElement(id);
            XmlElement parent = FindElement(idNewParent);
            if (element == null || parent == null || parent.Name == "document")
                return null;
            parent.AppendChild(element);
            Save();
            return new FolderStoreItem(this, element);
        }

        internal string IndexFile
        {
            get { return Path.Combine(folder, "store.xml"); }
        }

        /// <summary>Path of a file of item id in the store folder, e.g. "12.uca".</summary>
        internal string ItemFile(int id, string ext)
        {
            return Path.Combine(folder, id + ext);
        }

        internal XmlElement NewElement(XmlElement parent, string kind, string name)
        {
            int id = int.Parse(index.DocumentElement.GetAttribute("nextid"));
            index.DocumentElement.SetAttribute("nextid", (id + 1).ToString());
            XmlElement element = index.CreateElement(kind);
            element.SetAttribute("id", id.ToString());
            element.SetAttribute("name", name);
            parent.AppendChild(element);
            return element;
        }

        internal void Save()
        {
            index.Save(IndexFile);
        }

        private void Load()
        {
            folder = Settings.StoreFolder;
            Directory.CreateDirectory(folder);
            index = new XmlDocument();
            if (File.Exists(IndexFile))
                index.Load(IndexFile);
            else
                index.LoadXml("<store id=\"0\" nextid=\"1\"/>");
        }

        private XmlElement FindElement(int id)
        {
            if (index == null)
                Load();
            return (XmlElement)index.SelectSingleNode("//*[@id='" + id + "']");
        }
    }

    public class FolderStoreItem : ICAFileSourceItem
    {
        private readonly FolderStorePlugin store;
        private readonly XmlElement element;

        internal FolderStoreItem(FolderStorePlugin store, XmlElement element)
        {
            this.store = store;
            this.element = element;
        }

        public IEnumerable<ICAFileSourceItem> ChildItems
        {
            get
            {
                List<ICAFileSourceItem> items = new List<ICAFileSourceItem>();
                foreach (XmlElement child in element.SelectNodes("*"))
                    items.Add(new FolderStoreItem(store, child));
                return items;
            }
        }

        public bool IsFolder
        {
            get { return element.Name != "document"; }
        }

        public bool CanWrite
        {
            get { return true; }
        }

        public int ID
        {
            get { return int.Parse(element.GetAttribute("id")); }
        }

        public string Name
        {
            get { return element.GetAttribute("name"); }
            set { SetAttribute("name", value); }
        }

        public string Description
        {
            get { return element.GetAttribute("description"); }
            set { SetAttribute("description", value); }
        }

        public string Author
        {
            get { return element.GetAttribute("author"); }
            set { SetAttribute("author", value); }
        }

        public DateTime LastWriteTime
        {
            get { return File.GetLastWriteTime(IsFolder ? store.IndexFile : LocalPath); }
        }

        /// <summary>The document's .uca file; empty for a folder.</summary>
        public string LocalPath
        {
            get { return IsFolder ? string.Empty : store.ItemFile(ID, ".uca"); }
        }

        public string LocalPdf
        {
            get { return ExistingFile(".pdf"); }
        }

        public string LocalPreview
        {
            get { return ExistingFile(".png"); }
        }

        public ICAFileSourceItem CreateFolder(string name)
        {
            XmlElement child = store.NewElement(element, "folder", name);
            store.Save();
            return new FolderStoreItem(store, child);
        }

        /// <summary>
        /// Moves the program's temporary .uca into the store, copies its PDF (the program may
        /// still open that one) and saves the preview as PNG.
        /// </summary>
        public ICAFileSourceItem CreateCoachItem(string name, string localpath, Image preview, string localPdf)
        {
            XmlElement child = store.NewElement(element, "document", name);
            int id = int.Parse(child.GetAttribute("id"));
            MoveFile(localpath, store.ItemFile(id, ".uca"));
            if (!string.IsNullOrEmpty(localPdf))
                File.Copy(localPdf, store.ItemFile(id, ".pdf"), true);
            if (preview != null)
                preview.Save(store.ItemFile(id, ".png"), ImageFormat.Png);
            store.Save();
            return new FolderStoreItem(store, child);
        }

        /// <summary>Removes the item, with everything below it and their files.</summary>
        public void Delete()
        {
            foreach (XmlElement doc in element.SelectNodes("descendant-or-self::document"))
            {
                foreach (string ext in new string[] { ".uca", ".pdf", ".png" })
                    File.Delete(store.ItemFile(int.Parse(doc.GetAttribute("id")), ext));
            }
            element.ParentNode.RemoveChild(element);
            store.Save();
        }

        private void SetAttribute(string name, string value)
        {
            element.SetAttribute(name, value);
            store.Save();
        }

        private string ExistingFile(string ext)
        {
            string file = store.ItemFile(ID, ext);
            return File.Exists(file) ? file : string.Empty;
        }

        private static void MoveFile(string source, string target)
        {
            File.Copy(source, target, true);
            File.Delete(source);
        }
    }
}
