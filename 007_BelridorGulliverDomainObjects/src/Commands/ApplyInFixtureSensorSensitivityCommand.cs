/*
 * Command that applies one motion sensitivity value to a leaf Area, an EnclosureDevice or the
 * Project. A type switch on the target picks that type's internal apply method. A non-leaf area or
 * any other target type raises NotSupportedException, so callers must choose a supported target
 * before executing.
 */
#region using

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

#endregion

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command implementing the apply sensor sensitivity for Area
    /// </summary>
    public class ApplyInFixtureSensorSensitivityCommand : CommandBase
    {
        #region Attributes

        /// <summary>
        /// Sensitivity fixed at construction and passed unchanged to whichever internal method
        /// runs.
        /// </summary>
        private readonly MotionSensitivityType sensitivityToApply;

        #endregion Attributes

        #region Constructor Methods and related methods

        /// <summary>
        /// Constructor to call this system multiple channel link designation command.
        /// </summary>
        /// <param name="target">The DomainObject where this command will execute.</param>
        /// <param name="sensitivityToApply"></param>
        public ApplyInFixtureSensorSensitivityCommand(ProjectDomainObjectBase target,
            MotionSensitivityType sensitivityToApply)
            : base(target)
        {
            this.sensitivityToApply = sensitivityToApply;
        }

        #endregion Constructor Methods and related methods

        #region Abstract methods implementation

        protected override void ExecuteDo()
        {
            switch (Target)
            {
                case Area area:
                    // Only areas whose IsLeaf is true are accepted; any other area throws
                    // NotSupportedException.
                    if (area.IsLeaf)
                    {
                        area.ApplyInFixtureSensorSensitivityInternal(sensitivityToApply);
                    }
                    else
                    {
                        throw new System.NotSupportedException();
                    }
                    break;
                case EnclosureDevice enclosureDevice:
                    enclosureDevice.ApplyInFixtureSensorSensitivityInternal(sensitivityToApply);
                    break;
                // A Project target applies the value through the project's own internal method.
                case Project project:
                    project.ApplyInFixtureSensorSensitivityInternal(sensitivityToApply);
                    break;
                // Every target type not matched above is rejected.
                default:
                    throw new System.NotSupportedException();
            }
        }

        protected override string GetName()
        {
            return "ApplyInFixtureSensorSensitivityCommand";
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.NotImplementedException);
        }

        #endregion Abstract methods implementation
    }
}
