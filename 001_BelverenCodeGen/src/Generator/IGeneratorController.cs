using System.Collections.Generic;
using EnvDTE;
using Belveren.CodeGen.Model;
using System.CodeDom.Compiler;

namespace Belveren.CodeGen.Generator
{
    /// <summary>
    /// Controls the generation of a file using a set of IGenerators.
    /// </summary>
    public interface IGeneratorController
    {
        /// <summary>
        /// Gets the file name extension.
        /// </summary>
        /// <value>The file name extension.</value>
        string FileNameExtension { get; }

        /// <summary>
        /// Generates the output.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="fileNamespace">The namespace of the file.</param>
        /// <param name="generators">The generators.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        byte[] GenerateOutput(ProjectItem file, string fileNamespace, IEnumerable<IGenerator> generators, CompilerErrorCollection errors);
    }
}
