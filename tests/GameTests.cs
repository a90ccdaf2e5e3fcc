using System.Linq;
using Android.StandIn;
using SkiaSharp;
using Xunit;
using ZenreZo.Droid;

namespace PegSolitaire.Tests
{
    /// <summary>The game played through the stand-in phone, one test for each thing it does.</summary>
    public class GameTests
    {
        [Fact]
        public void StartShowsTheEnglishBoardAndAsksForTheFirstPeg()
        {
            // Returns at once in the outer run; the assertions below run only inside the fresh
            // copy.
            if (Fresh.Elsewhere()) return;
            Play.Start();
            // Shown lists the phone's reports in order: the launcher opens the game and then
            // finishes itself.
            Assert.Equal(new[] { "opened Launcher", "opened MainActivity", "finished Launcher" }, Play.Shown);
            Assert.Equal(33, Play.Pegs());
            Assert.Equal(Play.Text("EN", 30), Play.Status());
        }

        [Fact]
        public void OpeningMoveSendsThePegToTheRing()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            Play.Tap(24);
            // In emptyList, -1 marks an empty hole; the removed peg's own position becomes -2
            // rather than a hole.
            Assert.Equal(-1, MainActivity.emptyList[24]);
            Assert.Equal(-2, MainActivity.myBoard[24].pegPosition);
            Assert.Equal(32, Play.Pegs());
            Assert.Equal(Play.Text("EN", 29), Play.Status());
            Assert.True(MainActivity.undoOn);
        }

