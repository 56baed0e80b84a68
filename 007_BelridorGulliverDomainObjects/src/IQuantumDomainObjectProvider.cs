/*
 * Contract for the provider that works on live domain objects of a project, extending
 * IDomainObjectProvider. It reads floors, leaf areas, sensors, enclosures, control stations,
 * templates, RFIs and risers. It also changes the model by adding shade fixtures, device
 * templates, risers and RFIs, by reassigning areas, and by changing the shade type. GetProject
 * gives the root object, and SaveAs writes the project out to a path.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This interface provides the domainobject information for Quantum project.
    /// </summary>
    public interface IQuantumDomainObjectProvider : IDomainObjectProvider
    {
        /// <summary>
        /// Gets the list of floors for the current project.
        /// </summary>
        /// <returns>The list of floor domain objects.</returns>
        List<GraphicalSheet> GetFloors();

        /// <summary>
        /// This method is used to cache and return the instance of corresponding domain object for a given find method and key object.
        /// If the domain object is already found in the cache, then it will return the existing instance from cache else creates new instance
        /// using findmethod and combo with need to query database in case for domain object without domain factory.
        /// Use cases for domain object without domain factory are:
        /// 1. Project information is needed in the WPF, WinForms, silverlight or Xps etc., without need to create instance for all other domainobjects information.
        /// 2.  Recall status in the project, to be used when saved project need to be merged
        /// 3.  Last saved status in the project
        /// 4.  Last modified information
        /// </summary>
        DomainObjectBase FetchDomainObject(ObjectType objectType, uint Id);

        /// <summary>
        /// Gets all the leaf areas in hierarchy of given areaid.
        /// </summary>
        /// <param name="floorID">Floor ID.</param>
        /// <returns>The list of leaf area domain objects.</returns>
        List<Area> GetLeafAreas(uint floorID);
        
        /// <summary>
        /// Determines whether the specified device is stand alone device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        ///   <c>true</c> if it is stand alone device; otherwise, <c>false</c>.
        /// </returns>
        bool IsStandaloneDevice(ProjectDomainObjectBase device);

        /// <summary>
        /// Gets all shade fixture list.
        /// </summary>
        List<Fixture> GetAllShadeFixtures();

        /// <summary>
        /// This method will create a new empty shade fixture 
        /// if similar shade fixture does not exist.
        /// </summary>
        ShadeFixture AddShadeFixture(ShadeType shadeType, ShadeCommunicationType shadeCommunicationType);

        /// <summary>
        /// Gets all the device templates in the project.
        /// </summary>
        /// <returns>Loaded device templates.</returns>
        List<DeviceTemplateReadOnly> GetAllDeviceTemplates();

        /// <summary>
        /// Add new empty device template.
        /// </summary>
        /// <param name="modelInfo">The model info of the device.</param>
        /// <returns>The newely created device template.</returns>
        DeviceTemplateReadOnly AddDeviceTemplate(ModelInfo modelInfo);

        /// <summary>
        /// Project-wide list that takes no area key.
        /// </summary>
        IList<AreaTemplate> GetAllAreaTemplates();

        /// <summary>
        /// Links an existing riser to a graphical area.
        /// </summary>
        void AssignGraphicalAreaToRiser(Riser riser, GraphicalArea graphicalArea);

        /// <summary>
        /// Unlike AssignGraphicalAreaToRiser, this creates the riser from a name for the given area
        /// and returns it.
        /// </summary>
        Riser AddNewRiserForGraphicalArea(string name, GraphicalArea graphicalArea);

        /// <summary>
        /// Creates an RFI for the area from command parameters. AssignAreaToRFI moves an RFI that
        /// already exists.
        /// </summary>
        RFI AddNewRFI(Area area, RFICommandParameters rfiCommandParameters);

        /// <summary>
        /// The area is identified by sourceParentID, as in the enclosure and control station
        /// lookups that follow.
        /// </summary>
        List<SensorBase> GetAllSensorsInArea(uint sourceParentID);

        List<Enclosure> GetAllEnclosuresInArea(uint sourceParentID);

        List<ControlStation> GetAllControlStationsInArea(uint sourceParentID);

        void AssignAreaToRFI(RFI rfi, Area area);

        /// <summary>
        /// Capability check that takes no arguments; its companion asks the same about shade
        /// templates.
        /// </summary>
        bool DoesQuantumSupportsShadeStampings();

        bool DoesQuantumSupportsShadeTemplates();

        /// <summary>
        /// Takes only a ShadeType, with no fixture or area argument.
        /// </summary>
        void ChangeShadeType(ShadeType shadeType);

        IList<RFI> GetAllRFIs();

        IList<Riser> GetAllRisers();

        Project GetProject();
        /// <summary>
        /// Writes the project to the given file path.
        /// </summary>
        void SaveAs(string filePath);
    }
}
