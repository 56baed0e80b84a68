/*
 * Hooks grace-period handling into compilation. Before compiling, it builds the temporary grace
 * period preset assignments and force-saves the project. After compiling, it removes them and
 * force-saves again, so the saved project returns to its state without them.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Custom processor for the grace period transfer.
    /// </summary>
    public class GracePeriodCompiler : CompilerProcessorBase
    {
        /// <summary>
        /// Created eagerly once; the private constructor means Instance is the only way to get it.
        /// </summary>
        private static GracePeriodCompiler instance = new GracePeriodCompiler();

        private GracePeriodCompiler()
        {
            // private constructor
        }

        /// <summary>
        /// Gets the instance of <see cref="GracePeriodCompiler"/>.
        /// </summary>
        /// <value>
        /// The instance of <see cref="GracePeriodCompiler"/>.
        /// </value>
        public static GracePeriodCompiler Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Performs the action before the compilation is performed.
        /// </summary>
        public override void OnBeforeCompile()
        {
            GracePeriodPresetAssignmentFilteringAlgorithm.FilterPresetAssignments();
            // The forced save writes the generated grace period presets to the database before
            // compilation proceeds.
            Project.SaveProject(false, true);
        }

        /// <summary>
        /// Performs the action after the compilation is performed.
        /// </summary>
        public override void OnAfterCompile()
        {
            // The generated presets are removed and the project saved again once compilation has
            // finished.
            GracePeriodPresetAssignmentFilteringAlgorithm.DestroyGracePeriodPresetAssignments();
            Project.SaveProject(false, true);
        }
    }
}
