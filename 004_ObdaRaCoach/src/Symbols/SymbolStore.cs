/*
 * Stores symbol images and their XML index, through an abstract base and a store backed by a
 * folder. Callers open a store, read or write image streams by file name, and read or write the
 * index document; its /coachsym/symlib/sym/image elements name those files. The base class sets
 * encryption flags from an index in InitProtection, compares a candidate index with the stored
 * one, and collects the referenced files. DeleteUnusedSymbols uses that set to remove every other
 * file in the folder. The folder store resolves names against the directory of its index file. Its
 * parameterless instance, shared as ExternalSymbolStore, has no index and uses file names as
 * given.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Xml.XPath;

using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Symbols
{
	#region SymbolStore
	public abstract class SymbolStore
	{
		public abstract SymbolStoreBatch Open(bool forWriting);
		public abstract void Close();

		public abstract string FileName { get; }
		public abstract bool IsWritable { get; }

		public abstract Stream ReadSymbol(string file);
		public abstract void WriteSymbol(ref string dstFile, Stream srcStream);
		public abstract void DeleteSymbol(string file);
		public abstract void DeleteUnusedSymbols();

		public abstract XmlDocument ReadIndex();
		public abstract XmlDocument ReadIndexTranslation();
		public abstract void WriteIndex(XmlDocument index);
		public abstract void UpdateEncryption();

		[Flags]
		private enum EncryptionFlags
		{
			None             = 0,
			EncryptIndex      = 1,
			EncryptSymbols    = 2
		}

		public event EventHandler OpenStore;

		/// <summary>
		/// Returns true when newIndex differs from the stored index, and also when the stored index
		/// can't be read: an exception or a null result counts as modified. With ignoreUserData,
		/// both documents first pass through ExtractIndexContents, so only what that transform
		/// keeps is compared.
		/// </summary>
		public bool IsModifiedIndex(XmlDocument newIndex, bool ignoreUserData)
		{
			XmlDocument oldIndex = null;
			try {
				oldIndex = ReadIndex();
			} catch {}
			if (oldIndex == null)
				return true;
			if (ignoreUserData)
			{
				oldIndex = SymbolIndexManager.Instance.ExtractIndexContents(oldIndex);
				newIndex = SymbolIndexManager.Instance.ExtractIndexContents(newIndex);
			}
			return (SymbolIndexManager.Instance.IsDifferentXmlElt(oldIndex.DocumentElement, newIndex.DocumentElement));
		}

		/// <summary>
		/// The flags are reset first, so calling again with a plainer index clears earlier bits.
		/// Example: a symcoll whose protection element has an access attribute sets both flags; one
		/// with only a sport attribute sets just EncryptIndex.
		/// </summary>
		public void InitProtection(XmlDocument index)
		{
			encryptionFlags = EncryptionFlags.None;

			XmlElement xmlEltSymColl = (XmlElement) index.SelectSingleNode("/coachsym/symcoll");
			if (xmlEltSymColl != null)
			{
				// Set a flag if proprietary attributes exist.
				if (xmlEltSymColl.HasAttribute("sport"))
					encryptionFlags |= EncryptionFlags.EncryptIndex;
				XmlElement xmlEltProtection = (XmlElement) xmlEltSymColl.SelectSingleNode("protection");
				if (xmlEltProtection != null)
				{
					encryptionFlags |= EncryptionFlags.EncryptIndex;
					if (xmlEltProtection.HasAttribute("access"))
						encryptionFlags |= EncryptionFlags.EncryptSymbols;
				}
			}
		}

		protected string GetTranslationFileName(string lang)
		{
			return string.Format("{0}.{1}.xml", translationFilePrefix, lang);
		}

		/// <summary>
		/// Accepts only the prefix, a dot, two characters, a dot and xml, compared without case.
		/// Example: "translation.de.xml" has length 18 = 11 + 7, dots at 11 and 14, and "xml" from
		/// 15, so it passes; "translation.deu.xml" fails on length.
		/// </summary>
		protected bool IsTranslationFile(string fileName)
		{
			// test length
			if (fileName.Length != translationFilePrefix.Length + 7)
				return false;
			// test position of '.' characters
			if ((fileName[translationFilePrefix.Length] != '.') 
				|| (fileName[translationFilePrefix.Length+3] != '.'))
				return false;
			// test begin of file name
			if (string.Compare(fileName, 0, translationFilePrefix, 0, translationFilePrefix.Length, true) != 0)
				return false;
			// test end of file name
			if (string.Compare(fileName, translationFilePrefix.Length+4, "xml", 0, 3, true) != 0)
				return false;

			return true;
		}

		/// <summary>
		/// Copies from the current position of srcStream to its end, and needs srcStream.Length to
		/// be supported.
		/// </summary>
		protected static void CopyStream(Stream targetStream, Stream srcStream)
		{
			// Example: a 10000-byte source gets a 32768-byte buffer, and a 5000-byte one gets
			// 4096.
			uint bufLength = (uint) (srcStream.Length > 8192L ? 32768 : 4096);
			byte[] buf = new byte[bufLength];
			int count;
			while ((count = srcStream.Read(buf, 0, buf.Length)) > 0)
				targetStream.Write(buf, 0, count);
		}

		/// <summary>
		/// The keys are lowercased file names, so lookups ignore case; the values are only markers.
		/// Returns null when ReadIndex does, and any exception from ReadIndex passes on to the
		/// caller.
		/// </summary>
		protected Hashtable GetFilesInUse()
		{
			XmlDocument xmlDocIndex = ReadIndex();
			if (xmlDocIndex == null)
				return null;

			XmlNodeList xmlEltList = xmlDocIndex.SelectNodes("/coachsym/symlib/sym/image");
			Hashtable filesInUse = new Hashtable(xmlEltList.Count + 1);

			// index file is in use
			filesInUse[indexFileName.ToLower()] = 1;

			string file;
			foreach (XmlElement xmlEltImage in xmlEltList)
			{
				file = xmlEltImage.GetAttribute("file");
				if (file.Length != 0)
					filesInUse[file.ToLower()] = 1;
			}

			return filesInUse;
		}

		protected void OnOpenStore()
		{
			if (OpenStore != null)
				OpenStore(this, EventArgs.Empty);
		}

		protected bool MustEncryptIndex
		{
			get { return ((encryptionFlags & EncryptionFlags.EncryptIndex) != 0); }
		}
		protected bool MustEncryptSymbols
		{
			get { return ((encryptionFlags & EncryptionFlags.EncryptSymbols) != 0); }
		}

		protected const string indexFileName = "index.xml";
		protected const string neutralTranslationLanguage = "de";
		private const string translationFilePrefix = "translation";

		private EncryptionFlags encryptionFlags;

		protected SymbolStore()
		{
		}
	}
	#endregion



	#region SymbolStoreFile
	public class SymbolStoreFile : SymbolStore
	{
		// constructors
		public SymbolStoreFile()
		{
		}
		public SymbolStoreFile(string indexFile)
		{
			this.indexFile = indexFile;
		}

		#region ExternalSymbolStore / indexFile
		/// <summary>
		/// Created on first access and never replaced. Its empty index path makes it not writable
		/// and leaves SymbolPath empty.
		/// </summary>
		public static SymbolStoreFile ExternalSymbolStore
		{
			get { 
				if (externalSymbolStore == null)
					externalSymbolStore = new SymbolStoreFile();
				return externalSymbolStore;
			}
		}
		#endregion

		#region class functions
		public override bool Equals(object obj)
		{
			if (obj == this)
				return true;
			SymbolStoreFile fileStore = obj as SymbolStoreFile;
			if (fileStore == null)
				return false;
			return (string.Compare(this.indexFile, fileStore.indexFile, true) == 0);
		}
		public override int GetHashCode()
		{
			return this.indexFile.ToLower().GetHashCode();
		}

		/// <summary>
		/// Empty for a store without an index file. Path.Combine then returns file names unchanged,
		/// so ReadSymbol opens them as absolute paths or relative to the working directory.
		/// </summary>
		private string SymbolPath
		{
			get
			{
				if (indexFile.Length == 0)
					return string.Empty;
				return Path.GetDirectoryName(indexFile);
			}
		}
		#endregion

		#region open, close, IO index
		public override SymbolStoreBatch Open(bool forWriting)
		{
			return new SymbolStoreBatch(this);
		}

		public override void Close()
		{
		}

		public override string FileName
		{
			get { return indexFile; }
		}

		public override bool IsWritable
		{
			get { return indexFile.Length != 0; }
		}

		public override Stream ReadSymbol(string file)
		{
			string fullPath = Path.Combine(SymbolPath, file);
			if (!File.Exists(fullPath))
				return null;
			return File.Open(fullPath, FileMode.Open, FileAccess.Read);
		}

		/// <summary>
		/// Only the file-name part of dstFile is kept, so the image always lands in the store
		/// folder.
		/// </summary>
		public override void WriteSymbol(ref string dstFile, Stream srcStream)
		{
			CheckWritable();
			string symbolPath = SymbolPath;
			string path = Path.Combine(symbolPath, Path.GetFileName(dstFile));
			// NameMgr.CheckDupName gets the files already in the folder and may change path. The
			// final name goes back through dstFile so the caller can record it. With a null
			// srcStream the name is still chosen, but no file is created.
			NameMgr.CheckDupName(ref path, true, Directory.GetFiles(symbolPath), true);
			if (srcStream != null)
			{
				using (FileStream fileStream = File.Create(path))
					SymbolStore.CopyStream(fileStream, srcStream);
			}
			dstFile = Path.GetFileName(path);
		}

		public override void DeleteSymbol(string file)
		{
			CheckWritable();
			string path = Path.Combine(SymbolPath, file);
			if (File.Exists(path))
				File.Delete(path);
		}

		/// <summary>
		/// Deletes every file in the index folder that no image element names, that isn't the index
		/// file and that doesn't match the translation pattern. Names are compared ignoring case.
		/// Nothing is deleted when ReadIndex returns null, and an exception from it stops the
		/// method before any file is touched.
		/// </summary>
		public override void DeleteUnusedSymbols()
		{
			CheckWritable();
			Hashtable filesInUse = GetFilesInUse();
			if (filesInUse == null)
				return;
			string symbolPath = SymbolPath;
			foreach (string file in Directory.GetFiles(symbolPath))
			{
				string fileName = Path.GetFileName(file);
				if (!filesInUse.ContainsKey(fileName.ToLower()) && !IsTranslationFile(fileName))
					File.Delete(file);
			}
		}

		/// <summary>
		/// A missing folder gives null, while an existing folder without the file throws
		/// FileNotFoundException. A store with no index path throws InvalidOperationException from
		/// GetIndexFileName.
		/// </summary>
		public override XmlDocument ReadIndex()
		{
			string indexFileName = GetIndexFileName();
			if (!Directory.Exists(Path.GetDirectoryName(indexFileName)))
				return null;
			if (!File.Exists(indexFileName))
				throw new FileNotFoundException();
			XmlDocument doc = new XmlDocument();
			doc.Load(indexFileName);
			return doc;
		}

		public override XmlDocument ReadIndexTranslation()
		{
			return null;	// translation file is not supported any more
		}

		public override void WriteIndex(XmlDocument index)
		{
			index.Save(GetIndexFileName());
		}
		#endregion

		#region UpdateEncryption
		public override void UpdateEncryption()
		{
		}
		#endregion

		#region private functions
		private void CheckWritable()
		{
			if (!IsWritable)
				throw new InvalidOperationException();
		}

		private string GetIndexFileName()
		{
			if (indexFile.Length == 0)
				throw new InvalidOperationException();
			return indexFile;
		}
		#endregion

		#region private data
		private static SymbolStoreFile externalSymbolStore;
		private string indexFile = string.Empty;
		#endregion
	}
	#endregion
}
