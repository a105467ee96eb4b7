/*
 * Defines the contract for a storage source, where a plugin exposes the root of a tree of folders
 * and coach items, finds any item by its integer ID, and moves an item under a new parent given by
 * ID. Items carry editable metadata and local paths for their content, PDF and preview, and can
 * create children or delete themselves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ObdaRa.Coach.Plugins
{
    public interface ICAFileSourceItem
    {
        IEnumerable<ICAFileSourceItem> ChildItems { get; }
        bool IsFolder { get; }
        bool CanWrite { get; }
        int ID { get; }
        string Name { get; set; }
        string Description { get; set; }
        string Author { get; set; }
        DateTime LastWriteTime { get; }
        string LocalPath { get; }
        string LocalPdf { get; }
        string LocalPreview { get; }

        ICAFileSourceItem CreateFolder(string name);
        ICAFileSourceItem CreateCoachItem(string name, string localpath, Image preview, string localPdf);
        void Delete();
    }

    public interface ICAFileSourcePlugin : ICAPlugin
    {
        bool CreatePreviewImage { get; }
        bool CreatePDF { get; }
        ICAFileSourceItem RootItem { get; }

        ICAFileSourceItem GetItemById(int id);
        ICAFileSourceItem MoveItem(int id, int idNewParent);
    }
}
