// Stands in for Xamarin.Forms' XamlG build step: for each *.xaml it emits the x:Class partial class with one field per x:Name
// (typed from the element's xmlns) and InitializeComponent(), which loads the XAML and fills the fields by name.
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

[Generator]
public class XamlG : IIncrementalGenerator
{
    const string X = "http://schemas.microsoft.com/winfx/2009/xaml";

    public void Initialize(IncrementalGeneratorInitializationContext context)
    {
        var pages = context.AdditionalTextsProvider.Where(f => f.Path.EndsWith(".xaml"));
        context.RegisterSourceOutput(pages, (output, file) =>
        {
            var root = XDocument.Parse(file.GetText().ToString()).Root;
            var fullName = root.Attribute(XName.Get("Class", X)).Value;
            var dot = fullName.LastIndexOf('.');
            var fields = new StringBuilder();
            var fills = new StringBuilder();
            foreach (var e in root.DescendantsAndSelf().Where(e => e.Attribute(XName.Get("Name", X)) != null && !e.Ancestors().Any(a => a.Name.LocalName == "DataTemplate")))
            {
                var ns = e.Name.NamespaceName.StartsWith("clr-namespace:") ? e.Name.NamespaceName.Substring(14).Split(';')[0] : "Xamarin.Forms";
                var name = e.Attribute(XName.Get("Name", X)).Value;
                fields.AppendLine($"        private global::{ns}.{e.Name.LocalName} {name};");
                fills.AppendLine($"            {name} = this.FindByName<global::{ns}.{e.Name.LocalName}>(\"{name}\");");
            }
            output.AddSource(fullName + ".xaml.g.cs", $@"namespace {fullName.Substring(0, dot)}
{{
    partial class {fullName.Substring(dot + 1)}
    {{
{fields}
        private void InitializeComponent()
        {{
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof({fullName.Substring(dot + 1)}));
{fills}        }}
    }}
}}
");
        });
    }
}
