// Stand-in for Visual Studio, which cannot run here. It does what the IDE's custom tool host does
// for Belveren.CodeGen: it builds a C# file's EnvDTE code model (parsed and bound with Roslyn),
// calls GeneratorTool.Execute, writes the output beside the file and prints every CompilerError.
// Only the code-model members that Belveren.CodeGen calls are answered.
//
// Usage: mono VisualStudioStandIn.exe <file.cs> <referenced assembly>...
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Belveren.CodeGen;
using EnvDTE;

namespace VisualStudioStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine("Usage: VisualStudioStandIn.exe <file.cs> <referenced assembly>...");
				return 2;
			}
			string file = Path.GetFullPath(args[0]);
			string[] references = args.Skip(1).Select(Path.GetFullPath).ToArray();
			try
			{
				ProjectItem item = new CodeModel(file, references).ProjectItem;
				string extension;
				CompilerErrorCollection errors;
				byte[] output = new GeneratorTool().Execute(references, item, out extension, out errors);
				if (output != null)
				{
					File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + extension), output);
				}
				foreach (CompilerError error in errors)
				{
					Console.WriteLine("{0}: {1}: {2}", error.FileName, error.ErrorNumber, error.ErrorText);
				}
				return errors.Count == 0 ? 0 : 1;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				return 1;
			}
		}
	}
}
