namespace Belveren.Util.Properties {
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.ComponentModel;

    [GeneratedCode("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "2.0.0.0"),
     DebuggerNonUserCode()]
    public sealed class Resources {
        
        private static ResourceManager _resourceManager;
        
        private static CultureInfo _resourceCulture;
        
        #region Constructor
        private Resources() {
        }
        #endregion
        
        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(_resourceManager, null))) {
                    ResourceManager temp = new ResourceManager("Belveren.Util.Properties.Resources", typeof(Resources).Assembly);
                    _resourceManager = temp;
                }
                return _resourceManager;
            }
        }
        
        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture {
            get {
                return _resourceCulture;
            }
            set {
                _resourceCulture = value;
            }
        }
        
        public static string ArgumentMustBeBooleanValidationFailure {
            get {
                return ResourceManager.GetString("ArgumentMustBeBooleanValidationFailure", _resourceCulture);
            }
        }
        
        public static string DatesCanOnlyBeComparedToDatesValidationFailure {
            get {
                return ResourceManager.GetString("DatesCanOnlyBeComparedToDatesValidationFailure", _resourceCulture);
            }
        }
        
        public static string ErrorAlreadyRegisteredInFactory {
            get {
                return ResourceManager.GetString("ErrorAlreadyRegisteredInFactory", _resourceCulture);
            }
        }
        
        public static string ErrorInvalidAccessOfFuture {
            get {
                return ResourceManager.GetString("ErrorInvalidAccessOfFuture", _resourceCulture);
            }
        }
        
        public static string ErrorInvalidAccessOfPast {
            get {
                return ResourceManager.GetString("ErrorInvalidAccessOfPast", _resourceCulture);
            }
        }
        
        public static string ErrorNotRegisteredInFactory {
            get {
                return ResourceManager.GetString("ErrorNotRegisteredInFactory", _resourceCulture);
            }
        }
        
        public static string ExpressionBadFunctionArgumentsFailure {
            get {
                return ResourceManager.GetString("ExpressionBadFunctionArgumentsFailure", _resourceCulture);
            }
        }
        
        public static string ExpressionBadFunctionFailure {
            get {
                return ResourceManager.GetString("ExpressionBadFunctionFailure", _resourceCulture);
            }
        }
        
        public static string ExpressionBadReferenceFailure {
            get {
                return ResourceManager.GetString("ExpressionBadReferenceFailure", _resourceCulture);
            }
        }
        
        public static string ExpressionParseFailure {
            get {
                return ResourceManager.GetString("ExpressionParseFailure", _resourceCulture);
            }
        }
        
        public static string ExpressionPrimitiveOverflowFailure {
            get {
                return ResourceManager.GetString("ExpressionPrimitiveOverflowFailure", _resourceCulture);
            }
        }
        
        public static string FunctionArgumentMustBeDateValidationFailure {
            get {
                return ResourceManager.GetString("FunctionArgumentMustBeDateValidationFailure", _resourceCulture);
            }
        }
        
        public static string FunctionArgumentMustBeNullableValidationFailure {
            get {
                return ResourceManager.GetString("FunctionArgumentMustBeNullableValidationFailure", _resourceCulture);
            }
        }
        
        public static string FunctionArgumentMustBeNumericValidationFailure {
            get {
                return ResourceManager.GetString("FunctionArgumentMustBeNumericValidationFailure", _resourceCulture);
            }
        }
        
        public static string FunctionArgumentMustBeStringValidationFailure {
            get {
                return ResourceManager.GetString("FunctionArgumentMustBeStringValidationFailure", _resourceCulture);
            }
        }
        
        public static string Future {
            get {
                return ResourceManager.GetString("Future", _resourceCulture);
            }
        }
        
        public static string IfReturnValueMustBeConsistentValidationFailure {
            get {
                return ResourceManager.GetString("IfReturnValueMustBeConsistentValidationFailure", _resourceCulture);
            }
        }
        
        public static string IncorrectArgumentTypeValidationException {
            get {
                return ResourceManager.GetString("IncorrectArgumentTypeValidationException", _resourceCulture);
            }
        }
        
        public static string LogicalComparisonCannotBeDoneOnStringsValidationFailure {
            get {
                return ResourceManager.GetString("LogicalComparisonCannotBeDoneOnStringsValidationFailure", _resourceCulture);
            }
        }
        
        public static string LogicalOpsCannotBeDoneOnDatesValidationFailure {
            get {
                return ResourceManager.GetString("LogicalOpsCannotBeDoneOnDatesValidationFailure", _resourceCulture);
            }
        }
        
        public static string OperatorArgumentMustBeNumericValidationFailure {
            get {
                return ResourceManager.GetString("OperatorArgumentMustBeNumericValidationFailure", _resourceCulture);
            }
        }
        
        public static string Past {
            get {
                return ResourceManager.GetString("Past", _resourceCulture);
            }
        }
        
        public static string StringConcatRequiresTwoStringsValidationFailure {
            get {
                return ResourceManager.GetString("StringConcatRequiresTwoStringsValidationFailure", _resourceCulture);
            }
        }
        
        public static string ErrorAlreadyRegisteredInFactoryFormat(object arg0, object arg1) {
            return string.Format(_resourceCulture, ErrorAlreadyRegisteredInFactory, arg0, arg1);
        }
        
        public static string ErrorNotRegisteredInFactoryFormat(object arg0, object arg1) {
            return string.Format(_resourceCulture, ErrorNotRegisteredInFactory, arg0, arg1);
        }
    }
}
