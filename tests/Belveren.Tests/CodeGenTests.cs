using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Belveren.CodeGen.Generator;
using Belveren.CodeGen.Model;
using Belveren.Util;
using EnvDTE;
using Microsoft.CSharp;
using Xunit;

namespace Belveren.Tests
{
    /// <summary>
    /// Inner type for the generated wrapper: it has a property, a method with a result, a void
    /// method and Dispose. The static Disposals count lets the probe see how many times disposal
    /// reached the inner object.
    /// </summary>
    public class Connection : IDisposable
    {
        public static int Disposals;

        public string Name { get; set; }

        public int Add(int a, int b)
        {
            return a + b;
        }

        public void Open()
        {
            Name = "open";
        }

        public void Dispose()
        {
            Disposals++;
        }
    }

    [ReferenceCounter(typeof(Connection))]
    public partial class SharedConnection
    {
    }

    /// <summary>
    /// Named by an assembly-level GeneratorController attribute in
    /// FileLevelControllerProducesTheOutput. Its output is the file name, the namespace and each
    /// generator's type name joined by spaces, for example "Shared.cs Belveren.Tests
    /// SharedConnection", written beside the source with the .listing.txt extension.
    /// </summary>
    public class ListingController : IGeneratorController
    {
        public string FileNameExtension
        {
            get { return ".listing.txt"; }
        }

        public byte[] GenerateOutput(ProjectItem file, string fileNamespace, IEnumerable<IGenerator> generators, CompilerErrorCollection errors)
        {
            StringBuilder listing = new StringBuilder(file.Name + " " + fileNamespace);
            foreach (IGenerator generator in generators) listing.Append(" " + generator.TypeName);
            return Encoding.UTF8.GetBytes(listing.ToString());
        }
    }

    public class CodeGenTests
    {
        /// <summary>
        /// Repeats the SharedConnection declaration above, so the designed source and the compiled
        /// type describe the same wrapper.
        /// </summary>
        private const string Wrapper =
            "using Belveren.Util;\n\nnamespace Belveren.Tests\n{\n\t[ReferenceCounter(typeof(Connection))]\n\tpublic partial class SharedConnection\n\t{\n\t}\n}\n";

        private static string Bin(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        /// <summary>
        /// Runs the Visual Studio stand-in on a file holding the source; returns its exit code.
        /// </summary>
        private static int Generate(string source, out string file, out string printed)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            file = Path.Combine(folder, "Shared.cs");
            File.WriteAllText(file, source);
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Join(" ", new[] {
                Bin("VisualStudioStandIn.exe"), file, Bin("Belveren.CodeGen.dll"), Bin("Belveren.Util.dll"), Bin("Belveren.Tests.dll") }));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
            {
                printed = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static string TypeText(CodeTypeDeclaration type)
        {
            StringWriter writer = new StringWriter();
            CodeGeneratorOptions options = new CodeGeneratorOptions();
            options.BlankLinesBetweenMembers = false;
            new CSharpCodeProvider().GenerateCodeFromType(type, writer, options);
            return writer.ToString();
        }

        [Fact]
        public void GeneratesAWrapperThatCompilesAndSharesItsInnerObject()
        {
            string file, printed;
            Assert.Equal(0, Generate(Wrapper, out file, out printed));
            // The extension the tool returns for this file is .CodeGen.cs, so the output sits
            // beside the source as Shared.CodeGen.cs.
            string generated = Path.ChangeExtension(file, ".CodeGen.cs");
            const string probe =
                "namespace Belveren.Tests { public static class Probe { public static string Run() {\n" +
                "  SharedConnection a = new SharedConnection(new Connection());\n" +
                "  SharedConnection b = a.NewReference();\n" +
                "  b.Name = \"x\"; string name = a.Name; b.Open(); int sum = a.Add(1, 2);\n" +
                "  a.Dispose(); int afterFirst = Connection.Disposals; b.Dispose();\n" +
                "  return name + \" \" + sum + \" \" + afterFirst + \" \" + Connection.Disposals; } } }";
            File.WriteAllText(Path.ChangeExtension(file, ".Probe.cs"), probe);
            CompilerParameters parameters = new CompilerParameters(new[] { Bin("Belveren.Util.dll"), Bin("Belveren.Tests.dll") });
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(parameters,
                file, generated, Path.ChangeExtension(file, ".Probe.cs"));
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Output.Cast<string>()));
            // The static count is reset right before Run. Expected "x 3 0 1": b sets Name to "x"
            // and a reads it back through the shared inner object, 1 + 2 gives 3, disposing a
            // leaves the count at 0 because b still holds a reference, and disposing b brings it
            // to 1.
            Connection.Disposals = 0;
            Assert.Equal("x 3 0 1", results.CompiledAssembly.GetType("Belveren.Tests.Probe").GetMethod("Run").Invoke(null, null));
        }
        [Fact]
        public void ReportsGeneratorErrorsWithTheirNumbers()
        {
            string file, printed;
            // Two errors are expected. Outside is declared outside any namespace, and Lost names a
            // type Missing that does not exist, reported as App.Missing. Each printed line is the
            // file name, the error number and the text, and any error makes the exit code 1.
            Assert.Equal(1, Generate(
                "using Belveren.Util;\nusing Belveren.Tests;\n[ReferenceCounter(typeof(Connection))]\npublic partial class Outside { }\n" +
                "namespace App { [ReferenceCounter(typeof(Missing))] public partial class Lost { } }\n", out file, out printed));
            Assert.Contains("Shared.cs: R1005: (while generating Outside)", printed);
            Assert.Contains("Shared.cs: R1001: (while generating Lost) Usage of type 'App.Missing'", printed);
        }

