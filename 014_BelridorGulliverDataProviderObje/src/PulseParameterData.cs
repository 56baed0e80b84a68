/*
 * Exposes an assignment command's pulse duration and delay as longs, each looked up by parameter
 * type from the assignment.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
namespace Belridor.Gulliver.DataProviderObjects
{
    public class PulseParameterData: AssignmentCommandParameterDataBase
    {
        public PulseParameterData(IDomainObject presetAssignment ) : base(presetAssignment)
        {
        }

        /// <summary>
        /// Looked up on every read and passed through GetDefaultValue; Delay uses the same lookup
        /// with its own type.
        /// </summary>
        public long PulsedTime { get => GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.PulsedTime)); }

        public long Delay { get => GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay)); }
    }
}
