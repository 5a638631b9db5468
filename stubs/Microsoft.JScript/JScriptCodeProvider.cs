// Stand-in for Microsoft.JScript, which Mono does not ship: the members Belveren.Util's ScriptUtil
// calls. A script is parsed with Jint; one that parses becomes an in-memory assembly whose entry
// point runs it with Jint, with the referenced assemblies open to it through importNamespace.
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Reflection.Emit;
using Jint;

namespace Microsoft.JScript
{
	public class JScriptCodeProvider : CodeDomProvider
	{
		public override string FileExtension
		{
			get { return "js"; }
		}

		[Obsolete]
		public override ICodeGenerator CreateGenerator()
		{
			throw new NotSupportedException();
		}

		[Obsolete]
		public override ICodeCompiler CreateCompiler()
		{
			throw new NotSupportedException();
		}

		public override CompilerResults CompileAssemblyFromSource(CompilerParameters options, params string[] sources)
		{
			CompilerResults results = new CompilerResults(options.TempFiles);
			string script = string.Join(Environment.NewLine, sources);
			try
			{
				Engine.PrepareScript(script);
			}
			catch (Exception e)
			{
				results.Errors.Add(new CompilerError(string.Empty, 0, 0, "JS1002", e.Message));
				return results;
			}

			AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(
				new AssemblyName("JScript" + Guid.NewGuid().ToString("N")), AssemblyBuilderAccess.Run);
			TypeBuilder type = assembly.DefineDynamicModule("JScript").DefineType("JScript Main",
				TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
			MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static,
				typeof(void), new Type[] { typeof(string[]) });
			ILGenerator il = main.GetILGenerator();
			il.Emit(OpCodes.Ldstr, script);
			il.Emit(OpCodes.Ldstr, string.Join(";", CollectReferences(options)));
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Call, typeof(ScriptHost).GetMethod("Run"));
			il.Emit(OpCodes.Ret);
			assembly.SetEntryPoint(type.CreateType().GetMethod("Main"));
			results.CompiledAssembly = assembly;
			return results;
		}

		private static string[] CollectReferences(CompilerParameters options)
		{
			string[] references = new string[options.ReferencedAssemblies.Count];
			options.ReferencedAssemblies.CopyTo(references, 0);
			return references;
		}
	}

	/// <summary>
	/// Runs a compiled script; called by the entry point of the assemblies JScriptCodeProvider makes.
	/// </summary>
	public static class ScriptHost
	{
		public static void Run(string script, string references, string[] arguments)
		{
			Engine engine = new Engine(delegate(Options options)
			{
				foreach (string path in references.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					options.AllowClr(Assembly.LoadFrom(path));
				}
				options.AllowClr(typeof(object).Assembly);
			});
			engine.SetValue("arguments", arguments);
			engine.Execute(script);
		}
	}
}
