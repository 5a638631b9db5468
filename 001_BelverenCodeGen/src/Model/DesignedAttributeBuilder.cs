/*
 * Turns attributes as written in source, read through the Visual Studio code model, into live
 * attribute instances. ConvertExpressionToObject parses the source text of each argument. Strings,
 * typeof, booleans, null, enum members and static fields are handled directly, and any other text
 * is compiled as C# and run. When reflection cannot find a type named in typeof, an empty type
 * with that name is defined in an in-memory dynamic module and cached by name for the life of the
 * process. CreateAttributeInstance calls the matching constructor with the positional arguments
 * and sets the named arguments as properties.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EnvDTE80;
using EnvDTE;
using System.Reflection.Emit;
using System.Reflection;
using System.CodeDom.Compiler;
using System.CodeDom;
using Microsoft.CSharp;

namespace Belveren.CodeGen.Model
{
    internal static class DesignedAttributeBuilder
    {
        /// <summary>
        /// One module holds every type that CreateType makes; the static constructor creates it
        /// once.
        /// </summary>
        static ModuleBuilder moduleBuilder;
        /// <summary>
        /// Maps a full type name, as written, to the type made for it, so a repeated name always
        /// gets the same Type object.
        /// </summary>
        private static Dictionary<string, Type> dynamicTypes = new Dictionary<string, Type>();
        /// <summary>
        /// Open generic definitions keyed by name plus arity, for example Foo`2, so Foo&lt;A,B&gt;
        /// and Foo&lt;C,D&gt; share one definition.
        /// </summary>
        private static Dictionary<string, TypeBuilder> genericTypeBuilderCache = new Dictionary<string, TypeBuilder>();

        static DesignedAttributeBuilder()
        {
            string nameOfDynamicAssembly = "DynamicAssembly";
            AppDomain domain = System.AppDomain.CurrentDomain;
            AssemblyName name = new AssemblyName(nameOfDynamicAssembly);
            // Run access means the assembly exists only in memory and is never saved.
            AssemblyBuilder assemblyBuilder = domain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Run);

            moduleBuilder = assemblyBuilder.DefineDynamicModule(nameOfDynamicAssembly + ".dll");
        }

        /// <summary>
        /// Tries the forms in a fixed order, and the order matters. For example, the '|' test must
        /// come before the Type.Field test, because each part of A.X | A.Y contains a dot.
        /// </summary>
        private static object ConvertExpressionToObject(CodeElement element, string parentNamespace, string expression)
        {
            expression = expression.Trim();
            // A name such as Type.Field starts with a letter or '_'; a number such as 1.5 does not.
            bool startsWithName = expression.Length > 0 && (Char.IsLetter(expression[0]) || expression[0] == '_');
            // A string literal such as "a|b" is caught here, before the '|' and dot tests below
            // can split it.
            if (expression.StartsWith("\"") && expression.EndsWith("\""))
            {
                // Escape sequences such as \\ or \n are read the way the C# compiler reads them.
                return expression.Contains("\\") ? EvaluateExpression(expression) : expression.Substring(1, expression.Length - 2);
            }
            else if (expression.StartsWith("@"))
            {
                // A verbatim string such as @"a\b" drops the leading @ and the two quotes, giving
                // a\b; its only escape, a doubled quote, stands for one quote.
                return expression.Substring(2, expression.Length - 3).Replace("\"\"", "\"");
            }
            else if (expression.StartsWith("typeof"))
            {
                // For typeof(Foo), length 11, Substring(7, 3) skips 'typeof(' and drops the
                // closing ')', giving Foo; this assumes no space before the parenthesis.
                string name = expression.Substring(7, expression.Length - 8);

                Type type = ResolveType(name, parentNamespace, element.ProjectItem);

                // When reflection cannot find the type, a name without a dot is qualified with the
                // parent namespace (Foo in My.App becomes My.App.Foo) and the type is made in the
                // dynamic module, so the attribute still gets a Type with that name.
                if (type == null)
                {
                    name = FindFullyQualifiedTypeName(name, parentNamespace);
                    type = CreateType(name, parentNamespace, element.ProjectItem);
                }

                return type;

            }
            else if (expression == "false")
            {
                return false;
            }
            else if (expression == "true")
            {
                return true;
            }
            else if (expression.Contains("|") && startsWithName)
            {
                // Enum members combined with |, such as AttributeTargets.Class | AttributeTargets.Struct,
                // are read one by one and their values combined.
                object member = null;
                // The parts are combined as a long, and the enum type comes from the last part;
                // for example, AttributeTargets.Class (4) | AttributeTargets.Struct (8) gives
                // AttributeTargets with value 12.
                long value = 0;
                foreach (string part in expression.Split('|'))
                {
                    member = ConvertExpressionToObject(element, parentNamespace, part);
                    value |= Convert.ToInt64(member);
                }
                return Enum.ToObject(member.GetType(), value);
            }
            else if (expression.LastIndexOf('.') != -1 && startsWithName)
            {
                // Type.Field; a number such as 1.5 is evaluated below.
                string typeName = expression.Substring(0, expression.LastIndexOf('.'));
                // The text after the last dot is the field name, so A.B.C reads field C on type
                // A.B; enum members are static fields, so they are read here as well.
                string fieldName = expression.Substring(expression.LastIndexOf('.') + 1);

                Type type = ResolveType(typeName, parentNamespace, element.ProjectItem);

                if (type == null)
                {
                    throw new GeneratorException(GeneratorError.UnexpectedType, expression);
                }

                // GetField finds public fields only, and reading with a null target works for
                // static fields such as enum members.
                FieldInfo info = type.GetField(fieldName);

                object ret = info.GetValue(null);

                return ret;
            }
            else if (expression == "null")
            {
                return null;
            }
            else
            {
                // Anything left, for example 3, 1.5 or 1 + 2, is compiled as C# in memory and run to
                // get the value.
                return EvaluateExpression(expression);
            }
        }


        /// <summary>
        /// Wraps the expression in a class with one method, compiles it in memory and invokes the
        /// method; for example, 1 + 2 returns a boxed int 3. Each call compiles a new assembly, and
        /// compiler errors are joined into one exception message.
        /// </summary>
        private static object EvaluateExpression(string expression)
        {
            CompilerParameters options = new CompilerParameters();
            options.GenerateExecutable = false;
            options.GenerateInMemory = true;

            CSharpCodeProvider provider = new CSharpCodeProvider();

            CompilerResults results = provider.CompileAssemblyFromSource(options, "public class ExpressionEvaluator { public static object Evaluate() { return " + expression + "; }}");
            if (results.Errors.HasErrors)
            {
                StringBuilder sb = new StringBuilder();
                foreach (CompilerError error in results.Errors)
                {
                    sb.AppendLine(error.ToString());
                }

                throw new Exception(sb.ToString());
            }

            return results.CompiledAssembly.GetType("ExpressionEvaluator").GetMethod("Evaluate").Invoke(null, new object[] { });
        }

        /// <summary>
        /// Returns a positional value. For text of the form Name = value, it returns null and puts
        /// the name and value in the out parameters, and the caller tells the two cases apart by
        /// whether propertyName is null.
        /// </summary>
        private static object CreateAttributeArgument(CodeElement element, string parentNamespace, out string propertyName, out object propertyValue)
        {
            propertyName = null;
            propertyValue = null;
            if (element.Kind == vsCMElement.vsCMElementOther)
            {
                // Takes the argument's raw source text between its start and end points.
                string expression = element.StartPoint.CreateEditPoint().GetText(element.EndPoint).Trim();

                // Quoted text is tested first, so a string containing '=' is not taken as a named
                // argument.
                if (expression.StartsWith("\"") && expression.EndsWith("\""))
                {
                    return ConvertExpressionToObject(element, parentNamespace, expression);
                }
                else if (expression.Contains("="))
                {
                    // Splits at the first '=' only, so Text = "a=b" gives the name Text and the
                    // value "a=b".
                    string[] values = expression.Split(new char[] { '=' }, 2);
                    propertyName = values[0].Trim();
                    propertyValue = ConvertExpressionToObject(element, parentNamespace, values[1]);
                    return null;
                }
                else
                {
                    return ConvertExpressionToObject(element, parentNamespace, expression);
                }
            }
            else
            {
                // Only arguments that the code model reports as vsCMElementOther are parsed.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Positional arguments keep their source order and select the constructor by their runtime
        /// types; named arguments are applied afterwards through public properties. A
        /// MissingMethodException, which is raised when no constructor fits, is reported as
        /// InvalidAttributeParameters for the attribute type.
        /// </summary>
        public static object CreateAttributeInstance(Type type, CodeAttribute2 attribute, string parentNamespace)
        {
            try
            {
                List<object> arguments = new List<object>();
                List<KeyValuePair<string, object>> properties = new List<KeyValuePair<string, object>>();

                foreach (CodeElement element in attribute.Arguments)
                {
                    object argument;
                    string propertyName;
                    object propertyValue;

                    argument = CreateAttributeArgument(element, parentNamespace, out propertyName, out propertyValue);

                    if (propertyName != null)
                    {
                        properties.Add(new KeyValuePair<string, object>(propertyName, propertyValue));
                    }
                    else
                    {
                        arguments.Add(argument);
                    }
                }

                object obj = Activator.CreateInstance(type, arguments.ToArray());

                foreach (KeyValuePair<string, object> pair in properties)
                {
                    // A name with no matching public property raises UnexpectedPropertyName,
                    // naming both the key and the attribute type.
                    PropertyInfo prop = type.GetProperty(pair.Key);

                    if (prop == null)
                    {
                        throw new GeneratorException(GeneratorError.UnexpectedPropertyName, pair.Key, type.FullName);
                    }

                    prop.SetValue(obj, pair.Value, null);
                }

                return obj;
            }
            catch (MissingMethodException)
            {
                throw new GeneratorException(GeneratorError.InvalidAttributeParameters, type.FullName);
            }
        }



        /// <summary>
        /// Prefers a real type that reflection can find and falls back to one made in the dynamic
        /// module; each type argument of a generic name is resolved this way.
        /// </summary>
        private static Type ResolveOrCreateType(string fullTypeName, string parentNamespace, ProjectItem projectItem)
        {
            Type type = ResolveType(fullTypeName, parentNamespace, projectItem);

            if (type == null)
            {
                type = CreateType(fullTypeName, parentNamespace, projectItem);
            }

            return type;
        }

        /// <summary>
        /// Builds a type once per full name and returns the cached one afterwards. For example,
        /// Pair&lt;Foo,Bar&gt; splits into Pair and Foo,Bar, defines Pair`2 with parameters A and
        /// B, and closes it with the two resolved arguments.
        /// </summary>
        private static Type CreateType(string fullTypeName, string parentNamespace, ProjectItem projectItem)
        {
            if (!dynamicTypes.ContainsKey(fullTypeName))
            {
                if (fullTypeName.Contains("<") && fullTypeName.Contains(">"))
                {
                    // Generics
                    int startGeneric = fullTypeName.IndexOf("<");
                    // Uses the last '>', so in A<B<C>> the argument text is B<C>.
                    int endGeneric = fullTypeName.LastIndexOf(">");

                    string generic = fullTypeName.Substring(0, startGeneric);
                    string types = fullTypeName.Substring(startGeneric + 1, endGeneric - startGeneric - 1);

                    // Empty angle brackets, as in Foo<>, give a plain empty type named by the text
                    // before '<'.
                    if (string.IsNullOrEmpty(types))
                    {
                        dynamicTypes.Add(fullTypeName, moduleBuilder.DefineType(generic).CreateType());
                    }
                    else
                    {
                        List<Type> typeArguments = new List<Type>();
                        List<string> declarations = new List<string>();

                        string[] ts = types.Split(',');
                        // The generic parameters are named A, B, C and so on, one letter per
                        // argument.
                        char declaration = 'A';

                        foreach (string t in ts)
                        {
                            typeArguments.Add(ResolveOrCreateType(t, parentNamespace, projectItem));

                            declarations.Add(declaration.ToString());

                            declaration++;
                        }

                        string generic2 = generic + "`" + typeArguments.Count.ToString();

                        if (!genericTypeBuilderCache.ContainsKey(generic2))
                        {
                            TypeBuilder typeBuilder = moduleBuilder.DefineType(generic2);
                            typeBuilder.DefineGenericParameters(declarations.ToArray());
                            genericTypeBuilderCache[generic2] = typeBuilder;
                        }

                        TypeBuilder baseType = genericTypeBuilderCache[generic2];

                        // MakeGenericType on the TypeBuilder gives a constructed type over the
                        // definition, which stays a TypeBuilder shared by each closed form.
                        Type type = baseType.MakeGenericType(typeArguments.ToArray());
                        dynamicTypes.Add(fullTypeName, type);
                    }

                }
                else
                {
                    // A non-generic name becomes an empty type with no members, created at once.
                    dynamicTypes.Add(fullTypeName, moduleBuilder.DefineType(fullTypeName).CreateType());
                }
            }
            return dynamicTypes[fullTypeName];
        }

        /// <summary>
        /// Any name with a dot is treated as already qualified; Foo in namespace My.App becomes
        /// My.App.Foo.
        /// </summary>
        private static string FindFullyQualifiedTypeName(string typeName, string parentNamespace)
        {
            if (typeName.Contains("."))
            {
                return typeName;
            }
            else
            {
                return String.Format("{0}.{1}", parentNamespace, typeName);
            }
        }

        /// <summary>
        /// Searches in this order: the name as given, then the name under the namespace and each
        /// enclosing namespace from the innermost outward, then under each using directive of the
        /// file. For example, Foo in My.App.Models tries Foo, My.App.Models.Foo, My.App.Foo,
        /// My.Foo, then each imported namespace, and returns null if all of them fail.
        /// </summary>
        private static Type ResolveType(string typeName, string typeNamespace, ProjectItem context)
        {
            typeName = Util.FixGenericTypeNames(typeName);

            Type type = Type.GetType(typeName);

            if (type == null)
            {
                while (true)
                {
                    type = Type.GetType(String.Format("{0}.{1}", typeNamespace, typeName));

                    if (type != null)
                    {
                        break;
                    }
                    else
                    {
                        int lastDot = typeNamespace.LastIndexOf('.');
                        // The loop stops once the namespace has no dot left, after the outermost
                        // namespace has been tried.
                        if (lastDot == -1)
                        {
                            break;
                        }
                        else
                        {
                            typeNamespace = typeNamespace.Substring(0, lastDot);
                        }
                    }
                }

                if (type == null)
                {
                    // Only using directives at the top of the file are read, in file order, and
                    // the first namespace that yields the type wins.
                    foreach (CodeElement element in context.FileCodeModel.CodeElements)
                    {
                        if (element.Kind == vsCMElement.vsCMElementImportStmt)
                        {
                            CodeImport import = (CodeImport)element;
                            type = Type.GetType(String.Format("{0}.{1}", import.Namespace, typeName));
                            if (type != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return type;
        }
    }
}
