/*
 * Opens Setup from the game by tapping cell 49, changes its views by id and leaves by OK, Cancel
 * or Back, then checks the preferences file, the settings in MainActivity and the board. PegColour
 * samples a pixel just inside a cell's square to tell the two peg styles apart. One test reruns
 * the app in a fresh load on the same data folder to check the saved settings are read back.
 */
using System.IO;
using System.Linq;
using Android.StandIn;
using SkiaSharp;
using Xunit;
using ZenreZo.Droid;

namespace PegSolitaire.Tests
{
    /// <summary>The Setup screen: each setting saved and applied, Cancel and Back, and what a change does to the game.</summary>
    public class SetupTests
    {
        static SKColor PegColour(int cell)
        {
            Android.Graphics.Point p = MainActivity.SetPos(cell);
            return Phone.Screen.GetPixel(p.X + 5, p.Y + 5);
        }

        [Fact]
        public void OkSavesEverySettingAndTheGameShowsIt()
        {
            if (Fresh.Elsewhere()) return;
            string data = Play.Start();
            Play.Tap(24, 10, 49);
            Assert.Equal("Setup", Phone.Top.GetType().Name);
            // The English option starts checked; the text after the mark is the option's label.
            Assert.Equal("[x] " + Play.Text("EN", 33), Play.Views()["english"]);
            // Clicking european switches boards, so on OK the game restarts with 37 pegs and an
            // empty undo list.
            Phone.Click("european");
            Phone.Set("stoneBalls", "false");
            Phone.Set("language", "FR");
            Phone.Set("duration", "200");
            Phone.Click("okButton");

            Assert.Equal("MainActivity", Phone.Top.GetType().Name);
            string saved = File.ReadAllText(Play.PreferencesFile(data));
            Assert.Contains("<boolean name=\"english\" value=\"false\" />", saved);
            Assert.Contains("<boolean name=\"stoneBalls\" value=\"false\" />", saved);
            Assert.Contains("<string name=\"language\">FR</string>", saved);
            Assert.Contains("<int name=\"duration\" value=\"200\" />", saved);
            Assert.Equal(37, Play.Pegs());
            Assert.Equal(0, MainActivity._undo.Docount());
            Assert.Equal(Play.Text("FR", 30), Play.Status());
            Assert.Equal(200, MainActivity.set.duration);
            // With stoneBalls off, the centre peg is drawn in (224, 224, 224) instead of (96, 96,
            // 96).
            Assert.Equal(new SKColor(224, 224, 224), PegColour(24));

            // Reopened runs in a new load of the app on the same data folder, as a second start of
            // it.
            Fresh.Run(typeof(SetupTests), nameof(Reopened), data);
        }

        /// <summary>
        /// Public and without Fact, so it runs only through Fresh.Run, which finds it by name.
        /// </summary>
        public void Reopened(string data)
        {
            Play.Start(data: data);
            Assert.False(MainActivity.set.english);
            Assert.False(MainActivity.set.stoneBalls);
            Assert.Equal(200, MainActivity.set.duration);
            Assert.Equal(37, Play.Pegs());
            Assert.Equal(Play.Text("FR", 30), Play.Status());
        }

        [Fact]
        public void CancelAndBackChangeNothing()
        {
            if (Fresh.Elsewhere()) return;
            string data = Play.Start();
            // The first start has already written the preferences file; its text is the baseline
            // nothing below may change.
            string saved = File.ReadAllText(Play.PreferencesFile(data));
            Play.Tap(49);
            Phone.Click("european");
            Phone.Set("duration", "100");
            Phone.Click("cancelButton");
            Play.Tap(49);
            Phone.Set("language", "FR");
            // Back leaves Setup as Cancel does, dropping the language just set.
            Phone.Back();
            Assert.Equal("MainActivity", Phone.Top.GetType().Name);
            Assert.Equal(saved, File.ReadAllText(Play.PreferencesFile(data)));
            Assert.True(MainActivity.set.english);
            Assert.Equal(500, MainActivity.set.duration);
            Assert.Equal("EN", PegSolnls.curLanguage);
            Assert.Equal(33, Play.Pegs());
        }

        [Fact]
        public void PegStyleChangeKeepsEveryPegAndBothHistories()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            // After the opening, two jumps and one undo, undo holds 2 and redo 1.
            Play.Tap(24, 10, 15, 51);
            int[] board = MainActivity.emptyList.ToArray();
            int[] places = MainActivity.myBoard.Select(peg => peg.pegPosition).ToArray();
            Assert.Equal(new SKColor(96, 96, 96), PegColour(24));
            Play.Tap(49);
            Phone.Set("stoneBalls", "false");
            Phone.Click("okButton");
            Assert.Equal(board, MainActivity.emptyList);
            Assert.Equal(places, MainActivity.myBoard.Select(peg => peg.pegPosition));
            Assert.Equal(2, MainActivity._undo.Docount());
            Assert.Equal(1, MainActivity._redo.Docount());
            Assert.Equal(new SKColor(224, 224, 224), PegColour(24));
            // Redo still replays the jump of 15 over 16 into 17, emptying 15.
            Play.Tap(53);
            Assert.Equal(-1, MainActivity.emptyList[15]);
        }

        [Fact]
        public void BoardChangeLeavesNothingOfTheOldBoard()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start(preferences: "<boolean name=\"english\" value=\"false\" />");
            Play.Tap(24, 10, 51);
            Play.Tap(49);
            Phone.Click("english");
            Phone.Click("okButton");
            // The four European-only cells return to -2, off the board, rather than staying empty
            // holes.
            Assert.All(new[] { 8, 12, 36, 40 }, cell => Assert.Equal(-2, MainActivity.emptyList[cell]));
            Assert.Equal(33, Play.Pegs());
            Assert.True(MainActivity.firstPeg);
            Assert.Equal(0, MainActivity._redo.Docount());
            Assert.False(MainActivity.undoOn || MainActivity.redoOn);

            // The Print record of the new board lists 32 pegs without the European letters, and
            // row 2 shows the English outline.
            Play.Tap(24, 50);
            string left = Play.Views()["pegsLeftList"];
            Assert.Equal(32, left.Count(char.IsLetter));
            Assert.DoesNotContain(left, c => "yzYZ".Contains(c));
            Assert.Equal("    O O O    ", Play.Views()["l2"]);
        }
    }
}
