// Stand-in for the XAML compile step of Xamarin.Forms: for each .xaml file with an x:Class, writes the
// partial class with its root element as base type, a field per x:Name, and InitializeComponent(),
// which loads the embedded XAML at run time through Xamarin.Forms.Xaml.XamlLoader.
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace Xamarin.Forms.Build
{
    [Generator]
    public class XamlGenerator : IIncrementalGenerator
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            context.RegisterSourceOutput(context.AdditionalTextsProvider.Where(f => f.Path.EndsWith(".xaml")), (output, file) =>
            {
                var root = XElement.Parse(file.GetText().ToString());
                var name = (string)root.Attribute(X + "Class");
                if (name == null) return;
                var dot = name.LastIndexOf('.');
                var named = root.Descendants().Where(e => e.Attribute(X + "Name") != null
                    && !e.Ancestors().Any(a => a.Name.LocalName == "DataTemplate")).ToList();
                var code = new StringBuilder();
                code.AppendLine($"namespace {name.Substring(0, dot)}\n{{\n    partial class {name.Substring(dot + 1)} : {TypeName(root)}\n    {{");
                // x:FieldModifier is not read, so every field is private.
                foreach (var e in named) code.AppendLine($"        private {TypeName(e)} {e.Attribute(X + "Name").Value};");
                code.AppendLine("\n        private void InitializeComponent()\n        {");
                code.AppendLine($"            var names = global::Xamarin.Forms.Xaml.XamlLoader.Load(this, \"{Path.GetFileName(file.Path)}\");");
                foreach (var e in named)
                {
                    var field = e.Attribute(X + "Name").Value;
                    code.AppendLine($"            {field} = ({TypeName(e)})names[\"{field}\"];");
                }
                code.AppendLine("        }\n    }\n}");
                output.AddSource(name + ".g.cs", code.ToString());
            });
        }

        /// <summary>
        /// Any XML namespace other than clr-namespace is read as Xamarin.Forms, and the assembly
        /// part of clr-namespace is dropped; the real build step resolves each mapping.
        /// </summary>
        static string TypeName(XElement element)
        {
            var ns = element.Name.NamespaceName;
            return "global::" + (ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : "Xamarin.Forms") + "." + element.Name.LocalName;
        }
    }
}
