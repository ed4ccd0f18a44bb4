// Stands in for Xamarin.Forms.Xaml: reads a page's embedded XAML at run time and builds its elements (only what the project's XAML uses).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Only Compile is defined here; Xamarin.Forms also has Skip.
    /// </summary>
    public enum XamlCompilationOptions { Compile }

    [AttributeUsage(AttributeTargets.Class)]
    public class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions options) { }
    }

    public static class Extensions
    {
        const string X = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly Dictionary<XName, Type> types = new Dictionary<XName, Type>();

        public static T LoadFromXaml<T>(this T view, Type callingType) where T : Element
        {
            // The XAML is found as the manifest resource named after the class plus .xaml, not
            // through the resource id attributes Xamarin.Forms uses.
            using (var stream = callingType.Assembly.GetManifestResourceStream(callingType.Name + ".xaml"))
                Fill(view, XDocument.Load(stream).Root, view);
            return view;
        }

        static Type TypeOf(XName name)
        {
            if (!types.TryGetValue(name, out var type))
            {
                var ns = name.NamespaceName.StartsWith("clr-namespace:") ? name.NamespaceName.Substring(14).Split(';')[0] : "Xamarin.Forms";
                type = types[name] = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(ns + "." + name.LocalName)).First(t => t != null);
            }
            return type;
        }

        static object Create(XElement e, Element root)
        {
            if (e.Name.LocalName == "DataTemplate")
            {
                var content = e.Elements().Single();
                return new DataTemplate(() => Create(content, root));
            }
            var o = Activator.CreateInstance(TypeOf(e.Name));
            Fill(o, e, root);
            return o;
        }

        static void Fill(object o, XElement e, Element root)
        {
            var type = o.GetType();
            foreach (var a in e.Attributes())
            {
                var name = a.Name.LocalName;
                if (a.IsNamespaceDeclaration || a.Name == XName.Get("Class", X) || a.Name == XName.Get("Key", X))
                    continue;
                if (a.Name == XName.Get("Name", X))
                {
                    ((Element)o).StyleId = a.Value;
                    root.Names[a.Value] = (Element)o;
                }
                else if (name.Contains("."))
                {
                    var parts = name.Split('.');
                    var setter = TypeOf(e.GetDefaultNamespace() + parts[0]).GetMethod("Set" + parts[1]);
                    setter.Invoke(null, new[] { o, Convert(a.Value, setter.GetParameters()[1].ParameterType) });
                }
                else if (type.GetEvent(name) is EventInfo ev)
                {
                    var handler = root.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    ev.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, root, handler));
                }
                else if (a.Value.StartsWith("{Binding "))
                    ((Element)o).Bindings[name] = a.Value.Substring(9).TrimEnd('}').Trim();
                else
                {
                    var property = type.GetProperty(name);
                    property.SetValue(o, Convert(a.Value, property.PropertyType));
                }
            }
            foreach (var child in e.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                var property = type.GetProperty(dot > 0 ? child.Name.LocalName.Substring(dot + 1) : type.GetCustomAttribute<ContentPropertyAttribute>().Name);
                var current = property.GetValue(o);
                foreach (var item in dot > 0 ? child.Elements() : new[] { child })
                {
                    if (current is IDictionary resources)
                        foreach (var r in item.Name.LocalName == "ResourceDictionary" ? item.Elements() : new[] { item })
                            resources[r.Attribute(XName.Get("Key", X)).Value] = Create(r, root);
                    else if (current is IList list)
                        list.Add(Create(item, root));
                    else
                        property.SetValue(o, Create(item, root));
                }
            }
        }

        /// <summary>
        /// Text converts only to strings, enums, types with an implicit cast from string, or
        /// IConvertible types, whereas Xamarin.Forms uses each type's TypeConverter; markup
        /// extensions other than bindings, such as StaticResource, reach here as literal text.
        /// </summary>
        internal static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            var s = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type == typeof(string))
                return s;
            if (type.IsEnum)
                return Enum.Parse(type, s);
            var implicitFromString = type.GetMethod("op_Implicit", new[] { typeof(string) });
            if (implicitFromString != null)
                return implicitFromString.Invoke(null, new object[] { s });
            return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }
    }
}
