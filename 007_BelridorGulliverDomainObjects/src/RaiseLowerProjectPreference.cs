/*
 * Holds the raise level, lower level and raise/lower direction as one project-level domain object
 * that the compiler writes out with the project's other objects. Each public setter skips an
 * unchanged value and otherwise calls SetProperty, which leads to SetPropertyInternal. There the
 * value is pre-validated, stored and reported through RaisePropertyChangeAndMarkDirty, and the old
 * value is returned. CompileProcessorsToTransferTo maps the object to the project's processors.
 * WriteProperties writes its identity, template and parent columns, then the three values as
 * single bytes. Instances come only from Create, because the constructor is private.
 */
#nullable enable

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class RaiseLowerProjectPreference : ProjectDomainObjectBase
    {
        /// <summary>
        /// These name constants serve as the switch labels in SetPropertyInternal and as the column
        /// names in WriteProperties, so renaming a property through nameof changes both at once.
        /// </summary>
        private const string raiseLevelPropertyName = nameof(RaiseLevel);
        /// <summary>
        /// All three fields share the RaiseLowerDirection type, and each is written as a single
        /// byte.
        /// </summary>
        private RaiseLowerDirection raiseLevel;

        private const string lowerLevelPropertyName = nameof(LowerLevel);
        private RaiseLowerDirection lowerLevel;

        private const string raiseLowerDirectionPropertyName = nameof(RaiseLowerDirection);
        private RaiseLowerDirection raiseLowerDirection;

        /// <summary>
        /// Private, so objects come only from Create, which supplies the Project as parent; the
        /// base receives the RaiseLowerProjectPreference object type.
        /// </summary>
        private RaiseLowerProjectPreference(string name, ProjectDomainObjectBase belridorParent) : base(ObjectType.RaiseLowerProjectPreference, name, belridorParent) { }

        public RaiseLowerDirection LowerLevel
        {
            get => this.lowerLevel;
            set
            {
                // The equality check means an unchanged value never reaches SetProperty or its
                // pre-validation; SetPropertyInternal checks again before storing.
                if (this.lowerLevel != value)
                {
                    this.SetProperty(lowerLevelPropertyName, value);
                }
            }
        }

        public RaiseLowerDirection RaiseLevel
        {
            get => this.raiseLevel;
            set
            {
                if (this.raiseLevel != value)
                {
                    this.SetProperty(raiseLevelPropertyName, value);
                }
            }
        }

        public RaiseLowerDirection RaiseLowerDirection
        {
            get => this.raiseLowerDirection;
            set
            {
                if (this.raiseLowerDirection != value)
                {
                    this.SetProperty(raiseLowerDirectionPropertyName, value);
                }
            }
        }

        /// <summary>
        /// Uses the project's processor list and master processor. When the list is empty or there
        /// is no master, the other Add overload records only the Id.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            var project = Project.Fetch();
            var processorsToTransferToIds = project.ProcessorsToTransferToIds;
            var masterProcessorId = project.MasterProcessorId;

            if (processorsToTransferToIds.Count > 0 && masterProcessorId != null)
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, processorsToTransferToIds, masterProcessorId);
            }
            else
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        { }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldValue = null;

            // Pre-validation runs before the switch for every property name, including names
            // passed on to the base, so business rules see the value before anything is stored.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case lowerLevelPropertyName:
                    oldValue = this.lowerLevel;
                    // Unboxing throws InvalidCastException unless propertyValue is a boxed
                    // RaiseLowerDirection, and NullReferenceException if it is null.
                    RaiseLowerDirection newLowerLevel = (RaiseLowerDirection)propertyValue;
                    if (this.lowerLevel != newLowerLevel)
                    {
                        this.lowerLevel = newLowerLevel;
                        // Notification and the dirty mark happen only on a real change, so
                        // assigning the same value leaves the object clean.
                        RaisePropertyChangeAndMarkDirty(lowerLevelPropertyName);
                    }

                    break;

                case raiseLevelPropertyName:
                    oldValue = this.raiseLevel;
                    RaiseLowerDirection newRaiseLevel = (RaiseLowerDirection)propertyValue;
                    if (this.raiseLevel != newRaiseLevel)
                    {
                        this.raiseLevel = newRaiseLevel;
                        RaisePropertyChangeAndMarkDirty(raiseLevelPropertyName);
                    }
                    break;

                case raiseLowerDirectionPropertyName:
                    oldValue = this.raiseLowerDirection;
                    RaiseLowerDirection newRaiseLowerDirection = (RaiseLowerDirection)propertyValue;
                    if (this.raiseLowerDirection != newRaiseLowerDirection)
                    {
                        this.raiseLowerDirection = newRaiseLowerDirection;
                        RaisePropertyChangeAndMarkDirty(raiseLowerDirectionPropertyName);
                    }
                    break;

                default:
                    // Names not handled here go to the base, and its return value is passed
                    // through unchanged instead of oldValue.
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }

            // Returns the value held before the call, even when it matched the new value.
            return oldValue;
        }
        protected override void DeleteDescendants() { }

        internal override void WriteProperties(IWriter writer)
        {
            // The Id is written even for a deleted object; every other column is written only
            // while the object is not deleted.
            writer.Write("Id", this.Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Called before the template columns are written, so whatever it sets is what
                // those columns carry.
                this.SetTemplateIDBasedOnParent();

                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (UInt16)this.ObjectType);
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("ParentType", (UInt16)this.BelridorParent.ObjectType);
                writer.Write("SortOrder", this.SortOrder);
                // The three values are written in direction, lower, raise order, and each is cast
                // to a byte, so a value above 255 would be truncated.
                writer.Write(raiseLowerDirectionPropertyName, (byte)this.raiseLowerDirection);
                writer.Write(lowerLevelPropertyName, (byte)this.lowerLevel);
                writer.Write(raiseLevelPropertyName, (byte)this.raiseLevel);
            }
        }

        /// <summary>
        /// The only way to create an instance; the parent is always a Project.
        /// </summary>
        internal static RaiseLowerProjectPreference Create(string name, Project parent) =>
        new RaiseLowerProjectPreference(name, parent);
    }
}
