/*
 * Holds line property values with a two-level lookup. Each LineProps keeps a table of per-line
 * overrides. Any property without an override falls back to a parent's lookup when a parent is
 * set, and otherwise to a static default table built lazily from s_arValuesDef on the first miss.
 * Each value carries a unit, so the Log and Pixel getters can turn twip-based sizes into device
 * units, using the active view's metrics when there is one and a fixed 15 twips per pixel
 * otherwise. SetValue always stores new PropsValue objects instead of editing stored ones, which
 * keeps the shared defaults untouched.
 */
using System.Collections;
using System.Drawing;

using ObdaRa.Coach.Drawing;

namespace ObdaRa.Coach.Line
{
    #region Class LinePropValueAssoc

    /// <summary>
    /// Zusammenfassung für LinePropValueAssoc.
    /// </summary>
    class LinePropValueAssoc
    {
        /// <summary>
        /// Each instance is one row of s_arValuesDef and is copied into a PropsValue the first time
        /// the defaults are needed.
        /// </summary>
        public LnProps          props;              // die Eigenschaft, z.B. Breite
        public LnPropsValueUnit unit;               
        public int              nAddLineWidth;      // der Wert für die Linienbreite
        public object           value;              // der logischen Werte   (z.B. 1 oder Color.Red)

        public LinePropValueAssoc(LnProps props, 
                                  LnPropsValueUnit unit, 
                                  int nAddLineWidth, 
                                  object value)
        {
	        this.props			    = props;
	        this.unit			    = unit;
            this.nAddLineWidth	    = nAddLineWidth;
            this.value              = value;
        }
    }
    #endregion
    #region class PropsValue

    /// <summary>
    /// The stored form of one property: its value together with the unit that tells the getters how
    /// to convert it. A default-constructed instance has a null value and unit None.
    /// </summary>
    public class PropsValue
    {
        public object           value;              // der logischen Werte   (z.B. 1 oder Color.Red)
        public LnPropsValueUnit unit;
        public int              nAddLineWidth;      // der Wert für die Linienbreite

        public PropsValue()
        {
            value           = null;
            unit            = LnPropsValueUnit.None;
	        nAddLineWidth	= 0;
        }

        public PropsValue(object value, LnPropsValueUnit unit, int nAddLineWidth)
        {
	        this.value 		    = value;
	        this.unit		    = unit;
            this.nAddLineWidth  = nAddLineWidth;
        }

        /// <summary>
        /// SetValue uses this copy to inherit unit and nAddLineWidth from the current entry before
        /// replacing value.
        /// </summary>
        public PropsValue(PropsValue propsValue)
        {
	        this.value          = propsValue.value;
	        this.unit	        = propsValue.unit;
	        this.nAddLineWidth	= propsValue.nAddLineWidth;
        }
    }
    #endregion

    #region class PropSpec

    /// <summary>
    /// A plain property/value pair, produced only by PropValueList.
    /// </summary>
    public class PropSpec
    {
        public object   				    value;		// Layer, Twips oder Pixel
        public LnProps  			        lnProps;	// Die Linieneigenschaft
    }
    #endregion

    /// <summary>
    /// Zusammenfassung für LineProps.
    /// </summary>
    public class LineProps : System.Collections.IEnumerator
    {
        #region Constructors
        public LineProps() : base()
        {
        }
        #endregion

        /// <summary>
        /// Passing null removes the override, so the property reverts to its fallback. Otherwise
        /// unit and nAddLineWidth come from the current effective entry and only value changes:
        /// setting Width to 3 on a fresh instance turns the default (1, Pixel, 0) into a new
        /// override (3, Pixel, 0). A property with neither an override nor a default entry makes
        /// the copy constructor throw.
        /// </summary>
        public void SetValue(LnProps prop, object value)
        {
            if (value == null)
            {
			    SetParentValue(prop);
            }
            else
            {
      	        PropsValue propsValue = GetPropsValue(prop);
	            PropsValue propsValueNew = new PropsValue(propsValue);
	            propsValueNew.value = value;
                tblValues[prop] = propsValueNew;
            }
        }

        /// <summary>
        /// Returns null only when the property has neither an override nor a default entry.
        /// </summary>
        public object GetValue(LnProps prop)
        {
            PropsValue propsValue = GetPropsValue(prop);
            if (propsValue == null)
                return null;
            else
		        return propsValue.value;
        }

        public int GetLogValue(System.Drawing.Pen curPen, LnProps prop)
        {
            return GetLogValue (curPen, prop, false);
        }

