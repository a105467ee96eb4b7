/*
 * Keeps at most maxSize objects in last-in, first-out order and drops the oldest when a push would
 * exceed the limit. The objects sit in an ArrayList used as a ring, and position indexes the top.
 * Push advances position modulo maxSize and, once the list is full, overwrites the slot it lands
 * on. Pop removes the top and steps back, wrapping to the end of the list.
 */
using System;
using System.Collections;

namespace ObdaRa.Coach.Utils
{
    /// <summary>
    /// Array based stack data structure that contains objects.
    /// </summary>
    public class LimitedStack  : IEnumerable
    {
        public LimitedStack(int maxSize)
        {
            // maxSize must be positive, because a zero makes Push divide by zero.
            this.maxSize = maxSize;          
            list = new ArrayList(this.maxSize);
        }

        public void Clear()
        {
            list.Clear();
            position = -1;
        }

        /// <summary>
        /// Peek at the top element on the stack.
        /// </summary>
        /// <returns>Object on the top of the stack</returns>
        public object Peek()
        {
            if (CanPop)
            {
                if (IsPositionValid(position))
                {
                    return list[position];
                }
            }

            // An empty stack throws NotSupportedException instead of returning null, and Pop does
            // the same.
            throw new NotSupportedException("Invalid peek on stack");
        }

        /// <summary>
        /// Pop the top element on the stack.
        /// </summary>
        /// <returns>Object on the top of the stack</returns>
        public object Pop()
        {
            if (CanPop)
            {
                if (IsPositionValid(position))
                {
                    object tmp = list[position];
                    // allow it to be gc'ed
                    list.RemoveAt(position);
                    // Continuing the Push example, popping d leaves [b, c] with position -1, which
                    // wraps to 1, so c is popped next and then b.
                    --position;
                    if (position < 0)
                    {
                        // wrapped around.
                        // this means that our stack has filled up
                        // the next push will remove the top element
                        position = list.Count -1;
                    }
                    return tmp;
                }
            }

            throw new NotSupportedException("Invalid peek on stack (POP)");
        }

        private bool IsPositionValid(int pos)
        {
            return (pos >= 0) && (pos <= position);
        }

        /// <summary>
        /// Push an object to the stack.
        /// </summary>
        /// <param name="o">object that we push onto the stack</param>
        public void Push(object o)
        {
            // With maxSize 3, pushing a, b and c fills slots 0 to 2, and pushing d wraps to slot 0
            // and overwrites a, the oldest, giving [d, b, c] with position 0.
            int newPosition = (position + 1) % maxSize;
            
            if (newPosition < maxSize)
            {
                if (newPosition >= 0 && list.Count >= maxSize)
                {
                    list[newPosition] = o;
                }
                else
                {
                    list.Insert(newPosition, o);
                }

                position = newPosition;
            }
        }

        /// <summary>
        /// The count in the stack.
        /// </summary>
        /// <value>Number elements in the stack.</value>
        public int Count
        {
            get
            {
                return list.Count;
            }
        }

        /// <summary>
        /// Can pop from the stack
        /// </summary>
        /// <value>True if the stack is not empty, false if the stack is empty</value>
        public bool CanPop
        {
            get
            {
                return list.Count > 0;
            }
        }
        #region Private fields
        private int maxSize = 10;
        private ArrayList list;

        private int position = -1;
        #endregion

        /// <summary>
        /// Enumerates in storage order, not pop order, so after a wrap [d, b, c] comes out as d, b,
        /// c.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}
