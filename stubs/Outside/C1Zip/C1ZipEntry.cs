/*
 * Stands for C1ZipEntry of the ComponentOne Zip library (namespace C1.C1Zip): one entry of a
 * C1ZipFile, found again by its name in the DotNetZip archive each time it is used.
 */
using System;
using System.IO;

using Ionic.Zip;

namespace C1.C1Zip
{
    public class C1ZipEntry
    {
        private readonly C1ZipFile owner;
        private readonly string fileName;

        internal C1ZipEntry(C1ZipFile owner, string fileName)
        {
            this.owner = owner;
            this.fileName = fileName;
        }

        /// <summary>Name in the archive, with forward slashes.</summary>
        public string FileName
        {
            get { return fileName; }
        }

        public string Comment
        {
            get { return Entry.Comment; }
            set {
                Entry.Comment = value;
                owner.Changed();
            }
        }

        public DateTime Date
        {
            get { return Entry.LastModified; }
        }

        public bool IsEncrypted
        {
            get { return Entry.UsesEncryption; }
        }

        /// <summary>
        /// Stream over the entry's data, decrypted with the file's Password as it is now; it stays
        /// readable when the Password or the archive changes afterwards.
        /// </summary>
        public Stream OpenReader()
        {
            return new MemoryStream(owner.ReadEntry(Entry), false);
        }

        internal ZipEntry Entry
        {
            get {
                ZipEntry entry = owner.Zip[fileName];
                if( entry == null )
                    throw new InvalidOperationException("The zip entry " + fileName + " no longer exists.");
                return entry;
            }
        }
    }
}
