/*
 * Places an FX holding two named canvases as the root visual of a new plug-in. It then clicks by
 * name and compares what the click printed with the expected text.
 */
using System.IO;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using HackingSilverlightLibrary;
using Xunit;

namespace Simon.Tests
{
    // The FX control as a library caller places it
    [Collection("Plugin")]
    public class FXTests
    {
        readonly StringWriter output = new StringWriter();

        Plugin Start(FX fx)
        {
            Plugin.Out = output;
            // Named, so that a click command can reach them through the plug-in's name search.
            fx.Front = new Canvas { Name = "Front" };
            fx.Back = new Canvas { Name = "Back" };
            return new Plugin(new Application { RootVisual = fx });
        }

        string Click(Plugin plugin, string name)
        {
            // Cleared first, so the result holds only what this one click printed.
            output.GetStringBuilder().Clear();
            plugin.Execute("click " + name);
            return output.ToString().Trim();
        }

        [Fact]
        public void AutoFlipFlipsToTheBackOnAClickAndBackOnTheNext()
        {
            var plugin = Start(new FX { AutoFlip = true });
            // Replace drops the carriage returns that WriteLine adds on Windows, so the comparison
            // holds on any platform.
            Assert.Equal("FrontPresenter.Visibility = Collapsed\nBackPresenter.Visibility = Visible", Click(plugin, "Front").Replace("\r", ""));
            // FrontPresenter is now collapsed, and the plug-in refuses a click when any element on
            // the path to the root is collapsed.
            Assert.Equal("Front is not visible", Click(plugin, "Front"));
            Assert.Equal("FrontPresenter.Visibility = Visible\nBackPresenter.Visibility = Collapsed", Click(plugin, "Back").Replace("\r", ""));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WithoutAutoFlipTheFrontShowsAndAClickDoesNotFlip(bool flip)
        {
            var plugin = Start(new FX { Flip = flip });
            // An empty result means no visibility line was printed at all.
            Assert.Equal("", Click(plugin, "Front"));
            Assert.Equal("Back is not visible", Click(plugin, "Back"));
        }
    }
}
