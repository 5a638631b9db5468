/*
 * Creates partially declared types from runtime types, code-model types or full names. It chooses
 * between compiled wrappers over reflection and designed wrappers over the project's code model.
 * Code-model lookups depend on ProjectItem, a static setting that must be assigned first. Name
 * lookups consult a cache of designed types, then the current file's namespaces, then the whole
 * project.
 */
namespace Belveren.CodeGen.Model
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Reflection;
    using EnvDTE;
	using EnvDTE80;
	using Belveren.CodeGen.Generator;
    using System.IO;


    public static class PartiallyDeclaredTypeFactory
	{
		/// <summary>
		/// Reading before any set throws InvalidOperationException, and the single static value is
		/// shared by every caller.
		/// </summary>
		public static ProjectItem ProjectItem
        {
			get
			{
				if (projectItem == null)
				{
					throw new InvalidOperationException("ProjectItem must be set on factory before factory can be used");
				}

				return projectItem;
			}
			set { projectItem = value; }
		}

		public static IPartiallyDeclaredType CreateType(Type type)
		{
            // Types from an assembly named DynamicAssembly are resolved by name through the code
            // model; all other types are wrapped directly.
            if (type.Assembly.GetName().Name.Equals("DynamicAssembly"))
                return LookupType(type.FullName);

            return CompiledType.Create(type);
		}

        public static IPartiallyDeclaredType CreateType(CodeType type)
		{
            IPartiallyDeclaredType pdType = DesignedType.Create(type, ProjectItem);
            // A repeated full name replaces the earlier cache entry.
            typeCache[type.FullName] = pdType;
			return pdType;
		}
        
        public static IPartiallyDeclaredType CreateType(string fullyQualifiedName)
        {
            // A name the runtime can load gives a compiled type; any other name is searched in the
            // code model.
            Type type = Type.GetType(fullyQualifiedName);
            if (type == null)
                return LookupType(fullyQualifiedName);

            return CompiledType.Create(type);
        }

        private static IPartiallyDeclaredType LookupType(string fullyQualifiedName)
        {
            try
            {
                // Splits "A.B.C" into namespace "A.B" and name "C"; a name with no dot is in the
                // global namespace, which has no namespace element, so the project's code model
                // finds it.
                int namespaceLength = fullyQualifiedName.LastIndexOf(".");
                string name = fullyQualifiedName.Substring(namespaceLength + 1);
                // For Shop.Order, LastIndexOf gives 4, so the name is Order and the namespace is
                // Shop. With no dot it gives -1, so the name is the whole string and Math.Max
                // keeps the namespace empty.
                string namesapce = fullyQualifiedName.Substring(0, Math.Max(namespaceLength, 0));

                EnvDTE.CodeType pdType = null;

                if (typeCache.ContainsKey(fullyQualifiedName))
                    return typeCache[fullyQualifiedName];

                // Only top-level namespace elements of the current file are scanned. If several
                // namespaces with the same full name contain the type, the last one scanned
                // decides.
                foreach (CodeElement element in ProjectItem.FileCodeModel.CodeElements)
                {
                    if (element.Kind == vsCMElement.vsCMElementNamespace && ((EnvDTE.CodeNamespace)element).FullName == namesapce)
                    {
                        foreach (CodeElement type in ((EnvDTE.CodeNamespace)element).Members)
                        {
                            if (type.IsCodeType && type.Name == name)
                            {
                                pdType = (EnvDTE.CodeType)type;
                                break;
                            }
                        }
                    }
                }

                if (pdType == null)
                {
                    // When the type is not in the file, the whole project's code model is asked;
                    // an unknown name raises UnexpectedType.
                    EnvDTE.CodeType codeType = projectItem.ContainingProject.CodeModel.CodeTypeFromFullName(fullyQualifiedName);
                    if (codeType == null)
                        throw new GeneratorException(GeneratorError.UnexpectedType, fullyQualifiedName);

                    // For a class split across partial declarations, the first part whose project
                    // item name lacks CodeGen is returned. If every part has it, UnexpectedType is
                    // raised.
                    if (codeType.Kind == vsCMElement.vsCMElementClass)
                    {
                        EnvDTE80.CodeClass2 cc = (EnvDTE80.CodeClass2)codeType;

                        foreach (CodeElement element in cc.Parts)
                        {
                            EnvDTE.CodeType elementCodeType = (EnvDTE.CodeType)element;
                            if (!elementCodeType.ProjectItem.Name.Contains("CodeGen"))
                                return DesignedType.Create(elementCodeType, projectItem);
                        }

                        throw new GeneratorException(GeneratorError.UnexpectedType, fullyQualifiedName);
                    }

                    return DesignedType.Create(codeType, projectItem);
                }

                return DesignedType.Create(pdType, ProjectItem);
            }
            catch (NotImplementedException)  // project reference
            {
                throw new GeneratorException(GeneratorError.UnexpectedType, fullyQualifiedName);
            }
            catch (GeneratorException)
            {
                // GeneratorExceptions pass through with their codes kept, and any other exception
                // becomes UnknownError with its details in the message.
                throw;
            }
            catch (Exception ex)
            {
                throw new GeneratorException(GeneratorError.UnknownError, "while trying to find type '" + fullyQualifiedName + "'. Details <<" + ex.ToString() + ">>");
            }
        }

        /// <summary>
        /// Keyed by full type name. It is filled only by CreateType(CodeType) and is never cleared.
        /// </summary>
        private static Dictionary<string, IPartiallyDeclaredType> typeCache = new Dictionary<string, IPartiallyDeclaredType>();

		private static ProjectItem projectItem;
	}
}
