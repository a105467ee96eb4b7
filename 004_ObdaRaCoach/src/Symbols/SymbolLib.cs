/*
 * Represents one named library of symbols inside a SymbolLibCollection, with an active flag and
 * two square button sizes, one for previews and one for the symbol palette. A library is built
 * from a symlib element of the collection's index: it takes a translated name from the translation
 * index and creates a Symbol for each sym child. Save writes it back as a symlib element and
 * reports whether any symbol needs the index rewritten. All sizes are clamped to 18–128, and
 * setting either side sets both.
 */
using System;
using System.Xml;
using System.Collections;

using ObdaRa.Shared.Tools.Collections;


namespace ObdaRa.Coach.Symbols
{
    public class SymbolLib : ICloneable
    {
        /// <summary>
        /// Back reference to the owning collection; set by Load, SymbolLibCollection.Add and
        /// SymbolLibCollection.Clone, and left null by the other constructors.
        /// </summary>
        private SymbolLibCollection m_symLibColl;
        private string m_name = String.Empty;
        /// <summary>
        /// Translated name; Name prefers it, and setting a different Name clears it.
        /// </summary>
        private string m_nameTrans = String.Empty;
        private ArrayList m_symbols = new ArrayList();
        private bool m_active;
		/// <summary>
		/// Preview button size, kept square, default 24.
		/// </summary>
		private int buttonWidth = 24;
		private int buttonHeight = 24;
		/// <summary>
		/// Symbol palette button size, kept square, default 32.
		/// </summary>
		private int buttonWidthSymPal = 32;
		private int buttonHeightSymPal = 32;

		private const int minSymbolSize = 18;
		private const int maxSymbolSize = 128;

		private const bool EQUALHEIGHTWIDE = true;

        public SymbolLib()
        {
        }

        public SymbolLib(String name)
        {
            m_name = name;
        }

        public SymbolLib(XmlElement xmlElt, XmlDocument xmlTrans, SymbolLibCollection symLibColl, SymbolStore store)
        {
            Load(xmlElt, xmlTrans, symLibColl, store);
        }

        /// <summary>
        /// Copies name, translation, flag and sizes, but neither the symbols nor the owning
        /// collection.
        /// </summary>
        public SymbolLib(SymbolLib symLib)
        {
            m_name = symLib.m_name;
            m_nameTrans = symLib.m_nameTrans;
            m_active = symLib.m_active;
            buttonWidth = symLib.buttonWidth;
            buttonHeight = symLib.buttonHeight;
            buttonWidthSymPal = symLib.buttonWidthSymPal;
            buttonHeightSymPal = symLib.buttonHeightSymPal;
        }

        /// <summary>
        /// Missing size attributes keep the defaults; present ones go through the clamping setters,
        /// so previewheight overrides previewwidth, e.g. width 40 and height 20 give a 20×20
        /// button.
        /// </summary>
        private void Load(XmlElement xmlElt, XmlDocument xmlTrans, SymbolLibCollection symLibColl, SymbolStore store)
        {
            m_symLibColl = symLibColl;
            m_name = xmlElt.GetAttribute("name");

            if (xmlTrans != null)
            {
                // Look for library translation.
                XmlElement xmlEltSymLibTrans = (XmlElement)
                    xmlTrans.SelectSingleNode(String.Format("/coachsym/symlib[@orgName={0}]", SymbolIndexManager.XPathLiteral(m_name)));
                if (xmlEltSymLibTrans != null)
                {
                    m_nameTrans = xmlEltSymLibTrans.GetAttribute("name");
                }
            }

            m_active = false;
            XmlAttribute xmlAttr = xmlElt.GetAttributeNode("active");
            if (xmlAttr != null)
            {
                // XmlConvert.ToBoolean accepts only lower-case true or false, or 1 or 0, so
                // lower-casing lets True parse.
                m_active = XmlConvert.ToBoolean(xmlAttr.Value.ToLower());
            }
            xmlAttr = xmlElt.GetAttributeNode("previewwidth");
            if (xmlAttr != null)
            {
                this.ButtonWidth = XmlConvert.ToInt32(xmlAttr.Value);
            }
            xmlAttr = xmlElt.GetAttributeNode("previewheight");
            if (xmlAttr != null)
            {
                this.ButtonHeight = XmlConvert.ToInt32(xmlAttr.Value);
            }
            xmlAttr = xmlElt.GetAttributeNode("sympalwidth");
            if (xmlAttr != null)
            {
                this.ButtonWidthSymPal = XmlConvert.ToInt32(xmlAttr.Value);
            }
            xmlAttr = xmlElt.GetAttributeNode("sympalheight");
            if (xmlAttr != null)
            {
                this.ButtonHeightSymPal = XmlConvert.ToInt32(xmlAttr.Value);
            }
            foreach (XmlElement xmlEltSymbol in xmlElt.SelectNodes("sym"))
            {
                Symbol symbol = new Symbol(xmlEltSymbol, xmlTrans, this, store);
                m_symbols.Add(symbol);
            }
        }

        /// <summary>
        /// Appends a symlib element with the untranslated name and all sizes, then lets each symbol
        /// write itself into it. It returns true if any symbol reported that the index must be
        /// saved, and every symbol is still visited after one does.
        /// </summary>
        public bool Save(XmlElement xmlEltRoot, SymbolStore store)
        {
            XmlElement xmlElt = xmlEltRoot.OwnerDocument.CreateElement("symlib");
            xmlElt.SetAttribute("name", m_name);
            xmlElt.SetAttribute("active", XmlConvert.ToString(m_active));
            xmlElt.SetAttribute("previewwidth", XmlConvert.ToString(buttonWidth));
            xmlElt.SetAttribute("previewheight", XmlConvert.ToString(buttonHeight));
            xmlElt.SetAttribute("sympalwidth", XmlConvert.ToString(buttonWidthSymPal));
            xmlElt.SetAttribute("sympalheight", XmlConvert.ToString(buttonHeightSymPal));
            xmlEltRoot.AppendChild(xmlElt);
            bool bSaveIndex = false;

            foreach (Symbol symbol in m_symbols)
            {
                if (symbol.Save(xmlElt, store)) bSaveIndex = true;
            }
            return bSaveIndex;
        }

