/*
 * Tests that validation failures produce readable messages: one parses a Len call with a number
 * argument and checks the finished message text, the other checks the tokens of a failure that
 * wraps an exception.
 */
using System;
using Belveren.Util.Expressions;
using Belveren.Util.Validation;
using Xunit;

namespace Belveren.Tests
{
    public class ValidationTests
    {
        /// <summary>
        /// Wraps an exception that is created but never thrown, so it has no stack trace.
        /// </summary>
        private class NeverThrownFailure : ExceptionValidationFailure<InvalidOperationException>
        {
            public NeverThrownFailure() : base(new InvalidOperationException("boom"))
            {
            }
        }

        [Fact]
        public void FailureMessageComesFromResourcesWithTokensFilled()
        {
            IExpression expr;
            ValidationResult result = ExpressionEngine.CreateDefaultExpressionEngine().Parse("Len(1)", out expr);
            Assert.True(result.Failed);
            Assert.True(result.HasErrors);
            ValidationContext context = new ValidationContext(null, "Report{0}");
            Assert.Equal("Argument 1 of Len must be a string.", result[0].GetMessage(context).ToString());
        }

        [Fact]
        public void ExceptionFailureOfAnExceptionNeverThrown()
        {
            // The test expects the ExceptionStack token to be an empty string rather than missing.
            ValidationMessage message = new NeverThrownFailure().GetMessage(null);
            Assert.Equal("", message["ExceptionStack"]);
            Assert.Equal("boom", message["ExceptionMessage"]);
        }
    }
}
