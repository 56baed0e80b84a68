/*
 * Abstract base for templates that adds two layer visibility states, one for display and one for
 * reports, on top of ProjectDomainObjectBase. Getters read the protected fields directly, while
 * setters go through the base SetProperty with the property name. The DefaultValue attributes
 * declare On but do not assign the fields themselves.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract class TemplateBase : ProjectDomainObjectBase
    {
        protected LayerState displayState;
        protected LayerState reportDisplayState;

        protected TemplateBase()
        {}

        protected TemplateBase(ObjectType objectType, string name, ProjectDomainObjectBase belridorParent) : base(objectType, name, belridorParent)
        {}

        [System.ComponentModel.DefaultValue(LayerState.On)]
        public LayerState DisplayState
        {
            get
            {
                return this.displayState;
            }
            set
            {
                // The value is boxed and passed by property name, so the change goes through the
                // base class's SetProperty handling rather than being written to the field here.
                SetProperty("DisplayState", (object)value);
            }
        }

        [System.ComponentModel.DefaultValue(LayerState.On)]
        public LayerState ReportDisplayState
        {
            get
            {
                return this.reportDisplayState;
            }
            set
            {
                SetProperty("ReportDisplayState", (object)value);
            }
        }
    }
}
