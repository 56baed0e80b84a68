/*
 * Describes one panel solution by its info ID, panel model and module counts, and works out which
 * component models may go into the panel's enclosure. The compatible list is built lazily on first
 * read and kept. It takes the models allowed at the enclosure's device positions and filters them
 * by obsolescence, the project's model filter, feature availability and processor rules.
 * VerifyIfComponentsCanBeAdded then marks each entry as enabled or not for a given enclosure.
 * Equality and hashing use ResiPanelInfoId alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class ResiPanelSolution
    {
        private List<PanelPositionTypeCompatibleModelInfo> compatibleModelInfo;

        public int ResiPanelInfoId { get; set; }

        public uint ModelInfoId { get; set; }

        public uint ESNModuleCount { get; set; }

        public uint ControlModuleCount { get; set; }

        public uint PSModuleCount { get; set; }

        public uint WLBModuleCount { get; set; }
        /// <summary>
        /// Built once on first read and never rebuilt, so later changes to ModelInfoId, project
        /// filters or enabled features do not show in it.
        /// </summary>
        public List<PanelPositionTypeCompatibleModelInfo> CompatibleModelInfos
        {
            get
            {
                if (compatibleModelInfo == null)
                {
                    compatibleModelInfo = GetCompatibleModelInfos();
                }
                return compatibleModelInfo;
            }
        }

        public ResiPanelSolution()
        {
        }

        private List<PanelPositionTypeCompatibleModelInfo> GetCompatibleModelInfos()
        {
            List<PanelPositionTypeCompatibleModelInfo> compatibleInfos = new List<PanelPositionTypeCompatibleModelInfo>();
            var panelModelInfo = ModelInfo.Fetch(this.ModelInfoId);
            var devicePositionCount = panelModelInfo.EnclosureInfo.EnclosureDevicePositionInfos.Count;
            // Collects the models of every device position and removes duplicates, so a model
            // allowed at several positions is listed once.
            var deviceModelInfos = Enumerable.Range(0, devicePositionCount).SelectMany(i => panelModelInfo.EnclosureInfo.EnclosureDevicePositionInfos[i].ModelInfos).Distinct();
            var project = Project.Fetch();
            // The cast throws if the root area parent is some other type; a null parent stays
            // null, and CheckAddProcessorInPanel then passes every model.
            var processorSystem = (ProcessorSystem)project.GetRootAreaParent();
            deviceModelInfos.ForEach( modelInfo =>
            {
                if (!modelInfo.IsObsolete && project.IsModelFiltered(modelInfo) && CheckIfComponentIsAvailable(modelInfo, project) && CheckAddProcessorInPanel(modelInfo, processorSystem))
                {
                    var componentItem = new PanelPositionTypeCompatibleModelInfo()
                    {
                        ModelInfo = modelInfo
                    };

                    compatibleInfos.Add(componentItem);
                }
            });

            return compatibleInfos;
        }

        /// <summary>
        /// MDU and hospitality processor enclosures require the matching project feature to be on;
        /// other enclosure types and models without an enclosure pass this check. Separately, any
        /// model in the project's DPM exclusion list is always rejected.
        /// </summary>
        public static bool CheckIfComponentIsAvailable(ModelInfo modelInfo, Project project)
        {
            bool result = true;
            if (modelInfo.EnclosureInfo is not null)
            {
                switch(modelInfo.EnclosureInfo.EnclosureType)
                {
                    case EnclosureType.MDUProcessor:
                        {
                            if (!project.IsMDUProcessorVisible)
                            {
                                result = false;
                            }
                            break;
                        }
                    case EnclosureType.HospitalityProcessor:
                        {
                            if (!project.IsHospitalityDevicesFeatureEnabled)
                            {
                                result = false;
                            }
                            break;
                        }
                }
            }
            if(project.GetDPMModelsNotToBeAddedInTheProject().Any(mdlInfo=> mdlInfo.Id == modelInfo.Id))
            {
                result = false;
            }
            return result;
        }

        public static bool CheckAddProcessorInPanel(ModelInfo modelInfo, ProcessorSystem processorSystem)
        {
            var result = true;
            // The processor system only decides when it exists, already has assigned processors
            // and the model is a processor; with no processors assigned yet, any processor model
            // passes.
            if (processorSystem is not null && processorSystem.ObservableAssignedProcessors.Count > 0 && modelInfo.ProcessorInfo is not null)
            {
                if(!processorSystem.CanAddProcessorOfTheType(modelInfo.EnclosureInfo.EnclosureType))
                {
                    result = false;
                }
            }
            return result;
        }

        public void VerifyIfComponentsCanBeAdded(Enclosure enclosure)
        {
            // Reading CompatibleModelInfos here builds the list if needed, and each entry's
            // enabled flag is overwritten for the given enclosure.
            foreach (var item in CompatibleModelInfos)
            {
                item.CanComponentBeEnabled = enclosure.CanExecuteAddNewComponent(item.ModelInfo);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as ResiPanelSolution;
            if (other is null)
            {
                return false;
            }
            return this.ResiPanelInfoId == other.ResiPanelInfoId;
        }

        public override int GetHashCode()
        {
            return ResiPanelInfoId.GetHashCode();
        }
    }
}
