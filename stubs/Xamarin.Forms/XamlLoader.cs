// Stand-in for Xamarin.Forms: the XAML loader that InitializeComponent calls at run time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public static class XamlLoader
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        // Loads the embedded XAML into its root object; answers the objects by x:Name.
        public static IDictionary<string, object> Load(object root, string resourceName)
        {
            using (var stream = root.GetType().Assembly.GetManifestResourceStream(resourceName))
            {
                var names = new Dictionary<string, object>();
                Fill(root, XElement.Load(stream), root, names, new List<object>());
                return names;
            }
        }

        static void Fill(object target, XElement element, object root, IDictionary<string, object> names, List<object> scope)
        {
            scope = scope.Append(target).ToList();
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration).OrderBy(a => a.Name.LocalName != "Style"))
            {
                if (attribute.Name == X + "Name") names[attribute.Value] = target;
                else if (attribute.Name.Namespace != X) Set(target, attribute.Name.LocalName, attribute.Value, element, root, scope);
            }
            foreach (var child in element.Elements())
            {
                var name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    foreach (var value in child.Elements()) Assign(target, name.Substring(name.IndexOf('.') + 1), Create(value, root, names, scope));
                }
                else
                {
                    var value = Create(child, root, names, scope);
                    if (target is ResourceDictionary dictionary) dictionary[(string)child.Attribute(X + "Key")] = value;
                    else Assign(target, new[] { "Content", "View", "Children", "Setters" }.First(p => target.GetType().GetProperty(p) != null), value);
                }
            }
        }

        static object Create(XElement element, object root, IDictionary<string, object> names, List<object> scope)
        {
            if (element.Name.LocalName == "DataTemplate")
            {
                var content = element.Elements().First();
                return new DataTemplate(() => Create(content, root, new Dictionary<string, object>(), scope));
            }
            var arguments = (string)element.Attribute(X + "TypeArguments");
            var type = arguments == null ? TypeOf(element, element.Name)
                : TypeOf(element, element.Name, "`1").MakeGenericType(TypeOf(element, arguments));
            var target = Activator.CreateInstance(type);
            Fill(target, element, root, names, scope);
            return target;
        }

        static void Set(object target, string name, string text, XElement element, object root, List<object> scope)
        {
            var type = target.GetType();
            if (name.Contains('.'))
            {
                var owner = TypeOf(element, element.GetDefaultNamespace() + name.Substring(0, name.IndexOf('.')));
                var setter = owner.GetMethod("Set" + name.Substring(name.IndexOf('.') + 1));
                setter.Invoke(null, new[] { target, Parse(text, setter.GetParameters()[1].ParameterType, element) });
            }
            else if (type.GetEvent(name) is EventInfo handler)
            {
                handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, root.GetType().GetMethod(text, Members)));
            }
            else if (text.StartsWith("{"))
            {
                var value = Markup(text, element, scope);
                if (value is Binding binding) ((BindableObject)target).SetBinding(name, binding);
                else Assign(target, name, value);
            }
            else
            {
                var property = type.GetProperty(name);
                property.SetValue(target, Parse(text, property.PropertyType, element));
            }
        }

        static void Assign(object target, string name, object value)
        {
            var property = target.GetType().GetProperty(name);
            if (property.CanWrite) property.SetValue(target, ConvertTo(value, property.PropertyType));
            else ((IList)property.GetValue(target)).Add(value);
        }

        static object Markup(string text, XElement element, List<object> scope)
        {
            var parts = text.Trim('{', '}').Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "Binding":
                    var path = argument.Split(',').Select(p => p.Trim().Split('=')).FirstOrDefault(p => p.Length == 1 || p[0] == "Path");
                    // Only the path is kept here, so Mode, Converter, Source and other binding
                    // arguments are ignored, while Xamarin.Forms applies them.
                    return new Binding { Path = path?.Last() ?? "" };
                case "StaticResource":
                    // Looks only in the Resources of enclosing elements and throws
                    // InvalidOperationException on a missing key. Xamarin.Forms also falls back to
                    // the application's resources and reports a XamlParseException.
                    return scope.OfType<VisualElement>().Reverse().Select(e => e.Resources)
                        .First(r => r.ContainsKey(argument))[argument];
                // Any other extension name is read as a static Type.Member reference.
                // Xamarin.Forms instead handles each extension by its own kind, such as x:Type,
                // x:Null or DynamicResource.
                default:
                    var dot = argument.LastIndexOf('.');
                    var type = TypeOf(element, argument.Substring(0, dot));
                    var member = argument.Substring(dot + 1);
                    return type.GetField(member)?.GetValue(null) ?? type.GetProperty(member).GetValue(null);
            }
        }

        static Type TypeOf(XElement element, string qualifiedName)
        {
            var colon = qualifiedName.IndexOf(':');
            var ns = colon < 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(qualifiedName.Substring(0, colon));
            return TypeOf(element, ns + qualifiedName.Substring(colon + 1));
        }

        static Type TypeOf(XElement element, XName name, string suffix = "")
        {
            var ns = name.NamespaceName;
            if (ns == X.NamespaceName) return Type.GetType("System." + name.LocalName);
            var clr = ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : "Xamarin.Forms";
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(clr + "." + name.LocalName + suffix)).First(t => t != null);
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (value is string text) return Parse(text, type, null);
            var implicitOperator = value.GetType().GetMethods().Concat(type.GetMethods())
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (implicitOperator != null) return implicitOperator.Invoke(null, new[] { value });
            return type == typeof(string) ? value.ToString() : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        static object Parse(string text, Type type, XElement element)
        {
            var invariant = CultureInfo.InvariantCulture;
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type == typeof(Type)) return TypeOf(element, text);
            if (type.IsEnum) return Enum.Parse(type, text);
            var member = type.GetField(text, BindingFlags.Public | BindingFlags.Static);
            if (member != null) return member.GetValue(null);
            if (type == typeof(Color)) return Color.FromHex(text);
            if (type == typeof(double) && !double.TryParse(text, NumberStyles.Float, invariant, out _))
                return Device.GetNamedSize((NamedSize)Enum.Parse(typeof(NamedSize), text), null);
            if (type == typeof(Thickness) || type == typeof(Rectangle))
                return Activator.CreateInstance(type, text.Split(',').Select(n => (object)double.Parse(n, invariant)).ToArray());
            var fromString = type.GetMethod("op_Implicit", new[] { typeof(string) });
            return fromString != null ? fromString.Invoke(null, new object[] { text }) : Convert.ChangeType(text, type, invariant);
        }
    }
}
