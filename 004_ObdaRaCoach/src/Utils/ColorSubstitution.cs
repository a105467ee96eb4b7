/*
 * Keeps an ordered list of colour replacements and turns it into GDI+ remap tables, so that an
 * image drawn with the resulting ImageAttributes has its colours swapped. Each entry pairs an old
 * and new colour with a replace type: Brush and Pen entries affect only fills or only lines, while
 * the other types affect both. ColorScheme entries widen a single mapping to a whole group of
 * shades taken from a shared scheme table. The edit methods keep the newest entry at index 0, and
 * both the compaction and the remap building rely on that order. The list round-trips through a
 * colorSubst XML element with one replaceColor child per entry.
 */
using System;
using System.Collections;
using System.Drawing.Imaging;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace ObdaRa.Coach.Utils {
	/// <summary>
	/// The replacement list is null until the first entry is added, and every reader treats a null
	/// list the same as an empty one.
	/// </summary>
	[Serializable]
	public class ColorSubstitution : ICloneable {
		/// <summary>
		/// One mapping from an old colour to a new colour. For ColorScheme entries, equality,
		/// redundancy and expansion are decided by scheme group rather than by exact colour.
		/// </summary>
		[Serializable]
		private class ColorReplacement : ICloneable, ISerializable {
			private ColorMap colorMap;
			private ColorReplaceType replaceType;

			/// <summary>
			/// Stores the caller's ColorMap by reference, so GetColorMap later hands back this same
			/// live object and edits through it change the entry.
			/// </summary>
			public ColorReplacement(ColorMap colorMap, ColorReplaceType replaceType) {
				this.colorMap = colorMap;
				this.replaceType = replaceType;
			}

			public ColorReplacement(Color oldColor, Color newColor, ColorReplaceType replaceType) {
				this.colorMap = new ColorMap();
				this.colorMap.OldColor = oldColor;
				this.colorMap.NewColor = newColor;
				this.replaceType = replaceType;
			}

			/// <summary>
			/// Rebuilds a fresh ColorMap from the separate values that GetObjectData stores under
			/// the old_color, new_color and replace_type keys.
			/// </summary>
			private ColorReplacement(SerializationInfo info, StreamingContext context) {
				this.colorMap = new ColorMap();
				this.colorMap.OldColor = (Color) info.GetValue("old_color", typeof(Color));
				this.colorMap.NewColor = (Color) info.GetValue("new_color", typeof(Color));
				this.replaceType = (ColorReplaceType) info.GetValue("replace_type", typeof(ColorReplaceType));
			}

			void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
				info.AddValue("old_color", this.colorMap.OldColor);
				info.AddValue("new_color", this.colorMap.NewColor);
				info.AddValue("replace_type", this.replaceType);
			}

			/// <summary>
			/// Copies the colours into a new ColorMap so the clone shares no mutable state with the
			/// source.
			/// </summary>
			public object Clone() {
				return new ColorReplacement(this.colorMap.OldColor, this.colorMap.NewColor, this.replaceType);
			}

			public ColorReplaceType ReplaceType {
				get {
					return this.replaceType;
				}
				set {
					this.replaceType = value;
				}
			}

			/// <summary>
			/// True only for the Brush and Pen types, which SetRemapTable routes into separate fill
			/// and line tables instead of the shared one.
			/// </summary>
			public bool IsConcreteReplaceType {
				get {
					return this.replaceType == ColorReplaceType.Brush || this.replaceType == ColorReplaceType.Pen;
				}
			}

			public ColorMap ColorMap {
				get {
					return this.colorMap;
				}
			}

			public Color NewColor {
				get {
					return this.colorMap.NewColor;
				}
			}

			/// <summary>
			/// ColorScheme entries snap the colour to a scheme colour first, and the snapped value
			/// is written back through ref so the caller sees what was actually stored.
			/// </summary>
			public void SetNewColor(ref Color newColor) {
				if (this.replaceType == ColorReplaceType.ColorScheme)
					newColor = ColorSchemeTable.Instance.FindSimilarColorInScheme(newColor);
				this.colorMap.NewColor = newColor;
			}

			/// <summary>
			/// Re-snaps the stored new colour to the scheme, for example after the type has been
			/// changed to ColorScheme. Returns true only when the colour actually changed.
			/// </summary>
			public bool AdjustNewColor() {
				if (this.replaceType != ColorReplaceType.ColorScheme)
					return false;

				Color oldColor = this.colorMap.NewColor;
				Color newColor = ColorSchemeTable.Instance.FindSimilarColorInScheme(oldColor);
				if (oldColor == newColor)
					return false;

				this.colorMap.NewColor = newColor;
				return true;
			}

			public override bool Equals(object obj) {
				if (base.Equals(obj))
					return true;
				if (obj is ColorReplacement == false)
					return false;
				ColorReplacement repl = (ColorReplacement) obj;
				return this.replaceType == repl.replaceType &&
					this.colorMap.OldColor == repl.colorMap.OldColor &&
					this.colorMap.NewColor == repl.colorMap.NewColor;
			}

			public override int GetHashCode() {
				return replaceType.GetHashCode() | colorMap.OldColor.GetHashCode() << 4 |
					colorMap.NewColor.GetHashCode() << 16;
			}

			/// <summary>
			/// Two entries match when they are equal, or when they share a type and the same old
			/// colour, with the group-aware comparison applied for scheme entries. Compact uses
			/// this to decide which older entries a newer one hides.
			/// </summary>
			public bool Matches(ColorReplacement repl) {
				if (repl == null)
					return false;
				if (Equals(repl))
					return true;
				if (replaceType != repl.replaceType)
					return false;
				return IsSameOldColor(repl);
			}

			/// <summary>
			/// If either side is a scheme entry, old colours that lie in the same scheme group
			/// count as the same colour. Otherwise only an exact colour match counts.
			/// </summary>
			public bool IsSameOldColor(ColorReplacement repl) {
				if (this.replaceType == ColorReplaceType.ColorScheme || repl.replaceType == ColorReplaceType.ColorScheme)
					return ColorSchemeTable.Instance.AreSameColors(this.colorMap.OldColor, repl.colorMap.OldColor);
				return this.colorMap.OldColor == repl.colorMap.OldColor;
			}

			/// <summary>
			/// A scheme entry whose new colour falls nearest to the old colour's own group would
			/// map that group onto itself, so it changes nothing and counts as redundant.
			/// </summary>
			public bool IsRedundant() {
				if (this.replaceType == ColorReplaceType.ColorScheme)
					return ColorSchemeTable.Instance.IsColorReplacementRedundant(this.colorMap.OldColor, this.colorMap.NewColor);
				return this.colorMap.OldColor == this.colorMap.NewColor;
			}

			/// <summary>
			/// Scheme entries expand to one map per colour in the old colour's group. If the old
			/// colour is in no group, or the group has no colours, this falls back to the single
			/// map, as for every other type.
			/// </summary>
			public void AddReplacementColors(IList colorMapList) {
				if (this.replaceType != ColorReplaceType.ColorScheme ||
					ColorSchemeTable.Instance.AddReplacementColorsFromScheme(colorMapList, this.colorMap) == false)

					ColorSubstitution.AddColorMapToList(colorMapList, this.colorMap);
			}

			public XmlElement MakeXMLNode(XmlDocument doc) {
				XmlElement eltRepl = doc.CreateElement("replaceColor");
				eltRepl.SetAttribute("old", ColorSchemeTable.Instance.ConvertColorToString(this.colorMap.OldColor));
				eltRepl.SetAttribute("new", ColorSchemeTable.Instance.ConvertColorToString(this.colorMap.NewColor));
				eltRepl.SetAttribute("replaceType", this.replaceType.ToString());
				// adjustType is written alongside replaceType as a second attribute. FromXMLNode
				// reads it only when replaceType is absent.
				eltRepl.SetAttribute("adjustType", (this.replaceType == ColorReplaceType.ColorScheme) ? "Any" : this.replaceType.ToString());
				return eltRepl;
			}

			public static ColorReplacement FromXMLNode(XmlElement eltRepl) {
				ColorMap colorMap = new ColorMap();
				string val = eltRepl.GetAttribute("old");
				colorMap.OldColor = ColorSchemeTable.Instance.ConvertStringToColor(val);
				val = eltRepl.GetAttribute("new");
				colorMap.NewColor = ColorSchemeTable.Instance.ConvertStringToColor(val);
				val = eltRepl.GetAttribute("replaceType");
				if (val.Length == 0)
					val = eltRepl.GetAttribute("adjustType");

				ColorReplaceType replaceType;
				// Parsing ignores case. An unknown value is traced and yields null, and
				// ColorSubstitution.FromXMLNode then drops that entry.
				try {
					replaceType = (ColorReplaceType) Enum.Parse(typeof(ColorReplaceType), val, true);
				} catch {
					Trace.WriteLine(String.Format("Ignore invalid ColorReplacement type {0}", val), "ColorSubstitution");
					return null;
				}

				return new ColorReplacement(colorMap, replaceType);
			}
		}

		/// <summary>
		/// Lazily created shared lookup over an XML table of colorSchemeTable/colorGroup/color
		/// elements, where each color element's val attribute holds the colour as R;G;B. The
		/// instance and its ColorConverter are shared by all substitutions.
		/// </summary>
		private class ColorSchemeTable {
			static ColorSchemeTable instance;

			private XmlDocument table;

			private ColorConverter colorConv;

			public static ColorSchemeTable Instance {
				get {
					if (instance == null)
						instance = new ColorSchemeTable();
					return instance;
				}
			}

			/// <summary>
			/// Loads ColorSchemeTable.xml from the assembly's folder if the file exists, otherwise
			/// from the embedded resource. All errors are swallowed, leaving an empty document in
			/// which no colour belongs to any group, so scheme entries then act like plain colour
			/// entries.
			/// </summary>
			private ColorSchemeTable() {
				Assembly assembly = Assembly.GetExecutingAssembly();
				this.table = new XmlDocument();
				// With no resolver, the document does not fetch external DTDs or entities while
				// loading.
				this.table.XmlResolver = null;
				try {
					string schemeTablePath = Path.Combine(Path.GetDirectoryName(assembly.Location), "ColorSchemeTable.xml");
					if (File.Exists(schemeTablePath)) {
						table.Load(schemeTablePath);
						return;
					}
				} catch {}

				try {
					string tableResourcePath = this.GetType().Namespace + ".ColorSchemeTable.xml";
					using (Stream tableStream = assembly.GetManifestResourceStream(tableResourcePath)) {
						if (tableStream != null)
							this.table.Load(tableStream);
					}
				} catch (Exception) {}
			}

			public bool IsColorInScheme(Color color) {
				return this.FindColorGroup(color) != null;
			}

			/// <summary>
			/// A colour already in a group is returned unchanged. Any other colour is replaced by
			/// the first colour of its nearest group. The colour is also returned unchanged when
			/// the table is empty or the nearest group has no colours.
			/// </summary>
			public Color FindSimilarColorInScheme(Color color) {
				XmlElement colorGroup = this.FindSimilarColorGroup(color);
				if (colorGroup == null)
					return color;

				// Builds the key in the table's R;G;B form, for example 255,128,0 gives
				// "255;128;0". The XPath translate strips spaces from val, so "255; 128; 0" in the
				// table also matches.
				string colorStr = String.Format("{0:D};{1:D};{2:D}", color.R, color.G, color.B);
				if (colorGroup.SelectSingleNode(String.Format("color[translate(@val, ' ', '')='{0}']", colorStr)) != null)
					return color;

				XmlElement colorElt = (XmlElement) colorGroup.SelectSingleNode("color");
				if (colorElt == null)
					return color;

				return ConvertStringToColor(colorElt.GetAttribute("val"));
			}

			/// <summary>
			/// Equal colours are always the same. Otherwise both colours must be found exactly in
			/// one and the same group. A colour that is in no group matches only itself.
			/// </summary>
			public bool AreSameColors(Color color1, Color color2) {
				if (color1 == color2)
					return true;
				XmlElement colorGroup = this.FindColorGroup(color1);
				if (colorGroup == null)
					return false;
				XmlElement colorGroup2 = this.FindColorGroup(color2);
				return (colorGroup == colorGroup2);
			}

			/// <summary>
			/// The old colour must be exactly in a group, but the new colour only needs that group
			/// as its nearest one to make the mapping a no-op.
			/// </summary>
			public bool IsColorReplacementRedundant(Color oldColor, Color newColor) {
				if (oldColor == newColor)
					return true;
				XmlElement colorGroup = this.FindColorGroup(oldColor);
				if (colorGroup == null)
					return false;
				XmlElement colorGroup2 = this.FindSimilarColorGroup(newColor);
				return (colorGroup == colorGroup2);
			}

			/// <summary>
			/// Pairs colours by position. For example, an old group [a,b,c] and a new group [x,y]
			/// give a→x, b→y and c→the map's own NewColor. When the new colour has no nearest
			/// group, every shade maps to NewColor. Returns false only when the old colour is in no
			/// group or its group has no colours.
			/// </summary>
			public bool AddReplacementColorsFromScheme(IList colorMapList, ColorMap colorMap) {
				XmlElement colorGroup = this.FindColorGroup(colorMap.OldColor);
				if (colorGroup == null)
					return false;

				// Find the group with the closest color to the new color
				XmlElement newColorGroup = this.FindSimilarColorGroup(colorMap.NewColor);

				XmlNodeList colorList = colorGroup.SelectNodes("color");
				if (colorList == null || colorList.Count == 0)
					return false;

				XmlNodeList newColorList = null;
				if (newColorGroup != null)
					newColorList = newColorGroup.SelectNodes("color");

				int colorCount = colorList.Count;
				for (int i = 0; i < colorCount; i++) {
					XmlElement colorElt = (XmlElement) colorList[i];
					Color oldColor = this.ConvertStringToColor(colorElt.GetAttribute("val"));
					Color newColor = colorMap.NewColor;
					if (newColorList != null && i < newColorList.Count) {
						colorElt = (XmlElement) newColorList[i];
						newColor = this.ConvertStringToColor(colorElt.GetAttribute("val"));
					}
					ColorMap newColorMap = new ColorMap();
					newColorMap.OldColor = oldColor;
					newColorMap.NewColor = newColor;
					ColorSubstitution.AddColorMapToList(colorMapList, newColorMap);
				}

				return true;
			}

			private XmlElement FindColorGroup(Color color) {
				string colorStr = String.Format("{0:D};{1:D};{2:D}", color.R, color.G, color.B);
				return (XmlElement) this.table.SelectSingleNode(
					String.Format("/colorSchemeTable/colorGroup[color[translate(@val, ' ', '')='{0}']]", colorStr));
			}

			/// <summary>
			/// Prefers the exact group. Otherwise it scans every colour of every group and keeps
			/// the group of the colour with the smallest summed HSB distance, where the first
			/// strict minimum wins ties. It returns null when the table is empty or an error is
			/// traced.
			/// </summary>
			private XmlElement FindSimilarColorGroup(Color color) {
				XmlElement result = this.FindColorGroup(color);
				if (result != null)
					return result;

				XmlElement closestGroup = null;
				try {
					float critHue = color.GetHue();
					float critSat = color.GetSaturation();
					float critBri = color.GetBrightness();
					float diffMin = Single.MaxValue;

					foreach (XmlNode node in this.table.SelectNodes("/colorSchemeTable/colorGroup")) {
						XmlElement curGroup = (XmlElement) node;
						foreach (XmlNode node2 in curGroup.SelectNodes("color")) {
							XmlElement colorElt = (XmlElement) node2;
							Color grayColor = ConvertStringToColor(colorElt.GetAttribute("val"));
							float grayHue = grayColor.GetHue();
							float graySat = grayColor.GetSaturation();
							float grayBri = grayColor.GetBrightness();
							float deltaHue = Math.Abs(grayHue - critHue);
							if (deltaHue > 180f)
								deltaHue = 360f - deltaHue;
							float deltaSat = Math.Abs(graySat - critSat);
							float deltaBri = Math.Abs(grayBri - critBri);
							// GetHue is in degrees from 0 to 360 while saturation and brightness
							// lie from 0 to 1, so hue differences dominate this sum.
							float diff = deltaHue + deltaSat + deltaBri;
							if (diff < diffMin) {
								diffMin = diff;
								closestGroup = curGroup;
							}
						}
					}
					return closestGroup;
				} catch (Exception e) {
					Trace.WriteLine(String.Format("Error reading ColorSchemeTable/FindSimilarColorGroup: {0}", e.ToString()), "ColorSubstitution");
					return null;
				}
			}

			public string ConvertColorToString(Color color) {
				if (this.colorConv == null)
					this.colorConv = new ColorConverter();
				return this.colorConv.ConvertToInvariantString(color);
			}

			public Color ConvertStringToColor(string colorString) {
				if (this.colorConv == null)
					this.colorConv = new ColorConverter();
				// Hack: The return value of the ColorConverter's ConvertToInvariantString method uses commas
				// to separate XYZ or HCL or something; but when the string is converted back to a color it fails,
				// as a comma is an invalid separator. A semicolon will work.
				colorString = colorString.Replace(';', ',');
				return (Color) this.colorConv.ConvertFromInvariantString(colorString);
			}
		}

		/// <summary>
		/// Ordered newest first: inserts go to index 0, and on equal old colours the lowest index
		/// wins in Compact and in the remap tables.
		/// </summary>
		private ArrayList replacementList;

		public ColorSubstitution() {}

		private ColorSubstitution(ArrayList replacementList) {
			this.replacementList = replacementList;
		}

		public object Clone() {
			ColorSubstitution colorSubst = new ColorSubstitution();
			if (this.replacementList != null) {
				colorSubst.replacementList = new ArrayList(this.replacementList.Count);
				foreach (ColorReplacement repl in this.replacementList)
					colorSubst.replacementList.Add(repl.Clone());
			}
			return colorSubst;
		}

		/// <summary>
		/// Compares entries pairwise in list order. The same list reference, including both null,
		/// counts as equal, but a null list and an empty list compare unequal.
		/// </summary>
		public override bool Equals(object obj) {
			if (base.Equals(obj))
				return true;

			if (obj is ColorSubstitution == false)
				return false;
			ColorSubstitution colorSubst = (ColorSubstitution) obj;
	
			if ((object) this.replacementList == (object) colorSubst.replacementList)
				return true;
			if (this.replacementList == null || colorSubst.replacementList == null)
				return false;
			int repCount = this.replacementList.Count;
			if (repCount != colorSubst.replacementList.Count)
				return false;
			for (int i = 0; i < repCount; i++) {
				ColorReplacement repl = (ColorReplacement) this.replacementList[i];
				ColorReplacement repl2 = (ColorReplacement) colorSubst.replacementList[i];
				if (!repl.Equals(repl2))
					return false;
			}
				
			return true;
		}

		/// <summary>
		/// The result is OR-ed from each entry's hash rotated left by four bits, so it does not
		/// depend on entry order.
		/// </summary>
		public override int GetHashCode() {
			int hashCode = 1;
			if (this.replacementList != null) {
				foreach (ColorReplacement repl in this.replacementList) {
					int h = repl.GetHashCode();
					h = (h << 4) | (h >> (32 - 4));
					hashCode |= h;
				}
			}
			return hashCode;
		}

		/// <summary>
		/// Empties the list but keeps it allocated, so IsEmpty becomes true while the list stays
		/// non-null.
		/// </summary>
		public void Clear() {
			if (this.replacementList != null)
				this.replacementList.Clear();
		}

		public bool IsEmpty {
			get {
				return (this.replacementList == null || this.replacementList.Count == 0);
			}
		}

		public int Count {
			get {
				return (this.replacementList == null ? 0 : this.replacementList.Count);
			}
		}

		private ColorReplacement GetReplacement(int index) {
			if (this.replacementList == null || index < 0 || index >= this.replacementList.Count)
				throw new ArgumentOutOfRangeException("index");

			return (ColorReplacement) this.replacementList[index];
		}

		public ColorMap GetColorMap(int index) {
			return this.GetReplacement(index).ColorMap;
		}

		public ColorReplaceType GetReplaceType(int index) {
			return this.GetReplacement(index).ReplaceType;
		}

		/// <summary>
		/// Returns false only when the new colour exactly equals the stored one. The comparison
		/// happens before scheme snapping, so true can be returned even if snapping lands on the
		/// stored colour.
		/// </summary>
		public bool SetNewColor(int index, ref Color newColor) {
			ColorReplacement repl = this.GetReplacement(index);
			if (repl.NewColor == newColor)
				return false;
			repl.SetNewColor(ref newColor);
			return true;
		}

		public bool AdjustNewColor(int index) {
			ColorReplacement repl = this.GetReplacement(index);
			return repl.AdjustNewColor();
		}

		/// <summary>
		/// Same is rejected here and in AddReplacement. It is only accepted by NewReplacement and
		/// PickNewReplacement, which resolve it to a concrete type.
		/// </summary>
		public bool SetReplaceType(int index, ColorReplaceType replaceType) {
			if (replaceType == ColorReplaceType.Same)
				return false;
			ColorReplacement repl = this.GetReplacement(index);
			if (repl.ReplaceType == replaceType)
				return false;
			repl.ReplaceType = replaceType;
			return true;
		}

		/// <summary>
		/// Unlike the index getters, an out-of-range index is ignored here instead of throwing.
		/// </summary>
		public void DeleteReplacement(int index) {
			if (this.replacementList == null || index < 0 || index>= this.replacementList.Count)
				return;
			this.replacementList.RemoveAt(index);
		}

		/// <summary>
		/// Appends at the end, which is the oldest position, so an added entry loses to any
		/// existing entry for the same old colour.
		/// </summary>
		public void AddReplacement(ColorMap colorMap, ColorReplaceType replaceType) {
			if (replaceType == ColorReplaceType.Same)
				return;
			if (this.replacementList == null)
				this.replacementList = new ArrayList();
			ColorReplacement repl = new ColorReplacement(colorMap, replaceType);
			this.replacementList.Add(repl);
		}

		/// <summary>
		/// Inserts at the front without removing older entries for the same colour. The resolved
		/// type and the snapped new colour are both returned through ref.
		/// </summary>
		public void NewReplacement(Color oldColor, ref Color newColor, ref ColorReplaceType replaceType) {
			ColorMap colorMap = new ColorMap();
			colorMap.OldColor = oldColor;
			colorMap.NewColor = newColor;
			// Same means choose automatically: ColorScheme when the old colour lies in a scheme
			// group, otherwise Color.
			if (replaceType == ColorReplaceType.Same)
				replaceType = ColorSchemeTable.Instance.IsColorInScheme(colorMap.OldColor) ? ColorReplaceType.ColorScheme : ColorReplaceType.Color;
			if (replaceType == ColorReplaceType.ColorScheme)
				colorMap.NewColor = ColorSchemeTable.Instance.FindSimilarColorInScheme(colorMap.NewColor);
			ColorReplacement repl = new ColorReplacement(colorMap, replaceType);
			if (this.replacementList == null)
				this.replacementList = new ArrayList();
			this.replacementList.Insert(0, repl);

			// return adjusted new color
			newColor = colorMap.NewColor;
		}

		/// <summary>
		/// Replaces every entry for the old colour with a single newest entry. Returns true if the
		/// list changed, meaning an entry was added or at least one was removed.
		/// </summary>
		public bool PickNewReplacement(Color oldColor, Color newColor, ColorReplaceType replaceType) {
			ColorMap colorMap = new ColorMap();
			colorMap.OldColor = oldColor;
			colorMap.NewColor = newColor;
			if (replaceType == ColorReplaceType.Same)
				replaceType = ColorSchemeTable.Instance.IsColorInScheme(colorMap.OldColor) ? ColorReplaceType.ColorScheme : ColorReplaceType.Color;
			if (replaceType == ColorReplaceType.ColorScheme)
				colorMap.NewColor = ColorSchemeTable.Instance.FindSimilarColorInScheme(colorMap.NewColor);
			ColorReplacement repl = new ColorReplacement(colorMap, replaceType);

			// Delete previous matching replacements
			bool replaced = false;
			if (this.replacementList != null) {
				int replCount = this.replacementList.Count;
				for (int i = replCount - 1; i >= 0; i--) {
					ColorReplacement repl2 = (ColorReplacement) this.replacementList[i];
					// Removal ignores replace type, so picking a Pen mapping for red also removes
					// an earlier Brush mapping for red. The loop runs backwards so that RemoveAt
					// does not shift entries still to be checked.
					if (repl2.IsSameOldColor(repl)) {
						this.replacementList.RemoveAt(i);
						replaced = true;
					}
				}
			}

			// A redundant pick is not stored; it only clears earlier mappings. An emptied list is
			// reset to null.
			if (repl.IsRedundant()) {
				if (this.replacementList != null && this.replacementList.Count == 0)
					this.replacementList = null;
				return replaced;
			}

			if (this.replacementList == null)
				this.replacementList = new ArrayList();
			this.replacementList.Insert(0, repl);
			return true;
		}

		/// <summary>
		/// Returns a copy without redundant entries and without older entries hidden by a newer
		/// match. For example, [A red→blue, B red→green, C white→white] gives [A]. Order is kept
		/// because oldest-first visiting inserts each kept entry at index 0.
		/// </summary>
		public ColorSubstitution Compact() {
			if (this.replacementList == null || this.replacementList.Count == 0)
				return this;

			ArrayList compactList = null;
			int repCount = this.replacementList.Count;
			// Note that the replacements are in reverse physical order, i.e. later replacements are at lower indexes
			for (int i = repCount - 1; i >= 0; i--) {
				ColorReplacement repl = (ColorReplacement) this.replacementList[i];

				// Ignore empty mappings
				if (repl.IsRedundant())
					continue;

				// Ignore mapping with old color that has already been mapped
				int j;
				for (j = 0; j < i; j++) {
					ColorReplacement repl2 = (ColorReplacement) this.replacementList[j];
					if (repl2.Matches(repl))
						break;
				}
				if (j == i) {
					if (compactList == null)
						compactList = new ArrayList(repCount);
					compactList.Insert(0, repl);
				}
			}
			// Nothing was dropped, so the same instance is returned. If every entry was dropped,
			// the list is null and the result reads as empty.
			if (compactList != null && compactList.Count == repCount)
				return this;
			return new ColorSubstitution(compactList);
		}

		/// <summary>
		/// Same pruning as Compact, but done in place. Each newer entry removes the older matches
		/// that follow it.
		/// </summary>
		public bool CompactInPlace() {
			if (this.replacementList == null || this.replacementList.Count == 0)
				return false;

			bool result = false;
			int repCount = this.replacementList.Count;
			// Note that the replacements are in reverse physical order, i.e. later replacements are at lower indexes
			for (int i = repCount - 1; i >= 0; i--) {
				ColorReplacement repl = (ColorReplacement) this.replacementList[i];
				
				if (repl.IsRedundant()) {
					this.replacementList.RemoveAt(i);
					repCount--;
					result = true;
					continue;
				}

				// Only indexes above i are removed, so i and the entries still to be visited keep
				// their positions.
				for (int j = repCount - 1; j >= i + 1; j--) {
					ColorReplacement repl2 = (ColorReplacement) this.replacementList[j];
					if (repl.Matches(repl2)) {
						this.replacementList.RemoveAt(j);
						repCount--;
						result = true;
						continue;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Brush and Pen entries force separate fill and line tables. With none of them, one
		/// Default table applies to everything. Returns false when nothing was set.
		/// </summary>
		public bool SetRemapTable(ImageAttributes imageAtt) {
			if (this.replacementList == null || this.replacementList.Count == 0)
				return false;

			ArrayList remapTableAny = new ArrayList(this.replacementList.Count);
			bool isConcreteAny = false;
			foreach (ColorReplacement repl in this.replacementList) {
				if (repl.IsConcreteReplaceType)
					isConcreteAny = true;
				else
					repl.AddReplacementColors(remapTableAny);
			}
			
			// The shared table can end up empty, for example when every entry expands to nothing
			// new, and then nothing is set.
			if (!isConcreteAny) {
				if (remapTableAny.Count == 0)
					return false;
				imageAtt.SetRemapTable((ColorMap[]) remapTableAny.ToArray(typeof(ColorMap)),
					ColorAdjustType.Default);
			} else {
				this.SetConcreteRemapTable(imageAtt, ColorReplaceType.Brush, remapTableAny);
				this.SetConcreteRemapTable(imageAtt, ColorReplaceType.Pen, remapTableAny);
			}
				return true;
		}

		/// <summary>
		/// Type-specific maps are added before the shared ones, so a Brush or Pen entry overrides a
		/// shared entry with the same old colour.
		/// </summary>
		private void SetConcreteRemapTable(ImageAttributes imageAtt, ColorReplaceType replaceType, IEnumerable remapTableAny) {
			ArrayList replList = new ArrayList(this.replacementList.Count);
			foreach (ColorReplacement repl in this.replacementList)
				if (repl.ReplaceType == replaceType)
					repl.AddReplacementColors(replList);

			foreach (ColorMap colorMap in remapTableAny)
				AddColorMapToList(replList, colorMap);

			if (replList.Count > 0) {
				ColorAdjustType colorType = (replaceType == ColorReplaceType.Brush) ? ColorAdjustType.Brush : ColorAdjustType.Pen;
				imageAtt.SetRemapTable((ColorMap[]) replList.ToArray(typeof(ColorMap)), colorType);
			}
		}

		/// <summary>
		/// The first map added for an old colour wins and later ones are dropped, which together
		/// with newest-first ordering lets the newest entry take effect.
		/// </summary>
		private static void AddColorMapToList(IList colorMapList, ColorMap colorMap) {
			if (!ContainsOldColor(colorMapList, colorMap.OldColor)) {
				colorMapList.Add(colorMap);
			}
		}

		private static bool ContainsOldColor(IEnumerable colorMapList, Color oldColor) {
			foreach (ColorMap colorMap in colorMapList) {
				if (colorMap.OldColor == oldColor)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns null when the list is empty. Otherwise it builds a new ImageAttributes on each
		/// call.
		/// </summary>
		public ImageAttributes GetImageAttributes() {
			if (this.replacementList == null || this.replacementList.Count == 0)
				return null;

			ImageAttributes imageAtt = new ImageAttributes();
			this.SetRemapTable(imageAtt);
			return imageAtt;
		}

		public XmlElement MakeXMLNode(XmlDocument doc) {
			XmlElement eltCS = doc.CreateElement("colorSubst");
			if (this.replacementList != null) {
				foreach (ColorReplacement repl in this.replacementList)
					eltCS.AppendChild(repl.MakeXMLNode(doc));
			}
			return eltCS;
		}

		/// <summary>
		/// Returns null both for a null element and for one without any valid replaceColor child.
		/// Entries keep their XML order, which MakeXMLNode writes newest first.
		/// </summary>
		public static ColorSubstitution FromXMLNode(XmlNode elt) {
			if (elt == null)
				return null;
			ArrayList replacementList = null;
			foreach (XmlElement eltRepl in elt.SelectNodes("replaceColor")) {
				ColorReplacement repl = ColorReplacement.FromXMLNode(eltRepl);
				if (repl != null) {
					if (replacementList == null)
						replacementList = new ArrayList();
					replacementList.Add(repl);
				}
			}
			if (replacementList == null)
				return null;
			return new ColorSubstitution(replacementList);
		}
	}
}
