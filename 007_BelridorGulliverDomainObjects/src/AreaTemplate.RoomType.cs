/*
 * Swaps an area template's room type and keeps dependent state consistent. The shared room type
 * collection loses types no template still uses. The template is moved in the project's ordering
 * so it sits after the last template of its new type. Labels of both affected groups are
 * recomputed, and graphical objects of assigned areas are refreshed. The PropertyChanged
 * subscription moves from the old room type to the new one, so later edits to the room type itself
 * reach this template through roomType_PropertyChanged and UpdateAreaLabels.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Newtonsoft.Json;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;


namespace Belridor.Gulliver.DomainObjects
{
    public partial class AreaTemplate : ProjectDomainObjectBase, IAssociationObject<AreaTemplate, Area>, IAssociationObject<AreaTemplate, SpaceType>
    {
        #region Public Properties

        public void SetRoomType(string roomTypeName)
        {
            // Setting the same name again does nothing, which also keeps the handler from being
            // attached twice to one room type.
            if (roomType == null || roomType.Name != roomTypeName)
            {
                if (roomType != null)
                {
                    roomType.PropertyChanged -= roomType_PropertyChanged;
                }
                var oldRoomType = roomType;
                var currentProject = Project.Fetch();
                var areaTemplates = currentProject.GetAreaTemplates();
                roomType = RoomTypeCollection.GetCollection().GetRoomType(roomTypeName);
                // The old room type is removed from the shared collection only when no template in
                // the project still refers to it.
                if (oldRoomType != null && !areaTemplates.Any(x => x.RoomType == oldRoomType))
                {
                    RoomTypeCollection.GetCollection().RoomTypes.Remove(oldRoomType);
                }

                // Two moves run in sequence: first after the last template in the project, then
                // after the last other template of the new type. The template ends up grouped with
                // its type, or at the end if it is the only one. Both moves are skipped when the
                // template is not in the project's list.
                var areaTemplateCompare = areaTemplates.LastOrDefault();
                if (areaTemplateCompare != null && areaTemplateCompare != this && areaTemplates.Contains(this))
                {
                    currentProject.MoveAreaTemplate(this, areaTemplateCompare, false);
                }

                // The lambda reads RoomType.Name on every other template, so each of them must
                // already have a room type.
                areaTemplateCompare = areaTemplates.LastOrDefault(x => x != this && x.RoomType.Name == roomTypeName);
                if (areaTemplateCompare != null && areaTemplates.Contains(this))
                {
                    currentProject.MoveAreaTemplate(this, areaTemplateCompare, false);
                }

                // Templates of both the old and the new room type are relabelled, because both
                // groups changed membership.
                areaTemplates.Where(areaTemplate => areaTemplate.RoomType == roomType || areaTemplate.RoomType == oldRoomType).ForEach(areaTemplate => areaTemplate.ReCalculateLabel());
                roomType.PropertyChanged += roomType_PropertyChanged;
                RaisePropertyChangeAndMarkDirty("RoomType");
                RaisePropertyChangeAndMarkDirty("Label");
                RaisePropertyChangeAndMarkDirty("TemplateColorInfo");
                UpdateAreaLabels();
            }
        }

        /// <summary>
        /// The room type's own property name is raised as a change of this template, and the
        /// drawings are refreshed.
        /// </summary>
        private void roomType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChangeAndMarkDirty(e.PropertyName);
            UpdateAreaLabels();
        }

        private void UpdateAreaLabels()
        {
            if (!IsTemplate)
            {
                return;
            }
            foreach (var area in ObservableAssignedAreas)
            {
                if (area == null)
                {
                    Log.LogInformation("Associated area of Area Template:{AreaTemplateId} is null", Id);
                    continue;
                }
                foreach (var graphicalDomainObject in area.AssignedGraphicalObjects)
                {

                    if (graphicalDomainObject == null)
                    {
                        Log.LogInformation(
                            "Assigned graphical object of associated area: {AreaId} of Area Template:{AreaTemplateId} is null",
                            area.Id, Id);
                        continue;
                    }
                    graphicalDomainObject.UpdateGraphicalData();
                }
            }
        }

        #endregion

        #region Log
        private static ILogger<AreaTemplate> Log => BelridorLogging<AreaTemplate>.Log;
        #endregion
    }
}
