/*
 * Gives a programming jack its model appearance value as block name and draws nothing around it.
 */
#region Imports

using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    class ProgrammingJackCompositionLogic : DeviceCompositionLogic
    {
        public ProgrammingJackCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem) { }

        protected override string GetBaseComponentName()
        {
            var programmingJack = oneLineItem.GetObjectOfType<OneLineProgrammingJack>();
            string baseName = string.Empty;

            // If the item holds no OneLineProgrammingJack, the name stays empty rather than
            // throwing.
            if (programmingJack != null)
                baseName = programmingJack.ModelAppearanceValue;

            return baseName;
        }

        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            // Always a new empty collection; programming jacks have no subcomponents.
            return new List<ComponentLocation>().AsReadOnly();
        }
    }
}
