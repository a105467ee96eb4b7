/*
 * Describes one drawing symbol: its ids within a collection, its display settings, and an image
 * read from the SymbolStore it belongs to. A symbol comes from an index sym element through Load,
 * from a bare file path read through ExternalSymbolStore, or from Clone. Save writes it back as a
 * sym element, first copying its image into the target store when that store differs. GetImage
 * loads images on demand and keeps them in SymbolCache under the symbol, and a failed load is
 * remembered until File changes. SymbolKey pairs the collection id with the symbol id.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;

using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared;
using ObdaRa.Shared.Utils;

namespace ObdaRa.Coach.Symbols
{
	#region SymbolKey
	public struct SymbolKey
	{
		public SymbolKey(int idSymColl, int idSym)
		{
			this.idSymColl = idSymColl;
			this.idSym = idSym;
		}
		public SymbolKey(Symbol symbol)
		{
			this.idSymColl = symbol.SymCollId;
			this.idSym = symbol.Id;
		}

		public int SymCollId { get { return idSymColl; } }
		public int SymId { get { return idSym; } }

		public bool IsEmpty { get { return (idSym == 0) && (idSymColl == 0); } }

		public override string ToString()
		{
			return string.Format("{0} from {1}", idSym, idSymColl);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is SymbolKey))
				return false;
			SymbolKey key = (SymbolKey) obj;
			return (this.idSymColl == key.idSymColl) 
				&& (this.idSym == key.idSym);
		}

		public override int GetHashCode()
		{
			// Puts the collection id in the high bits and the low 16 bits of the symbol id below
			// it. Example: collection 3 and symbol 5 give 0x30005 = 196613.
			return (this.idSymColl << 16) | (this.idSym & 0xFFFF);
		}

		private int idSymColl;
		private int idSym;
	}
	#endregion



	#region Symbol
	public class Symbol : ICloneable
	{
		#region constructors
		public Symbol()
		{
			InitDefault();
		}
		/// <summary>
		/// The name defaults to the file name without its extension, so "ball.png" gives "ball".
		/// </summary>
		public Symbol(string file)
		{
			InitDefault();
			m_file = file;
			this.Name = Path.GetFileNameWithoutExtension(file);
		}
		public Symbol(XmlElement xmlElt, XmlDocument xmlTrans, SymbolLib symLib, SymbolStore store)
		{
			Load(xmlElt, xmlTrans, symLib, store);
		}
		#endregion

		private void InitDefault()
		{
			m_symbolStore = SymbolStoreFile.ExternalSymbolStore;
		}

		#region Load
		/// <summary>
		/// Reads only the attributes present in the element and keeps field defaults for the
		/// others. A malformed number or boolean throws from XmlConvert.
		/// </summary>
		private void Load(XmlElement xmlElt, XmlDocument xmlTrans, SymbolLib symLib, SymbolStore store)
		{
			m_symLib = symLib;
			m_symbolStore = store;

			XmlAttribute xmlAttr;
			xmlAttr = xmlElt.GetAttributeNode("id");
			if (xmlAttr != null)
				m_id = XmlConvert.ToInt32(xmlAttr.Value);
			m_name = xmlElt.GetAttribute("name");
			m_description = xmlElt.GetAttribute("description");

			// test for translation of name and description
			if ((xmlTrans != null) && (m_id != 0))
			{
				// The lookup is skipped when the symbol has no id. Example: a translation entry
				// with orgName "Cone" applies only while the index name is still "Cone".
				XmlElement xmlEltTransSym = (XmlElement) xmlTrans.SelectSingleNode(
					string.Format("/coachsym/symlib/sym[@id={0}]", m_id));
				if (xmlEltTransSym != null)
				{
					// test if original name is the same as in translation; if not: 
					// symbol has been changed since the generation of translation
					if (xmlEltTransSym.GetAttribute("orgName") == m_name)
						m_nameTrans = xmlEltTransSym.GetAttribute("name");
					if (xmlEltTransSym.GetAttribute("orgDescription") == m_description)
						m_descriptionTrans = xmlEltTransSym.GetAttribute("description");
				}
			}

			// XmlConvert.ToBoolean accepts only lowercase true or false, or 1 or 0, so "True"
			// would throw without ToLower.
			xmlAttr = xmlElt.GetAttributeNode("active");
			if (xmlAttr != null)
				m_active = XmlConvert.ToBoolean(xmlAttr.Value.ToLower());
			xmlAttr = xmlElt.GetAttributeNode("defaultwidth");
			if (xmlAttr != null)
				m_insertSize.Width = XmlConvert.ToInt32(xmlAttr.Value);
			xmlAttr = xmlElt.GetAttributeNode("defaultheight");
			if (xmlAttr != null)
				m_insertSize.Height = XmlConvert.ToInt32(xmlAttr.Value);
			xmlAttr = xmlElt.GetAttributeNode("group");
			if (xmlAttr != null)
				m_isGroup = XmlConvert.ToBoolean(xmlAttr.Value);
			xmlAttr = xmlElt.GetAttributeNode("angle");
			if (xmlAttr != null)
				m_angle = XmlConvert.ToInt32(xmlAttr.Value);
			xmlAttr = xmlElt.GetAttributeNode("flip");
			if (xmlAttr != null)
			{
				int flags = XmlConvert.ToInt32(xmlAttr.Value);
				// Only the two flip bits are kept; for example, 7 becomes 3, meaning both flips.
				m_flipFlags = (FlipFlags) (flags & 3);
			}

			XmlNode xmlNode = xmlElt.SelectSingleNode("image/@file");
			if (xmlNode != null)
				m_file = xmlNode.Value;
			m_colorSubst = ColorSubstitution.FromXMLNode(xmlElt.SelectSingleNode("colorSubst"));
		}
		#endregion

		#region Save
		/// <summary>
		/// Returns true when the symbol itself changed: InitId assigned an id, or the image was
		/// copied into targetStore, possibly under a new name written back to m_file. Id, name,
		/// active and image are always written; other attributes only when they differ from their
		/// defaults. The untranslated m_name is saved, and every call appends a new sym element.
		/// </summary>
		public bool Save(XmlElement xmlEltSymLib, SymbolStore targetStore)
		{
			bool changed = InitId(false);

			if (!targetStore.Equals(m_symbolStore))	// no conversions between different stores
			{
				// The source store stays open around the read, and the stream is disposed before
				// m_symbolStore switches to targetStore.
				using (m_symbolStore.Open(false)) {
					using (Stream stream = m_symbolStore.ReadSymbol(m_file)) {
						targetStore.WriteSymbol(ref m_file, stream);
					}
				}
				m_symbolStore = targetStore;
				changed = true;
			}

			XmlDocument xmlDoc = xmlEltSymLib.OwnerDocument;
			XmlElement xmlElt = xmlDoc.CreateElement("sym");
			xmlElt.SetAttribute("id", XmlConvert.ToString(m_id));
			xmlElt.SetAttribute("name", m_name);
			if ((m_description != null) && (m_description.Length != 0))
				xmlElt.SetAttribute("description", m_description);
			xmlElt.SetAttribute("active", XmlConvert.ToString(m_active));
			if (m_isGroup)
				xmlElt.SetAttribute("group", XmlConvert.ToString(m_isGroup));
			// Size.IsEmpty is true only when both sides are zero, so one nonzero side writes both
			// attributes.
			if (!m_insertSize.IsEmpty)
			{
				xmlElt.SetAttribute("defaultwidth", XmlConvert.ToString(m_insertSize.Width));
				xmlElt.SetAttribute("defaultheight", XmlConvert.ToString(m_insertSize.Height));
			}
			if (m_angle != 0)
				xmlElt.SetAttribute("angle", XmlConvert.ToString(m_angle));
			if (m_flipFlags != 0)
				xmlElt.SetAttribute("flip", XmlConvert.ToString((int)m_flipFlags));
			XmlElement xmlEltImage = xmlDoc.CreateElement("image");
			xmlEltImage.SetAttribute("file", Path.GetFileName(m_file));
			xmlElt.AppendChild(xmlEltImage);
			if ((m_colorSubst != null) && (!m_colorSubst.IsEmpty))
				xmlElt.AppendChild(m_colorSubst.MakeXMLNode(xmlDoc));
			xmlEltSymLib.AppendChild(xmlElt);

			return changed;
		}
		#endregion

		#region class functions
		/// <summary>
		/// The store's hash goes in the upper bits, and the id goes in the lower 16 bits, or the
		/// name's hash when no id is assigned.
		/// </summary>
		public override int GetHashCode()
		{
			int hash;
			if (m_id > 0)
				hash = m_id.GetHashCode();
			else
				hash = m_name.GetHashCode();
			return (m_symbolStore.GetHashCode() << 16) | (hash & 0xFFFF);
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
				return true;
			Symbol other = obj as Symbol;
			if (other == null)
				return false;
			return (other.m_id == m_id) 
				&& (other.m_name == m_name)
				&& (other.m_symbolStore.Equals(m_symbolStore));
		}
		#endregion

		#region misc properties
		// Name
		public string Name
		{
			// Prefers the translated name that Load accepted, and falls back to the stored name.
			get 
			{
				if (m_nameTrans.Length != 0)
					return m_nameTrans;
				return m_name;
			}
			set 
			{ 
				// Null becomes empty. A real change drops the translation, which belonged to the
				// old text.
				string name = value != null ? value : string.Empty;
				if (m_name != name)
				{
					m_name = name;
					m_nameTrans = string.Empty;
				}
			}
		}

		// Description
		public string Description
		{
			get 
			{
				if (m_descriptionTrans.Length != 0)
					return m_descriptionTrans;
				return m_description;
			}
			set 
			{ 
				string description = value != null ? value : string.Empty;
				if (m_description != description)
				{
					m_description = description;
					m_descriptionTrans = string.Empty;
				}
			}
		}

		// Id
		public int Id
		{
			get { return m_id; }
			// Values of zero or less become 0, which InitId treats as unassigned.
			set { m_id = (value > 0) ? value : 0; }
		}

		// InitId
		public bool InitId(bool force)
		{
			// Asks the library's collection for a new id when none is set or force is true.
			// Without a library or collection, nothing changes and false is returned.
			if ((m_id == 0) || force)
			{
				if ((m_symLib != null) && (m_symLib.SymLibColl != null))
				{
					m_id = m_symLib.SymLibColl.RequestSymId();
					return true;
				}
			}
			return false;
		}

		// SymCollId
		public int SymCollId
		{
			// The owning collection's id wins when it is nonzero, so m_idSymColl, set here or
			// through Key, is used only when there is no such id.
			get 
			{
				if ((m_symLib != null) && (m_symLib.SymLibColl != null)
					&& (m_symLib.SymLibColl.Id != 0))
					return m_symLib.SymLibColl.Id;
				return m_idSymColl;
			}
			set { m_idSymColl = (value > 0) ? value : 0; }
		}

		// Key
		public SymbolKey Key
		{
			get { return new SymbolKey(this); }
			set 
			{
				m_id = value.SymId;
				m_idSymColl = value.SymCollId;
			}
		}

		// IsActive
		public bool IsActive
		{
			get { return m_active; }
			set { m_active = value; }
		}

		// SymbolLib
		public SymbolLib SymbolLib
		{
			get { return m_symLib; }
			set { m_symLib = value; }
		}
		#endregion

		#region File
		public string File
		{
			get { return m_file; }
			set 
			{ 
				string file = value != null ? value : string.Empty;
				// The comparison ignores case, so a change of case alone keeps the cached image
				// and the store. A real change resets the failure flag and reads the new path
				// through ExternalSymbolStore.
				if (string.Compare(m_file, file, true) != 0)
				{
					m_file = file;
					m_invalidImage = false;
					// The cache entry is cleared while the old store is still set, because
					// GetHashCode and Equals depend on m_symbolStore.
					SymbolCache.Instance[this] = null;
					m_symbolStore = SymbolStoreFile.ExternalSymbolStore;
				}
			}
		}
		#endregion

		#region Image
		/// <summary>
		/// Copies the whole file into a MemoryStream before decoding, because Image.FromStream
		/// needs its stream to stay open as long as the image lives, and the store stream is
		/// disposed on return.
		/// </summary>
		private Image ReadImage()
		{
			if (m_file.Length == 0)
				return null;

			using (m_symbolStore.Open(false)) {
				using (Stream stream = m_symbolStore.ReadSymbol(m_file)) {
					if (stream == null)
						return null;

					// Twice the file length, kept between 4096 and 32768: a 3000-byte file gives
					// 6000, 1000 bytes give 4096, and 20000 bytes give 32768.
					int bufSize = Math.Max(4096, (int) Math.Min(32768L, stream.Length << 1));
					byte[] buf = new byte[bufSize];

					MemoryStream tempStream = new MemoryStream(bufSize);
					int count;
					while ((count = stream.Read(buf, 0, bufSize)) > 0)
						tempStream.Write(buf, 0, count);
					tempStream.Seek(0, SeekOrigin.Begin);

					return Image.FromStream(tempStream);
				}
			}
		}
		#endregion

		#region misc properties

		// GetImage
		public Image GetImage()
		{
			// A failure sticks: once m_invalidImage is set, later calls return null until File
			// changes. Exceptions from reading or decoding are swallowed and count as a failure.
			if (m_invalidImage)
				return null;

			Image image = SymbolCache.Instance[this];
			if (image == null)
			{
				try {
					image = ReadImage();
				} catch (Exception) {}
				if (image != null)
					SymbolCache.Instance[this] = image;
				else
					m_invalidImage = true;
			}
			return image;
		}

		// IsInvalidImage
		public bool IsInvalidImage
		{
			get { return GetImage() == null; }
		}

		// Angle
		public int Angle
		{
			get { return m_angle; }
			set { m_angle = value; }
		}

		// FlipHorz/..Vert
		public bool FlipHorz
		{
			get { return (m_flipFlags & FlipFlags.Horz) != 0; }
			set 
			{
				if (value)
					m_flipFlags |= FlipFlags.Horz;
				else
					m_flipFlags &= (~ FlipFlags.Horz);
			}
		}
		public bool FlipVert
		{
			get { return (m_flipFlags & FlipFlags.Vert) != 0; }
			set 
			{
				if (value)
					m_flipFlags |= FlipFlags.Vert;
				else
					m_flipFlags &= (~ FlipFlags.Vert);
			}
		}

		// Scale
		public float Scale
		{
			get { return m_scale; }
			set { m_scale = value; }
		}

		// TransparencyValue
		public byte TransparencyValue
		{
			// Maps the 0..1 fraction to 0..255 and truncates; the default 1.0 gives 255.
			get { return (byte) (m_transparency * 255); }
			set { m_transparency = ((float) value) / 255; }
		}

		// Bounds
		public Rectangle Bounds
		{
			get { 
				Image image = GetImage();
				if (image == null)
					return Rectangle.Empty;
				else
					return new Rectangle(new Point(0, 0), image.Size);
			}
		}

		//InsertSize
		public Size InsertSize
		{
			// Falls back to the image size when no default size is set, and to 0 by 0 when no
			// image can be read.
			get { 
				if (m_insertSize.IsEmpty)
					return this.Bounds.Size;
				return m_insertSize;
			}
			set { m_insertSize = value; }
		}
		public static Size DefaultInsertSize { get { return new Size(32, 32); } }

		// IsGroup
		public bool IsGroup
		{
			get { return m_isGroup; }
			set { m_isGroup = value; }
		}

		// ColorSubstitution
		public ColorSubstitution ColorSubstitution
		{
			get { return m_colorSubst; }
			set { m_colorSubst = value; }
		}
		#endregion

		#region GetIcon
		public Bitmap GetIcon(Size sz)
		{
			return GetIcon(sz, Color.Transparent);
		}
		public Bitmap GetIcon(Size sz, Color transparentColor)
		{
			// The color attributes are built only when the image isn't known to be invalid. They
			// are disposed after the bitmap is made, even if that throws, and the angle is passed
			// negated.
			ImageAttributes attribs = null;
			if ((m_colorSubst != null) && !m_invalidImage)
				attribs = m_colorSubst.GetImageAttributes();
			try {
				return ImageHelper.GetBitmapFixedSize(
					GetImage(), sz.Width, sz.Height, 
					-m_angle, FlipHorz,
					FlipVert, transparentColor, attribs);
			} finally {
				if (attribs != null)
					attribs.Dispose();
			}
		}
		#endregion

		#region ICloneable
		public virtual object Clone()
		{
			Symbol newSym = new Symbol();
			newSym.InitValuesFrom(this, true);
			return newSym;
		}

		/// <summary>
		/// Name and Description are read through their getters, so a translated text becomes the
		/// clone's base text, with no translation.
		/// </summary>
		private void InitValuesFrom(Symbol sym, bool deepCopy)
		{
			m_name = sym.Name;
			m_nameTrans = string.Empty;
			m_description = sym.Description;
			m_descriptionTrans = string.Empty;
			m_scale = sym.m_scale;
			m_symLib = sym.m_symLib;
			m_symbolStore = sym.m_symbolStore;
			m_angle = sym.m_angle;
			m_flipFlags = sym.m_flipFlags;
			m_id = sym.m_id;
			m_file = sym.m_file;
			m_active = sym.m_active;
			m_isGroup = sym.m_isGroup;
			m_insertSize = sym.m_insertSize;

			if (deepCopy && (sym.m_colorSubst != null))
				m_colorSubst = (ColorSubstitution) sym.m_colorSubst.Clone();
			else
				m_colorSubst = sym.m_colorSubst;
		}
		#endregion

		#region private data
		private string m_name = string.Empty;
		private string m_description = string.Empty;
		private string m_nameTrans = string.Empty;
		private string m_descriptionTrans = string.Empty;
		private string m_file = string.Empty;
		private int m_id = 0;
		private int m_idSymColl = 0;
		private bool m_active = true;
		private int m_angle = 0;
		private enum FlipFlags {
			Horz = 1,
			Vert = 2
		};
		private FlipFlags m_flipFlags = 0;
		private float m_transparency = 1.0f;
		private float m_scale = 1.0f;
		private ColorSubstitution m_colorSubst = null;
		private Size m_insertSize = Size.Empty;
		private bool m_isGroup = false;

		private SymbolLib m_symLib = null;
		private SymbolStore m_symbolStore = null;

		private bool m_invalidImage = false;
		#endregion
	}
	#endregion
}
