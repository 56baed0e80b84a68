/*
 * One post-conversion callback registered by a converter: the assembly, the class and the method
 * that DatabaseConverterBase.RunPostConversionCallbacks invokes through ConversionUtilities once a
 * database has been converted. The first commit names it in ConverterBase but holds no declaration.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Names the method to call after a database conversion.
    /// </summary>
    public class PostConversionCallbackInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PostConversionCallbackInfo"/> class.
        /// </summary>
        public PostConversionCallbackInfo(string fullAssemblyName, string fullClassName, string methodName)
        {
            this.FullAssemblyName = fullAssemblyName;
            this.FullClassName = fullClassName;
            this.MethodName = methodName;
        }

        /// <summary>Gets the file name of the assembly that holds the class.</summary>
        public string FullAssemblyName { get; }

        /// <summary>Gets the full name of the class.</summary>
        public string FullClassName { get; }

        /// <summary>Gets the name of the method.</summary>
        public string MethodName { get; }
    }
}