        public object Clone()
        {
            return Clone(true);
        }

        /// <summary>
        /// Symbols are cloned and re-parented to the copy only when deepCopy is true; the owning
        /// collection is not set here.
        /// </summary>
        public SymbolLib Clone(bool deepCopy)
        {
            SymbolLib symLibCopy = new SymbolLib();
            symLibCopy.m_name = m_name;
            symLibCopy.m_nameTrans = m_nameTrans;
            symLibCopy.m_active = m_active;
            symLibCopy.buttonWidth = buttonWidth;
            symLibCopy.buttonHeight = buttonHeight;
            symLibCopy.buttonWidthSymPal = buttonWidthSymPal;
            symLibCopy.buttonHeightSymPal = buttonHeightSymPal;
            if (deepCopy)
            {
                foreach (Symbol symbol in m_symbols)
                {
                    Symbol symCopy = (Symbol)symbol.Clone();
                    symCopy.SymbolLib = symLibCopy;
                    symLibCopy.m_symbols.Add(symCopy);
                }
            }
            return symLibCopy;
        }

        public bool IsActive
        {
            get { return m_active; }
            set { m_active = value; }
        }

        public string Name
        {
            get
            {
                if (m_nameTrans.Length != 0)
                {
                    return m_nameTrans;
                }
                else
                {
                    return m_name;
                }
            }
            set
            {
                // Null becomes empty; the translation is dropped only when the stored name
                // actually changes.
                string symLibName = (value != null) ? value : String.Empty;
                if (m_name != symLibName)
                {
                    m_name = symLibName;
                    this.m_nameTrans = String.Empty;
                }
            }
        }

        public SymbolLibCollection SymLibColl
        {
            get { return m_symLibColl; }
            set { m_symLibColl = value; }
        }

        public ArrayList Symbols
        {
            get { return m_symbols; }
        }

        public IEnumerable ActiveSymbols
        {
            get
            {
                // Lazily filters the live list to symbols whose IsActive is true.
                return new FilteredEnumerable(m_symbols, new EnumerationFilterActiveSymbol());
            }
        }

        private class EnumerationFilterActiveSymbol : IEnumerationFilter
        {
            public bool FilterEnumeratedItem(object item)
            {
                return ((Symbol)item).IsActive;
            }
        }

        /// <summary>
        /// Same lookup as FindById but with a long id; returns the first match or null.
        /// </summary>
        public Symbol GetSymbol(long id)
        {
            foreach (Symbol sym in m_symbols)
            {
                if (sym.Id == id)
                    return sym;
            }
            return null;
        }

        public bool HasSymbols
        {
            get { return m_symbols != null && m_symbols.Count > 0; }
        }

        public void Add(Symbol sym)
        {
            // Sets the symbol's library before adding, so it points back here.
            sym.SymbolLib = this;
            m_symbols.Add(sym);
        }

        public void Clear()
        {
            m_symbols.Clear();
        }

        public Symbol FindByName(String symName)
        {
            foreach (Symbol symbol in m_symbols)
            {
                // Uses case-sensitive string equality; the first match wins.
                if (symbol.Name.Equals(symName))
                {
                    return symbol;
                }
            }
            return null;
        }

        public Symbol FindById(int symID)
        {
            foreach (Symbol symbol in m_symbols)
            {
                if (symbol.Id == symID)
                {
                    return symbol;
                }
            }
            return null;
        }

        public void ResetAllSymIds()
        {
            foreach (Symbol symbol in m_symbols)
            {
                // Zeroes every id, so RequestSymId on the collection then returns 1 until ids are
                // assigned again.
                symbol.Id = 0;
            }
        }

        public void InitAllSymIds()
        {
            foreach (Symbol symbol in m_symbols)
            {
                symbol.InitId(false);
            }
        }

		/// <summary>
		/// Clamps to 18–128, e.g. 10 gives 18, 200 gives 128 and 64 stays 64.
		/// </summary>
		private int CorrectSymbolSize(int size)
		{
			if (size < minSymbolSize)
			{
				return minSymbolSize;
			}
			else if (size > maxSymbolSize)
			{
				return maxSymbolSize;
			}
			return size;
		}

		/// <summary>
		/// Setting either preview side clamps it and copies it to the other, so the button stays
		/// square.
		/// </summary>
		public int ButtonWidth
		{
			get { return buttonWidth; }
			set
			{
				buttonWidth = CorrectSymbolSize(value);
				buttonHeight = buttonWidth;
			}
		}

		public int ButtonHeight
		{
			get { return buttonHeight; }
			set
			{
				buttonHeight = CorrectSymbolSize(value);
				buttonWidth = buttonHeight;
			}
		}

		/// <summary>
		/// The same square rule applies to the symbol palette buttons.
		/// </summary>
		public int ButtonWidthSymPal
		{
			get { return buttonWidthSymPal; }
			set
			{
				buttonWidthSymPal = CorrectSymbolSize(value);
				buttonHeightSymPal = buttonWidthSymPal;
			}
		}

		public int ButtonHeightSymPal
		{
			get { return buttonHeightSymPal; }
			set
			{
				buttonHeightSymPal = CorrectSymbolSize(value);
				buttonWidthSymPal = buttonHeightSymPal;
			}
		}
	}
}
