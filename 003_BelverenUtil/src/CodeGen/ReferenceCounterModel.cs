/*
 * Describes a type carrying a ReferenceCounterAttribute for code generation. The constructor reads
 * that attribute and builds a second type from its InnerType. The Exposed properties list the
 * public parts of that inner type. Name, FullName and CreateTypeReference come from the outer
 * declared type, not the inner one.
 */
namespace Belveren.Util.CodeGen {
	using System;
	using System.CodeDom;

	using Belveren.CodeGen.Model;

	internal class ReferenceCounterModel : IModelType {
		private IPartiallyDeclaredType partiallyDeclaredType;
		private IPartiallyDeclaredType innerType;
		private ReferenceCounterAttribute attr;

		public ReferenceCounterModel(IPartiallyDeclaredType partiallyDeclaredType, Attribute[] attr) {
			this.partiallyDeclaredType = partiallyDeclaredType;

			// An empty attribute array is rejected. When several attributes are passed, only the
			// first is read, and a first element of another type fails at the cast below.
			if (attr.Length == 0) {
				throw new Exception("Expected an attribute of type ReferenceCounterAttribute on " + partiallyDeclaredType.FullName);
			}

			this.attr = (ReferenceCounterAttribute)attr[0];
			this.innerType = PartiallyDeclaredTypeFactory.CreateType(this.attr.InnerType);
		}

		public bool InternalCtor {
			get {
				return this.attr.ConstructorIsInternal;
			}
		}

		public CodeTypeReference InnerType {
			get {
				return this.innerType.CreateTypeReference();
			}
		}

		public IPartiallyDeclaredMember[] ExposedFields {
			get {
				return this.innerType.GetFields(Access.Public, InstanceOrStatic.Instance);
			}
		}

		public IPartiallyDeclaredMember[] ExposedProperties {
			get {
				return this.innerType.GetProperties(Access.Public, InstanceOrStatic.Instance);
			}
		}

		public IPartiallyDeclaredMethod[] ExposedMethods {
			get {
				return this.FilterMethods(this.innerType.GetMethods(Access.Public));
			}
		}

		private IPartiallyDeclaredMethod[] FilterMethods(IPartiallyDeclaredMethod[] methods) {
			System.Collections.Generic.List<IPartiallyDeclaredMethod> list = new System.Collections.Generic.List<IPartiallyDeclaredMethod>();
			foreach (IPartiallyDeclaredMethod m in methods) {
				// Matches by name alone, so every overload of Dispose or NewReference is dropped
				// along with all constructors. The remaining methods keep their input order.
				if (m.IsConstructor == true || m.Name.Equals("Dispose") || m.Name.Equals("NewReference")) {
					continue;
				}
				list.Add(m);
			}
			return list.ToArray();
		}

		#region IModelType Members

		public CodeTypeReference CreateTypeReference() {
			return this.partiallyDeclaredType.CreateTypeReference();
		}

		public string FullName {
			get {
				return this.partiallyDeclaredType.FullName;
			}
		}

		public string Name {
			get {
				return this.partiallyDeclaredType.Name;
			}
		}

		#endregion
	}
}
