/*
 * Base for expression nodes that call a named function. The name is fixed at construction and the
 * argument list is supplied afterwards. Subclasses provide the result type, the evaluation and the
 * IL emission.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using System.Reflection.Emit;

namespace Belveren.Util.Expressions
{
    /// <summary>
    /// All function expressions must inherit from this class.
    /// </summary>
    internal abstract class AbstractFunctionExpression : IExpression
    {
        string func;
        protected IList<IExpression> args;

        public abstract ExpressionType ExpressionType { get; }
        public abstract decimal Evaluate(IExpression[] runtimeVariables);
        public abstract void GenerateIL(ILGenerator gen);

        public AbstractFunctionExpression(string func)
        {
            this.func = func;
        }

        /// <summary>
        /// The constructor does not set the arguments, so this must run before Arguments or
        /// ToString are used.
        /// </summary>
        public virtual void SetArguments(IList<IExpression> args)
        {
            this.args = args;
        }

        public ReadOnlyCollection<IExpression> Arguments
        {
            get
            {
                // A read-only view over the current list, not a copy.
                return new ReadOnlyCollection<IExpression>(this.args);
            }
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.func);
            sb.Append('(');
            foreach (IExpression arg in this.args)
            {
                sb.Append(arg.ToString());
                sb.Append(", ");
            }
            // Drops the trailing separator the loop leaves. With arguments x and 2 this gives
            // "name(x, 2)", and with no arguments nothing is removed, giving "name()".
            if (this.args.Count > 0)
            {
                sb.Remove(sb.Length - 2, 2);
            }
            sb.Append(')');
            return sb.ToString();
        }
    }
}
