/*
 * Maps button action groups and contact closure input types to the ProgrammingModelType and
 * LightingControlType pairs each one offers. It checks whether the action groups of two keypad
 * buttons are compatible. It applies a chosen group to a programming model and derives the LED
 * logic that goes with it. It also fills a general collection of button programming types.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    public interface IButtonActionGroupsStrategy
    {
        /// <summary>
        /// Each group maps to an observable list of programming model and lighting control pairs,
        /// so a view can bind the choices directly; the overload below narrows the choices by
        /// physical button type.
        /// </summary>
        Dictionary<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> GetProgrammingModelTypeCollection();

        Dictionary<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> GetProgrammingModelTypeCollection(PhysicalButtonType physicalButtonType);
        
        bool IsButtonActionGroupCompatible(KeypadButtonModelView firstKeypadButton, KeypadButtonModelView secondKeypadButton);

        Dictionary<ContactClosureInputType, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> GetContactClosureProgrammingModelTypeCollection();

        KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> SetButtonAction(
            ProgrammingModelView programmingModelView,
            KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> selectedButtonActionKeyValuePair);

        /// <summary>
        /// Takes both the selected group and the current LED logic, so the result can be worked out
        /// from the existing setting.
        /// </summary>
        LedLogicType UpdateLedLogic(
            KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> selectedButtonActionKeyValuePair,
            LedLogicType currentLedLogicType);

        ICollection FillButtonProgrammingTypeCollection();
    }
}
