/*
 * Image item whose picture is a library Symbol, identified by a key of collection id and symbol
 * id. Its colours can be remapped through a ColorSubstitution. A temporary "flash" substitution,
 * when set, takes priority over the item's own one, which in turn overrides the symbol's. Saving
 * writes the symbol ids, translated through an IDocEnv when one is in the context, together with
 * transparency, rotatable bounds and the substitution. Loading resolves the ids back to a Symbol
 * from the global pool or the IDocEnv.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Graph.Pages;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Utils;
using ObdaRa.Coach.Doc;

using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Graph
{
	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	public class GraphItemSymbol : GraphItemImage
	{
		public GraphItemSymbol()
		{
			InitFlags();
			m_background = System.Drawing.Color.Transparent;
		}

		#region symbol

		Symbol m_symbol;
		public Symbol Symbol
		{
			get
			{
				return m_symbol;
			}
		}

		/// <summary>
		/// Adopts the symbol's group flag only when the item has no children yet. It takes the
		/// symbol's transparency and substitution as its own and drops any flash substitution.
		/// </summary>
		public void SetSymbol(Symbol symbol)
		{
			m_symbol = symbol;
			m_symbolKey = new SymbolKey(symbol);

			if (!this.HasChilds)
			{
				this.IsGroup = m_symbol.IsGroup;
			}

			this.Transparency = m_symbol.TransparencyValue;

			// use the ColorSubstitution of the Symbol
			m_colorSubst = m_symbol.ColorSubstitution;
			this.m_colorSubstFlash = null;
			this.m_ownColorSubst = true;
		}

		ColorSubstitution m_colorSubst;
		ColorSubstitution m_colorSubstFlash;
		bool m_ownColorSubst;

		public ColorSubstitution SymColorSubstitution
		{
			// The item's own substitution wins when flagged, even if null; otherwise the symbol's
			// is used, and null is returned when there is no symbol.
			get
			{
				if (m_ownColorSubst)
					return this.m_colorSubst;
				if (m_symbol != null)
					return this.m_symbol.ColorSubstitution;
				else
					return null;
			}
		}

		public void SetSymColorSubstitution(ColorSubstitution colorSubst)
		{
			this.m_ownColorSubst = true;
			this.m_colorSubst = colorSubst;
			this.m_colorSubstFlash = null;
		}

		#endregion
		#region ImageSize & GetImage


		protected override Size ImageSize
		{
			get
			{
				if (m_symbol == null)
				{
					return Size.Empty;
				}
				else
				{
					// note: size is taken from bounds as the real image MIGHT be larger/smaller
					//		and it must be drawn within bounds
					return m_symbol.Bounds.Size;
				}
			}
		}

		protected override Image GetImage()
		{
			if (m_symbol == null)
				return null;
			return m_symbol.GetImage();
		}

		#endregion
		#region HasValidImage

		public bool HasValidImage
		{
			get
			{
				return (m_symbol != null && !m_symbol.IsInvalidImage);
			}
		}

		#endregion
		#region ItemPanels

		public override System.Collections.Generic.List<Type> ItemPanels
		{
			get
			{
				System.Collections.Generic.List<Type> pages = base.ItemPanels;
				pages.Add(typeof(TPageSymbol));
				pages.Add(typeof(TPageColorSubst));
				return pages;
			}
		}

		#endregion

		public override string ToString()
		{
			int id = 0;
			if (m_symbol != null)
				id = m_symbol.Id;
			return ("ID=" + id + ": " + base.ToString());
		}

		#region m_symKey
		SymbolKey m_symbolKey;
		public SymbolKey SymbolKey
		{
			get { return m_symbolKey; }
		}
		#endregion
		#region drawing

		protected override void OnDrawInvalidImage(DrawContext d)
		{
			string desc = null;
			if (m_symbol != null)
			{
				desc = m_symbol.Name;
			}
			string msg = ResMgr.GetString("UI_DrawItem_SymbolNotFound", desc);
			DrawInvalidItem(d, msg);
		}

		protected override System.Drawing.Imaging.ImageAttributes GetImageAttributes()
		{
			// Priority is the flash substitution, then SymColorSubstitution; an invalid or missing
			// symbol gets no attributes.
			if (this.m_symbol == null || this.m_symbol.IsInvalidImage)
				return null;
			ColorSubstitution colorSubst = this.m_colorSubstFlash;
			if (colorSubst == null)
				colorSubst = this.SymColorSubstitution;
			if (colorSubst != null)
				return colorSubst.GetImageAttributes();
			else
				return null;
		}

		#endregion
		#region color substitution

		/// <summary>
		/// Returns false without change when no substitution exists and the colours are equal, or
		/// when PickNewReplacement rejects the pair. A brand-new substitution is kept only once the
		/// first replacement succeeds.
		/// </summary>
		public bool SubstituteColor(Color oldColor, Color newColor)
		{
			// Check if there is already own ColorSubstitution declared
			if (this.m_colorSubst == null)
			{
				// No own ColorSubst declared, so check if really changed
				if (oldColor == newColor)
					return false;

				// Create a new ColorSubstitution
				ColorSubstitution colorSubst = new ColorSubstitution();
				if (!colorSubst.PickNewReplacement(oldColor, newColor, ColorReplaceType.Auto))
					return false;

				this.m_colorSubst = colorSubst;
			}
			else
			{
				// Just pass it to the own ColorSubst
				if (!m_colorSubst.PickNewReplacement(oldColor, newColor, ColorReplaceType.Auto))
					return false;
			}

			this.m_ownColorSubst = true;
			this.Modified = true;
			return true;
		}

		public bool FlashColorSubstitution(ColorSubstitution colorSubst)
		{
			// Compares references, so setting the same instance, or null twice, reports no change.
			// Passing null ends the flash.
			if ((object)this.m_colorSubstFlash == (object)colorSubst)
				return false;
			this.m_colorSubstFlash = colorSubst;
			return true;
		}

		#endregion


		protected GraphItemSymbol(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The rotation point and real size are restored before the rotated bounds are rebuilt,
			// and the angle is applied last through Rotate.
			this.Transparency = info.GetByte("transparency");
			base.DeserializeItemRotationPoint(info);
			base.DeserializeItemRealSize(info);
			SetRotatedBoundsAfterDeserialize();
			DeserializeRotationAngle(info);
			this.Rotate(m_angle);
			DeserializeColorSubst(info);

			#region symbol
			int symId = DeserializeInt0(info, "id_sym");
			int symCollId = DeserializeInt0(info, "id_symcoll");
			// An id of 0 means no symbol is looked up, but both ids are still kept in the key.
			if (symId != 0)
			{
				// Without an IDocEnv the symbol comes from the global pool. With one, a stub
				// carrying only the ids is translated.
				IDocEnv docEnv = context.Context as IDocEnv;
				if (docEnv == null)
				{
					// default (note: only works for i.e. the library drawing since the docEnv is null)

					m_symbol = SymbolManager.Instance.DbSymCollPool.FindSymbol(symCollId, symId);
				}
				else
				{
					// TranslateDocEnv
					Symbol symbolNew = new Symbol();
					symbolNew.Id = symId;
					symbolNew.SymCollId = symCollId;
					m_symbol = docEnv.TranslateSymbol(symbolNew);
				}
			}

			m_symbolKey = new SymbolKey(symCollId, symId);
			#endregion
		}

		void DeserializeColorSubst(SerializationInfo info)
		{
			this.m_ownColorSubst = false;
			this.m_colorSubst = null;
			try
			{
				// Data without these entries throws on GetValue, and the catch leaves "no own
				// substitution". The flag is stored as the int 1 or 0.
				object obj = info.GetValue("own_color_subst", typeof(Object));
				if (obj != null)
				{
					this.m_ownColorSubst = (0 != (int)obj);
				}
				this.m_colorSubst = info.GetValue("color_subst", typeof(Object)) as ColorSubstitution;
			}
			catch {}
		}

		protected override void OnGetObjectData(SerializationInfo info, StreamingContext context)
		{
			//this function will serialize the state of the class that a new instance will inherit this state and behave as if it were serialized
			//so we must remember here all class member that we want to remain same
			base.OnGetObjectData(info, context);
			#region symbol
			Symbol symbol = m_symbol;
			
			IDocEnv docEnv = context.Context as IDocEnv;
			if (docEnv != null && symbol != null)
			{
				symbol = docEnv.TranslateSymbol(symbol);
			}

			// The key comes from the translated symbol when there is one, from the stored key when
			// there is neither a symbol nor an environment, and is otherwise a default SymbolKey.
			SymbolKey symbolKey;
			if (symbol != null)
				symbolKey = symbol.Key;
			else if (docEnv == null)
				symbolKey = m_symbolKey;
			else
				symbolKey = new SymbolKey();
			
			info.AddValue("id_sym", symbolKey.SymId);
			info.AddValue("id_symcoll", symbolKey.SymCollId);
			#endregion
			info.AddValue("transparency", this.Transparency); 
			SerializeRotatableBounds(info);
			SerializeColorSubst(info);
		}

		void SerializeColorSubst(SerializationInfo info)
		{
			info.AddValue("own_color_subst", (this.m_ownColorSubst ? 1 : 0));
			info.AddValue("color_subst", this.m_colorSubst);
		}

		protected override void OnTranslateDocEnv(IDocEnv docEnv)
		{
			// When the symbol was not resolved, a stub built from the stored key is translated
			// instead.
			if (m_symbol != null)
			{
				m_symbol = docEnv.TranslateSymbol(m_symbol);
			}
			else
			{
				m_symbol = docEnv.TranslateSymbol(new Symbol() { Id = m_symbolKey.SymId, SymCollId = m_symbolKey.SymCollId });
			}
			base.OnTranslateDocEnv(docEnv);
		}
	}
}
