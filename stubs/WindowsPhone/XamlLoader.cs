// Stand-in for the phone's XAML parser: builds the objects that an embedded XAML resource names,
// sets their plain attribute values, hooks their events to the root's methods and registers x:Name.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        static readonly string[] PresentationTypes = { "System.Windows.Controls.", "System.Windows.Controls.Primitives.", "System.Windows." };

        /// <summary>Reads "/PATH" from the app's assembly, or "/ASSEMBLY;component/PATH" from that assembly.</summary>
        static XElement Read(Uri uri)
        {
            string path = uri.OriginalString.TrimStart('/');
            Assembly assembly = Application.Current.GetType().Assembly;
            int component = path.IndexOf(";component/", StringComparison.Ordinal);
            if (component >= 0)
            {
                assembly = Assembly.Load(path.Substring(0, component));
                path = path.Substring(component + ";component/".Length);
            }
            using (Stream stream = assembly.GetManifestResourceStream(path))
            {
                return stream == null ? null : XElement.Load(stream);
            }
        }

        /// <summary>The x:Class of the XAML resource at that path, or null when there is none.</summary>
        internal static string ClassOf(Uri uri)
        {
            XElement root = Read(uri);
            return root == null ? null : (string)root.Attribute(XName.Get("Class", XamlNamespace));
        }

        internal static void Load(object component, Uri uri)
        {
            XElement root = Read(uri);
            if (root == null) throw new IOException("No XAML resource " + uri);
            FrameworkElement element = component as FrameworkElement;
            Fill(component, root, component, element != null ? element.NameScope : new Dictionary<string, object>());
        }

        static void Fill(object target, XElement element, object root, Dictionary<string, object> names)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                if (attribute.Name == XName.Get("Name", XamlNamespace))
                {
                    names[value] = target;
                    if (target is FrameworkElement) ((FrameworkElement)target).Name = value;
                    continue;
                }
                // Nothing is drawn, so markup extensions, attached properties and other namespaces'
                // attributes are skipped.
                if (attribute.Name.Namespace != XNamespace.None || name.Contains(".") || value.StartsWith("{")) continue;
                EventInfo eventInfo = target.GetType().GetEvent(name);
                if (eventInfo != null)
                {
                    MethodInfo method = root.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    // Throws MissingMethodException, where the platform's parser reports a missing
                    // handler as a XamlParseException.
                    if (method == null) throw new MissingMethodException(root.GetType().FullName, value);
                    eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, root, method));
                    continue;
                }
                // An attribute that names no writable property is dropped silently, where the
                // platform's parser throws XamlParseException. One whose type Convert does not
                // handle, such as a brush or a margin, is dropped too, where the platform converts
                // it.
                PropertyInfo property = target.GetType().GetProperty(name);
                object converted = property != null && property.CanWrite ? Convert(value, property.PropertyType) : null;
                if (converted != null) property.SetValue(target, converted);
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains("."))
                {
                    // A property element is filled only when it is a list that the stand-in holds.
                    PropertyInfo property = target.GetType().GetProperty(name.Substring(name.IndexOf('.') + 1));
                    IList list = property == null ? null : property.GetValue(target) as IList;
                    if (list == null) continue;
                    foreach (object item in child.Elements().Select(e => Create(e, root, names)).Where(o => o != null))
                    {
                        list.Add(item);
                    }
                    continue;
                }
                object created = Create(child, root, names);
                if (target is Panel && created is UIElement) ((Panel)target).Children.Add((UIElement)created);
                else if (target is ContentControl && created != null) ((ContentControl)target).Content = created;
            }
        }

        static object Create(XElement element, object root, Dictionary<string, object> names)
        {
            Type type = TypeOf(element.Name);
            // An element of an unknown type is skipped together with all its children, where the
            // platform's parser throws XamlParseException.
            if (type == null) return null;
            object created = Activator.CreateInstance(type);
            Fill(created, element, root, names);
            return created;
        }

        static Type TypeOf(XName name)
        {
            string ns = name.NamespaceName;
            if (ns.StartsWith("clr-namespace:"))
            {
                string fullName = ns.Substring("clr-namespace:".Length).Split(';')[0] + "." + name.LocalName;
                return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
            }
            if (ns != PresentationNamespace) return null;
            return PresentationTypes.Select(n => typeof(Application).Assembly.GetType(n + name.LocalName)).FirstOrDefault(t => t != null);
        }

        /// <summary>Text, bools, numbers and enums; null for a type that the stand-in does not convert.</summary>
        static object Convert(string value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(bool) || type == typeof(double)) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            return null;
        }
    }
}
