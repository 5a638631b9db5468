/*
 * A class-level attribute that carries one Type, set through the constructor or through the
 * FactoryType property.
 */
using System;

namespace Belveren.CodeGen.Model
{
	[AttributeUsage(AttributeTargets.Class)]
	public class CustomDesignTimeFactoryAttribute : Attribute
	{
		private Type factoryType;

		public CustomDesignTimeFactoryAttribute(Type factoryType)
		{
			this.factoryType = factoryType;
		}

		public Type FactoryType
		{
			get { return factoryType; }
			set { this.factoryType = value; }
		}
	}
}