        [Fact]
        public void JumpWithOneTargetRunsAtOnceAndEmptiesRedo()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            // After opening at 24, peg 10 jumps over 17 into 24, then 51 undoes that jump, leaving
            // one entry to redo.
            Play.Tap(24, 10, 51);
            Assert.Equal(1, MainActivity._redo.Docount());
            // The same jump made anew has 24 as its only target, so it runs without a second tap,
            // and the new move clears redo.
            Play.Tap(10);
            Assert.Equal(10, MainActivity.emptyList[24]);
            Assert.Equal(-1, MainActivity.emptyList[10]);
            Assert.Equal(-1, MainActivity.emptyList[17]);
            Assert.Equal(-2, MainActivity.myBoard[17].pegPosition);
            Assert.Equal(0, MainActivity._redo.Docount());
            Assert.False(MainActivity.redoOn);
        }

        [Fact]
        public void PegWithSeveralTargetsWaitsForTheChosenHole()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            // After 24, 10 over 17, 15 over 16 and 29 over 22, the holes 10, 16, 22 and 29 are
            // empty, so peg 10 in 24 can land in 22 over 23 or in 10 over 17.
            Play.Tap(24, 10, 15, 29, 24);
            Assert.Equal(2, MainActivity.pos.count);
            Assert.Equal(Play.Text("EN", 60), Play.Status());
            Android.Graphics.Point hole = MainActivity.SetPos(22);
            // The pixel at the middle of target 22 must be drawn in a yellowish highlight.
            SKColor highlight = Phone.Screen.GetPixel(hole.X + MainActivity.pegWidth / 2, hole.Y + MainActivity.pegWidth / 2);
            Assert.True(highlight.Red > 150 && highlight.Green > 150 && highlight.Blue < 120);

            // 16 is not a target, so tapping it drops the choice and peg 10 stays in 24.
            Play.Tap(16);
            Assert.Equal(0, MainActivity.pos.count);
            Assert.Equal(10, MainActivity.emptyList[24]);

            Play.Tap(24, 22);
            // A hole holds the number of the peg in it: peg 10 now sits in 22.
            Assert.Equal(10, MainActivity.emptyList[22]);
            Assert.Equal(-1, MainActivity.emptyList[23]);
            Assert.Equal(-1, MainActivity.emptyList[24]);
            Assert.Equal(Play.Text("EN", 29), Play.Status());
        }

        [Fact]
        public void UndoAndRedoGoBackToTheSameBoards()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            // ToArray copies each board, since later moves change emptyList in place.
            int[] full = MainActivity.emptyList.ToArray();
            Play.Tap(24);
            int[] opened = MainActivity.emptyList.ToArray();
            Play.Tap(10);
            int[] jumped = MainActivity.emptyList.ToArray();

            // Each tap of 51 undoes one move, back to the full board, where undo turns off.
            Play.Tap(51);
            Assert.Equal(opened, MainActivity.emptyList);
            Play.Tap(51);
            Assert.Equal(full, MainActivity.emptyList);
            Assert.Equal(Play.Text("EN", 30), Play.Status());
            Assert.False(MainActivity.undoOn);

            // Two taps of 53 replay both moves, taking them from the redo list back to undo.
            Play.Tap(53);
            Assert.Equal(opened, MainActivity.emptyList);
            Play.Tap(53);
            Assert.Equal(jumped, MainActivity.emptyList);
            Assert.Equal(0, MainActivity._redo.Docount());
            Assert.Equal(2, MainActivity._undo.Docount());
        }

        [Fact]
        public void RestartBringsEveryPegBack()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            Play.Tap(55);
            Assert.False(MainActivity.busy);
            // Three moves and one undo fill both histories, which restart must empty.
            Play.Tap(24, 10, 15, 51);
            Play.Tap(55);
            Assert.Equal(33, Play.Pegs());
            Assert.Equal(0, MainActivity._undo.Docount());
            Assert.Equal(0, MainActivity._redo.Docount());
            Assert.True(MainActivity.firstPeg);
            Assert.Equal(Play.Text("EN", 30), Play.Status());
        }

        [Fact]
        public void RestartTouchedDuringAJumpIsDropped()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            Play.Tap(24, 10, 15, 29, 24);
            // A jump to a chosen target, and restart touched while the jumped peg still flies to the ring.
            Play.Touch(22, 55);
            // 33 minus the first peg and four jumps leaves 28 pegs and five undo entries, so the
            // restart touched mid-flight had no effect.
            Phone.Settle();
            Assert.Equal(28, Play.Pegs());
            Assert.Equal(5, MainActivity._undo.Docount());
            Play.Tap(55);
            Assert.Equal(33, Play.Pegs());
        }

        [Fact]
        public void LicenceShowsItsTitleAndText()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            Play.Tap(54);
            Assert.Equal("License", Phone.Top.GetType().Name);
            Assert.Equal(Play.Text("EN", 191), Phone.Top.Title);
            string text = Play.Views()["HelpText"];
            // The licence text joins consecutive strings, some of them across a line break.
            Assert.StartsWith(Play.Text("EN", 117) + Play.Text("EN", 118), text);
            Assert.Contains(Play.Text("EN", 125) + "\n" + Play.Text("EN", 126), text);
            Assert.EndsWith(Play.Text("EN", 127), text);
        }

        [Fact]
        public void BackAsksBeforeQuitting()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            Phone.Back();
            Assert.Equal("dialog: Quit: " + Play.Text("EN", 78) + " [Yes] [No]", Play.Shown.Last());
            Phone.Answer(false);
            Assert.Equal("MainActivity", Phone.Top.GetType().Name);
            Phone.Back();
            Phone.Answer(true);
            Assert.True(Phone.Closed);
        }

        [Fact]
        public void FirstRunTakesTheLanguageOfTheDevice()
        {
            if (Fresh.Elsewhere()) return;
            // With no preferences file, the first start takes its language from the French UI
            // culture and writes it back with firstRun off.
            string data = Play.Start(culture: "fr-FR");
            Assert.Equal("FR", PegSolnls.curLanguage);
            Assert.Equal(Play.Text("FR", 30), Play.Status());
            string saved = System.IO.File.ReadAllText(Play.PreferencesFile(data));
            Assert.Contains("<string name=\"language\">FR</string>", saved);
            Assert.Contains("<boolean name=\"firstRun\" value=\"false\" />", saved);
        }

        [Fact]
        public void NearSquareScreenCentresTheBoardAndUsesTheCorners()
        {
            if (Fresh.Elsewhere()) return;
            // On a 1080x1080 screen the corner cells outside the board act as the buttons.
            Play.Start(1080, 1080);
            Android.Graphics.Point centre = MainActivity.SetPos(24);
            Assert.InRange(centre.X + MainActivity.pegWidth / 2, 535, 545);

            // Cell 0 opens Setup and cell 5 the licence; Back returns to the game between them.
            Play.Tap(0);
            Assert.Equal("Setup", Phone.Top.GetType().Name);
            Phone.Back();
            Play.Tap(5);
            Assert.Equal("License", Phone.Top.GetType().Name);
            Phone.Back();
            // Here 42 undoes the opening, 48 redoes it and 6 restarts, as 51, 53 and 55 do on the
            // tall screen.
            Play.Tap(24, 42);
            Assert.Equal(33, Play.Pegs());
            Play.Tap(48);
            Assert.Equal(32, Play.Pegs());
            Play.Tap(6);
            Assert.Equal(33, Play.Pegs());
            Play.Tap(1);
            Assert.Equal("Print", Phone.Top.GetType().Name);
        }
    }
}
