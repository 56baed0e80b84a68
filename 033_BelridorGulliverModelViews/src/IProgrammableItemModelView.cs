/*
 * Describes an item that can be programmed: its programming model and lighting control types, its
 * programming model view, its parent and whether it supports engraving.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides all the engravable item related functionality.
    /// </summary>
    public interface IProgrammableItemModelView
    {
        ProgrammingModelType ProgrammingModelType { get; set; }

        LightingControlType LightingControlType { get; set; }

        ProgrammingModelView ProgrammingModelView { get; }

        DomainObjectModelViewBase ParentModelView { get; }

        bool IsEngravingSupported { get; }

        /// <summary>
        /// The overloads set the model from an existing view, from a model type with or without LED
        /// logic, or from a lighting control type.
        /// </summary>
        void SetProgrammingModel(ProgrammingModelView programmingModelView);

        void SetProgrammingModel(ProgrammingModelType type);

        void SetProgrammingModel(ProgrammingModelType type, LedLogicType ledLogic);
        
        void SetProgrammingModel(LightingControlType type);

        /// <summary>
        /// Builds a conditional programming model tied to the given variable and returns it.
        /// </summary>
        ProgrammingModelView CreateSimpleConditionalProgrammingModel(VariableModelView associatedVariableModelView);
    }
}
