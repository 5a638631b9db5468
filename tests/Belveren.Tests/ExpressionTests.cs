/*
 * Tests the expression engine end to end: parsing text, evaluating the tree, and evaluating the
 * delegate generated from the same tree. The `Number` and `Text` helpers assert that interpreted
 * and generated results agree before returning. Other tests cover failure reporting, runtime
 * variables, constants and reference providers, culture-independent number reading, and the
 * built-in function families.
 */
using System.Globalization;
using System.Threading;
using Belveren.Util;
using Belveren.Util.Expressions;
using Belveren.Util.Validation;
using Xunit;

namespace Belveren.Tests
{
    public class ExpressionTests
    {
        /// <summary>
        /// Supplies the value 100 for the name "Bonus" and nothing else. It returns null for every
        /// other name and for all functions.
        /// </summary>
        private class BonusProvider : IReferenceProvider
        {
            public IExpression GetValue(string tokenName)
            {
                return tokenName == "Bonus" ? new PrimitiveNumericExpression(100m) : null;
            }

            public IFunction GetFunction(string tokenName)
            {
                return null;
            }
        }

        /// <summary>
        /// Passes the expression text as the assertion message, so a parse failure shows which
        /// input failed.
        /// </summary>
        private static IExpression Parse(ExpressionEngine engine, string text)
        {
            IExpression expr;
            ValidationResult result = engine.Parse(text, out expr);
            Assert.True(result.Succeeded, text);
            return expr;
        }

        /// <summary>
        /// The empty array means no runtime variables. Evaluating twice, once through the tree and
        /// once through the generated method, catches any divergence between the two paths.
        /// </summary>
        private static decimal Number(string text)
        {
            IExpression expr = Parse(ExpressionEngine.CreateDefaultExpressionEngine(), text);
            decimal value = expr.Evaluate(new IExpression[0]);
            Assert.Equal(value, ExpressionEngine.GenerateMethod(expr)(new IExpression[0]));
            return value;
        }

        /// <summary>
        /// Same as `Number`, for expressions that evaluate to text. The cast assumes the parsed
        /// tree is a string expression.
        /// </summary>
        private static string Text(string text)
        {
            IExpression expr = Parse(ExpressionEngine.CreateDefaultExpressionEngine(), text);
            string value = ((IStringExpression)expr).EvaluateString(new IExpression[0]);
            Assert.Equal(value, ExpressionEngine.GenerateStringMethod(expr)(new IExpression[0]));
            return value;
        }

        [Fact]
        public void ParsesAndEvaluatesArithmetic()
        {
            Assert.Equal(7m, Number("1 + 2 * 3"));
            Assert.Equal(9m, Number("(1 + 2) * 3"));
        }

        /// <summary>
        /// Each bad input must produce exactly one failure of the named type and no expression. Its
        /// message must be fully filled in: no placeholder braces and no "Unresolvable" text.
        /// </summary>
        [Theory]
        [InlineData("Max(1)", "ExpressionBadFunctionArgumentsFailure")]
        [InlineData("Unknown+1", "ExpressionBadReferenceFailure")]
        [InlineData("Foo(1)", "ExpressionBadFunctionFailure")]
        [InlineData("1 +* 2", "ExpressionParseFailure")]
        [InlineData("\"a\" < \"b\"", "LogicalComparisonCannotBeDoneOnStringsValidationFailure")]
        public void ReportsFailuresWithResourceMessages(string text, string failureName)
        {
            IExpression expr;
            ValidationResult result = ExpressionEngine.CreateDefaultExpressionEngine().Parse(text, out expr);
            Assert.Null(expr);
            IValidationFailure failure = Assert.Single(result);
            Assert.Equal(failureName, failure.GetType().Name);
            string message = failure.GetMessage(null).ToString();
            Assert.DoesNotContain("Unresolvable", message);
            Assert.DoesNotContain("{", message);
        }

        [Fact]
        public void UsesRuntimeVariablesConstantsAndProviders()
        {
            ExpressionEngine engine = ExpressionEngine.CreateDefaultExpressionEngine();
            // Qty is the only registered variable, so its value is read from index 0 of the values
            // array.
            engine.RegisterVariable("Qty", ExpressionType.Numeric);
            engine.SetConstant("Rate", 3m);
            engine.ReferenceProviders.Add(new BonusProvider());
            // The sum draws on three kinds of name: the variable Qty, the constant Rate set on the
            // engine, and Bonus from the added provider.
            IExpression expr = Parse(engine, "Qty*2 + Rate + Bonus");
            IExpression[] values = { new PrimitiveNumericExpression(7m) };
            // With Qty = 7, the result is 7*2 + 3 + 100 = 117. The interpreted and generated paths
            // must both give it.
            Assert.Equal(117m, expr.Evaluate(values));
            Assert.Equal(117m, ExpressionEngine.GenerateMethod(expr)(values));
        }

        [Fact]
        public void ReadsDecimalPointWhateverTheCulture()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // German formatting uses a comma as the decimal separator. Reading "1.5" as 1.5 (1.5 *
            // 2 = 3) shows the engine parses numbers independently of the current culture. The
            // finally block restores the culture for later tests on this thread.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(3m, Number("1.5 * 2"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void FunctionFamiliesWorkThroughTheEngine()
        {
            Assert.Equal(3m, Number("Len(\"abc\")"));
            Assert.Equal("AB", Text("Upper(\"ab\")"));
            Assert.Equal("ab", Text("Lower(\"AB\")"));
            Assert.Equal("a", Text("Trim(\" a \")"));
            Assert.Equal(25m, Number("TextToNumber(\"12.5\")*2"));
            // 2024 is a leap year, so 1 January to 1 March is 31 + 29 = 60 days.
            Assert.Equal(60m, Number("DayDiff(Date(2024,1,1),Date(2024,3,1))"));
            // The result 2 takes the sign of the divisor (-7 = 3 * -3 + 2). C#'s % operator would
            // give -1 here.
            Assert.Equal(2m, Number("Mod(-7,3)"));
            // Ties go to the even neighbour, so 2.5 rounds down to 2.
            Assert.Equal(2m, Number("RoundHalfEven(2.5)"));
            Assert.Equal("big", Text("If(7>5,\"big\",\"small\")"));
            // The expected text is built with the "N" format in the current culture, the same way
            // the function's output is expected to be formatted.
            Assert.Equal(1234.5m.ToString("N"), Text("NumberToText(1234.5)"));
            ExpressionEngine engine = ExpressionEngine.CreateDefaultExpressionEngine();
            engine.RegisterVariable("Qty", ExpressionType.Numeric);
            IExpression isNull = Parse(engine, "IsNull(Qty)");
            // An array of length one holds null for Qty, which is the case IsNull reports as 1.
            Assert.Equal(1m, isNull.Evaluate(new IExpression[1]));
            IExpression date = Parse(ExpressionEngine.CreateDefaultExpressionEngine(), "AddMonths(Date(2024,1,31),1)");
            // Only agreement between the generated and interpreted date paths is checked here, not
            // which day January 31 plus one month lands on.
            Assert.Equal(ExpressionEngine.GenerateDateMethod(date)(new IExpression[0]), ((IDateExpression)date).EvaluateDate(new IExpression[0]));
        }
    }
}
