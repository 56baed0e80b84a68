/*
 * Holds a fixed set of default assignment values for one zone, always flagged as a dimmer local
 * load. The constructor fills every property once from the zone's control type, using the
 * DefaultAssignableObjectValues singleton for the command group and the command type. All setters
 * are private, so an instance never changes afterwards.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Dummy Preset Assignment.
    /// </summary>
    public class DummyPresetAssignment
    {
        #region Class variables

        /// <summary>
        /// Both fields are overwritten by Initialize; Fade reads fadeValue.
        /// </summary>
        bool isDimmerLocalLoad = false;
        int fadeValue = FadeValue;

        #endregion 

        #region Default values
        /// <summary>
        /// Fade defaults to 0 for every zone. Level defaults to 100 for every control type except
        /// AdvancedShow.
        /// </summary>
        public const int FadeValue = 0;
        public const int LevelValue = 100;
        #endregion

        #region Properties

        public AssignObjectType AssignableObjectType { get; private set; }
        public bool IsDimmerLocalLoad { get { return this.isDimmerLocalLoad; } }

        public ZoneModelView AssignableObjectModelView { get; private set; }

        public int Level { get; private set; }

        public AssignmentCommandType AssignmentCommandType { get; private set; }

        public Collection<ParameterValueDisplayObject> LevelParameterCollection { get; private set; }

        public bool FadeEnabled { get; private set; }

        public int Fade { get { return this.fadeValue; } }

        #endregion Properties

        #region Constructor

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "zone", Justification = "Reviewed. Suppression is OK here.")]
        public DummyPresetAssignment(ZoneModelView zone)
        {
            this.Initialize(zone);
        }
        #endregion

        #region Methods

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "zone", Justification = "Reviewed. Suppression is OK here.")]
        void Initialize(ZoneModelView zone)
        {
            // The zone must not be null, because its ControlType is read at each step. The
            // local-load flag is set for every zone.
            this.isDimmerLocalLoad = true;
            this.fadeValue = FadeValue;
            // The zone's control type is mapped to its default command group, and that group is
            // mapped to an assign-object type.
            this.AssignableObjectType = AssignObjectTypeExtended.GetAssignObjectTypeForCommandGroup(Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultControlToCommandGroupType(zone.ControlType));
            this.AssignableObjectModelView = zone;
            this.AssignmentCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(zone.ControlType);
            // AdvancedShow zones get level 88 instead of LevelValue and have fade disabled; all
            // other types get LevelValue and fade enabled.
            if (zone.ControlType != ControlType.AdvancedShow)
            {
                this.Level = LevelValue;
            }
            else
            {
                this.Level = 88;
            }

            // A new Collection wraps the default parameter list for the zone's control type.
            this.LevelParameterCollection = new Collection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(zone.ControlType));
            if (zone.ControlType != ControlType.AdvancedShow)
            {
                this.FadeEnabled = true;
            }
            else
            {
                this.FadeEnabled = false;
            }
        }
        #endregion Methods
    }
}
