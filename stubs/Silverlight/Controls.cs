// Stand-in for the Silverlight runtime: the controls, shapes and animations that the project's
// code and XAML place, with only the members they call. Properties that only a renderer reads
// (Fill, Data, FontSize and the like) are left out, and the XAML loading passes over them.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Browser;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        internal FrameworkElement TemplateRoot;

        protected object DefaultStyleKey { get; set; }
        public ControlTemplate Template { get; set; }

        public virtual void OnApplyTemplate()
        {
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            return TemplateRoot?.FindName(childName) as DependencyObject;
        }

        // The first layout pass: the default style in Themes/generic.xaml of the key's assembly
        // gives the template, and the template is made anew for this control
        internal void ApplyTemplate()
        {
            if (Template == null && DefaultStyleKey is Type key)
            {
                var theme = new ResourceDictionary();
                XamlLoader.Load(theme, key.Assembly, "Themes/generic.xaml");
                foreach (var setter in theme.OfType<Style>().Where(s => s.TargetType == key).SelectMany(s => s.Setters))
                {
                    GetType().GetProperty(setter.Property).SetValue(this, setter.Value);
                }
            }
            if (Template != null && TemplateRoot == null)
            {
                TemplateRoot = (FrameworkElement)Template.Loader.Instance(Template.Xml, this);
                OnApplyTemplate();
            }
        }

        internal override IEnumerable<UIElement> VisualChildren => new UIElement[] { TemplateRoot };
    }

    public class ControlTemplate : DependencyObject
    {
        internal XElement Xml;
        internal XamlLoader Loader;

        public Type TargetType { get; set; }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public UIElement Content { get; set; }

        internal override IEnumerable<UIElement> VisualChildren => new[] { Content };
    }

    public class Button : Control
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    [ContentProperty("Content")]
    public class ContentPresenter : FrameworkElement
    {
        public object Content { get; set; }

        internal override IEnumerable<UIElement> VisualChildren => new[] { Content as UIElement };
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IEnumerable<UIElement> VisualChildren => Children;
    }

    public class Grid : Panel
    {
    }

    public class Canvas : Panel
    {
    }

    public class Image : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Unset Text is null in this stub, whereas Silverlight's TextBlock gives an empty string.
        /// </summary>
        string text;

        public string Text
        {
            get { return text; }
            set
            {
                Show("Text", text, value);
                text = value;
            }
        }
    }

    // Decodes nothing: a clip that is next to the app counts as over once time passes
    public class MediaElement : FrameworkElement
    {
        public Uri Source { get; set; }
        /// <summary>
        /// AutoPlay is stored but never read here, so setting Source starts nothing, and it
        /// defaults to false; in Silverlight it defaults to true.
        /// </summary>
        public bool AutoPlay { get; set; }
        public TimeSpan Position { get; set; }

        public event RoutedEventHandler MediaEnded;

        public void Play()
        {
            var file = Source.OriginalString;
            if (IO.File.Exists(IO.Path.Combine(AppContext.BaseDirectory, file)))
            {
                Plugin.Print("sound " + file);
                Plugin.Schedule(this, TimeSpan.Zero, () => MediaEnded?.Invoke(this, new RoutedEventArgs()));
            }
            else
            {
                Plugin.Print("sound " + file + " failed");
            }
        }

        /// <summary>
        /// Stop only cancels a pending MediaEnded and leaves Position as it was, whereas
        /// Silverlight's Stop also resets the media to its start.
        /// </summary>
        public void Stop()
        {
            Plugin.Schedule(this, TimeSpan.Zero, null);
        }
    }
}

namespace System.Windows.Shapes
{
    public class Ellipse : FrameworkElement
    {
    }

    public class Path : FrameworkElement
    {
    }

    public class Rectangle : FrameworkElement
    {
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        internal string TargetName;
        internal string TargetProperty;

        public TimeSpan Duration { get; set; }
        public bool AutoReverse { get; set; }

        // The value the animation leaves its target property on
        internal virtual object EndValue => null;
    }

    [ContentProperty("Children")]
    public class Storyboard : Timeline
    {
        public List<Timeline> Children { get; } = new List<Timeline>();

        public event EventHandler Completed;

        public static void SetTargetName(Timeline element, string name)
        {
            element.TargetName = name;
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
            element.TargetProperty = path.Path;
        }

        // Sets each target to its end value; Completed follows once Duration has passed on the
        // plug-in's clock, and a Begin while running starts it over
        public void Begin()
        {
            if (XName != null)
            {
                Plugin.Print(XName + " begins");
            }
            foreach (var animation in Children)
            {
                var target = Scope[animation.TargetName];
                var property = target.GetType().GetProperty(animation.TargetProperty);
                var value = animation.EndValue;
                property.SetValue(target, value is string text ? XamlLoader.Convert(text, property.PropertyType, null, null) : value);
            }
            Plugin.Schedule(this, Duration, () => Completed?.Invoke(this, EventArgs.Empty));
        }
    }

    public class DoubleAnimation : Timeline
    {
        /// <summary>
        /// These are plain doubles here, whereas Silverlight's From and To are nullable, so an
        /// unset From reads as 0 rather than as the target's current value.
        /// </summary>
        public double From { get; set; }
        public double To { get; set; }

        internal override object EndValue => AutoReverse ? From : To;
    }

    [ContentProperty("KeyFrames")]
    public class ObjectAnimationUsingKeyFrames : Timeline
    {
        public List<ObjectKeyFrame> KeyFrames { get; } = new List<ObjectKeyFrame>();

        internal override object EndValue => KeyFrames.Last().Value;
    }

    public abstract class ObjectKeyFrame : DependencyObject
    {
        public object Value { get; set; }
    }

    public class DiscreteObjectKeyFrame : ObjectKeyFrame
    {
    }
}
