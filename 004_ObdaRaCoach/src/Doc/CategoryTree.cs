/*
 * In-memory tree of document categories, read from and written back to an IDocDS. The tree loads
 * lazily: Load reads it only once, Reload always rereads it and drops pending deletions, and Free
 * discards both so the next Load reads again. DeleteCategory detaches a node at once but only
 * queues it for the store. Save first deletes the queued categories through the data source, then
 * writes the whole tree. DbTree is a shared instance over a DocDSDb.
 */
using System.Xml;
using System.Data;
using System.Collections;
using ObdaRa.Shared.Tools;
using ObdaRa.Coach.Options;

namespace ObdaRa.Coach.Doc
{
	public class CategoryTree
	{
        /// <summary>
        /// Created on first access of DbTree and reused after that.
        /// </summary>
        static CategoryTree dbTree = null;

        private IDocDS docDS;
        private Category root = null;
        private ArrayList deletedCat = null;

        public CategoryTree(IDocDS docDS)
        {
            this.docDS = docDS;
        }

        public void Free()
        {
            root = null;
            deletedCat = null;
        }

        public static CategoryTree DbTree
        {
            get {
                if (dbTree == null) {
                    DocDSDb docDS = new DocDSDb();
                    dbTree = new CategoryTree(docDS);
                }
                return dbTree;
            }
        }

        public bool IsLoaded
        {
            get { return (root != null); }
        }

        public void Load()
        {
            if (root == null) {
                Reload();
            }
        }

        public void Reload()
        {
            XmlNode xmlCats = docDS.ReadCategories();
            Category docCats = new Category();
            docCats.LoadTree(xmlCats);
            root = docCats;

            if (deletedCat != null) {
                deletedCat.Clear();
            }
        }

        public Category Root
        {
            get {
                return root;
            }
        }

        public Category FindCategoryById(int idCat)
        {
            Load();
            return root.FindCategoryById(idCat);
        }

        /// <summary>
        /// Maps a category from another tree onto this one by walking up its parents. A top-level
        /// category maps to this root. Each level below is matched by Code among the mapped
        /// parent's children, or copied and appended if none matches. For a source path root, A, B,
        /// importing B first imports A under root, then finds or adds B under A. Uses root as it
        /// stands, without calling Load.
        /// </summary>
        public Category ImportCategory(Category cat)
        {
            if (cat == null) {
                return null;
            }

            Category parentCat = cat.Parent;
            if (parentCat == null) {
                return root;
            }

            parentCat = ImportCategory(parentCat);

            foreach (Category subCat in parentCat.Children) {
                if (subCat.Code == cat.Code) {
                    return subCat;
                }
            }

            Category newSubCat = new Category(cat);
            parentCat.AppendChild(newSubCat);
            return newSubCat;
        }

        public void Save()
        {
            // A tree that has not been loaded saves nothing.
            if (!IsLoaded) {
                return;
            }

            DataSet docInfoDS = new DataSet("categories");

            DocSchema.ReadXmlSchemaCategory(docInfoDS);

            DataTable catTable = docInfoDS.Tables["category"];

            // Queued deletions are applied before the tree is written.
            if (deletedCat != null) {
                foreach (Category cat in deletedCat) {
                    cat.DeleteFrom(docDS, catTable);
                }
                deletedCat.Clear();
            }

            root.SaveTo(docDS, catTable);
        }

        public bool DeleteCategory(Category cat)
        {
            if (cat == null) {
                return false;
            }

            if (cat.IsRoot) {
                return false;
            }

            Category parent = cat.Parent;
            parent.RemoveChild(cat);

            // A category whose Id is 0 is removed from memory only and is never passed to
            // DeleteFrom.
            if (cat.Id != 0) {
                if (deletedCat == null) {
                    deletedCat = new ArrayList();
                }

                deletedCat.Add(cat);
            }

            return true;
        }
    }
}
