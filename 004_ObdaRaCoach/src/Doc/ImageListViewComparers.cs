/*
 * Orders ListViewItem rows in document list views. ListViewColumnSorter is the IComparer given to
 * a list view. Column 0 is ordered by the TagState each item holds in Tag, through
 * DocReferenceComparer. Every other column is ordered by sub-item text through
 * NumberCaseInsensitiveComparer. The result is flipped for descending order. ImageTextComparer
 * groups items by image index and then by text, and NumberCaseInsensitiveComparer compares two
 * all-digit strings as integers so numbered names sort by value.
 */
namespace ObdaRa.Coach.Doc
{
    using System;
    using System.Windows.Forms;
    using System.Collections;


    //---------------------------------------------------------------------
    public class ListViewColumnSorter : IComparer
    {
        /// <summary>
        /// Index of the sub-item to compare; 0 is routed to the tag comparison instead of to text.
        /// </summary>
        private int columnToSort;
        private SortOrder orderOfSort;
        private NumberCaseInsensitiveComparer objectCompare;
        private DocReferenceComparer docObjectCompare;

        //---------------------------------------------------------------------
        public ListViewColumnSorter()
        {
            columnToSort = 0;
            orderOfSort = SortOrder.Ascending;
            objectCompare = new NumberCaseInsensitiveComparer();
            docObjectCompare = new DocReferenceComparer();
        }

        //---------------------------------------------------------------------
        public int Compare(object x, object y)
        {
            int compareResult;
            ListViewItem listviewX, listviewY;
            // Cast the objects to be compared to ListViewItem objects
            listviewX = (ListViewItem)x;
            listviewY = (ListViewItem)y;

            // Multiplying by -1 reverses any result, e.g. 1 becomes -1 when Order is Descending;
            // any other SortOrder, including None, keeps ascending order.
            int orderFactor = 1;
            if (orderOfSort == SortOrder.Descending)
                orderFactor = -1;

            // Column 0 ignores the displayed text and follows TagState.CompareTo; other columns
            // read SubItems[columnToSort], so every item needs at least SortColumn + 1 sub-items.
            if( columnToSort == 0)
            {
                compareResult = this.docObjectCompare.Compare((ListViewItem)x, (ListViewItem)y) ;
            }
            else
            {
                // Compare the two items
                compareResult = objectCompare.Compare(listviewX.SubItems[columnToSort].Text, listviewY.SubItems[columnToSort].Text);
            }

            // Calculate correct return value based on object comparison
            return orderFactor * compareResult;
        }

        //---------------------------------------------------------------------
        public int SortColumn
        {
            set
            {
                columnToSort = value;
            }
            get
            {
                return columnToSort;
            }
        }

        //---------------------------------------------------------------------
        public SortOrder Order
        {
            set
            {
                orderOfSort = value;
            }
            get
            {
                return orderOfSort;
            }
        }
    }

    //---------------------------------------------------------------------
    public class DocReferenceComparer
    {
        //---------------------------------------------------------------------
        public int Compare(object x, object y)
        {
            // Items whose Tag is not a TagState sort ahead, and two such items compare equal.
            ListViewItem listviewX, listviewY;
            listviewX = (ListViewItem)x;
            FormImportAndExport.TagState tagstateX = listviewX.Tag as FormImportAndExport.TagState;

            listviewY = (ListViewItem)y;
            FormImportAndExport.TagState tagstateY = listviewY.Tag as FormImportAndExport.TagState;

            if(tagstateX == null)
                return tagstateY == null ? 0 : -1;
            else if( tagstateY == null)
                return 1;
            else 
                return tagstateX.CompareTo(tagstateY);
        }
    }

    //---------------------------------------------------------------------
    public class ImageTextComparer : IComparer
    {
        private NumberCaseInsensitiveComparer objectCompare;

        //---------------------------------------------------------------------
        public ImageTextComparer()
        {
            objectCompare = new NumberCaseInsensitiveComparer();
        }

        //---------------------------------------------------------------------
        public int Compare(object x, object y)
        {
            // Image index is the primary key and text the tiebreaker: indexes 0 and 2 are ordered
            // by index alone, while two items with index 1 fall through to the number-aware text
            // comparison.
            int first, second;
            ListViewItem listviewX, listviewY;
            // Cast the objects to be compared to ListViewItem objects
            listviewX = (ListViewItem)x;
            first = listviewX.ImageIndex;

            listviewY = (ListViewItem)y;
            second = listviewY.ImageIndex;

            // Calculate correct return value based on object comparison
            if (first < second)
                return -1;
            else if (first == second)
                return objectCompare.Compare(listviewX.Text, listviewY.Text);
            else
                return 1;
        }
    }

    //---------------------------------------------------------------------
    public class NumberCaseInsensitiveComparer : System.Collections.CaseInsensitiveComparer
    {
        public NumberCaseInsensitiveComparer() 
        {
        }

        //---------------------------------------------------------------------
        private int ConvertToInt(string s)
        {
            // Text that Convert.ToInt32 cannot parse as a number yields 0 instead of throwing.
            int retVal = 0;

            try
            {   
                retVal = Convert.ToInt32(s);
            }
            catch( FormatException )
            {
                // not a valid number
                retVal = 0;
            }
            
            return retVal;
        }

        //---------------------------------------------------------------------
        private int ConvertToInt(object o)
        {
            return ConvertToInt(o.ToString());
        }

        //---------------------------------------------------------------------
        public new int Compare(object x, object y)
        {
            // Declared with new, so it runs only through a NumberCaseInsensitiveComparer
            // reference, as both comparers here use it; a null or empty text sorts first, and
            // two of them compare equal.
            if(x == null || x.ToString() == "")
            {
                return (y == null || y.ToString() == "") ? 0 : -1;
            }
            if(y == null || y.ToString() == "")
            {
                return 1;
            }
            // Two digit-only strings compare as integers: "12" against "9" gives 12 > 9, so "9"
            // sorts first, whereas text order would put "12" first; anything else gets the base
            // case-insensitive comparison.
            if( x is String && IsWholeNumber((String)x) && y is String && IsWholeNumber((String)y) )
            {
                string digitsX = ((String)x).TrimStart('0');
                string digitsY = ((String)y).TrimStart('0');
                if (digitsX.Length != digitsY.Length)
                    return digitsX.Length < digitsY.Length ? -1 : 1;
                return Math.Sign(String.CompareOrdinal(digitsX, digitsY));
            }

            return base.Compare(x, y);
        }

        //---------------------------------------------------------------------
        private bool IsWholeNumber(string strNumber)
        {
            // A string passes only if it has no character outside 0-9, so a sign, space or decimal
            // point makes it text.
            System.Text.RegularExpressions.Regex regNotWholeNumber = new System.Text.RegularExpressions.Regex("[^0-9]");
            return !regNotWholeNumber.IsMatch(strNumber);
        }
    }
}
