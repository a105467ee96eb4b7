/*
 * Copies lists element by element by calling Clone on each element, so how deep the copy goes
 * depends on each element type's Clone.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace ObdaRa.Coach.Utils
{
    public class CloneHelpers
    {
        #region Helper Methodes

        /// <summary>
        /// Generic method to clone an ArrayList.
        /// The elements need to be of type IClonable 'knows' how to make a copy of itselve.
        /// in this project:
        ///     LineLib
        ///     Line
        ///     LnPoint
        ///     DecoSymbol
        ///     CmObj
        ///     LnObj
        ///     SyObj
        ///     PrObj
        /// </summary>
        public static ArrayList CloneArrayList(ArrayList list)
        {
            // A null list gives null, not an empty list.
            if (list == null)
            {
                return null;
            }

            ArrayList cloneList = new ArrayList();

            object clonedObject = null;
            ICloneable item = null;

            foreach (object element in list)
            {
                // Elements that are not ICloneable, and clones that come back null, are skipped,
                // so the copy can be shorter than the source; the kept elements stay in order.
                item = element as ICloneable;
                if (item != null)
                {
                    clonedObject = item.Clone();
                    if (clonedObject != null)
                        cloneList.Add(clonedObject);
                }
            }

            return cloneList;
        }

        /// <summary>
        /// Generic method to clone a List of type T.
        /// The elements need to be of type IClonable 'knows' how to make a copy of itselve.
        /// in this project All graph stuff is of this type.
        /// CmObj
        ///	LnObj
        ///	SyObj
        ///	PrObj
        /// </summary>
        public static List<T> CloneList<T>(List<T> list)
        {
            // Null in gives null out; an empty list gives a new empty list.
            if (list == null)
            {
                return null;
            }

            List<T> cloneList = new List<T>();

            object clonedObject = null;
            ICloneable item = null;

            foreach (T element in list)
            {
                // Same rule as the ArrayList version: non-cloneable elements are dropped without
                // error.
                item = element as ICloneable;
                if (item != null)
                {
                    clonedObject = item.Clone();
                    // The cast throws InvalidCastException if an element's Clone returns an object
                    // that is not a T.
                    if (clonedObject != null)
                        cloneList.Add((T)clonedObject);
                }
            }

            return cloneList;
        }
        #endregion
    }
}
