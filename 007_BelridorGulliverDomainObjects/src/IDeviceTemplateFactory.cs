/*
 * Central source of read-only device templates shared across domain objects. Lookups go by
 * ModelInfo, by template parameters or a data reader, or by a power panel solution. Register adds
 * a template, while Unregister and Reset release them. Template users declared through
 * IDeviceTemplateUser drive the release through the object framework.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IDeviceTemplateFactory
    {
        /// <summary>
        /// Returns a template for the reader, reusing a cached instance where one exists. Callers
        /// may therefore receive an object shared with others, which the read-only type keeps them
        /// from changing.
        /// </summary>
        DeviceTemplateReadOnly CreateNewTemplateIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader);

        // returns true if the device template exists in the database
        bool DoesTemplateExists(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo);

        //retrieves the device template from the database using the IBelridorDataReader that comes from the ITemplateParameters
        //If IBelridorDataReader is not found Project Data Access Layer is used for the retrieval
        DeviceTemplateReadOnly GetTemplate(ITemplateParameters templateParameters);

        //retrieves the device template from the database
        DeviceTemplateReadOnly GetTemplate(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo);

        /// <summary>
        /// The bool, named creteUserDefinedIfNotFound as it stands, selects creating a user-defined
        /// template when none is found for the model.
        /// </summary>
        DeviceTemplateReadOnly GetTemplate(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, bool creteUserDefinedIfNotFound);

        DeviceTemplateReadOnly GetTemplateBasedOnPowerPanelSolution(PowerPanelModelSolution powerPanelModelSolution);

        //Registers a new device template. Template must have a valid model number
        void Register(DeviceTemplateReadOnly template);

        ///<summary>
        ///Gives the DeviceTemplate Factory the power to tell an instance of DeviceTemplate to commit suicide
        ///in cases where it is no longer needed.
        ///No domain object can call the Unregister. Instead it must decalre IDeviceTemplateUser type and let
        ///the underlying object framework call this method when the object is no longer in use.
        ///</summary>
        void Unregister(DeviceTemplateReadOnly deviceTemplate);

        ///<summary>
        ///Unregisters all existing device templates, reset ModelSpecs, resets the DevicePortSpecsXmlFile
        ///so they get initialized during the next use, resets rule set compilation status
        ///Should only be called during Cleaning a database
        ///</summary>
        void Reset();
    }
}
