/*
 * Command that has an Area target run its AddNewAreaTemplateAndAutoGenerateInternal method. No
 * input is needed beyond the area itself.
 */
using static System.Net.Mime.MediaTypeNames;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewAreaTemplateAndAutoGenerateCommand : CommandBase
    {
        public AddNewAreaTemplateAndAutoGenerateCommand(Area area) : base(area) { }

        protected override void ExecuteDo()
        {
            // Target is the Area passed to the constructor, so this cast holds.
            Area area = (Area)Target;
            area.AddNewAreaTemplateAndAutoGenerateInternal();
        }
        protected override void UndoDo()
        {
            throw new System.NotImplementedException();
        }
    }
}
