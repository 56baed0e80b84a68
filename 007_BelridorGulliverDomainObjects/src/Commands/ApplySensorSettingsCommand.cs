/*
 * Command that applies a SensorSettings object to a leaf Area, an EnclosureDevice or the Project.
 * It switches on the target's runtime type and calls that type's internal apply method. The
 * settings are checked for null before the target is examined, and a non-leaf area raises
 * NotSupportedException.
 */
#region using

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

#endregion

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command implementing the apply sensor sensitivity for Area
    /// </summary>
    public class ApplySensorSettingsCommand : CommandBase
    {
        #region Attributes

        /// <summary>
        /// Settings captured at construction. Null is accepted here but makes execution throw.
        /// </summary>
        private readonly SensorSettings sensorSettingsToApply;

        #endregion Attributes

        #region Constructor Methods and related methods

        /// <summary>
        /// Constructor to call this system multiple channel link designation command.
        /// </summary>
        /// <param name="target">The DomainObject where this command will execute.</param>
        /// <param name="sensorSettingsToApply"></param>
        public ApplySensorSettingsCommand(ProjectDomainObjectBase target, SensorSettings sensorSettingsToApply)
            : base(target)
        {
            this.sensorSettingsToApply = sensorSettingsToApply;
        }

        #endregion Constructor Methods and related methods

        #region Abstract methods implementation

        protected override void ExecuteDo()
        {
            // Null settings throw ArgumentNullException before the target's type is considered.
            if (sensorSettingsToApply != null)
            {
                // This switch has no default case, so a target of any other type completes without
                // applying anything and without throwing.
                switch (Target)
                {
                    case Area area:
                        // An area whose IsLeaf is false raises NotSupportedException.
                        if (area.IsLeaf)
                        {
                            area.ApplySensorSettingsInternal(sensorSettingsToApply);
                        }
                        else
                        {
                            throw new System.NotSupportedException();
                        }
                        break;
                    case EnclosureDevice enclosureDevice:
                        enclosureDevice.ApplySensorSettingsInternal(sensorSettingsToApply);
                        break;
                    case Project project:
                        project.ApplySensorSettingsInternal(sensorSettingsToApply);
                        break;
                }
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }

        protected override string GetName()
        {
            return "ApplySensorSettingsCommand";
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.NotImplementedException);
        }

        #endregion Abstract methods implementation
    }
}
