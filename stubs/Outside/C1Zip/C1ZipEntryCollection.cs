/*
 * Stands for the entry collection of the ComponentOne Zip library (C1ZipFile.Entries, namespace
 * C1.C1Zip): finds, reads out, writes and removes the entries of a C1ZipFile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Ionic.Zip;

namespace C1.C1Zip
{
    public class C1ZipEntryCollection : IEnumerable
    {
        private readonly C1ZipFile owner;
        private List<C1ZipEntry> list;

        internal C1ZipEntryCollection(C1ZipFile owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return List.Count; }
        }

        public C1ZipEntry this[int index]
        {
            get { return List[index]; }
        }

        /// <summary>The entry named name (backslashes taken as slashes, case ignored), or null.</summary>
        public C1ZipEntry this[string name]
        {
            get {
                ZipEntry entry = owner.Zip[C1ZipFile.NormalizeName(name)];
                return entry != null ? new C1ZipEntry(owner, entry.FileName) : null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<C1ZipEntry>(List).GetEnumerator();
        }

        /// <summary>
        /// Stream that becomes the entry entryName (replacing one of that name) when it is closed.
        /// compress false stores the data as it is.
        /// </summary>
        public Stream OpenWriter(string entryName, bool compress)
        {
            owner.CheckOpen();
            return new EntryWriter(owner, entryName, compress);
        }

        /// <summary>Adds the file fileName as the entry entryName (replacing one of that name).</summary>
        public void Add(string fileName, string entryName)
        {
            owner.WriteEntry(entryName, File.ReadAllBytes(fileName), true, File.GetLastWriteTime(fileName));
        }

        /// <summary>Writes the data of the entry entryName to the file fileName.</summary>
        public void Extract(string entryName, string fileName)
        {
            ExtractEntry(this[entryName], fileName);
        }

        public void Extract(int index, string fileName)
        {
            ExtractEntry(this[index], fileName);
        }

        public void Remove(string entryName)
        {
            Remove(new string[] { entryName });
        }

        public void Remove(string[] entryNames)
        {
            foreach( string entryName in entryNames )
                owner.RemoveEntry(C1ZipFile.NormalizeName(entryName));
            owner.Changed();
        }

        public void Remove(int[] indices)
        {
            string[] entryNames = new string[indices.Length];
            for( int i = 0; i < indices.Length; i++ )
                entryNames[i] = this[indices[i]].FileName;
            Remove(entryNames);
        }

        /// <summary>Forgets the listed entries after the archive changed.</summary>
        internal void Reset()
        {
            list = null;
        }

        private List<C1ZipEntry> List
        {
            get {
                if( list == null ) {
                    list = new List<C1ZipEntry>();
                    foreach( ZipEntry entry in owner.Zip.Entries )
                        list.Add(new C1ZipEntry(owner, entry.FileName));
                }
                return list;
            }
        }

        private void ExtractEntry(C1ZipEntry entry, string fileName)
        {
            if( entry == null )
                throw new ArgumentException("No such zip entry.");
            File.WriteAllBytes(fileName, owner.ReadEntry(entry.Entry));
            File.SetLastWriteTime(fileName, entry.Date);
        }

        private class EntryWriter : MemoryStream
        {
            private C1ZipFile owner;
            private readonly string entryName;
            private readonly bool compress;

            public EntryWriter(C1ZipFile owner, string entryName, bool compress)
            {
                this.owner = owner;
                this.entryName = entryName;
                this.compress = compress;
            }

            protected override void Dispose(bool disposing)
            {
                if( disposing && owner != null ) {
                    C1ZipFile zipFile = owner;
                    owner = null;
                    zipFile.WriteEntry(entryName, ToArray(), compress, DateTime.Now);
                }
                base.Dispose(disposing);
            }
        }
    }
}
