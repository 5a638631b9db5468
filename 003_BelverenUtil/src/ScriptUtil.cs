/*
 * Compiles a JScript source string into an in-memory executable and runs its entry point,
 * returning whatever that entry point returns. The compiler can reference the calling assembly and
 * every assembly it references. A compile error aborts the run with a single exception that lists
 * the reported diagnostics.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Text;

namespace Belveren.Util {
    public static class ScriptUtil {
        public static object ExecuteScript(string script) {
            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateExecutable = true;
            parameters.GenerateInMemory = true;
            // Add the calling assembly's location
            parameters.ReferencedAssemblies.Add(Assembly.GetCallingAssembly().Location);
            // add all the calling assemblies referenced assmblies.
            foreach(AssemblyName assemblyName in Assembly.GetCallingAssembly().GetReferencedAssemblies()) {
                // Each referenced assembly is loaded by name only to get its file location for the
                // compiler.
                Assembly a = Assembly.Load(assemblyName);
                parameters.ReferencedAssemblies.Add(a.Location);
            }

            // The compiler is JScript
            CodeDomProvider provider = (CodeDomProvider)Activator.CreateInstance(
                    "Microsoft.JScript", "Microsoft.JScript.JScriptCodeProvider").Unwrap();

            // Compile the script into a dynamic assembly
            CompilerResults results = provider.CompileAssemblyFromSource(parameters, new[] {script});
            if(results.Errors.HasErrors) {
                StringBuilder errors = new StringBuilder();
                foreach(CompilerError error in results.Errors)
                    errors.AppendLine(error.ToString());
                // The message holds every entry of results.Errors, warnings included, one per
                // line.
                throw new Exception(errors.ToString());
            }
            MethodInfo entry = results.CompiledAssembly.EntryPoint;
            // The entry point is invoked as a static method with one null argument.
            object[] parms = new object[1];
            return entry.Invoke(null, parms);
        }
    }

}
