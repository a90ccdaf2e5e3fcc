/*
 * Keeps moves in a singly linked list whose nodes carry their own Next link, so a Move can be
 * linked into one list at a time. The list holds the head, a running Count and a CurPtr that each
 * edit moves near its change. Every method adjusts Count by hand, and Take and Insert check
 * indexes against it. A caller reads a node without losing it by removing it with Take and putting
 * it back with Insert at the same index.
 */
namespace ZenreZo.Droid
{
    /*************************************************************************			
    * 
    * BList is a class that implements a list of Moves (Objects - local class Move)
    * 
    *************************************************************************/


    public class BList
    {
        /// <summary>
        /// Only stored by SetAutoDelete; RemoveFirst takes the same steps whichever value it holds.
        /// </summary>
        public bool AutoDelete;
        /// <summary>
        /// FirstPtr is the head and is null when the list is empty; CurPtr is reset by most edits,
        /// and RemoveFirst uses it to carry the new head.
        /// </summary>
        public Move FirstPtr, CurPtr;
        /// <summary>
        /// Must equal the number of linked nodes, because Take and Insert bound their walks by it
        /// instead of checking for the end of the chain.
        /// </summary>
        public int Count;
        public BList()
        {
            AutoDelete = false;
            Count = 0;
            FirstPtr = null;
        }

        public void SetAutoDelete(bool set)
        {
            AutoDelete = set;
        }

        /// <summary>
        /// Drops the head and returns false on an empty list; the dropped node is only unlinked and
        /// its Next still points at the new head.
        /// </summary>
        public bool RemoveFirst()
        {
            if (FirstPtr == null)
            {
                return false;
            }

            CurPtr = FirstPtr.Next;

            if (AutoDelete)
            {
                if (Count > 0)                              // AutoDelete is sort of redundant
                {
                    Count--;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (Count > 0)
                {
                    Count--;
                }
                else
                {
                    return false;
                }
            }

            FirstPtr = CurPtr;
            return true;
        }

        public int Docount()
        {
            return (Count);
        }

        /// <summary>
        /// Walks from the head to the last node, so each call costs time in proportion to Count; a
        /// null item is ignored, and clearing item.Next cuts off anything the item was still linked
        /// to.
        /// </summary>
        public void Append(Move item)
        {
            if (item == null)
            {
                return;
            }
            if (FirstPtr == null)
            {
                FirstPtr = item;
                item.Next = null;
                Count = 1;
                CurPtr = FirstPtr;
                return;
            }

            Move Trav = FirstPtr;
            while (Trav.Next != null)
            {
                Trav = Trav.Next;
            }

            Trav.Next = item;
            item.Next = null;
            Count++;
            CurPtr = Trav;
            return;
        }

        /// <summary>
        /// Unlinks and returns the node at a zero-based index, or null when the index is outside
        /// 0..Count-1; the returned node keeps its old Next, and removing index 0 leaves CurPtr as
        /// it was.
        /// </summary>
        public Move Take(int index)
        {
            Move Front = FirstPtr, Prev = FirstPtr;
            int k;

            if (index < 0 || index > Count - 1)
            {
                return null;
            }

            if (index == 0)
            {
                Count--;
                if (Count > 0)
                {
                    FirstPtr = Front.Next;
                }
                else
                {
                    FirstPtr = null;
                }

                return Front;
            }

            // Example with A,B,C,D and index 2: the loop stops with Prev at B and Front at C, B is
            // linked to D, CurPtr becomes D and C is returned.
            for (k = 0; k < index; k++)
            {
                Prev = Front;
                Front = Front.Next;
            }
            Prev.Next = Front.Next;
            if (Prev.Next != null)
            {
                CurPtr = Prev.Next;
            }
            else
            {
                CurPtr = Prev;
            }
            Count--;
            return Front;
        }

        public bool Insert(int index, Move item) // insert item before the index: 0 = first, Count = last
        {
            Move Front = FirstPtr, Prev = FirstPtr;
            int k;

            if (item == null)
            {
                return false;
            }
            if (index < 0 || index > Count)
            {
                return false;
            }

            if (index == Count)   // just append
            {
                Append(item);
                CurPtr = item;
                return true;
            }

            if (index == 0)     // should work for an empty list as well
            {
                FirstPtr = item;
                Count++;
                if (Prev == null)
                {
                    item.Next = null;
                }
                else
                {
                    item.Next = Prev;
                }

                CurPtr = item;
                return true;
            }

            // Example inserting X at index 1 into A,B: the loop leaves Prev at A and Front at B,
            // giving A,X,B with Count 3.
            for (k = 0; k < index; k++)
            {
                Prev = Front;
                Front = Front.Next;
            }
            Prev.Next = item;
            item.Next = Front;
            CurPtr = item;
            Count++;
            return true;
        }
    };

    /// <summary>
    /// One node of BList: a jump from one cell to another, the jumping peg's ordinal and the
    /// ordinal of the peg sent to the parking ring. The opening removal has jumpPeg 0.
    /// </summary>
    public class Move
    {
        public int from, to, jumpPeg, parkPeg;
        /// <summary>
        /// Link to the following node, rewritten by BList on every edit; the constructor leaves it
        /// null.
        /// </summary>
        public Move Next;

        public Move(int from, int to, int jumpPeg, int parkPeg)
        {
            this.from = from;
            this.to = to;
            this.jumpPeg = jumpPeg;
            this.parkPeg = parkPeg;
        }
    };
};
