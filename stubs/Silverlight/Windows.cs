// Stand-in for the Silverlight runtime: the System.Windows types that the project's code and XAML
// use, with only the members they call. It draws nothing; the plug-in prints what a player would
// see and hear.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace System.Windows
{
    public class DependencyObject
    {
        // The x:Name it was given, and the name scope of the XAML that made it
        internal string XName;
        internal Dictionary<string, object> Scope;
        readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        // What a player sees change on a named element
        internal void Show(string property, object old, object value)
        {
            if (!Equals(old, value) && XName != null)
            {
                Plugin.Print(XName + "." + property + " = " + value);
            }
        }

        public object GetValue(DependencyProperty dp)
        {
            return values.TryGetValue(dp, out var value) ? value : dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            var old = GetValue(dp);
            values[dp] = value;
            // The callback runs only when the value really changes
            if (!Equals(old, value) && dp.Metadata?.Callback != null)
            {
                // The arguments are empty, unlike Silverlight's, which carry OldValue and
                // NewValue, so a callback here must read the property itself.
                dp.Metadata.Callback(this, new DependencyPropertyChangedEventArgs());
            }
        }
    }

    public class DependencyProperty
    {
        internal object DefaultValue;
        internal PropertyMetadata Metadata;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            // The default is the property type's default
            var value = propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
            // The name and owner type are ignored, so nothing ties the property to its name as
            // Silverlight's registry does.
            return new DependencyProperty { DefaultValue = value, Metadata = typeMetadata };
        }
    }

    public class PropertyMetadata
    {
        internal PropertyChangedCallback Callback;

        /// <summary>
        /// Only the callback form exists; Silverlight's PropertyMetadata can also carry a default
        /// value, which here always comes from the property type.
        /// </summary>
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
        {
            Callback = propertyChangedCallback;
        }
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public sealed class DependencyPropertyChangedEventArgs
    {
    }

    public class PropertyPath
    {
        public PropertyPath(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject
    {
        Visibility visibility;

        public Visibility Visibility
        {
            get { return visibility; }
            set
            {
                Show("Visibility", visibility, value);
                visibility = value;
            }
        }

        public double Opacity { get; set; } = 1;
        public bool IsHitTestVisible { get; set; } = true;

        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;

        internal void RaiseMouse(bool up, MouseButtonEventArgs e)
        {
            (up ? MouseLeftButtonUp : MouseLeftButtonDown)?.Invoke(this, e);
        }

        // What the layout pass and the clicks go through
        internal virtual IEnumerable<UIElement> VisualChildren => new UIElement[0];
    }

    public class FrameworkElement : UIElement
    {
        public string Name
        {
            get { return XName; }
            set { XName = value; }
        }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public object FindName(string name)
        {
            return Scope != null && Scope.TryGetValue(name, out var found) ? found : null;
        }
    }

    // Keyed by nothing: the stand-in looks a Style up by its TargetType
    public class ResourceDictionary : List<object>
    {
    }

    [ContentProperty("Setters")]
    public class Style
    {
        public Type TargetType { get; set; }
        public List<Setter> Setters { get; } = new List<Setter>();
    }

    public class Setter
    {
        // The name of the property it sets
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public static class VisualStateManager
    {
        static readonly DependencyProperty VisualStateGroupsProperty = DependencyProperty.Register(
            "VisualStateGroups", typeof(IList), typeof(VisualStateManager), null);

        public static IList GetVisualStateGroups(DependencyObject obj)
        {
            if (obj.GetValue(VisualStateGroupsProperty) == null)
            {
                obj.SetValue(VisualStateGroupsProperty, new List<VisualStateGroup>());
            }
            return (IList)obj.GetValue(VisualStateGroupsProperty);
        }

        // Begins the state's storyboard against the template's names
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            var state = GetVisualStateGroups(control.TemplateRoot).Cast<VisualStateGroup>()
                .SelectMany(g => g.States).FirstOrDefault(s => s.Name == stateName);
            // useTransitions is ignored, and the group's current state is not stopped, whereas
            // Silverlight's manager stops that storyboard before beginning the new one.
            state?.Storyboard?.Begin();
            return state != null;
        }
    }

    [ContentProperty("States")]
    public class VisualStateGroup : DependencyObject
    {
        public List<VisualState> States { get; } = new List<VisualState>();
    }

    [ContentProperty("Storyboard")]
    public class VisualState : DependencyObject
    {
        public string Name => XName;
        public Storyboard Storyboard { get; set; }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class Application
    {
        public UIElement RootVisual { get; set; }
        public event StartupEventHandler Startup;

        internal void OnStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        // resourceLocator is "/Assembly;component/Path.xaml"
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            XamlLoader.Load(component, Reflection.Assembly.Load(parts[0]), parts[1]);
        }
    }
}

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs
    {
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}
