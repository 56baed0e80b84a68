/*
 * Brackets the compile with shade toggle sequences: OnBeforeCompile creates them through
 * ShadeToggleButtonSequenceGenerationAlgorithm and saves the project, and OnAfterCompile deletes
 * them and saves again, so the sequences are only present while a compile is running.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Compiler
{
    /// <summary>
    /// Compiler class for <see cref="ShadeToggleButtonSequenceGenerationAlgorithm"/>
    /// </summary>
    class ShadeToggleButtonProgrammingModelCompiler : CompilerProcessorBase
    {
        /// <summary>
        /// Initializes a instance of <see cref="ShadeToggleButtonProgrammingModelCompiler"/>
        /// </summary>
        private ShadeToggleButtonProgrammingModelCompiler()
        {
        }

        /// <summary>
        /// Created when the type is first used; the private constructor makes this the only
        /// instance.
        /// </summary>
        private static ShadeToggleButtonProgrammingModelCompiler instance = new ShadeToggleButtonProgrammingModelCompiler();
        /// <summary>
        /// Returns the singleton instance of ShadeToggleButtonProgrammingModelCompiler object 
        /// </summary>
        public static ShadeToggleButtonProgrammingModelCompiler Instance { get { return instance; } }

        /// <summary>
        /// Overridden Compiler process method
        /// </summary>
        public override void OnBeforeCompile()
        {
            ShadeToggleButtonSequenceGenerationAlgorithm.CreateSequenceForShadeToggle();
            Project.SaveProject(false, true);
        }

        public override void OnAfterCompile()
        {
            ShadeToggleButtonSequenceGenerationAlgorithm.DeleteSequenceForShadeToggle(false);
            Project.SaveProject(false, true);
        }
    }
}