        /// <summary>
        /// Pixel values pass through unchanged. Twips values go through the active view's Twips2Log
        /// unless ignoreActiveView is set or there is no active view; in that case they are divided
        /// by 15 and rounded half up, so the default DecoArrowLength of 100 twips gives 0.5 + 6.67,
        /// truncated to 7. Unit None, as used for colors, and a missing property both give 0. For
        /// Pixel and Twips units the stored value must be a boxed int, or the cast throws.
        /// </summary>
        public int GetLogValue(System.Drawing.Pen curPen, LnProps prop, bool ignoreActiveView)
        {
            PropsValue propsValue = GetPropsValue(prop);
            int nValue = 0;
            if (propsValue != null) 
            {
                if (DrawMetrics.FromActiveView != null && !ignoreActiveView)
                {
                    switch (propsValue.unit)
                    {
                        case LnPropsValueUnit.Pixel:
                            nValue = (int)propsValue.value;
                            break; 
                        case LnPropsValueUnit.Twips:
                            nValue = DrawMetrics.FromActiveView.Twips2Log((int)propsValue.value);
                            break;
                    }
                }
 	            else
                {
                    switch (propsValue.unit)
                    {
                        case LnPropsValueUnit.Pixel:
                            nValue = (int)propsValue.value;
                            break; 
                        case LnPropsValueUnit.Twips:
                            nValue = (int)(0.5 + ((int)propsValue.value/__twipsPerPixel));
                            break;
                    }
                }
            }
            return nValue;
        }

        /// <summary>
        /// Does the same conversion as GetLogValue but to device pixels through Twips2Pixel, and
        /// gives no way to bypass the active view.
        /// </summary>
        public int GetPixelValue(System.Drawing.Pen curPen, LnProps prop)
        {
            PropsValue propsValue = this.GetPropsValue(prop);
            int nValue = 0;
            if (propsValue != null) 
            {
                if (DrawMetrics.FromActiveView != null)
                {
                    switch (propsValue.unit)
                    {
                        case LnPropsValueUnit.Pixel:
                            nValue = (int)propsValue.value;
                            break; 
                        case LnPropsValueUnit.Twips:
                            nValue = DrawMetrics.FromActiveView.Twips2Pixel((int)propsValue.value);
                            break;
                    }
                }
 	            else
                {
                    switch (propsValue.unit)
                    {
                        case LnPropsValueUnit.Pixel:
                            nValue = (int)propsValue.value;
                            break; 
                        case LnPropsValueUnit.Twips:
                            nValue = (int)(0.5 + ((int)propsValue.value/__twipsPerPixel));
                            break;
                    }
                }
            }
            return nValue;
        }

        /// <summary>
        /// Removing the override is all that is needed to inherit; removing a key that is not there
        /// does nothing.
        /// </summary>
        public void SetParentValue(LnProps prop)
        {   
            tblValues.Remove(prop);
        }

        public Hashtable GetValueHashtable()
        {
            // The live table is returned, not a copy, so changes made through it alter this
            // instance.
            return tblValues;
        }

        public void CopyValuesFrom(LineProps props)
        {
            // Hashtable.Clone is shallow, so both instances share the same PropsValue objects
            // afterwards. This stays consistent because SetValue replaces entries instead of
            // editing them.
            tblValues = (Hashtable)props.GetValueHashtable().Clone();
        }

        #region private Methods

        private PropsValue GetPropsValue(LnProps prop)
        {
            // The lookup order is the instance's own override, then the parent's full lookup if a
            // parent is set, then the static defaults. A Hashtable returns null for an absent key,
            // and that null is what marks a missing override.
            PropsValue propsValue = null;
            object obj = null;
   	        // Wurde die Property geändert
            if ((obj = tblValues[prop]) == null)
            {
         	    // Standardvalues aus Hashtable holen, beim ersten mal erzeugen
                if (s_tblValueDef.Count == 0)
                {
           	        // Standardvalues in Hashtable eintragen
	                for (int j = 0; j < s_arValuesDef.Length; j++) 
                    {
  		                // The defaults are filled once, keyed by property, on the first lookup
  		                // that misses; every instance reads the same shared table afterwards.
  		                LinePropValueAssoc propAssoc = s_arValuesDef[j];
  		                s_tblValueDef[propAssoc.props] = new PropsValue(propAssoc.value, propAssoc.unit, propAssoc.nAddLineWidth);
  		            }
                }
        	    // der Style diese Linie hat eine Parent, hole dort die Default-Werte als
			    // last resort (sozusagen)
                if (propsParent != null)
           		    propsValue = propsParent.GetPropsValue(prop);
                else
                    propsValue = (PropsValue)s_tblValueDef[prop];
            }
            else
                propsValue = (PropsValue)obj;
            return propsValue;
        }
        #endregion

