// Part of the Visual Studio stand-in: builds one file's EnvDTE code model from its source text.
// Roslyn parses the file and binds it against the referenced assemblies, so full names of
// attributes, base types and member types come out as Visual Studio would give them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace VisualStudioStandIn
{
	/// <summary>
	/// The compilation here holds only this one file and the listed assemblies, unlike Visual
	/// Studio's code model, which covers every source file of the project; types declared in other
	/// source files of the project stay unbound.
	/// </summary>
	internal class CodeModel
	{
		private static readonly SymbolDisplayFormat FullNameFormat = new SymbolDisplayFormat(
			globalNamespaceStyle: SymbolDisplayGlobalNamespaceStyle.Omitted,
			typeQualificationStyle: SymbolDisplayTypeQualificationStyle.NameAndContainingTypesAndNamespaces,
			genericsOptions: SymbolDisplayGenericsOptions.IncludeTypeParameters);

		private readonly string text;
		private readonly SyntaxTree tree;
		private readonly SemanticModel semantics;
		private readonly object projectItem;
		private readonly Dictionary<ISymbol, object> types = new Dictionary<ISymbol, object>(SymbolEqualityComparer.Default);

		public CodeModel(string file, IEnumerable<string> references)
		{
			text = File.ReadAllText(file);
			tree = CSharpSyntaxTree.ParseText(text, path: file);
			IEnumerable<MetadataReference> metadata = references
				.Concat(new[] { typeof(object).Assembly.Location, typeof(Uri).Assembly.Location, typeof(Enumerable).Assembly.Location })
				.Distinct()
				.Select(path => (MetadataReference)MetadataReference.CreateFromFile(path));
			CSharpCompilation compilation = CSharpCompilation.Create("Project", new[] { tree }, metadata,
				new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
			semantics = compilation.GetSemanticModel(tree);

			Element item = new Element();
			projectItem = item.Proxy;
			CompilationUnitSyntax root = (CompilationUnitSyntax)tree.GetRoot();
			List<object> elements = new List<object>();
			elements.AddRange(root.Usings.Select(Import));
			elements.AddRange(root.AttributeLists.SelectMany(list => list.Attributes).Select(Attribute));
			elements.AddRange(root.Members.Select(Member).Where(member => member != null));
			object project = new Element()
				.Set("CodeModel", new Element().Set("CodeTypeFromFullName", delegate(object[] args) { return FindType((string)args[0]); }).Proxy)
				.Proxy;
			item.Set("Name", Path.GetFileName(file))
				.Set("FileCodeModel", new Element().Set("CodeElements", Element.Collection(elements)).Proxy)
				.Set("ContainingProject", project);
		}

		public ProjectItem ProjectItem
		{
			get { return (ProjectItem)projectItem; }
		}

		private static string FullName(ISymbol symbol)
		{
			return symbol.ToDisplayString(FullNameFormat);
		}

		/// <summary>
		/// What every element answers: its kind, names, file and place in the text.
		/// </summary>
		private Element NewElement(vsCMElement kind, string name, string fullName, SyntaxNode node)
		{
			Element element = new Element()
				.Set("Kind", kind)
				.Set("Name", name)
				.Set("FullName", fullName)
				.Set("IsCodeType", false)
				.Set("ProjectItem", projectItem);
			if (node != null)
			{
				element.Set("StartPoint", Point(node.SpanStart)).Set("EndPoint", Point(node.Span.End));
			}
			return element;
		}

		private object Point(int offset)
		{
			// GetText here accepts only a TextPoint and reads from this point up to it, while
			// EnvDTE's EditPoint.GetText also takes a character count, which the cast to TextPoint
			// rejects. CreateEditPoint gives another such point that answers no editing calls.
			return new Element()
				.Set("AbsoluteCharOffset", offset + 1)
				.Set("CreateEditPoint", delegate(object[] args) { return Point(offset); })
				.Set("GetText", delegate(object[] args)
				{
					int end = ((TextPoint)args[0]).AbsoluteCharOffset - 1;
					return text.Substring(offset, end - offset);
				})
				.Proxy;
		}

		private object Import(UsingDirectiveSyntax directive)
		{
			return NewElement(vsCMElement.vsCMElementImportStmt, directive.Name.ToString(), directive.Name.ToString(), directive)
				.Set("Namespace", directive.Name.ToString())
				.Proxy;
		}

		private object Attribute(AttributeSyntax attribute)
		{
			ISymbol constructor = semantics.GetSymbolInfo(attribute).Symbol;
			string fullName = constructor != null ? FullName(constructor.ContainingType) : attribute.Name.ToString();
			IEnumerable<AttributeArgumentSyntax> arguments = attribute.ArgumentList != null
				? attribute.ArgumentList.Arguments
				: Enumerable.Empty<AttributeArgumentSyntax>();
			return NewElement(vsCMElement.vsCMElementAttribute, attribute.Name.ToString(), fullName, attribute)
				.Set("Arguments", Element.Collection(arguments.Select(argument =>
				{
					string name = argument.NameEquals != null ? argument.NameEquals.Name.ToString() : string.Empty;
					return NewElement(vsCMElement.vsCMElementOther, name, name, argument)
						.Set("Value", argument.Expression.ToString())
						.Proxy;
				})))
				.Proxy;
		}

		private object Attributes(SyntaxList<AttributeListSyntax> lists)
		{
			return Element.Collection(lists.SelectMany(list => list.Attributes).Select(Attribute));
		}

		private object Member(MemberDeclarationSyntax member)
		{
			if (member is NamespaceDeclarationSyntax)
			{
				NamespaceDeclarationSyntax declaration = (NamespaceDeclarationSyntax)member;
				ISymbol symbol = semantics.GetDeclaredSymbol(declaration);
				object members = Element.Collection(declaration.Members.Select(Member).Where(m => m != null));
				return NewElement(vsCMElement.vsCMElementNamespace, symbol.Name, FullName(symbol), declaration)
					.Set("Children", members)
					.Set("Members", members)
					.Proxy;
			}
			if (member is BaseTypeDeclarationSyntax)
			{
				return Type((ITypeSymbol)semantics.GetDeclaredSymbol(member));
			}
			return null;
		}

		private IEnumerable<object> Members(ITypeSymbol type)
		{
			foreach (SyntaxReference reference in type.DeclaringSyntaxReferences.Where(r => r.SyntaxTree == tree))
			{
				TypeDeclarationSyntax declaration = reference.GetSyntax() as TypeDeclarationSyntax;
				if (declaration == null)
					continue;
				foreach (MemberDeclarationSyntax member in declaration.Members)
				{
					if (member is FieldDeclarationSyntax)
					{
						FieldDeclarationSyntax field = (FieldDeclarationSyntax)member;
						foreach (VariableDeclaratorSyntax variable in field.Declaration.Variables)
						{
							IFieldSymbol symbol = (IFieldSymbol)semantics.GetDeclaredSymbol(variable);
							yield return NewElement(vsCMElement.vsCMElementVariable, symbol.Name, FullName(symbol), field)
								.Set("Type", TypeRef(symbol.Type))
								.Set("Attributes", Attributes(field.AttributeLists))
								.Set("IsShared", symbol.IsStatic)
								.Set("Access", Access(symbol))
								.Proxy;
						}
					}
					else if (member is PropertyDeclarationSyntax)
					{
						IPropertySymbol symbol = (IPropertySymbol)semantics.GetDeclaredSymbol(member);
						yield return NewElement(vsCMElement.vsCMElementProperty, symbol.Name, FullName(symbol), member)
							.Set("Type", TypeRef(symbol.Type))
							.Set("Attributes", Attributes(member.AttributeLists))
							.Set("Access", Access(symbol))
							.Set("Getter", symbol.GetMethod != null ? new Element().Proxy : null)
							.Set("Setter", symbol.SetMethod != null ? new Element().Proxy : null)
							.Proxy;
					}
					else if (member is BaseMethodDeclarationSyntax)
					{
						yield return Function((BaseMethodDeclarationSyntax)member);
					}
					else if (member is BaseTypeDeclarationSyntax)
					{
						yield return Type((ITypeSymbol)semantics.GetDeclaredSymbol(member));
					}
				}
			}
		}

		private object Function(BaseMethodDeclarationSyntax declaration)
		{
			IMethodSymbol symbol = (IMethodSymbol)semantics.GetDeclaredSymbol(declaration);
			bool constructor = symbol.MethodKind == MethodKind.Constructor || symbol.MethodKind == MethodKind.StaticConstructor;
			vsCMFunction kind = constructor ? vsCMFunction.vsCMFunctionConstructor : vsCMFunction.vsCMFunctionFunction;
			if (symbol.IsStatic) kind |= vsCMFunction.vsCMFunctionShared;
			if (symbol.IsVirtual || symbol.IsOverride) kind |= vsCMFunction.vsCMFunctionVirtual;
			if (symbol.IsAbstract) kind |= vsCMFunction.vsCMFunctionPure;
			string name = constructor ? symbol.ContainingType.Name : symbol.Name;
			return NewElement(vsCMElement.vsCMElementFunction, name, FullName(symbol), declaration)
				.Set("Type", TypeRef(symbol.ReturnType))
				.Set("FunctionKind", kind)
				.Set("Attributes", Attributes(declaration.AttributeLists))
				.Set("Access", Access(symbol))
				.Set("Parameters", Element.Collection(declaration.ParameterList.Parameters.Select(parameter =>
				{
					IParameterSymbol p = semantics.GetDeclaredSymbol(parameter);
					vsCMParameterKind parameterKind =
						p.RefKind == RefKind.Out ? vsCMParameterKind.vsCMParameterKindOut :
						p.RefKind == RefKind.Ref ? vsCMParameterKind.vsCMParameterKindRef :
						p.IsParams ? vsCMParameterKind.vsCMParameterKindParamArray :
						vsCMParameterKind.vsCMParameterKindNone;
					return NewElement(vsCMElement.vsCMElementParameter, p.Name, p.Name, parameter)
						.Set("Type", TypeRef(p.Type))
						.Set("Attributes", Attributes(parameter.AttributeLists))
						.Set("ParameterKind", parameterKind)
						.Proxy;
				})))
				.Proxy;
		}

		private object TypeRef(ITypeSymbol type)
		{
			Element reference = new Element();
			if (type.SpecialType == SpecialType.System_Void)
			{
				reference.Set("TypeKind", vsCMTypeRef.vsCMTypeRefVoid);
			}
			else if (type is IArrayTypeSymbol)
			{
				IArrayTypeSymbol array = (IArrayTypeSymbol)type;
				reference.Set("TypeKind", vsCMTypeRef.vsCMTypeRefArray)
					.Set("ElementType", TypeRef(array.ElementType))
					.Set("Rank", array.Rank);
			}
			else
			{
				reference.Set("TypeKind", vsCMTypeRef.vsCMTypeRefCodeType)
					.Set("CodeType", Type(type));
			}
			return reference.Set("AsFullName", FullName(type)).Proxy;
		}

		/// <summary>
		/// A class, struct, interface or enum, declared in this file or referenced; one element
		/// per type.
		/// </summary>
		private object Type(ITypeSymbol type)
		{
			object existing;
			if (types.TryGetValue(type, out existing))
				return existing;

			vsCMElement kind =
				type.TypeKind == TypeKind.Struct ? vsCMElement.vsCMElementStruct :
				type.TypeKind == TypeKind.Interface ? vsCMElement.vsCMElementInterface :
				type.TypeKind == TypeKind.Enum ? vsCMElement.vsCMElementEnum :
				vsCMElement.vsCMElementClass;
			SyntaxNode declaration = type.DeclaringSyntaxReferences
				.Where(r => r.SyntaxTree == tree).Select(r => r.GetSyntax()).FirstOrDefault();
			Element element = NewElement(kind, type.Name, FullName(type), declaration);
			types[type] = element.Proxy;

			INamedTypeSymbol named = type as INamedTypeSymbol;
			object members = Element.Collection(Members(type).ToList());
			IEnumerable<ITypeSymbol> bases = type.TypeKind == TypeKind.Interface
				? type.Interfaces.Cast<ITypeSymbol>()
				: type.BaseType != null ? new ITypeSymbol[] { type.BaseType } : new ITypeSymbol[0];
			// Parts repeats this same element once per declaration in this file, where Visual
			// Studio gives a separate element for each partial declaration, including those in
			// other files.
			object parts = Element.Collection(type.DeclaringSyntaxReferences.Where(r => r.SyntaxTree == tree).Select(r => element.Proxy));
			element.Set("IsCodeType", true)
				.Set("Namespace", type.ContainingNamespace == null || type.ContainingNamespace.IsGlobalNamespace
					? null
					: NewElement(vsCMElement.vsCMElementNamespace, type.ContainingNamespace.Name, FullName(type.ContainingNamespace), null).Proxy)
				.Set("Children", members)
				.Set("Members", members)
				.Set("Attributes", Element.Collection(type.DeclaringSyntaxReferences
					.Where(r => r.SyntaxTree == tree)
					.SelectMany(r => ((MemberDeclarationSyntax)r.GetSyntax()).AttributeLists)
					.SelectMany(list => list.Attributes)
					.Select(Attribute)))
				.Set("Bases", Element.Collection(bases.Select(Type).ToList()))
				.Set("ImplementedInterfaces", Element.Collection(type.Interfaces.Where(i => type.TypeKind != TypeKind.Interface).Select(Type).ToList()))
				.Set("Access", Access(type))
				.Set("IsGeneric", named != null && named.IsGenericType)
				.Set("Parts", parts)
				.Set("IsDerivedFrom", delegate(object[] args) { return IsDerivedFrom(type, (string)args[0]); });
			return element.Proxy;
		}

		private static bool IsDerivedFrom(ITypeSymbol type, string fullName)
		{
			for (ITypeSymbol t = type; t != null; t = t.BaseType)
			{
				if (FullName(t) == fullName)
					return true;
			}
			return type.AllInterfaces.Any(i => FullName(i) == fullName);
		}

		private static vsCMAccess Access(ISymbol symbol)
		{
			switch (symbol.DeclaredAccessibility)
			{
				case Accessibility.Public: return vsCMAccess.vsCMAccessPublic;
				case Accessibility.Internal: return vsCMAccess.vsCMAccessProject;
				case Accessibility.Protected: return vsCMAccess.vsCMAccessProtected;
				case Accessibility.ProtectedOrInternal: return vsCMAccess.vsCMAccessProjectOrProtected;
				default: return vsCMAccess.vsCMAccessPrivate;
			}
		}

		/// <summary>
		/// The project's code model holds the types declared in its source; null for others.
		/// </summary>
		private object FindType(string fullName)
		{
			INamedTypeSymbol type = semantics.Compilation.GetTypeByMetadataName(fullName);
			if (type == null || !type.DeclaringSyntaxReferences.Any())
				return null;
			return Type(type);
		}
	}
}
