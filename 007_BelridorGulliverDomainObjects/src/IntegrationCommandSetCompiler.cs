/*
 * Hooks integration command set handling into compilation through one shared instance: before
 * compiling it creates the sets and saves the project, and after compiling it removes them and
 * saves again.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class IntegrationCommandSetCompiler : CompilerProcessorBase
    {
        private static readonly IntegrationCommandSetCompiler instance = new();

        public static IntegrationCommandSetCompiler Instance { get { return instance; } }

        public override void OnBeforeCompile()
        {
            IntegrationCommandSetAlgorithm.CreateIntegrationCommandSet();
            Project.SaveProject(false, true);
        }

        public override void OnAfterCompile()
        {
            IntegrationCommandSetAlgorithm.DestroyIntegrationCommandSet();
            Project.SaveProject(false, true);
        }
    }
}
