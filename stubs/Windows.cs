// Stands in for the Windows Phone SDK, which can't run here: the UI thread, dependency
// properties, elements and the loading of a page's XAML. Nothing is drawn.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    /// <summary>
    /// Runs the actions handed to it in turn on a thread of its own, the UI thread.
    /// </summary>
    public class Dispatcher
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

        internal Dispatcher()
        {
            new Thread(() =>
            {
                foreach (var action in _queue.GetConsumingEnumerable())
                {
                    action();
                }
            }) { IsBackground = true, Name = "UI" }.Start();
        }

        public void BeginInvoke(Action action)
        {
            _queue.Add(action);
        }
    }

    public class Application
    {
        public static Application Current { get; } = new Application();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Builds the XAML embedded in the component's assembly, named by the part of the URI after
        /// ";component/", into the component. A missing or broken view throws.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var path = resourceLocator.OriginalString;
            var name = path.Substring(path.IndexOf(";component/") + ";component/".Length);
            using (var stream = component.GetType().Assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    throw new IOException("No view " + path);
                }
                Xaml.Build(XElement.Load(stream), component, (FrameworkElement)component, component);
            }
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Each element becomes an instance of its type, x:Name enters the name scope, an attribute
    /// that names an event hooks the handler of that name, and a property element sets that
    /// property. Other attributes (text, bindings, layout) are not read, and no visual tree is kept.
    /// </summary>
    internal static class Xaml
    {
        internal static object Build(XElement element, object handlers, FrameworkElement names, object instance = null)
        {
            var target = instance ?? Create(element, handlers);
            names = names ?? (FrameworkElement)target;
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var name = attribute.Name.LocalName;
                var handled = target.GetType().GetEvent(name);
                if (name == "Name")
                {
                    names.Names[attribute.Value] = target;
                }
                else if (handled != null)
                {
                    handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, handlers, attribute.Value));
                }
            }

            var template = target as DataTemplate;
            if (template != null)
            {
                template.Content = element.Elements().Single();
                template.Handlers = handlers;
                return target;
            }

            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    Build(child, handlers, names);
                }
                else
                {
                    var property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                    property.SetValue(target, Build(child.Elements().Single(), handlers, names));
                }
            }
            return target;
        }

        /// <summary>
        /// Finds the type in the namespace that a clr-namespace names, or else in
        /// System.Windows.Controls or System.Windows, in the handlers' assembly or in this one.
        /// </summary>
        private static object Create(XElement element, object handlers)
        {
            var xmlns = element.Name.NamespaceName;
            var spaces = xmlns.StartsWith("clr-namespace:")
                ? new[] { xmlns.Substring("clr-namespace:".Length).Split(';')[0] }
                : new[] { "System.Windows.Controls", "System.Windows" };
            var type = spaces
                .SelectMany(s => new[] { handlers.GetType().Assembly, typeof(Xaml).Assembly }.Select(a => a.GetType(s + "." + element.Name.LocalName)))
                .FirstOrDefault(t => t != null);
            if (type == null)
            {
                throw new InvalidOperationException("Unknown element " + element.Name);
            }
            return Activator.CreateInstance(type);
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return _values.TryGetValue(dp, out value) ? value : dp.Metadata.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            _values[dp] = value;
        }
    }

    public class DependencyProperty
    {
        internal PropertyMetadata Metadata;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty { Metadata = typeMetadata };
        }
    }

    public class PropertyMetadata
    {
        internal readonly object DefaultValue;

        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }
    }

    public class DataTemplate : DependencyObject
    {
        internal XElement Content;
        internal object Handlers;

        /// <summary>
        /// Builds a new copy of the template's element, which holds the names within it.
        /// </summary>
        public DependencyObject LoadContent()
        {
            return (DependencyObject)Xaml.Build(Content, Handlers, null);
        }
    }

    public class FrameworkElement : DependencyObject
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        public object DataContext { get; set; }

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            object element;
            Names.TryGetValue(name, out element);
            return element;
        }

        /// <summary>
        /// The host's call once the element is laid out.
        /// </summary>
        public void RaiseLoaded()
        {
            if (Loaded != null)
            {
                Loaded(this, new RoutedEventArgs());
            }
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public static class Clipboard
    {
        public static void SetText(string text)
        {
            Console.WriteLine("Clipboard: " + text);
        }
    }
}
