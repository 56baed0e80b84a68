/*
 * Adds a floor plan image to a GraphicalSheet, taken from a file path and page number at a given
 * pixel density. It keeps the created image so that undo can delete it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;


namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewFloorPlanImageCommand : CommandBase
    {
        string path;
        int pageNumber;
        double pixelPerInch;
        FloorPlanImage floorPlanImage;

        internal AddNewFloorPlanImageCommand(GraphicalSheet parent, string path, int pageNumber, double pixelPerInch) 
            : base(parent)
        {
            this.path = path;
            this.pageNumber = pageNumber;
            this.pixelPerInch = pixelPerInch;
        }

        protected override void ExecuteDo()
        {
            // Keeps the returned image. UndoDo deletes this same object, so undoing depends on
            // this run having happened.
            floorPlanImage = (Target as GraphicalSheet).AddNewFloorPlanImageInternal(path, pageNumber, pixelPerInch);

        }

        protected override void UndoDo()
        {
            floorPlanImage.Delete();
        }

        protected override string GetName()
        {
            return "AddNewFloorPlanImageCommand";
        }
        public override object[] CommandParameters
        {
            get
            {
                // Reports the target with all three inputs.
                return new object[]
                {
                    Target, path, pageNumber, pixelPerInch

                };
            }
        }
    }
}
