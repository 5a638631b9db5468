/*
 * Helpers for the code generator: CodeDom and type-name string conversions, attribute lookup, and
 * building the generators for a type. CreateGenerators drives the last of these. It groups the
 * type's attributes by the generator attributes on their classes and creates each generator and
 * its model through CreateGenerator and InstantiateModel. It then attaches extensions through
 * AttachGeneratorExtensions and links nested generators to their parents. Type names here move
 * between angle-bracket form ("List<int>"), CLR backtick form ("List`1") and '+' for nested types,
 * which the friendly-name methods turn into dots.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.CodeDom.Compiler;
using System.Reflection;
using EnvDTE;
using EnvDTE80;
using Belveren.CodeGen.Model;
using Belveren.CodeGen.Generator;
using System.CodeDom;

namespace Belveren.CodeGen
{
    public static class Util
    {
        /// <summary>
        /// Passing true makes this a documentation comment; the text goes between the summary tags
        /// exactly as given.
        /// </summary>
        public static CodeCommentStatement CreateSummaryComment(string comment)
        {
            return new CodeCommentStatement(new CodeComment("<summary>" + comment + "</summary>", true));
        }

        /// <summary>
        /// Returns the type arguments of a nullable or generic name as written in source. "int?"
        /// gives {"int"}, and "Dictionary&lt;string, int&gt;" gives {"string", " int"}, keeping the
        /// space because Split does not trim. Only the text between the first '&lt;' and the first
        /// '&gt;' is used, and a name in neither form throws InvalidOperationException.
        /// </summary>
        public static string[] ExtractTypeArgument(string fullTypeName)
        {
            if (fullTypeName.EndsWith("?"))
                return new string[] { fullTypeName.Substring(0, fullTypeName.Length - 1) };
            if (fullTypeName.Contains("<"))
            {
                int leftIndex = fullTypeName.IndexOf('<');
                int rightIndex = fullTypeName.IndexOf('>');

                return fullTypeName.Substring(leftIndex + 1, rightIndex - leftIndex - 1).Split(',');
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Gets a more friendly representation of a dotnet type's name including a friendly representation of its generic type names
        /// </summary>
        /// <param name="type">The type whose name to get (not null)</param>
        /// <returns>A friendly representation of the type's name.</returns>
        public static string FriendlyNameOfType(Type type)
        {
            if (type.IsGenericType)
            {
                // Cuts the two-character arity suffix of the CLR name before adding the arguments,
                // so "List`1" becomes "List". A Dictionary of string and int comes out as
                // "System.Collections.Generic.Dictionary<System.String,System.Int32>".
                string baseName = type.Namespace + "." + type.Name.Substring(0, type.Name.Length - 2);
                baseName += "<";
                bool first = true;
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!first)
                        baseName += ",";
                    first = false;
                    baseName += FriendlyNameOfType(arg);
                }
                baseName += ">";
                return baseName;
            }
            return type.Namespace + "." + type.Name;
        }

        /// <summary>
        /// Gets a more friendly representation of a CodeDom type reference's name including a friendly representation of its generic type names
        /// </summary>
        /// <param name="type">The type whose name to get (not null)</param>
        /// <returns>A friendly representation of the type's name.</returns>
        public static string FriendlyNameOfType(CodeTypeReference type)
        {
            string typeStr;
            // A backtick in BaseType marks a generic type. The part before it is the name, and
            // each of TypeArguments is formatted recursively between angle brackets.
            int index = type.BaseType.IndexOf('`');
            if (index >= 0)
            {
                typeStr = type.BaseType.Substring(0, index);
                typeStr += "<";

                bool first = true;
                foreach (CodeTypeReference arg in type.TypeArguments)
                {
                    if (!first)
                        typeStr += ",";
                    first = false;
                    typeStr += FriendlyNameOfType(arg);
                }
                typeStr += ">";
            }
            else
                typeStr = type.BaseType;

            // For an array reference BaseType already names the element type, so only brackets are
            // added here, one group per array level with rank-1 commas inside. A rank-2 array
            // gives "[,]", and an array of arrays gives "[][]".
            for (CodeTypeReference outerType = type; outerType.ArrayRank > 0; outerType = outerType.ArrayElementType)
            {
                typeStr += "[" + new string(',', outerType.ArrayRank - 1) + "]";
            }

            // CLR names separate nested types with '+' (see GetNestedTypeReference), while C#
            // source needs a dot, so "Outer+Inner" becomes "Outer.Inner".
            return typeStr.Replace('+', '.');
        }        

        /// <summary>
        /// Builds the name an explicit interface implementation is declared with:
        /// "System.IDisposable" and "Dispose" give "System.IDisposable.Dispose".
        /// </summary>
        public static string GetExplicitlyImplementedMemberName(string memberName, CodeTypeReference explicitImplementationType)
        {
            return FriendlyNameOfType(explicitImplementationType) + "." + memberName;
        }

        /// <summary>
        /// Joins the names with '+', the CLR notation for a nested type: "Ns.Outer" and "Inner"
        /// give "Ns.Outer+Inner".
        /// </summary>
        public static CodeTypeReference GetNestedTypeReference(string baseTypeName, string nestedTypeName)
        {
            return new CodeTypeReference(baseTypeName + "+" + nestedTypeName);
        }

        /// <summary>
        /// The base reference is first turned into a string by GetTypeName, so a generic base keeps
        /// its arguments in angle brackets.
        /// </summary>
        public static CodeTypeReference GetNestedTypeReference(CodeTypeReference baseTypeName, string nestedTypeName)
        {
            return GetNestedTypeReference(GetTypeName(baseTypeName), nestedTypeName);
            
        }

        /// <summary>
        /// Like FriendlyNameOfType(CodeTypeReference), but it adds no array brackets and keeps '+'.
        /// Each argument is followed by a comma and the last comma is removed, so
        /// "System.Collections.Generic.List`1" with System.String gives
        /// "System.Collections.Generic.List&lt;System.String&gt;".
        /// </summary>
        static string GetTypeName(CodeTypeReference reference)
        {
            string referenceTypeName = null;
            if (reference.BaseType.IndexOf('`') == -1)
                referenceTypeName = reference.BaseType;
            else
            {
                referenceTypeName = reference.BaseType.Substring(0, reference.BaseType.IndexOf('`'));
                referenceTypeName += "<";

                foreach (CodeTypeReference argumentReference in reference.TypeArguments)
                {
                    referenceTypeName += GetTypeName(argumentReference);
                    referenceTypeName += ",";
                }

                referenceTypeName = referenceTypeName.Remove(referenceTypeName.Length - 1);
                referenceTypeName += ">";
            }
            return referenceTypeName;
        }

        /// <summary>
        /// Only fields and properties are accepted; any other member kind throws
        /// InvalidOperationException.
        /// </summary>
        public static Type GetTypeOfMember(MemberInfo member)
        {
            if (member is FieldInfo)
                return (member as FieldInfo).FieldType;
            if (member is PropertyInfo)
                return (member as PropertyInfo).PropertyType;
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Attributes inherited from base classes are counted too. None gives null, exactly one is
        /// returned, and more than one throws GeneratorException with MultipleAttributesUnexpected.
        /// </summary>
        public static T GetAttribute<T>(System.Type classToCheck) where T : System.Attribute
        {
            int count = classToCheck.GetCustomAttributes(typeof(T), true).Length;
            if (count == 0) // returns zero when there are no attributes
            {
                return null;
            }
            else if (count == 1)
            {
                return (T)(classToCheck.GetCustomAttributes(typeof(T), true)[0]);
            }
            else
            {
                throw new GeneratorException(GeneratorError.MultipleAttributesUnexpected, typeof(T).ToString());
            }
        }

        /// <summary>
        /// Builds the CodeDom expression EnumType.Member, taking the member name from ToString, so
        /// a value Red of an enum Color becomes Color.Red in the generated code.
        /// </summary>
        public static CodeExpression CreateEnumExpression(Enum value)
        {
            return new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(value.GetType()), value.ToString());
        }

        /// <summary>
        /// Returns only top-level generators; nested ones are reached through their parent. Throws
        /// when a nested generator finds no matching top-level parent, or more than one.
        /// </summary>
        public static IGenerator[] CreateGenerators(IPartiallyDeclaredType type)
        {
            // attached to the actual type
            Attribute[] attributes = type.GetAttributes<Attribute>();
            List<IGenerator> generators = new List<IGenerator>();
            object baseModelInstance = null;
            List<KeyValuePair<IGenerator, Type>> nestedGenerators = new List<KeyValuePair<IGenerator, Type>>();
            Dictionary<BaseCodeGeneratorAttribute, List<Attribute>> generatorAttributeMap = new Dictionary<BaseCodeGeneratorAttribute, List<Attribute>>();
            
            // Build up a list of the generators we need to create
            foreach (Attribute attribute in attributes)
            {
                // Generator attributes sit on the attribute classes, not on the type itself. One
                // attribute class may name several generators, and each gets its own entry.
                var genAttributes = (BaseCodeGeneratorAttribute[])attribute.GetType().GetCustomAttributes(typeof(BaseCodeGeneratorAttribute), true);
                foreach (var genAttribute in genAttributes)
                {
                    List<Attribute> generatorAttributes;
                    // Dictionary keys are compared with Attribute.Equals, which compares field
                    // values. Equal generator attributes found on different attribute classes
                    // therefore share one generator, and that generator receives all those
                    // attributes together.
                    if (!generatorAttributeMap.TryGetValue(genAttribute, out generatorAttributes))
                    {
                        generatorAttributes = new List<Attribute>();
                        generatorAttributeMap.Add(genAttribute, generatorAttributes);
                    }
                    generatorAttributes.Add(attribute);
                }
            }

            // Create any genators that we found
            foreach (var kvp in generatorAttributeMap)
            {
                IList<Type> supportedGeneratorExtensions = null;
                // Each generator gets only the attributes grouped under its key, but extensions
                // below are looked up on every attribute of the type.
                var generator = CreateGenerator(type, kvp.Key, out supportedGeneratorExtensions, kvp.Value.ToArray(), out baseModelInstance);

                Type parentCodeGeneratorType = null;

                // Only non-nested generators go into the result; a nested one keeps the parent
                // generator type from its attribute for the linking pass.
                if (kvp.Key as NestedCodeGeneratorAttribute == null)
                    generators.Add(generator);
                else
                    parentCodeGeneratorType = (kvp.Key as NestedCodeGeneratorAttribute).ParentCodeGeneratorType;
                    
                if (generator != null)
                {
                    // Attach any extensions
                    foreach (Attribute attribute in attributes)
                        AttachGeneratorExtensions(type, attribute, generator, supportedGeneratorExtensions);

                    // Top-level generators are recorded as well, with a null parent type, and the
                    // linking pass skips them.
                    nestedGenerators.Add(new KeyValuePair<IGenerator, Type>(generator, parentCodeGeneratorType));
                }
            }
            
            // Attach any nested code generators to their parents
            foreach (var nestedGeneratorKvp in nestedGenerators)
            {
                if (nestedGeneratorKvp.Value != null)
                {
                    IGenerator parentGenerator = null;
                    foreach (IGenerator baseGenerator in generators)
                    {

                        // A match is any top-level generator whose class is, derives from or
                        // implements the parent type named by the attribute, and exactly one must
                        // match.
                        if (nestedGeneratorKvp.Value.IsAssignableFrom(baseGenerator.GetType()))
                        {
                            if (parentGenerator != null)
                                throw new Exception(string.Format("The type '{0}' has multiple potential base code generators for a given nested code generator", type.FullName));
                            else
                                parentGenerator = baseGenerator;
                        }
                    }

                    if (parentGenerator == null)
                        throw new Exception(string.Format("The type '{0}' has nested code generator but no base code generator", type.FullName));
                    else
                    {
                        // The link runs both ways: the parent holds the nested generator and the
                        // nested generator points back to its parent.
                        parentGenerator.AttachNestedGenerator(nestedGeneratorKvp.Key);
                        nestedGeneratorKvp.Key.ParentGenerator = parentGenerator;
                    }
                }
            }

            if (generators.Count == 0)
                return new IGenerator[0];
            return generators.ToArray();
        }

        /// <summary>
        /// Prefers a constructor taking (type, attributes) and falls back to one taking only the
        /// type. Activator raises MissingMethodException, a MissingMemberException, when no
        /// constructor fits the arguments.
        /// </summary>
        static object InstantiateModel(Type modelType, IPartiallyDeclaredType type, Attribute[] attributes)
        {
            try
            {
                try
                {
                    return Activator.CreateInstance(modelType, new object[] { type, attributes });
                }
                catch (MissingMemberException) { }

                try
                {
                    return Activator.CreateInstance(modelType, new object[] { type });
                }
                catch (MissingMemberException)
                {
                    throw new Exception("Code model '" + modelType + "' doesn't have a constructor which matches the signature (IPartiallyDeclaredType) or (IPartiallyDeclaredType, Attribute[])");
                }
            }
            catch (TargetInvocationException e)
            {
                // A GeneratorException from the model's constructor is passed on as itself, so
                // it is reported with its number.
                if (e.InnerException is GeneratorException)
                    throw e.InnerException;
                // Any other failure inside the model's constructor is rethrown still wrapped in
                // TargetInvocationException.
                throw;
            }
        }

        /// <summary>
        /// Called once per generator attribute from CreateGenerators. Both out values are set on
        /// every normal return, and model stays null when the generator declares no ModelType.
        /// </summary>
        static IGenerator CreateGenerator(IPartiallyDeclaredType type, BaseCodeGeneratorAttribute generatorAttribute, out IList<Type> supportedGeneratorExtensions, Attribute[] attributes, out object model)
        {
            IGenerator generator = null;
            model = null;

            supportedGeneratorExtensions = new List<Type>();

            // Create the generator
            try
            {
                // The generator class needs a public parameterless constructor. NestedTypeName is
                // copied into TypeName for every generator attribute, nested or not.
                generator = (IGenerator)Activator.CreateInstance(generatorAttribute.CodeGeneratorType);
                generator.TypeName = generatorAttribute.NestedTypeName;
            }
            catch (MissingMemberException)
            {
                throw new Exception("Code generator '" + generatorAttribute.CodeGeneratorType + "' doesn't have a parameterless constructor");
            }

            // Create the model
            if (generator.ModelType != null)
            {
                // A DefaultModelTypeAttribute on the declared model type redirects instantiation
                // to another class. Only the first such attribute is used, and the created
                // instance is what AttachModel receives.
                var modelTypeAttributes = (DefaultModelTypeAttribute[])generator.ModelType.GetCustomAttributes(typeof(DefaultModelTypeAttribute), true);
                if (modelTypeAttributes.Length > 0)
                    model = InstantiateModel(modelTypeAttributes[0].ModelType, type, attributes);
                else
                    model = InstantiateModel(generator.ModelType, type, attributes);
                generator.AttachModel(model);
            }
            
            // Gather any code generator extensions that this generator supports
            var codeGenExtensionAttributes = (SupportsCodeGeneratorExtensionAttribute[])generator.GetType().GetCustomAttributes(typeof(SupportsCodeGeneratorExtensionAttribute), true);
            // These are the extension types the generator accepts; AttachGeneratorExtensions only
            // creates extensions assignable to one of them.
            foreach (var codeGenExtAttribute in codeGenExtensionAttributes)
                supportedGeneratorExtensions.Add(codeGenExtAttribute.CodeGeneratorExtensionType);

            // Hand the current project item to the design time factory if one is provided
            var factoryAttributes = (CustomDesignTimeFactoryAttribute[])generator.GetType().GetCustomAttributes(typeof(CustomDesignTimeFactoryAttribute), true);
            // ProjectItem is set as a static property, since the target is null and no factory
            // instance is created. Only the first factory attribute is used.
            if (factoryAttributes.Length > 0)
                factoryAttributes[0].FactoryType.InvokeMember("ProjectItem", BindingFlags.SetProperty, null, null, new[] { GeneratorTool.CurrentProjectItem });

            return generator;
        }

        /// <summary>
        /// For each extension named on the attribute class, and each supported type it is
        /// assignable to, one extension and one model extension are created. An extension that
        /// matches two supported types is therefore created and attached twice.
        /// </summary>
        static void AttachGeneratorExtensions(IPartiallyDeclaredType type, Attribute attribute, IGenerator generator, IList<Type> supportedGeneratorExtensions)
        {
            // See if the attribute provides any extensions
            var attributeExtensions = (CodeGeneratorExtensionAttribute[])attribute.GetType().GetCustomAttributes(typeof(CodeGeneratorExtensionAttribute), true);

            // Match up the current attribute's extensions with the ones that the generator supports
            foreach (var attributeExtension in attributeExtensions)
            {
                foreach (var supportedExtension in supportedGeneratorExtensions)
                {
                    // The current attribute's extensions with the ones that the generator supports
                    if (supportedExtension.IsAssignableFrom(attributeExtension.CodeGeneratorExtensionType))
                    {
                        ICodeGeneratorExtension extension = null;

                        // Create the extension with a custom factory if one is provided
                        if (attributeExtension.CodeGeneratorExtensionFactoryType != null)
                        {
                            // A custom factory needs a public parameterless constructor and builds
                            // the extension from the generator and the type.
                            var factory = (ICodeGeneratorExtensionFactory)Activator.CreateInstance(attributeExtension.CodeGeneratorExtensionFactoryType);
                            extension = factory.CreateGeneratorExtension(generator, type);
                        }
                        else // Otherwise look for a constructor taking two parameters
                        {
                            ConstructorInfo ctor = null;
                            foreach (var ct in attributeExtension.CodeGeneratorExtensionType.GetConstructors())
                            {
                                // Takes the first public constructor with exactly two parameters,
                                // where the first is IPartiallyDeclaredType or a type derived from
                                // it and the second is an ICodeGenerator type.
                                if (ct.GetParameters().Length == 2 && typeof(IPartiallyDeclaredType).IsAssignableFrom(ct.GetParameters()[0].ParameterType) && typeof(Belveren.CodeGen.Generator.ICodeGenerator).IsAssignableFrom(ct.GetParameters()[1].ParameterType))
                                {
                                    ctor = ct;
                                    break;
                                }
                            }
                            if (ctor == null)
                                throw new Exception("Code Generator Extension type '" +attributeExtension.CodeGeneratorExtensionType.ToString() + "' doesn't have a constructor which takes a IPartiallyDeclaredType-derived parameter");
                            else
                                extension = (ICodeGeneratorExtension)Activator.CreateInstance(attributeExtension.CodeGeneratorExtensionType, Activator.CreateInstance(ctor.GetParameters()[0].ParameterType, type), generator);
                        }

                        // Interface IExtensibleCodeGenerator expects the extension model type to be the second generic argument
                        var interfaceType = typeof(IExtensibleCodeGenerator<,>).MakeGenericType(supportedExtension, extension.ModelExtensionType);
                        // The methods are looked up by name on the generator's runtime class, so
                        // GetMethod throws AmbiguousMatchException if either name is overloaded
                        // there.
                        MethodInfo extensionAttacher = generator.GetType().GetMethod("AttachGeneratorExtension");
                        extensionAttacher.Invoke(generator, new object[] { extension });

                        // Create a model extension and attach it to the generator
                        var modelExtension = Activator.CreateInstance(extension.ModelExtensionType, type);
                        extensionAttacher = generator.GetType().GetMethod("AttachModelExtension");
                        extensionAttacher.Invoke(generator, new object[] { modelExtension });
                    }
                }
            }
        }

        /// <summary>
        /// An array recurses on its element type and keeps the rank, so int[,] gives a rank-2 array
        /// reference around System.Int32. Any other type uses its full name from the code model.
        /// </summary>
        public static CodeTypeReference CodeTypeRefToCodeTypeReference(CodeTypeRef codeTypeRef)
        {
            if (codeTypeRef.TypeKind == vsCMTypeRef.vsCMTypeRefArray)
                return new CodeTypeReference(CodeTypeRefToCodeTypeReference(codeTypeRef.ElementType), codeTypeRef.Rank);
            return new CodeTypeReference(codeTypeRef.CodeType.FullName);
        }

        /// <summary>
        /// Converts a type name written with '<' and '>' into the backtick notation,
        /// and returns any other typeName unchanged.
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static string FixGenericTypeNames(string typeName)
        {
            if (typeName.Contains("<") && typeName.Contains(">"))
            {
                // Only the first '<' and the last '>' delimit the arguments, so inner generic
                // arguments keep their angle brackets: "A<B<C>>" gives "A`1[B<C>]".
                int firstIndex = typeName.IndexOf("<");
                int lastIndex = typeName.LastIndexOf(">");
                string leftSide = typeName.Substring(0, firstIndex);
                string genericTypeInfo = typeName.Substring(firstIndex + 1, lastIndex - firstIndex - 1);
                // Example: "Dictionary<string,int>" splits into two names and becomes
                // "Dictionary`2[string,int]".
                string[] genericTypeNames = genericTypeInfo.Split(',');

                StringBuilder sb = new StringBuilder();
                sb.Append(leftSide);
                sb.Append('`');
                sb.Append(genericTypeNames.Length);
                // An empty argument list still splits into one empty item, so "Foo<>" becomes
                // "Foo`1" with no brackets.
                if (!string.IsNullOrEmpty(genericTypeInfo))
                {
                    sb.Append('[');
                    foreach (string genType in genericTypeNames)
                    {
                        sb.Append(genType);
                        sb.Append(',');
                    }
                    // Drops the comma written after the last argument.
                    sb.Remove(sb.Length - 1, 1);
                    sb.Append(']');
                }

                return sb.ToString();
            }
            return typeName;
        }
    }
}
