/*
 * ArrayList of integer category ids that compares by content. Equals treats two lists as equal
 * when they have the same type and count and every id of one occurs as often in the other, regardless
 * of order. The filtering constructor and TranslateCategories run each id through an IDocEnv and drop
 * ids that become 0.
 */
using ObdaRa.Coach.Graph;
using System;
using System.Collections;
using System.Collections.Generic;
using ObdaRa.Coach.Symbols;

namespace ObdaRa.Coach.Doc
{
    /// <summary>
    /// Categorylist, to consider original List<Int32> has no equal function
    /// </summary>
    [Serializable]
    public class CategoryList : ArrayList
    {
        #region Constructors (4)
        public CategoryList()
        {
        }
        public CategoryList(int count) : base(count)
        {
        }
        public CategoryList(ICollection collection) : base(collection)
        {
        }
        /// <summary>
        /// Filter out the categories which are not supported in the context
        /// </summary>
        public CategoryList(ICollection collection, IDocEnv docEnv) : base(collection.Count)
        {
            // Every element is unboxed to int, so a non-int element throws InvalidCastException.
            // Example: ids {3, 0, 5} with no docEnv give {3, 5}.
            foreach (int idCat in collection)
            {
                int translated = idCat;
                if (docEnv != null)
                {
                    translated = docEnv.TranslateCategory(idCat);
                }
                if (translated != 0) // not the "no category"-category
                {
                    Add(translated);
                }
            }
        }
        /// <summary>
        /// Clone Category
        /// </summary>
        public override object Clone()
        {
            // Copies the ids through the ICollection constructor, so no translation or filtering
            // happens and zeros are kept.
            return new CategoryList(this);
        }
        #endregion Constructors
        #region Methods (3)
        // Public Methods (3) 
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (obj == this)
            {
                return true;
            }
            // Requires an exact type match, so a derived list never equals a plain CategoryList.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            CategoryList list = (CategoryList)obj;
            // After the count test, each id must occur equally often in both lists. So {1,2} equals
            // {2,1}, and because duplicates are matched one for one, {1,1} does not equal {1,2}.
            if (Count != list.Count)
            {
                return false;
            }
            for (int i = 0; i < Count; i++)
            {
                int id = (int)this[i];
                if (CountOf(id) != list.CountOf(id))
                {
                    return false;
                }
            }
            return true;
        }
        public override int GetHashCode()
        {
            int hash = Count;
            foreach (object o in this)
            {
                hash = unchecked(hash + (o == null ? 0 : o.GetHashCode()));
            }
            return hash;
        }

        private int CountOf(int id)
        {
            int n = 0;
            foreach (object o in this)
            {
                if (o is int && (int)o == id)
                {
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// Translate the category ids via DocEnv
        /// </summary>
        public CategoryList TranslateCategories ( IDocEnv docEnv )
        {
            if (docEnv == null)
            {
                // With no docEnv the same instance is returned, not a copy, and zero ids stay in
                // it; otherwise a new filtered list is built.
                return this;
            }
            return new CategoryList(this, docEnv);
        }
        #endregion Methods
    }
}