        [Fact]
        public void GeneratesBesideFlagAttributesAndExpressionBodiedMembers()
        {
            string file, printed;
            // A flags expression in an attribute argument and an expression-bodied property must
            // not stop generation, and the wrapper still forwards Size.
            Assert.Equal(0, Generate(
                "using Belveren.Util;\nnamespace App {\n" +
                "[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct)] public class MarkAttribute : System.Attribute { }\n" +
                "public class Inner { public int Size => 1; public void Dispose() { } }\n" +
                "[ReferenceCounter(typeof(Inner))] public partial class Outer { } }\n", out file, out printed));
            Assert.Contains("Size", File.ReadAllText(Path.ChangeExtension(file, ".CodeGen.cs")));
        }

        [Fact]
        public void DesignedTypeReadsEscapedStringsAndGenericInterfaces()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".cs");
            File.WriteAllText(file, "namespace Designed { [System.Obsolete(\"C:\\\\temp\\tnow\")] [System.Diagnostics.DebuggerDisplay(@\"say \"\"hi\"\"\")] " +
                "public class Marked : System.IEquatable<Marked> { public bool Equals(Marked other) { return true; } } }");
            // Main runs in this process rather than under Mono, with only Belveren.CodeGen as
            // reference.
            Assert.Equal(0, VisualStudioStandIn.Program.Main(new[] { file, Bin("Belveren.CodeGen.dll") }));
            IPartiallyDeclaredType marked = PartiallyDeclaredTypeFactory.CreateType("Designed.Marked");
            // The attribute arguments are C# literals in the source text. A regular string with \\
            // and \t and a verbatim string with doubled quotes must both come back unescaped.
            Assert.Equal("C:\\temp\tnow", marked.GetAttribute<ObsoleteAttribute>().Message);
            Assert.Equal("say \"hi\"", marked.GetAttribute<DebuggerDisplayAttribute>().Value);
            // Implements is asked with the open generic IEquatable<> while the type implements
            // IEquatable<Marked>.
            Assert.True(marked.Implements(typeof(IEquatable<>)));
        }

        [Fact]
        public void CompiledTypeGivesTheSameWrapper()
        {
            string file, printed;
            Assert.Equal(0, Generate(Wrapper, out file, out printed));
            // The compiled SharedConnection yields exactly one generator through its
            // ReferenceCounter attribute.
            IGenerator generator = Assert.Single(PartiallyDeclaredTypeFactory.CreateType(typeof(SharedConnection)).GetGenerators());
            Assert.Equal("ReferenceCounterGenerator", generator.GetType().Name);
            string compiled = TypeText(((Belveren.CodeGen.Generator.ICodeGenerator)generator).CreateType());
            string designed = File.ReadAllText(Path.ChangeExtension(file, ".CodeGen.cs"));
            Func<string, string> squeeze = text => string.Concat(text.Where(c => !char.IsWhiteSpace(c)));
            // Whitespace is removed from both texts because formatting differs. The compiled
            // type's text must appear inside the designed file, which holds more around it.
            Assert.Contains(squeeze(compiled), squeeze(designed));
        }

        [Fact]
        public void FileLevelControllerProducesTheOutput()
        {
            string file, printed;
            // The assembly-level attribute is inserted just before the namespace line, after the
            // using directive.
            Assert.Equal(0, Generate(Wrapper.Replace("\nnamespace", "[assembly: Belveren.CodeGen.GeneratorController(typeof(Belveren.Tests.ListingController))]\nnamespace"), out file, out printed));
            Assert.Equal("Shared.cs Belveren.Tests SharedConnection", File.ReadAllText(Path.ChangeExtension(file, ".listing.txt")));
        }
        /// <summary>
        /// A generator that emits nothing, used only to test parent links and type references.
        /// </summary>
        private class NestedProbe : NestedCodeGenerator<IModelType>
        {
            public override void GenerateCode(CodeTypeDeclaration type)
            {
            }
        }

        [Fact]
        public void NestedGeneratorSitsInItsParentUnderTheModelName()
        {
            NestedProbe nested = new NestedProbe(), parent = new NestedProbe();
            parent.AttachModel(PartiallyDeclaredTypeFactory.CreateType(typeof(SharedConnection)));
            nested.AttachModel(PartiallyDeclaredTypeFactory.CreateType(typeof(Connection)));
            nested.ParentGenerator = parent;
            Assert.Same(parent, nested.ParentGenerator);
            // The nested type reference is the parent's model name, a '+' and the nested model's
            // own name, the CodeDom form for a nested type.
            Assert.Equal("Belveren.Tests.SharedConnection+Connection", nested.CreateTypeReference().BaseType);
            // Setting a generator as its own parent is rejected.
            Assert.Throws<InvalidOperationException>(() => nested.ParentGenerator = nested);
        }
    }
}
