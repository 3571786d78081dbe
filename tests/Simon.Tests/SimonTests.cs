/*
 * Plays the game through the plug-in's text commands and reads back what it printed. xUnit builds
 * a fresh instance, App and Plugin for each test. Tone lines name the pads played, and a miss is
 * made by pressing the next pad in Pads order. The score is read both from printed changes and
 * straight from the ActiveScoreCount text block. The waits encode the timing the tests expect: a
 * tone two seconds after New or after a right round, then further tones 0.8 seconds apart.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Browser;
using Xunit;

namespace Simon.Tests
{
    // The plug-in keeps its clock and output in statics, so its tests run one at a time
    [Collection("Plugin")]
    public class SimonTests
    {
        /// <summary>
        /// The order matches the tone numbers: toneN.mp3 is Pads[N - 1], so tone1 is Green and
        /// tone4 is Blue.
        /// </summary>
        static readonly string[] Pads = { "Green", "Red", "Yellow", "Blue" };

        readonly StringWriter output = new StringWriter();
        readonly App app;
        readonly Plugin plugin;

        public SimonTests()
        {
            // This is set before the Plugin is built, so the start-up lines land in this writer as
            // well.
            Plugin.Out = output;
            app = new App();
            plugin = new Plugin(app);
        }

        // Runs the commands and gives back what they printed
        string[] Run(params string[] commands)
        {
            output.GetStringBuilder().Clear();
            foreach (var command in commands)
            {
                plugin.Execute(command);
            }
            // Trim removes the carriage return of Windows line endings, and since empty entries
            // are dropped, a command that prints nothing adds no line.
            return output.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();
        }

        // The pads whose tones were played, by name
        static string[] Played(string[] lines)
        {
            // Lines that are not pad tones, such as the click or fail sounds, do not match and are
            // skipped.
            return lines.Select(l => Regex.Match(l, @"^sound Audio/tone(\d)\.mp3$")).Where(m => m.Success)
                .Select(m => Pads[int.Parse(m.Groups[1].Value) - 1]).ToArray();
        }

        static string Other(string pad)
        {
            // This wraps around: Other("Blue") takes index (3 + 1) % 4 = 0, which is Green, so the
            // pad pressed always differs from the one given.
            return Pads[(System.Array.IndexOf(Pads, pad) + 1) % Pads.Length];
        }

        /// <summary>
        /// This reads the text itself rather than the output, so it also reports a value that did
        /// not change during the last command.
        /// </summary>
        string Score => ((System.Windows.Controls.TextBlock)((FrameworkElement)app.RootVisual).FindName("ActiveScoreCount")).Text;

        // New, then the first pad repeated: the score is 01; gives the pad
        string PlayFirstRound()
        {
            // Single fails the test unless exactly one tone played in the two seconds after New.
            var pad = Played(Run("click NewBtn", "wait 2")).Single();
            Assert.Contains("ActiveScoreCount.Text = 01", Run("click " + pad));
            return pad;
        }

        [Fact]
        public void StartShowsAnEmptyScoreBoardWithTheCreditsCollapsed()
        {
            // The constructor's start-up lines are already in the writer, so it is cleared and a
            // second App is started to capture start-up output on its own.
            output.GetStringBuilder().Clear();
            new Plugin(new App());
            var lines = output.ToString();
            Assert.Contains("ActiveScoreCount.Text = 00", lines);
            Assert.Contains("BackPresenter.Visibility = Collapsed", lines);
        }

        [Fact]
        public void NewClicksThenPlaysOnePadTwoSecondsLater()
        {
            // 1.9 seconds is just short of the expected delay; lines[0] shows that the button
            // sound comes before any tone.
            var lines = Run("click NewBtn", "wait 1.9");
            Assert.Equal("sound Audio/SmallBtnClick.mp3", lines[0]);
            Assert.Empty(Played(lines));
            Assert.Single(Played(Run("wait 0.1")));
        }

        [Fact]
        public void RepeatingTheSequenceScoresAndReplaysItWithOneNewStep()
        {
            var first = PlayFirstRound();
            // The stored step replays two seconds after the score, and the new step follows 0.8
            // seconds later.
            Assert.Empty(Played(Run("wait 1.9")));
            Assert.Equal(new[] { first }, Played(Run("wait 0.1")));
            var second = Played(Run("wait 0.8")).Single();
            // Two more seconds without a tone show that the sequence ended at two steps.
            Assert.Empty(Played(Run("wait 2")));

            // A right press before the end of the sequence does not score
            Assert.DoesNotContain("ActiveScoreCount.Text = 02", Run("click " + first));
            Assert.Equal("01", Score);
            Assert.Contains("ActiveScoreCount.Text = 02", Run("click " + second));
        }

        [Fact]
        public void AMissPlaysTheFailSoundLastAndShowsTheScoreReached()
        {
            var pad = PlayFirstRound();
            // Last picks the new step, because the replayed first step plays before it.
            var second = Played(Run("wait 2", "wait 0.8")).Last();
            var lines = Run("click " + Other(pad));
            Assert.Equal("sound Audio/Fail.mp3", lines.Last(l => l.StartsWith("sound")));
            Assert.Equal("01", Score);

            // The game is over: the sequence repeated after the miss scores nothing
            Run("click " + pad, "click " + second, "wait 3");
            Assert.Equal("01", Score);
        }

        [Fact]
        public void TopShowsTheTopScoreThenTheCurrentScoreAgain()
        {
            var pad = PlayFirstRound();
            // The miss after round one leaves a top score of 01, and the new game shows 00.
            Run("wait 2", "wait 0.8", "click " + Other(pad), "click NewBtn", "wait 2");
            Assert.Equal("00", Score);
            Assert.Contains("ActiveScoreCount.Text = 01", Run("click ScoresBtn", "wait 1.9"));
            // Index 0 checks that resetting to 00 is the first thing printed once the two seconds
            // are up.
            Assert.Equal("ActiveScoreCount.Text = 00", Run("wait 0.1")[0]);
        }

        [Fact]
        public void ANewGameMissedInItsFirstRoundShowsNoOldScore()
        {
            var pad = PlayFirstRound();
            Run("wait 2", "wait 0.8", "click " + Other(pad));
            // Where keeps only score lines, and exactly one, 00, is expected on New.
            Assert.Equal(new[] { "ActiveScoreCount.Text = 00" }, Run("click NewBtn").Where(l => l.StartsWith("Active")));
            var first = Played(Run("wait 2")).Single();
            var lines = Run("click " + Other(first));
            Assert.Equal("sound Audio/Fail.mp3", lines.Last(l => l.StartsWith("sound")));
            Assert.DoesNotContain("ActiveScoreCount.Text = 01", lines);
            Assert.Equal("00", Score);
        }

        [Fact]
        public void InfoFlipsTheBoardToTheCreditsAndDoneFlipsItBack()
        {
            var lines = Run("click PrefsBtn");
            Assert.Contains("FrontPresenter.Visibility = Collapsed", lines);
            Assert.Contains("BackPresenter.Visibility = Visible", lines);
            // The front is collapsed, so both clicks are refused before any handler runs, and
            // neither prints a sound.
            Assert.Equal(new[] { "NewBtn is not visible", "Green is not visible" }, Run("click NewBtn", "click Green"));

            Assert.Contains("FrontPresenter.Visibility = Visible", Run("click CreditsDone"));
            // The back is now collapsed, so a second click on CreditsDone is refused.
            Assert.Equal("CreditsDone is not visible", Run("click CreditsDone").Single());
            Assert.Equal("sound Audio/SmallBtnClick.mp3", Run("click NewBtn")[0]);
        }
    }
}
