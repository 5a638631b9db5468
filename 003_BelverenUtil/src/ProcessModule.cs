/*
 * Callbacks that handle an assembly or a type, either with or without an attribute, plus a
 * parameterless producer of T.
 */
namespace Belveren.Util
{
    using System.Reflection;
	
	public delegate void ProcessModule(Assembly assembly);
	public delegate void ProcessModule<T>(Assembly assembly, T moduleAttribute);
	public delegate void ProcessType(System.Type type);
	public delegate void ProcessType<T>(System.Type type, T attribute);
	public delegate T StatementExpression<T>();
}
