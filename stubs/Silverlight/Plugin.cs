// Stand-in for the Silverlight browser plug-in: starts the App and lays its tree out, then takes
// `click NAME` and `wait SECONDS`, one a line, and prints what a player would see and hear. Its
// clock and its output are statics.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace System.Windows.Browser
{
    public class Plugin
    {
        // What is due on the clock: storyboards to complete and clips to end
        static readonly List<(TimeSpan Due, object Key, Action Act)> pending = new List<(TimeSpan, object, Action)>();
        static TimeSpan now;

        readonly Application app;

        public static TextWriter Out { get; set; } = Console.Out;

        public Plugin(Application app)
        {
            this.app = app;
            pending.Clear();
            app.OnStartup();
            Layout(app.RootVisual);
        }

        internal static void Print(string line)
        {
            Out.WriteLine(line);
        }

        // Replaces what key had pending; a null act only cancels it
        internal static void Schedule(object key, TimeSpan after, Action act)
        {
            pending.RemoveAll(p => p.Key == key);
            if (act != null)
            {
                pending.Add((now + after, key, act));
            }
        }

        public void Run(TextReader input)
        {
            for (var line = input.ReadLine(); line != null; line = input.ReadLine())
            {
                Execute(line);
            }
        }

        public void Execute(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "click")
            {
                Click(words[1]);
            }
            else if (words.Length == 2 && words[0] == "wait" && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            {
                Wait(TimeSpan.FromSeconds(seconds));
            }
            else if (words.Length > 0)
            {
                Print("commands: click NAME, wait SECONDS");
            }
        }

        // Silverlight's first layout pass: each control takes its template
        static void Layout(UIElement element)
        {
            (element as Control)?.ApplyTemplate();
            foreach (var child in element.VisualChildren.Where(c => c != null))
            {
                Layout(child);
            }
        }

        void Click(string name)
        {
            var path = Find(app.RootVisual, name);
            if (path == null)
            {
                Print("no element " + name);
            }
            else if (path.Any(e => e.Visibility == Visibility.Collapsed || !e.IsHitTestVisible))
            {
                Print(name + " is not visible");
            }
            else if (path[0] is Button button)
            {
                button.RaiseClick();
            }
            else
            {
                // The press, then the release, bubble up from the element through its parents
                var args = new MouseButtonEventArgs();
                path.ForEach(e => e.RaiseMouse(false, args));
                path.ForEach(e => e.RaiseMouse(true, args));
            }
        }

        // The element of that name, then its parents up to the root
        static List<UIElement> Find(UIElement element, string name)
        {
            if (element == null || element.XName == name)
            {
                return element == null ? null : new List<UIElement> { element };
            }
            foreach (var child in element.VisualChildren)
            {
                var path = Find(child, name);
                if (path != null)
                {
                    path.Add(element);
                    return path;
                }
            }
            return null;
        }

        // What falls due by then runs in time order, and may set more on the clock
        void Wait(TimeSpan span)
        {
            var end = now + span;
            while (true)
            {
                var next = pending.Where(p => p.Due <= end).OrderBy(p => p.Due).FirstOrDefault();
                if (next.Act == null)
                {
                    break;
                }
                pending.Remove(next);
                now = next.Due;
                next.Act();
            }
            now = end;
        }
    }
}
