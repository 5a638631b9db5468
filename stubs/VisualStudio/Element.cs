// Part of the Visual Studio stand-in: one object that answers for any EnvDTE code-model
// interface. Callers cast it to CodeElement, CodeClass2, CodeAttribute2 and so on; each member
// they read is looked up by name in a table, and a member not in the table fails with
// NotSupportedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using EnvDTE;

namespace VisualStudioStandIn
{
	internal class Element : RealProxy, IRemotingTypeInfo
	{
		private readonly Dictionary<string, Func<object[], object>> members = new Dictionary<string, Func<object[], object>>();
		private string typeName = typeof(CodeElement).FullName;

		public Element()
			: base(typeof(CodeElement))
		{
		}

		/// <summary>
		/// A collection such as CodeElements: enumerable, with Count and a 1-based Item.
		/// </summary>
		public static object Collection(IEnumerable<object> items)
		{
			List<object> list = new List<object>(items);
			return new Element()
				.Set("GetEnumerator", delegate(object[] args) { return list.GetEnumerator(); })
				.Set("Count", delegate(object[] args) { return list.Count; })
				.Set("Item", delegate(object[] args) { return list[Convert.ToInt32(args[0]) - 1]; })
				.Proxy;
		}

		public object Proxy
		{
			get { return GetTransparentProxy(); }
		}

		public Element Set(string name, Func<object[], object> member)
		{
			members[name] = member;
			return this;
		}

		public Element Set(string name, object value)
		{
			return Set(name, delegate(object[] args) { return value; });
		}

		public override IMessage Invoke(IMessage message)
		{
			IMethodCallMessage call = (IMethodCallMessage)message;
			string name = call.MethodName.StartsWith("get_") ? call.MethodName.Substring(4) : call.MethodName;
			Func<object[], object> member;
			try
			{
				object result;
				if (members.TryGetValue(name, out member))
					result = member(call.Args);
				else if (name == "Equals")
					result = ReferenceEquals(call.Args[0], Proxy);
				else if (name == "GetHashCode")
					result = RuntimeHelpers.GetHashCode(this);
				else
					throw new NotSupportedException("The Visual Studio stand-in does not answer " + call.MethodName);
				return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
			}
			catch (Exception e)
			{
				return new ReturnMessage(e, call);
			}
		}

		public bool CanCastTo(Type fromType, object o)
		{
			return true;
		}

		public string TypeName
		{
			get { return typeName; }
			set { typeName = value; }
		}
	}
}
