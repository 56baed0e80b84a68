/*
 * Hook run around compilation for touchscreen function groups, reached only through the shared
 * Instance because its constructor is private. Before compiling it loads every function group of
 * the project and then saves the project; after compiling it does nothing.
 */
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class TouchScreenFunctionGroupCompiler : CompilerProcessorBase
    {
        /// <summary>
        /// Private constructor.
        /// </summary>
        private TouchScreenFunctionGroupCompiler()
        {
        }

        /// <summary>
        /// This will instantiate an instance of this class.
        /// </summary>
        private static TouchScreenFunctionGroupCompiler instance = new TouchScreenFunctionGroupCompiler();

        /// <summary>
        /// Gets the Instance of the singleton class.
        /// </summary>
        public static TouchScreenFunctionGroupCompiler Instance
        {
            get { return instance; }
        }

        public override void OnBeforeCompile()
        {
            // Load in everything
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.TouchscreenFunctionGroup);
            // Runs after the load, so the save covers every function group now in memory.
            Project.SaveProject(false, true);
        }

        public override void OnAfterCompile()
        {
        }
    }
}
