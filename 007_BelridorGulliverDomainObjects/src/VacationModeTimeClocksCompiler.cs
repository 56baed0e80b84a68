/*
 * Hooks the vacation-mode schedule into compilation. Before compiling, the generated events are
 * created with notifications muted and the project is saved; after compiling, they are removed and
 * the project is saved again.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class VacationModeTimeClocksCompiler : CompilerProcessorBase
    {
        public static VacationModeTimeClocksCompiler Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// The one shared instance; the private constructor keeps any other from being made.
        /// </summary>
        private static readonly VacationModeTimeClocksCompiler instance = new VacationModeTimeClocksCompiler();

        private VacationModeTimeClocksCompiler()
        {
        }

        /// <summary>      
        /// Called before the database is created with the compile output.
        /// </summary>
        public override void OnBeforeCompile()
        {
            VacationModeTimeClockEventsAlgorithm.CreateVacationModeTimeClockEvents(true);
            Project.SaveProject(false, true);
        }

        /// <summary>      
        /// Called after the database is created with the compile output.
        /// </summary>
        public override void OnAfterCompile()
        {
            VacationModeTimeClockEventsAlgorithm.DestroyVacationModeTimeClockEvents(true);
            Project.SaveProject(false, true);
        }
    }
}