        /// <summary>
        /// Gets or sets the value associated with the specified key.
        /// </summary>
        public object this[LnProps prop] 
        {
            get 
            {
                return GetValue(prop);
            }
            set 
            {
                // Assigning null through the indexer removes the override, just as SetValue does.
                SetValue(prop, value);
            }
        }
        
        public PropSpec[] PropValueList
        {
            get 
            {
                // Only overridden properties are listed, never defaults, in the Hashtable's
                // unordered key sequence. An instance with no overrides gives an empty array.
                System.Collections.ICollection   objKeyCol      = tblValues.Keys;
                PropSpec[]                       objPropsValue = new PropSpec[objKeyCol.Count];
			    System.Collections.IEnumerator   objEnumMsg    = objKeyCol.GetEnumerator();
                    
                int nCount = 0;
			    while(objEnumMsg.MoveNext())
                {
                    PropsValue prop   = (PropsValue)tblValues[objEnumMsg.Current];
                    PropSpec objPropValue = new PropSpec();
                    objPropValue.lnProps = (LnProps)objEnumMsg.Current;
                    objPropValue.value = prop.value;
                    objPropsValue[nCount] = objPropValue;
                    nCount ++;
                }
                return objPropsValue;
            }
        }

        public void Reset()
        {}

        public object Current
        {
            get  {return null;}
        }

        public bool MoveNext()
        {
            return false;		  
        }

        #region private data

        private LineProps       propsParent = null;
        private Hashtable       tblValues = new Hashtable();
        /// <summary>
        /// This is the fixed ratio used when no view metrics apply; it equals 1440 twips per inch
        /// at 96 pixels per inch.
        /// </summary>
        private const float     __twipsPerPixel = 15;

        #endregion

        #region private data (static)

        /// <summary>
        /// Holds the default value and unit for each property, and the third column fills
        /// nAddLineWidth. Size entries must be boxed ints because the getters cast them to int;
        /// colors use unit None and so convert to 0.
        /// </summary>
        private static LinePropValueAssoc[] s_arValuesDef = new LinePropValueAssoc[] 
        {
	        //      prop				            unit                    	addBorde    value
	        new LinePropValueAssoc(LnProps.Width,           LnPropsValueUnit.Pixel,     0,          1),
	        new LinePropValueAssoc(LnProps.HandleWidth,     LnPropsValueUnit.Pixel,     0,          6),
	        new LinePropValueAssoc(LnProps.DecoArrowLength, LnPropsValueUnit.Twips,     0,          100),
	        new LinePropValueAssoc(LnProps.DecoArrowWidth,  LnPropsValueUnit.Twips,     0,          60),
	        new LinePropValueAssoc (LnProps.DecoThinArrowLength, LnPropsValueUnit.Twips,0,          130),
	        new LinePropValueAssoc (LnProps.DecoThinArrowWidth, LnPropsValueUnit.Twips, 0,          120),
	        new LinePropValueAssoc(LnProps.DecoArrowOverhang, LnPropsValueUnit.Twips,   0,          15),
	        new LinePropValueAssoc(LnProps.DecoRoundDiameter, LnPropsValueUnit.Twips,   1,          60),
	        new LinePropValueAssoc(LnProps.DecoRectangleWidth,LnPropsValueUnit.Twips,   0,          60),
	        new LinePropValueAssoc(LnProps.DecoDiamondWidth, LnPropsValueUnit.Twips,    0,          60),
	        new LinePropValueAssoc(LnProps.DecoBarWidth,     LnPropsValueUnit.Twips,    0,          100),
	        new LinePropValueAssoc(LnProps.StyleWaveDiameter, LnPropsValueUnit.Pixel,1,             6),
	        new LinePropValueAssoc(LnProps.StyleWaveHeight,    LnPropsValueUnit.Pixel,1,             3),
	        new LinePropValueAssoc(LnProps.StyleZigZagDiameter,LnPropsValueUnit.Pixel,1,             5),
	        new LinePropValueAssoc(LnProps.StyleZigZagHeight,  LnPropsValueUnit.Pixel,1,             5),
	        new LinePropValueAssoc(LnProps.Color,              LnPropsValueUnit.None, 0,             Color.Black),
            new LinePropValueAssoc(LnProps.FillColor,          LnPropsValueUnit.None, 0,             Color.Empty),
	        new LinePropValueAssoc(LnProps.HandleColor,        LnPropsValueUnit.None, 0,             Color.Black)																										
        }; 
        /// <summary>
        /// Starts empty and is filled by GetPropsValue; being static, it is shared by all
        /// instances.
        /// </summary>
        private static Hashtable        s_tblValueDef   = new Hashtable();
        #endregion
    }
}
