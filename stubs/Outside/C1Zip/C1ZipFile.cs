/*
 * Stands for C1ZipFile of the ComponentOne Zip library (namespace C1.C1Zip), which no registry
 * here serves: the members the program calls (symbol packages, exchange files, the zipped web
 * page and the animation package), handed on to DotNetZip (Ionic.Zip).
 * Every change is written to the archive file at once, except between OpenBatch and the last
 * CloseBatch, which write it once; an entry written in a batch reads back its data before that.
 * Password applies to the entries written and read after it is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Ionic.Zip;

namespace C1.C1Zip
{
    public class C1ZipFile : IDisposable
    {
        private string fileName;
        private ZipFile zip;
        private C1ZipEntryCollection entries;
        private int batchLevel;
        private bool modified;
        // Data of the entries written since the archive file was last written: DotNetZip extracts
        // only what is in the file.
        private Dictionary<string, byte[]> pending = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public C1ZipFile()
        {
            entries = new C1ZipEntryCollection(this);
            Password = String.Empty;
            CompressionLevel = CompressionLevelEnum.DefaultCompression;
        }

        /// <summary>Opens the existing archive fileName.</summary>
        public C1ZipFile(string fileName)
            : this()
        {
            Open(fileName);
        }

        /// <summary>Password for the entries written and read from now on; empty for none.</summary>
        public string Password { get; set; }

        /// <summary>Compression of the entries written from now on.</summary>
        public CompressionLevelEnum CompressionLevel { get; set; }

        public C1ZipEntryCollection Entries
        {
            get { return entries; }
        }

        public void Open(string fileName)
        {
            Close();
            zip = ReadZip(fileName);
            this.fileName = fileName;
            entries.Reset();
        }

        /// <summary>Creates an empty archive at fileName (replacing any file there) and opens it.</summary>
        public void Create(string fileName)
        {
            Close();
            using( ZipFile newZip = new ZipFile() )
                newZip.Save(fileName);
            Open(fileName);
        }

        /// <summary>Writes pending changes and releases the archive file.</summary>
        public void Close()
        {
            if( zip != null ) {
                batchLevel = 0;
                Flush();
                zip.Dispose();
                zip = null;
            }
            fileName = null;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>Defers writing the archive file until the matching CloseBatch.</summary>
        public void OpenBatch()
        {
            CheckOpen();
            batchLevel++;
        }

        public void CloseBatch()
        {
            if( batchLevel > 0 && --batchLevel == 0 )
                Flush();
        }

        internal ZipFile Zip
        {
            get {
                CheckOpen();
                return zip;
            }
        }

        /// <summary>Adds or replaces the entry entryName with data, using Password and CompressionLevel.</summary>
        internal void WriteEntry(string entryName, byte[] data, bool compress, DateTime date)
        {
            ZipEntry entry = Zip.UpdateEntry(NormalizeName(entryName), data);
            pending[entry.FileName] = data;
            entry.CompressionLevel = compress ? GetZlibLevel(CompressionLevel) : Ionic.Zlib.CompressionLevel.None;
            if( !String.IsNullOrEmpty(Password) ) {
                entry.Encryption = EncryptionAlgorithm.PkzipWeak;
                entry.Password = Password;
            }
            entry.LastModified = date;
            Changed();
        }

        internal void RemoveEntry(string entryName)
        {
            Zip.RemoveEntry(entryName);
            pending.Remove(entryName);
        }

        /// <summary>Reads the whole entry, decrypting it with Password if it is encrypted.</summary>
        internal byte[] ReadEntry(ZipEntry entry)
        {
            byte[] data;
            if( pending.TryGetValue(entry.FileName, out data) )
                return (byte[])data.Clone();
            using( MemoryStream memStream = new MemoryStream() ) {
                if( entry.UsesEncryption )
                    entry.ExtractWithPassword(memStream, Password);
                else
                    entry.Extract(memStream);
                return memStream.ToArray();
            }
        }

        /// <summary>Writes the archive file now, unless a batch is open.</summary>
        internal void Changed()
        {
            modified = true;
            entries.Reset();
            if( batchLevel == 0 )
                Flush();
        }

        internal static string NormalizeName(string entryName)
        {
            return entryName.Replace('\\', '/');
        }

        private void Flush()
        {
            if( !modified )
                return;

            // DotNetZip skips the save when only entry comments changed; setting the archive
            // comment marks the archive changed. It writes a temporary file and puts it in place
            // of the archive; the archive is then read again, so the entries stand on the written
            // file.
            zip.Comment = zip.Comment;
            zip.Save();
            pending.Clear();
            zip.Dispose();
            zip = ReadZip(fileName);
            modified = false;
            entries.Reset();
        }

        private static ZipFile ReadZip(string fileName)
        {
            ZipFile newZip = ZipFile.Read(fileName);
            newZip.AlternateEncoding = Encoding.UTF8;
            newZip.AlternateEncodingUsage = ZipOption.AsNecessary;
            return newZip;
        }

        internal void CheckOpen()
        {
            if( zip == null )
                throw new InvalidOperationException("The zip file is not open.");
        }

        private static Ionic.Zlib.CompressionLevel GetZlibLevel(CompressionLevelEnum level)
        {
            switch( level ) {
                case CompressionLevelEnum.BestSpeed:
                    return Ionic.Zlib.CompressionLevel.BestSpeed;
            }
            return Ionic.Zlib.CompressionLevel.Default;
        }
    }
}
