/*
 * Opens the Print screen from the game by tapping cell 50 and checks the record it shows, the PDF
 * it writes into the data folder and the return to the game. The record's views are read by id
 * through Play.Views.
 */
using System;
using System.IO;
using System.Linq;
using Android.StandIn;
using Xunit;

namespace PegSolitaire.Tests
{
    /// <summary>The Print screen: the record of the game, and its PDF.</summary>
    public class PrintTests
    {
        [Fact]
        public void NothingToPrintBeforeTheFirstMove()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            // Before any move the screen shows a toast and no views beyond its title line.
            Play.Tap(50);
            Assert.Equal("Print", Phone.Top.GetType().Name);
            Assert.Equal("toast: " + Play.Text("EN", 43), Play.Shown.Last());
            Assert.Single(Phone.Show());
        }

        [Fact]
        public void PrintShowsTheRecordAndWritesItAsPdf()
        {
            if (Fresh.Elsewhere()) return;
            string data = Play.Start();
            Play.Tap(24, 10, 15, 29, 50);
            var views = Play.Views();
            Assert.Equal(Play.Text("EN", 0), Phone.Top.Title);
            // Holes are named by letters, x being 24; each move is the from-hole then the to-hole,
            // so ex is 10 into 24, hj 15 into 17 and Lh 29 into 15.
            Assert.Equal("First peg removed: x", views["LastMove"]);
            Assert.Equal(Play.Text("EN", 44), views["moves"]);
            Assert.Equal("ex hj Lh", views["movesList"].TrimEnd());
            Assert.Equal(Play.Text("EN", 45), views["pegsLeft"]);
            Assert.Equal("a b c d f g h j k l m n p x P O N M K J I H G F E D C B A", views["pegsLeftList"].TrimEnd());
            Assert.Equal(Play.Text("EN", 33), views["moveNumber"]);
            // Rows l1 to l7 draw the board: O a peg, . an empty hole, spaces for cells off the
            // board; the empties are 10, 16, 22 and 29.
            Assert.Equal(new[] { "    O O O    ", "    O . O    ", "O O . O O O O", "O . O O O O O", "O . O O O O O", "    O O O    ", "    O O O    " },
                Enumerable.Range(1, 7).Select(line => views["l" + line]));
            Assert.Equal("Peg-Solitaire version: 1.0", views["Version"]);
            Assert.Equal(Play.Text("EN", 215), views["captionDateTime"]);
            Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), views["captionShopping"]);

            Phone.Click("printButton");
            string pdf = Path.Combine(data, "Peg Solitaire Document.pdf");
            Assert.Equal("printed: " + pdf, Play.Shown.Last());
            // The written file must begin with the PDF header.
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            Phone.Click("cancelButton");
            Assert.Equal("MainActivity", Phone.Top.GetType().Name);
        }

        [Fact]
        public void RecordOfTheEuropeanBoard()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start(preferences: "<boolean name=\"english\" value=\"false\" />");
            // On the European board 8 is removed first, then 22 jumps into 8, 24 into 22 and 10
            // into 24; the extra holes show as y, z, Y and Z.
            Play.Tap(8, 22, 24, 10, 50);
            var views = Play.Views();
            Assert.Equal("First peg removed: y", views["LastMove"]);
            Assert.Equal("oy xo ex", views["movesList"].TrimEnd());
            Assert.Equal("a b c y d f z g i k l m n o x P O N M L K J I H G Z F E D Y C B A", views["pegsLeftList"].TrimEnd());
            Assert.Equal(Play.Text("EN", 38), views["moveNumber"]);
            Assert.Equal("  O O . O O  ", views["l2"]);
            Assert.Equal("  O O O O O  ", views["l6"]);
        }
    }
}
