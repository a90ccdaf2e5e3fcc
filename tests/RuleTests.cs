/*
 * Checks the move list's index operations without starting the app, then, in a fresh app, which
 * cells count as holes, that jumps stay within a row, and that SetPos and GetPos convert between
 * cells and screen points.
 */
using System.Linq;
using Xunit;
using ZenreZo.Droid;

namespace PegSolitaire.Tests
{
    /// <summary>The rules the jobs rest on: the move list, the board's holes, jumps at its edges, cell positions.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Only from is set, so the list's order can be read back through it.
        /// </summary>
        static Move[] Moves(BList list, params int[] froms)
        {
            Move[] moves = new Move[froms.Length];
            for (int i = 0; i < froms.Length; i++)
            {
                moves[i] = new Move(froms[i], 0, 0, 0);
                list.Append(moves[i]);
            }
            return moves;
        }

        /// <summary>
        /// Walks Next from FirstPtr but stops after Docount items, so a cycle in the links can't
        /// run past the count.
        /// </summary>
        static int[] Froms(BList list)
        {
            int[] froms = new int[list.Docount()];
            int i = 0;
            for (Move m = list.FirstPtr; m != null && i < froms.Length; m = m.Next)
            {
                froms[i++] = m.from;
            }
            return froms;
        }

        [Fact]
        public void TakeAndInsertWorkAtBothEndsOfTheMoveList()
        {
            BList list = new BList();
            Move[] moves = Moves(list, 1, 2, 3);
            // Indexes run from 0 to count - 1; 3 and -1 are out of range and give null.
            Assert.Null(list.Take(3));
            Assert.Null(list.Take(-1));
            Assert.Same(moves[2], list.Take(2));
            Assert.Same(moves[0], list.Take(0));
            Assert.Equal(new[] { 2 }, Froms(list));
            // Insert accepts index 0 and the count itself, which appends, but rejects a larger
            // index and a null move.
            Assert.True(list.Insert(0, moves[0]));
            Assert.True(list.Insert(2, moves[2]));
            Assert.False(list.Insert(4, new Move(9, 0, 0, 0)));
            Assert.False(list.Insert(0, null));
            Assert.Equal(new[] { 1, 2, 3 }, Froms(list));
            Assert.Same(moves[1], list.Take(1));
            Assert.True(list.Insert(1, moves[1]));
            Assert.Equal(new[] { 1, 2, 3 }, Froms(list));

            // With one move, Take(0) returns the head and leaves FirstPtr null and the count 0.
            BList empty = new BList();
            Assert.True(empty.Insert(0, new Move(7, 0, 0, 0)));
            Assert.Same(empty.FirstPtr, empty.Take(0));
            Assert.Null(empty.FirstPtr);
            Assert.Equal(0, empty.Docount());
        }

        [Fact]
        public void RemoveFirstDropsTheHeadUntilTheListIsEmpty()
        {
            BList list = new BList();
            Moves(list, 1, 2);
            Assert.True(list.RemoveFirst());
            Assert.Equal(new[] { 2 }, Froms(list));
            Assert.True(list.RemoveFirst());
            Assert.Equal(0, list.Docount());
            Assert.False(list.RemoveFirst());
        }

        [Fact]
        public void PegExistsKnowsTheHolesOfBothBoards()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            MainActivity.GameView view = (MainActivity.GameView)MainActivity.myView;
            int[] europeanOnly = { 8, 12, 36, 40 };
            // Range(-1, 51) tries -1 through 49, so cells outside the grid and the first button
            // cell must count as no hole.
            int Holes() => Enumerable.Range(-1, 51).Count(view.PegExists);
            Assert.Equal(33, Holes());
            Assert.All(europeanOnly, cell => Assert.False(view.PegExists(cell)));
            MainActivity.set.english = false;
            // The European board adds 8, 12, 36 and 40, while corners such as 0 and 48 stay off
            // both boards.
            Assert.Equal(37, Holes());
            Assert.All(europeanOnly, cell => Assert.True(view.PegExists(cell)));
            Assert.False(view.PegExists(0));
            Assert.False(view.PegExists(48));
        }

        [Fact]
        public void JumpsDoNotWrapAroundTheBoardsEdges()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            // 20 ends row 2 and 22 is row 3's second cell; their index gap of 2 looks like a jump
            // over 21, but it must not wrap across the edge.
            Play.Tap(20, 22);
            Assert.Equal(0, MainActivity.pos.count);
            Assert.Equal(22, MainActivity.emptyList[22]);
            Assert.Equal(-1, MainActivity.emptyList[20]);
            Play.Tap(18);
            Assert.Equal(18, MainActivity.emptyList[20]);
            Assert.Equal(-1, MainActivity.emptyList[19]);
        }

        [Fact]
        public void GetPosIsTheInverseOfSetPos()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            // Cells 0 to 55 are eight rows of seven: the board plus the button row.
            for (int cell = 0; cell < 56; cell++)
            {
                Android.Graphics.Point p = MainActivity.SetPos(cell);
                Assert.Equal(cell, MainActivity.GetPos(p.X + MainActivity.pegWidth / 2, p.Y + MainActivity.pegWidth / 2));
            }
            Assert.Equal(6, MainActivity.GetPos(1079, 10));
            // A row is 1080 / 7 pixels high here, so a point just below the eighth row gives 56,
            // one past the last cell.
            Assert.Equal(56, MainActivity.GetPos(0, 8 * 1080 / 7 + 5));
        }
    }
}
