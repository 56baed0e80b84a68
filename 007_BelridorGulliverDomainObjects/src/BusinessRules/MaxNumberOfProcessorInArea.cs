/*
 * Refuses a design command when it would leave an area holding more than five devices whose
 * enclosure type is a MyRoom processor. ValidateRule first lets through whole-floor pastes, area
 * pastes that exclude devices and pastes of sheets, then exempts warehouse areas. It then branches
 * on the command type to find the destination area and what is arriving, and passes both to the
 * private helpers. Every helper reduces to GetmyRoomPlusProcessorCountInArea and compares the
 * current count plus the incoming count against five. Some branches return at once, while others
 * set ret and fall through to a shared check on the moved or pasted child.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates the rule for 5 dynamic Virtual Buttons --
    /// Maximum Number of MyRoom Leap Processors and MyRoom Galaxy in an area cannot be more than 5.
    /// </summary>
    internal class MaxNumberOfProcessorInArea : PreValidationBusinessRuleBase
    {
        #region Constructor(s)

        /// <summary>
        /// Constructor for <see cref="MaxNumberOfProcessorInArea"/> class.
        /// </summary>
        /// <param name="domainObjectType">A <see cref="Type"/> indicating the type of domain object.</param>
        /// <param name="commandType">A <see cref="Type"/> indicating the type of command.</param>
        /// <param name="errorMessageStringKey">A <see cref="I18NStringKey"/> indicating the error message
        /// in case of rule violation.</param>
        private MaxNumberOfProcessorInArea(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey) => businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxNumberOfProcessorInArea;

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Creates an instance of <see cref="MaxNumberOfProcessorInArea"/> class.
        /// </summary>
        /// <param name="commandType">A <see cref="Type"/> indicating the type of command.</param>
        /// <param name="domainObjectType">A <see cref="Type"/> indicating the type of domain object.</param>
        /// <param name="errorMessageStringKey">A <see cref="I18NStringKey"/> indicating the error
        /// message in case of rule violation.</param>
        /// <returns>A <see cref="MaxNumberOfProcessorInArea"/> indicating the created business rule.</returns>
        public static MaxNumberOfProcessorInArea Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) =>
            new MaxNumberOfProcessorInArea(domainObjectType, commandType, errorMessageStringKey);

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Validates the rule for 5 dynamic Virtual Buttons --
        /// Maximum Number of MyRoom Leap Processors and MyRoom Galaxy in an area cannot be more than 5.
        /// </summary>
        /// <param name="command">An object of <see cref="ICommand"/> indicating the Command to be executed.</param>
        /// <param name="target">An object of <see cref="IDomainObject"/> indicating the target object.</param>
        /// <returns><c>true</c> if the business rule was never broken; otherwise, <c>false</c>.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The clipboard state is checked as well as the command type, so any command that runs
            // while a paste is in progress gets the same early exits.
            if (command is PasteCommand || ClipboardContext.Instance.IsPasteInProgress)
            {
                IDictionary<object, object>? options = ClipboardContext.Instance.Options;
                // A whole-floor paste is always allowed, with no counting.
                if (PasteTypes.Floor.IsInProgress())
                    return true;
                else if (PasteTypes.Area.IsInProgress())
                {
                    // If the area-paste options include the devices-and-equipment entry and it is
                    // unselected, no processors arrive, so the paste is allowed. If the entry is
                    // absent, the code carries on to the other checks.
                    if (options.ContainsKey(PasteSpecialAreaOptionType.DevicesAndEquipments) &&
                       !((PasteSpecialAreaOption)options[PasteSpecialAreaOptionType.DevicesAndEquipments]).IsOptionSelected)
                        return true;
                    // KeyValuePair is a struct, so when no cache key is an Area, FirstOrDefault
                    // returns a pair with a null key. The Equals(default) test detects that case
                    // before the key is cast.
                    KeyValuePair<object, object> areaTemplateArchiveDetailsKeyValue = ClipboardContext.Instance.Cache.FirstOrDefault(c => c.Key is Area);
                    if (!areaTemplateArchiveDetailsKeyValue.Equals(default(KeyValuePair<object, object>)) && ((Area)areaTemplateArchiveDetailsKeyValue.Key).IsSheet())
                        return true;
                }
            }

            // child holds the object that arrives through a move or paste, for the shared check
            // near the end. isChildTypeOfEnclosure marks move commands, so that an enclosure
            // staying in its own area is not counted twice.
            DomainObjectBase child = null;
            bool isChildTypeOfEnclosure = false;
            // ret starts true. Branches set it to false rather than returning, so that the shared
            // child check still runs.
            bool ret = true;

            // area is null when the target is not an Area. Several branches below replace it with
            // an area taken from the command.
            Area area = target as Area;
            if (area is not null && area.IsWarehouseArea)
                return true;

            if (command is AddNewAreaChildCommand)
            {
                AddNewAreaChildCommand acCmd = (AddNewAreaChildCommand)command;
                // Example: the area already has 4 processors and the new model contains 2
                // processor entries, so 4 + 2 = 6 > 5 and the add is refused.
                if (CannotAddAnotherProcessor(area, acCmd.ModelInfo))
                    ret = false;
            }
            else if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)
            {
                // For a graphical add, the area comes from the command's parent object rather than
                // the target. Only graphical enclosures are counted.
                area = ((AddNewGraphicalObjectAndAssociatedDomainObjectCommand)command).ParentObject as Area;
                if (area != null && !area.IsWarehouseArea &&
                    ((AddNewGraphicalObjectAndAssociatedDomainObjectCommand)command).ChildObjectType == ObjectType.GraphicalEnclosure &&
                    CannotAddAnotherProcessor(area, ((AddNewGraphicalObjectAndAssociatedDomainObjectCommand)command).ModelInfo))
                {
                    ret = false;
                }
            }

            // The if below starts a separate chain, so a MoveChildCommand can still be matched by
            // the branches that follow.
            if (command is MoveChildCommand)
            {
                child = ((MoveChildCommand)command).Child;
                isChildTypeOfEnclosure = true;
            }
            if (command is MoveBeforeOrAfterChildCommand)
            {
                child = ((MoveBeforeOrAfterChildCommand)command).Child;
                isChildTypeOfEnclosure = true;
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                child = ((MoveGraphicalShapeCommand)command).Child;
                isChildTypeOfEnclosure = true;
            }
            else if (command is MoveAllDevicesFromEnclosureCommand)
            {
                // CommandParameters is positional: index 0 is the destination enclosure and index
                // 1 holds the devices and equipment being moved. The area checked is the
                // destination enclosure's ancestor area.
                Enclosure enclosure = (Enclosure)command.CommandParameters[0];
                IEnumerable<ProjectDomainObjectBase> allDevicesAndEquipms = command.CommandParameters[1] as IEnumerable<ProjectDomainObjectBase>;
                area = (Area)enclosure.GetAncestorObject(ObjectType.Area);
                // Only enclosures whose parent is not this area add to the count, because
                // enclosures already in the area are included in its total. Example: the area has
                // 3 processors and two enclosures from elsewhere carry 1 each, so 3 + 2 = 5 <= 5
                // and the move is allowed. For a warehouse area, control falls to the end with no
                // child set and ret stays true.
                if (!area.IsWarehouseArea)
                {
                    //adding vbs of devices to be moved from other enclosures to target and other vbs in target enclosure.
                    int devicesVBCount = allDevicesAndEquipms.OfType<Enclosure>().Where(en => !en.BelridorParent.Equals(area))
                        .SelectMany(en => en.ObservableEnclosureDevices)
                        .Where(device => device.ModelInfo.EnclosureInfo is not null && device.ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor()).Count();
                    return GetmyRoomPlusProcessorCountInArea(area.GetEnclosures()) + devicesVBCount <= 5;
                }
            }
            else if (command is PasteCommand)
            {
                PasteCommand pasteCmd = (PasteCommand)command;
                // The pasted source becomes the child for the shared check. A paste onto an
                // enclosure uses that enclosure's parent area, and a paste onto a sheet uses the
                // source's parent area. Any other target keeps target as Area.
                child = pasteCmd.Source;
                if (target is Enclosure enclosure)
                {
                    area = enclosure.BelridorParent as Area;
                }
                else if (target is GraphicalSheet)
                {
                    area = pasteCmd.SourceParent as Area;
                }
                //paste if validation pass, else return false.
                Area areaTemp = child as Area;
                // A pasted warehouse area is refused when it already holds more than five
                // processors across all its enclosures.
                if (areaTemp is not null && areaTemp.IsWarehouseArea)
                {
                    if (GetmyRoomPlusProcessorCountInArea(areaTemp.GetAllEnclosures()) > 5)
                    {
                        return false;
                    }
                }
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                // Collects the domain enclosures behind the moved graphical enclosures that report
                // a processor. These are later excluded from the destination's remaining count.
                MoveGraphicalShapesCommandParameter moveGraphicalShapesCommandParameters = ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;
                var allGraphicalEnclosures = moveGraphicalShapesCommandParameters.GetAllChildObjectsToMove()
                                                                                    .OfType<GraphicalEnclosure>()
                                                                                    .Where(gCS => gCS.AssociatedDomainObject.HasMyRoomProcessor)
                                                                                    .Select(gCS => gCS.AssociatedDomainObject);
                foreach (var areaToMove in moveGraphicalShapesCommandParameters.GetAllAffectedAreas())
                {
                    // An affected area may be either an Area itself or a GraphicalArea, whose
                    // associated domain object is then used.
                    Area movingArea = areaToMove.GraphicalDomainObject as Area;
                    if (movingArea is null)
                    {
                        movingArea = ((GraphicalArea)areaToMove.GraphicalDomainObject).AssociatedDomainObject;
                    }
                    // The private ValidateRule overload adds the processors in the enclosures
                    // moving into this area to the processors in the area's other enclosures.
                    if (!ValidateRule(moveGraphicalShapesCommandParameters.GetChildObjectsToMoveIn<GraphicalEnclosure>(movingArea), allGraphicalEnclosures, movingArea))
                        return false;
                }
            }
            else if (command is PasteAreaCommand)
            {
                PasteAreaCommand pasteAreaCommand = (PasteAreaCommand)command;
                // The first object being pasted, when it is a GraphicalArea, names the destination
                // area. An empty list is passed as the exclusions because nothing already in that
                // area is moving.
                GraphicalArea associatedArea = pasteAreaCommand.PasteParameter.ObjectsToPaste
                    .Select(pasteParameter => pasteParameter.GraphicalObjectToPaste)
                    .FirstOrDefault() as GraphicalArea;
                // When the first pasted object is not a GraphicalArea, no count is made and ret
                // stays true.
                if (associatedArea is not null)
                    return ValidateRule(pasteAreaCommand.ObjectsToMoveInArea.OfType<GraphicalEnclosure>(),
                        new List<Enclosure>(),
                        (Area)associatedArea.GetAssociatedDomainObject());
            }
            else if (command is ReplaceCanvasChildItemCommand)
            {
                ReplaceCanvasChildItemCommand replaceCommand = (ReplaceCanvasChildItemCommand)command;
                area = replaceCommand.ParentObject as Area;
                // The replace check weighs the count after the old model is removed and the new
                // model is added, so swapping one processor for another does not fail when the
                // area is already at five.
                if (area is not null && !area.IsWarehouseArea && !CanReplaceTheProcessor(area, replaceCommand.Template.ModelInfo, replaceCommand.ModelInfoToBeReplaced))
                    ret = false;
            }

            // This shared check covers moves and pastes that set child. It compares the
            // destination area's current count with the processors the child brings.
            if (child != null)
            {
                Enclosure enclosureCommand = null;
                if (child is Enclosure)
                {
                    enclosureCommand = (Enclosure)child;
                }
                else if (child is GraphicalEnclosure && area != null)
                {
                    // A graphical enclosure is resolved to its domain enclosure only when a
                    // destination area is known.
                    enclosureCommand = ((GraphicalEnclosure)child).AssociatedDomainObject;
                }
                // This check is skipped when a moved enclosure already belongs to the destination
                // area, because its processors are already in the area total. Example: an area
                // holding 5 processors reorders its own enclosure and is not refused.
                if (enclosureCommand != null && !area.IsWarehouseArea && !(isChildTypeOfEnclosure && enclosureCommand.BelridorParent == area))
                {
                    // The Enclosure overload counts the processor devices currently inside the
                    // incoming enclosure.
                    if (CannotAddAnotherProcessor(area, enclosureCommand))
                        ret = false;
                }
                else if (child is Area && ((Area)child).BelridorParent != area)
                {
                    Area childArea = (Area)child;
                    // A sheet that moves or is pasted into another area is always allowed.
                    if (childArea.IsSheet())
                        return true;
                    else if (childArea.IsWarehouseArea && childArea.AssociatedGraphicalFloorPlan != area.DefaultParentFloor)
                    {
                        // A warehouse area whose floor plan differs from the destination area's
                        // parent floor is judged only on its own total. It is refused above five.
                        if (GetmyRoomPlusProcessorCountInArea(((Area)child).GetAllEnclosures()) > 5)
                        {
                            return false;
                        }
                    }
                }
            }
            // ret is still true unless an add, replace or child check found the count above five.
            return ret;
        }

        #endregion

        #region Private Methods 

        /// <summary>
        /// Checks if processors can be added in qmended and non-dynamic areas.
        /// </summary>
        /// <param name="allGraphicalObjectsToMove">A List containing all graphical enclosures.</param>
        /// <param name="allMovingmyRoomProcessors">A List containing all enclosures.</param>
        /// <param name="parentArea">An object of <see cref="Area"/> indicating the parent of object to be moved.</param>
        /// <returns><c>true</c> if the business rule was never broken; otherwise, <c>false</c>.</returns>
        private static bool ValidateRule(IEnumerable<GraphicalEnclosure> allGraphicalObjectsToMove,
                                         IEnumerable<Enclosure> allMovingmyRoomProcessors,
                                         Area parentArea)
        {
            //calculating processors in enclosures to be moved.
            int allMovingVbCount = GetmyRoomPlusProcessorCountInArea(allGraphicalObjectsToMove.Select(graphicalEnclosure => graphicalEnclosure.AssociatedDomainObject).ToList().AsReadOnly());
            //calculating processors in remaining enclosures in the target area.
            int currentEnclDeviCount = GetmyRoomPlusProcessorCountInArea(parentArea.GetEnclosures().Except(allMovingmyRoomProcessors).ToList().AsReadOnly());
            // Warehouse areas are exempt. Example: 3 moving processors plus 3 remaining gives 6 >
            // 5, so the move is refused.
            if (!parentArea.IsWarehouseArea && allMovingVbCount + currentEnclDeviCount > 5)
                return false;
            // The result is true when the rule holds, which is the reverse of the
            // CannotAddAnotherProcessor overloads.
            return true;
        }

        /// <summary>
        /// Checks if can add more processors in enclosures to target area.
        /// </summary>
        /// <param name="area">An object of <see cref="Area"/> indicating the area.</param>
        /// <param name="enclosure">An object of <see cref="Enclosure"/> indicating the enclosure.</param>
        /// <returns><c>true</c> if the business rule would be broken; otherwise, <c>false</c>.</returns>
        bool CannotAddAnotherProcessor(Area area, Enclosure enclosure)
        {
            //adding processors of Enclosure holding devices(galaxy).
            int devicesVBCount = enclosure.ObservableEnclosureDevices
                                .Where(device => device.ModelInfo.EnclosureInfo is not null && device.ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
                                .Count();
            // Returns true when the rule would be broken. The incoming count uses
            // ObservableEnclosureDevices, while the area total uses
            // GetmyRoomPlusProcessorCountInArea.
            return GetmyRoomPlusProcessorCountInArea(area.GetEnclosures()) + devicesVBCount > 5;
        }

        /// <summary>
        /// Checks if can replace leap processor with a new enclosure template with processor in the area.
        /// </summary>
        /// <param name="area">An object of <see cref="Area"/> indicating the area.</param>
        /// <param name="newModelInfo">Ann object of new <see cref="ModelInfo"/> to be replaced in place of old processor.</param>
        /// <param name="replacedModelInfo">Ann ojbect of <see cref="ModelInfo"/> representing the enclosure to be replaced.</param>
        /// <returns><c>true</c> if the business rule was never broken; otherwise, <c>false</c>.</returns>
        private static bool CanReplaceTheProcessor(Area area, ModelInfo newModelInfo, ModelInfo replacedModelInfo)
        {
            // When the new model is not a processor enclosure, the replacement is always allowed.
            bool ret = true;
            //checking if the processors can be replaced by new processor.
            if (newModelInfo.EnclosureInfo is not null && newModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
            {
                //calculating processors in the area.
                int currentvBCount = GetmyRoomPlusProcessorCountInArea(area.GetEnclosures());
                int replacedEqVbCount = 0;
                // Only a processor model being replaced lowers the count. If it has no contained
                // entries, it counts as one processor itself. Otherwise only its contained
                // processor entries count.
                if (replacedModelInfo.EnclosureInfo is not null && replacedModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
                {
                    //getting contained model info count of enclosure i.e. enclosure device count
                    replacedEqVbCount = (replacedModelInfo.ContainedModelInfoList.Count > 0)
                        ? replacedModelInfo.ContainedModelInfoList.Where(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureInfo is not null && containedModelInfo.HeldModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor()).Count()
                        : 1;
                }
                //getting device count to be replaced/added in enclosure
                int equipmentsVBCount = (newModelInfo.ContainedModelInfoList.Count > 0)
                    ? newModelInfo.ContainedModelInfoList.Where(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureInfo is not null && containedModelInfo.HeldModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor()).Count()
                    : 1;

                // Example: an area with 5 processors replaces a model containing 1 with a model
                // containing 1, giving 5 - 1 + 1 = 5 and the swap is allowed. A new model
                // containing 2 gives 6, and the swap is refused.
                if (currentvBCount - replacedEqVbCount + equipmentsVBCount > 5)
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Checks if can add new <see cref="GraphicalEnclosure"/> to the area.
        /// </summary>
        /// <param name="area">An object of <see cref="Area"/> indicating the area.</param>
        /// <param name="modelInfo">An object of <see cref="ModelInfo"/> indicating the model information.</param>
        /// <returns><c>true</c> if the business rule would be broken; otherwise, <c>false</c>.</returns>
        private static bool CannotAddAnotherProcessor(Area area, ModelInfo modelInfo)
        {
            //adding enclosure vbNumber and devices vbNumber of new enclosure graphical to be placed in a floor.
            bool ret = false;
            // A model that is not a processor enclosure never breaks the rule. A processor model
            // with an empty contained list counts as one processor.
            if (modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
            {
                //getting contained model info count of enclosure i.e. enclosure device count
                int equipmentsVBCount = (modelInfo.ContainedModelInfoList.Count > 0)
                    ? modelInfo.ContainedModelInfoList.Where(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureInfo is not null && containedModelInfo.HeldModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor()).Count()
                    : 1;

                // Example: an area with 5 processors and a new single processor gives 6 > 5, so
                // the add is refused.
                ret = GetmyRoomPlusProcessorCountInArea(area.GetEnclosures()) + equipmentsVBCount > 5;
            }
            return ret;
        }

        /// <summary>
        /// Checks if can paste enclosure in destination area.
        /// </summary>
        /// <param name="area">An object of <see cref="Area"/> indicating the area.</param>
        /// <param name="modelInfoToCountMapping">An object of <see cref="Dictionary"/> indicating the mapping of model infomration to count.</param>
        /// <returns><c>true</c> if the business rule would be broken; otherwise, <c>false</c>.</returns>
        private static bool CannotAddAnotherProcessor(Area area, Dictionary<uint, int> modelInfoToCountMapping)
        {
            // Dictionary keys are model identifiers resolved through ModelInfoController. Values
            // are how many copies of that model are being added.
            int devicesVBCount = 0;

            foreach (KeyValuePair<uint, int> item in modelInfoToCountMapping)
            {
                ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(item.Key);
                if (modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
                {
                    //getting contained model info count of enclosure i.e. enclosure device count
                    int equipmentsVbCount = (modelInfo.ContainedModelInfoList.Count > 0)
                        ? modelInfo.ContainedModelInfoList.Where(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureInfo is not null && containedModelInfo.HeldModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor()).Count()
                        : 1;

                    // Each model's processor count is multiplied by its copies. Example: a model
                    // containing 2 processor entries pasted twice adds 4, and with 2 already in
                    // the area the total of 6 breaks the rule.
                    devicesVBCount += equipmentsVbCount * item.Value;
                }
            }

            return GetmyRoomPlusProcessorCountInArea(area.GetEnclosures()) + devicesVBCount > 5;
        }

        /// <summary>
        /// Calculates total virtual button count in an area.
        /// </summary>
        /// <param name="enclosureList">An object of <see cref="ReadOnlyCollection{T}"/> where T is <see cref="Enclosure"/> indicating the enclosure list.</param>
        /// <returns>An object of <see cref="Int32"/> indicating total count of virtual buttons in the area.</returns>
        private static int GetmyRoomPlusProcessorCountInArea(ReadOnlyCollection<Enclosure> enclosureList)
        {
            // Counts every device from GetEnclosureDevices whose enclosure type is a MyRoom
            // processor. An empty enclosure list yields 0.
            int retVBCount = enclosureList.SelectMany(enclosure => enclosure.GetEnclosureDevices())
                .Where(enclosureDevice => enclosureDevice.ModelInfo.EnclosureInfo is not null && enclosureDevice.ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor()).Count();
            return retVBCount;
        }

        #endregion
    }
}
