namespace Belveren.CodeGen.Model
{
    /// <summary>
    /// Contains all the possible errors that the code generator can throw.
    /// These exist in the model because they'll be used by the Belveren.CodeGen.VisualStudio.Tests namespace
    /// that is concerned with creating new model classes which are capable
    /// of being consumed by the code generators.
    /// </summary>
    enum GeneratorError
    {
        /// <summary>
        /// Catch-all for any kind of unexpected error.
        /// </summary>
        [ErrorMessage("An unknown error has occurred {0}")]
        UnknownError = 1000,

        /// <summary>
        /// Specifies that the type used to represent a field cannot be handled
        /// by the DA code generator.
        /// </summary>
        [ErrorMessage("Usage of type '{0}' was unexpected by the code generator")]
        UnexpectedType = 1001,

        /// <summary>
        /// Error describing an internal limitation of the generator.  The DA generator
        /// tries to map the type used to represent a field to a method on the data reader
        /// class to pull data of that type.  The type string cannot be matched to any of the
        /// methods.
        /// </summary>
        [ErrorMessage("Couldn't map the field type '{0}' to a method on Belveren.Data.DataReader")]
        CannotMapFieldTypeToDataReaderMethod = 1002,

        /// <summary>
        /// This error occurs when an attribute with AllowMultiple == false appears on more
        /// than one field of a class.
        /// </summary>
        [ErrorMessage("Multiple instances of attribute '{0}' were unexpected")]
        MultipleAttributesUnexpected = 1003,

        /// <summary>
        /// Each member's ErrorMessage is a format string, so callers must pass as many arguments as
        /// it has placeholders; this one takes two, the property name first and the attribute type
        /// second, and the others take one. The numeric values start at 1000 and are assigned
        /// explicitly, so reordering members keeps each code, while renumbering one changes the
        /// code reported for that error.
        /// </summary>
        [ErrorMessage("Property '{0}' does not exist on attribute type '{1}'")]
        UnexpectedPropertyName = 1004,

        /// <summary>
        /// All the code generators require that the source constructs have a namespace
        /// defined.
        /// </summary>
        [ErrorMessage("The type '{0}' was not in any namespace.  All types need to be in a namespace for code generation to be successful.")]
        UnspecifiedNamespace = 1005,

        /// <summary>
        /// This is a generic error when code generation fails due to an error initializing/creating 
        /// the attribute.
        /// </summary>
        [ErrorMessage("Incorrect parameters specified to attribute '{0}'")]
        InvalidAttributeParameters = 1006,
    }
}
