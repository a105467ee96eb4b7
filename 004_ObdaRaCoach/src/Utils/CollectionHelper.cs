/*
 * Moves an entry in an ArrayList by swapping it with the element a given number of places away.
 */
using System.Collections;


namespace ObdaRa.Coach.Utils
{
    public class CollectionHelper
    {
        private CollectionHelper(){}

        public static void ArrayListMoveEntry(ArrayList list, object obj, int direction)
        {
            if (list == null) return;
            if (obj == null) return;
            if (direction == 0) return;

            int oldIndex = list.IndexOf(obj);
            int newIndex = oldIndex + direction;
            // An entry that is not in the list, or a move past either end, leaves the list
            // unchanged. For example, direction -1 at index 0 gives -1, so nothing moves.
            if (oldIndex >= 0  &&  newIndex >= 0  &&  newIndex < list.Count)
            {
                // Swap the objects
                object otherObj = list[oldIndex];
                object myObj = list[newIndex];
                list[oldIndex] = myObj;
                list[newIndex] = otherObj;
            }
        }
    }
}
