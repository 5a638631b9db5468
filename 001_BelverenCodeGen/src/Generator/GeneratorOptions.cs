/*
 * Static generator switches; ObjectDataSourceSupport is fixed at false.
 */
namespace Belveren.CodeGen.Generator
{
    public static class GeneratorOptions
    {
        public static bool ObjectDataSourceSupport
        {
            get { return false; }
        }
    }
}
