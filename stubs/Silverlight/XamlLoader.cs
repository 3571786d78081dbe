// Stand-in for Silverlight's XAML parser: makes the elements of a XAML page, sets their
// properties, hooks their events to the page's methods and registers each x:Name in the page's
// name scope.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    internal class XamlLoader
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        // The namespaces that the default XAML namespace stands for
        static readonly string[] Presentation = { "System.Windows", "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media.Animation" };

        readonly Assembly home;
        // The page whose methods handle the events, or the control a template is made for
        readonly object page;
        readonly Dictionary<string, object> scope = new Dictionary<string, object>();

        XamlLoader(Assembly home, object page)
        {
            this.home = home;
            this.page = page;
        }

        // Fills root from the XAML embedded in the assembly under that path
        internal static void Load(object root, Assembly assembly, string path)
        {
            using (var stream = assembly.GetManifestResourceStream(path))
            {
                new XamlLoader(assembly, root).Fill(root, XElement.Load(stream));
            }
        }

        // A template's tree, with a name scope of its own
        internal object Instance(XElement xml, Control control)
        {
            return new XamlLoader(home, control).Create(xml);
        }

        object Create(XElement el)
        {
            return Fill(Activator.CreateInstance(TypeOf(el.Name.Namespace, el.Name.LocalName, home)), el);
        }

        object Fill(object obj, XElement el)
        {
            if (obj is DependencyObject d)
            {
                d.Scope = scope;
                d.XName = (string)el.Attribute(X + "Name");
                if (d.XName != null)
                {
                    scope[d.XName] = obj;
                }
            }
            foreach (var attribute in el.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace != X))
            {
                Set(obj, attribute.Name.LocalName, attribute.Value, el);
            }
            if (obj is ControlTemplate template)
            {
                // Made anew for each control that takes it
                template.Xml = el.Elements().First();
                template.Loader = this;
                return obj;
            }
            foreach (var child in el.Elements())
            {
                var parts = child.Name.LocalName.Split('.');
                if (parts.Length == 2)
                {
                    // A property element such as Grid.Resources or FX.Front
                    foreach (var value in child.Elements())
                    {
                        Add(obj, child.Name.Namespace, parts[0], parts[1], Create(value));
                    }
                }
                else
                {
                    var content = obj.GetType().GetCustomAttribute<ContentPropertyAttribute>();
                    Add(obj, null, null, content?.Name, Create(child));
                }
            }
            return obj;
        }

        // Adds to a collection property, an attached one or obj itself, else sets the property
        void Add(object obj, XNamespace ns, string owner, string name, object value)
        {
            var property = name == null ? null : obj.GetType().GetProperty(name);
            var current = property != null ? property.GetValue(obj)
                : name != null ? TypeOf(ns, owner, home).GetMethod("Get" + name).Invoke(null, new[] { obj })
                : obj;
            if (current is IList list)
            {
                list.Add(value);
            }
            else
            {
                property.SetValue(obj, value);
            }
        }

        void Set(object obj, string name, string value, XElement el)
        {
            var parts = name.Split('.');
            if (parts.Length == 2)
            {
                // An attached property such as Storyboard.TargetName; Canvas.Left has no setter here
                var setter = TypeOf(el.GetDefaultNamespace(), parts[0], home)?.GetMethod("Set" + parts[1]);
                setter?.Invoke(null, new[] { obj, Convert(value, setter.GetParameters()[1].ParameterType, el, home) });
                return;
            }
            var handler = obj.GetType().GetEvent(name);
            var property = obj.GetType().GetProperty(name);
            if (handler != null)
            {
                var method = page.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                handler.AddEventHandler(obj, method.CreateDelegate(handler.EventHandlerType, page));
            }
            else if (value.StartsWith("{TemplateBinding "))
            {
                var source = value.Substring(17).TrimEnd('}').Trim();
                property.SetValue(obj, page.GetType().GetProperty(source).GetValue(page));
            }
            else
            {
                // Other properties are read only by a renderer
                property?.SetValue(obj, Convert(value, property.PropertyType, el, home));
            }
        }

        internal static object Convert(string value, Type type, XElement el, Assembly home)
        {
            if (type == typeof(Type))
            {
                var parts = value.Split(':');
                return TypeOf(parts.Length == 2 ? el.GetNamespaceOfPrefix(parts[0]) : el.GetDefaultNamespace(), parts.Last(), home);
            }
            return type.IsEnum ? Enum.Parse(type, value)
                : type == typeof(TimeSpan) ? TimeSpan.Parse(value, CultureInfo.InvariantCulture)
                : type == typeof(object) ? value
                : typeof(IConvertible).IsAssignableFrom(type) ? System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture)
                : Activator.CreateInstance(type, value);
        }

        // A clr-namespace without an assembly is looked for in the page's assembly and those it
        // references
        static Type TypeOf(XNamespace ns, string name, Assembly home)
        {
            var clr = ns.NamespaceName.StartsWith("clr-namespace:") ? ns.NamespaceName.Substring(14).Split(';')[0] : null;
            var assemblies = new[] { home, typeof(XamlLoader).Assembly }.Concat(home.GetReferencedAssemblies().Select(Assembly.Load));
            return assemblies.SelectMany(a => (clr != null ? new[] { clr } : Presentation).Select(n => a.GetType(n + "." + name)))
                .FirstOrDefault(t => t != null);
        }
    }
}
