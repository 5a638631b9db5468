/*
 * Runs code generation for one source file open in Visual Studio. It checks that the project
 * references Belveren.CodeGen, hooks a type-resolve handler that finds types in the project's
 * references, and then walks the file's code model. For each class or struct found, it asks the
 * type for its generators, and the private TypeProcessed event gathers them into one list. A
 * file-level attribute deriving from GeneratorControllerAttribute can replace the default
 * controller. The controller then turns the gathered generators into the output bytes and the file
 * extension; most failures become entries in the errors collection, with line and column set to
 * -1.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using EnvDTE;
using System.Reflection;
using EnvDTE80;
using Belveren.CodeGen.Generator;
using Belveren.CodeGen.Model;

namespace Belveren.CodeGen
{
	public class GeneratorTool
	{
		/// <summary>
		/// Generators from every processed type, kept in the order the types were visited; the
		/// controller receives the whole list at once.
		/// </summary>
		private List<IGenerator> generators = new List<IGenerator>();
		/// <summary>
		/// Default controller; Execute replaces it when the file carries an attribute that derives
		/// from GeneratorControllerAttribute.
		/// </summary>
		private IGeneratorController controller = new CodeGeneratorController();
		/// <summary>
		/// Full name of the last top-level namespace seen in the file; passed to the controller as
		/// the file's namespace.
		/// </summary>
		private string codeNamespace = string.Empty;

		private delegate void GeneratorTypeProcessedHandler(
            object sender,
            GeneratorTypeProcessedEventArgs e);
		/// <summary>
		/// Raised by ProcessType once for each generator of each type; RememberGenerator is the
		/// subscriber that stores them.
		/// </summary>
		private event GeneratorTypeProcessedHandler TypeProcessed;

        private static ProjectItem currentProjectItem;
        /// <summary>
        /// Static because the handler is registered on the AppDomain, which lives beyond any one
        /// GeneratorTool instance.
        /// </summary>
        private static ResolveEventHandler typeResolver;
        /// <summary>
        /// Lets other code in this assembly reach the file of the most recent Execute call while
        /// generation runs.
        /// </summary>
        internal static ProjectItem CurrentProjectItem
        {
            get { return currentProjectItem; }
        }

		/// <summary>
		/// Returns the generated bytes, or null when reading a controller attribute fails or output
		/// generation fails, with the cause added to errors.
		/// </summary>
		public byte[] Execute(
            string[] assemblyReferences,
            ProjectItem file,
            out string extension,
            out CompilerErrorCollection errors)
		{
            // Must remember this in a static variable because otherwise designer attributes
            // will lose their location context & cause the code generation to fail.
            currentProjectItem = file;

			extension = null;
			errors = new CompilerErrorCollection();
			// The check matches any substring, so any reference path containing Belveren.CodeGen
			// passes, for example one ending in Belveren.CodeGen.dll.
			bool foundRef = Array.Exists<string>(assemblyReferences, delegate(string name) { return name.Contains("Belveren.CodeGen"); });
            
            if (!foundRef)
			{
				throw new Exception( @"An explicit reference to Infrastructure/bin/Belveren.CodeGen.dll must be present as a Project Reference to use code generation");
			}

			// The handler below captures both maps and fills them on demand: assemblyMap goes from
			// simple assembly name to loaded assembly, and typeMap goes from a requested type name
			// to the assembly that defines it.
			Dictionary<string, Assembly> assemblyMap = new Dictionary<string, Assembly>();
			Dictionary<string, Assembly> typeMap = new Dictionary<string, Assembly>();

			// The previous call's handler is taken off the domain first, so only this call's
			// handler, with its maps, stays there.
			AppDomain.CurrentDomain.TypeResolve -= typeResolver;
			typeResolver = delegate(Object sender, ResolveEventArgs args)
			{
				// The first resolve request loads every project reference, then the assemblies
				// this tool references; later requests reuse the map. For duplicate simple names,
				// the first assembly loaded wins.
				if (assemblyMap.Count == 0)
				{
					foreach (string assemblyReference in assemblyReferences)
					{
                        try
                        {
                            Assembly reflectedAssembly = Assembly.LoadFrom(assemblyReference);

                            if (!assemblyMap.ContainsKey(reflectedAssembly.GetName().Name))
                            {
                                assemblyMap.Add(reflectedAssembly.GetName().Name, reflectedAssembly);
                            }
                        }
                        catch (Exception e)
                        {
                            throw new Exception("Project cannot find one of its assembly references.  Check your 'References' folder for your project.", e);
                        }
					}

					foreach (AssemblyName referenced in Assembly.GetExecutingAssembly().GetReferencedAssemblies())
					{
						if (!assemblyMap.ContainsKey(referenced.Name))
						{
							assemblyMap.Add(referenced.Name, Assembly.Load(referenced));
						}
					}
				}

				// When several assemblies define the name, the first one found is used.
				if (!typeMap.ContainsKey(args.Name))
				{
					foreach (Assembly assembly in assemblyMap.Values)
					{
						if (assembly.GetType(args.Name) != null)
						{
							typeMap.Add(args.Name, assembly);
							break;
						}
					}
				}

				Assembly a;
				
				// For a name that no assembly defines, the handler returns null and the type stays
				// unresolved; nothing is cached for it, so the next request searches again.
				typeMap.TryGetValue(args.Name, out a);

				return a;
			};
			AppDomain.CurrentDomain.TypeResolve += typeResolver;

			// The factory receives the file before any CreateType call below builds types from the
			// code model.
			PartiallyDeclaredTypeFactory.ProjectItem = file;

			// Through this subscription, each generator that ProcessType reports is added to
			// generators.
			TypeProcessed += RememberGenerator;

			// At the top level, only namespace, class and attribute elements are acted on; every
			// other kind of element is passed over.
			foreach (CodeElement element in file.FileCodeModel.CodeElements)
			{
				if (element.Kind == vsCMElement.vsCMElementNamespace)
				{
					CodeNamespace ns = (CodeNamespace)element;
					codeNamespace = ns.FullName;
					ProcessNamespace((CodeNamespace)element, errors);
				}
				else if (element.Kind == vsCMElement.vsCMElementClass)
				{
					ProcessType(file.Name, PartiallyDeclaredTypeFactory.CreateType((CodeType)element), errors);
				}
				else if (element.Kind == vsCMElement.vsCMElementAttribute)
				{
					try
					{
						CodeAttribute2 attribute = (CodeAttribute2)element;
						// The name has no assembly part, so when the usual lookup fails, the
						// TypeResolve handler above is asked, and the type can come from a project
						// reference.
						Type type = Type.GetType(attribute.FullName);
						if (CompiledType.Implements(type, typeof(GeneratorControllerAttribute)))
						{
							// The attribute's arguments are read from its source text, and the
							// namespace of GeneratorControllerAttribute is the context for
							// resolving short type names.
							GeneratorControllerAttribute controllerAttribute = (GeneratorControllerAttribute)DesignedAttributeBuilder.CreateAttributeInstance(type, attribute, typeof(GeneratorControllerAttribute).Namespace);
							// ControllerType needs a public parameterless constructor, and the
							// instance is cast to IGeneratorController.
							controller = (IGeneratorController)Activator.CreateInstance(controllerAttribute.ControllerType);
						}
					}
					catch (Exception e)
					{
						errors.Add(new CompilerError(file.Name, -1, -1, "<internal generator error loading controller>", e.ToString()));
						// Returns at once, so later elements are not visited and no output is
						// produced.
						return null;
					}
				}
			}

			return GenerateOutput(file, codeNamespace, out extension, errors);
		}

		private byte[] GenerateOutput(ProjectItem file, string fileNamespace, out string extension, CompilerErrorCollection errors)
		{
			extension = null;

			try
			{
				// The extension is read before generating, so it is already set when
				// GenerateOutput throws.
				extension = controller.FileNameExtension;
				return controller.GenerateOutput(file, fileNamespace, generators, errors);
			}
			catch (GeneratorException e)
			{
				// A GeneratorException supplies its own error number; any other exception is
				// recorded under a fixed label with its full text.
				errors.Add(new CompilerError(file.Name, -1, -1, e.ErrorNumber, e.Message));
				return null;
			}
			catch (Exception e)
			{
				errors.Add(new CompilerError(file.Name, -1, -1, "<internal generator error creating output>", e.ToString()));
				return null;
			}
		}

		/// <summary>
		/// Collects generators for one type. An exception stops only this type, so the other types
		/// in the file are still processed, and each error message names the type.
		/// </summary>
		private void ProcessType(string fileName, IPartiallyDeclaredType type, CompilerErrorCollection errors)
		{
			try
			{
				IGenerator[] typeGenerators = type.GetGenerators();

				// A null array means the type has no generators, and no event is raised.
				if (typeGenerators != null)
				{
					foreach (IGenerator generator in typeGenerators)
					{
						if (TypeProcessed != null)
						{
							TypeProcessed(this, new GeneratorTypeProcessedEventArgs(generator, type));
						}
					}
				}
			}
			catch (GeneratorException e)
			{
				errors.Add(new CompilerError(fileName, -1, -1, e.ErrorNumber, @"(while generating " + type.Name + @") " + e.Message));
			}
			catch (Exception e)
			{
				errors.Add(new CompilerError(fileName, -1, -1, "<internal generator processing type " + type.Name + ">", e.ToString()));
			}
		}

		/// <summary>
		/// Recurses into nested namespaces, so classes and structs at any depth are processed;
		/// errors are reported against the file that holds the namespace.
		/// </summary>
		private void ProcessNamespace(CodeNamespace code, CompilerErrorCollection errors)
		{
			foreach (CodeElement element in code.Children)
			{
				if (element.Kind == vsCMElement.vsCMElementNamespace)
				{
					ProcessNamespace((CodeNamespace)element, errors);
				}
				else if (element.Kind == vsCMElement.vsCMElementClass)
				{
					ProcessType(code.ProjectItem.Name, PartiallyDeclaredTypeFactory.CreateType((CodeType)element), errors);
				}
				else if (element.Kind == vsCMElement.vsCMElementStruct)
				{
					ProcessType(code.ProjectItem.Name, PartiallyDeclaredTypeFactory.CreateType((CodeType)element), errors);
				}
			}
		}

		/// <summary>
		/// Appends to the shared generators list; GenerateOutput later hands that list to the
		/// controller.
		/// </summary>
		private void RememberGenerator(object o, GeneratorTypeProcessedEventArgs e)
		{
			generators.Add(e.Generator);
		}
	}
}
