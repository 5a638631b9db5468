/*
 * Assembly-level attribute, allowed several times per assembly, naming a controller type. The
 * parameterless form leaves the type null until ControllerType is set.
 */
namespace Belveren.CodeGen
{
	using System;
	
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class GeneratorControllerAttribute : Attribute
	{
		private Type controllerType;

		public GeneratorControllerAttribute()
		{
		}
		
		public GeneratorControllerAttribute(Type controllerType)
		{
			this.controllerType = controllerType;
		}

		public Type ControllerType
		{
			get { return controllerType; }
			set { controllerType = value; }
		}
	}
}
