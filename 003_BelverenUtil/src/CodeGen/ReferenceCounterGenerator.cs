/*
 * Builds, through CodeDom, a class that derives from ReferenceCount over the model's inner type
 * and forwards calls to one wrapped object. GenerateCode first sets the base type and adds two
 * constructors and NewReference. It then adds one forwarding member for each exposed field,
 * property and method the model lists. Every forwarding member reads, writes or invokes the member
 * of the same name on this.InnerObject, which the generated class does not declare itself. All
 * members are generated public and Final, so none of them is virtual.
 */
namespace Belveren.Util.CodeGen
{
    using Belveren.CodeGen.Generator;
    using Belveren.CodeGen.Model;
    using System;
    using System.CodeDom;
    using System.Collections.Generic;

	
	internal class ReferenceCounterGenerator : CodeGenerator<ReferenceCounterModel>
	{
		public override void GenerateCode(CodeTypeDeclaration type)
		{
			// typeof(ReferenceCount<>).FullName is the open generic name, which ends in `1, and
			// model.InnerType supplies its single type argument.
			type.BaseTypes.Add(new CodeTypeReference(typeof(ReferenceCount<>).FullName, model.InnerType));
			type.Members.Add(GenerateExposedConstructor());
			type.Members.Add(GeneratePrivateCopyConstructor());
			type.Members.Add(GenerateNewReferenceMethod());

			// Fields and properties both become forwarding properties; a field always gets both a
			// getter and a setter.
			foreach (IPartiallyDeclaredMember member in model.ExposedFields)
			{
				type.Members.Add(GenerateProperty(member));
			}

			foreach (IPartiallyDeclaredMember member in model.ExposedProperties)
			{
				type.Members.Add(GenerateProperty(member));
			}

			foreach (IPartiallyDeclaredMethod method in model.ExposedMethods)
			{
				type.Members.Add(GenerateMethod(method));
			}
		}

		CodeConstructor GenerateExposedConstructor()
		{
			CodeConstructor ctor = new CodeConstructor();
			// When InternalCtor is set, the constructor is visible only inside the assembly, so
			// outside code cannot wrap an object directly.
			ctor.Attributes = model.InternalCtor ? MemberAttributes.Assembly : MemberAttributes.Public;
			ctor.Parameters.Add(new CodeParameterDeclarationExpression(model.InnerType, "innerObject"));
			ctor.BaseConstructorArgs.Add(
				new CodeVariableReferenceExpression("innerObject"));

			return ctor;
		}

		CodeConstructor GeneratePrivateCopyConstructor()
		{
			CodeConstructor ctor = new CodeConstructor();
			ctor.Attributes = MemberAttributes.Private;
			// The copy constructor takes an instance of the generated type itself and hands it to
			// the base constructor; being private, it is reached only through NewReference.
			ctor.Parameters.Add(new CodeParameterDeclarationExpression(model.CreateTypeReference(), "other"));
			ctor.BaseConstructorArgs.Add(new CodeVariableReferenceExpression("other"));
			return ctor;
		}
		

		CodeMemberMethod GenerateNewReferenceMethod()
		{
			CodeMemberMethod method = new CodeMemberMethod();
			method.Name = "NewReference";
			method.Attributes = MemberAttributes.Public | MemberAttributes.Final;
			method.ReturnType = model.CreateTypeReference();
			// The generated body is effectively return new Generated(this), so each call yields a
			// fresh wrapper built from the current one.
			method.Statements.Add(new CodeMethodReturnStatement(
				new CodeObjectCreateExpression(
					model.CreateTypeReference(),
					new CodeThisReferenceExpression())));
			return method;
		}

		/// <summary>
		/// Builds a new this.InnerObject expression on each access; this expression is the target
		/// of every forwarded get, set and call.
		/// </summary>
		CodePropertyReferenceExpression InnerObject
		{
			get
			{
				return
					new CodePropertyReferenceExpression(
						new CodeThisReferenceExpression(),
						"InnerObject");
			}
		}

		CodeMemberProperty GenerateProperty(IPartiallyDeclaredMember member)
		{
			CodeMemberProperty property = new CodeMemberProperty();
			property.Attributes = MemberAttributes.Public | MemberAttributes.Final;
			property.Name = member.Name;
			property.Type = member.Type.CreateTypeReference();

			// A declared property that has neither getter nor setter comes out with no accessor at
			// all.
			if (!(member is IPartiallyDeclaredProperty) || ((IPartiallyDeclaredProperty)member).HasGetter)
			{
				property.HasGet = true;
				property.GetStatements.Add(new CodeMethodReturnStatement(
					new CodePropertyReferenceExpression(
						InnerObject,
						member.Name)));
			}

			if (!(member is IPartiallyDeclaredProperty) || ((IPartiallyDeclaredProperty)member).HasSetter)
			{
				property.HasSet = true;
				property.SetStatements.Add(new CodeAssignStatement(
					new CodePropertyReferenceExpression(
						InnerObject,
						member.Name),
					new CodePropertySetValueReferenceExpression()));
			}

			return property;
		}

		CodeMemberMethod GenerateMethod(IPartiallyDeclaredMethod method)
		{
			CodeMemberMethod generatedMethod = new CodeMemberMethod();
			generatedMethod.Attributes = MemberAttributes.Public | MemberAttributes.Final;
			// A null ReturnType stands for a void method and is matched by the
			// expression-statement branch further down.
			generatedMethod.ReturnType = 
					(method.ReturnType != null) ?
					method.ReturnType.CreateTypeReference() :
					null;
			generatedMethod.Name = method.Name;
			List<CodeExpression> arguments = new List<CodeExpression>();
			// Each parameter is declared under its own name and passed through by that name, so
			// the argument order is the same as the parameter order.
			foreach (IPartiallyDeclaredParameter param in method.Parameters)
			{
				generatedMethod.Parameters.Add(new CodeParameterDeclarationExpression(param.Type, param.Name));
				arguments.Add(new CodeVariableReferenceExpression(param.Name));
			}

			CodeExpression invokeExpr = 
				new CodeMethodInvokeExpression(
					InnerObject,
					method.Name,
					arguments.ToArray());

			// A void call has no value to return, so it is emitted as a bare statement instead of
			// a return.
			if (method.ReturnType == null)
			{
				generatedMethod.Statements.Add(new CodeExpressionStatement(invokeExpr));
			}
			else
			{
				generatedMethod.Statements.Add(new CodeMethodReturnStatement(invokeExpr));
			}

			return generatedMethod;
		}
	}
}
