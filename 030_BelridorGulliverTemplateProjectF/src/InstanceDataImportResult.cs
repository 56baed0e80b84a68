/*
 * Carries one imported instance data item through the import. It holds the matched domain object,
 * the validation outcome, and the status and message that the import service fills in through
 * internal setters. It can also build a warning text for display on the confirmation screen.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    /// <summary>
    /// Class that contains imported instance data, newly created or already present corresponding domain object and 
    /// information for the display on confirmation screen.
    /// </summary>
    public class InstanceDataImportResult
    {
        public InstanceData InstanceData { get; set; }

        public ProjectDomainObjectBase DomainObject { get; set; }

        public InstanceDataValidationType DataValidationType {get; set; }
        
        public string InfoMessage { get; internal set; }

        public ImportStatus ImportStatus { get; internal set; }


        /// <summary>
        /// Returns an empty string for every validation type except Warning. For Warning, device
        /// instance data with a serial number of zero or less (for example 0) gets the
        /// serial-number message. Everything else gets the name-and-type message. Both messages are
        /// formatted with InstanceData.Name.
        /// </summary>
        internal string GetInforMessageBasedOnDataValidationType()
        {
            string returnValue = string.Empty;

            if(DataValidationType == InstanceDataValidationType.Warning)
            {
                I18N.I18NStringKey messageKey;
                if(InstanceData is DeviceInstanceData deviceInstanceData && deviceInstanceData.SerialNumber <= 0)
                {
                    messageKey = I18N.I18NStringKey.ProjectTemplatesDeviceImportStatusWarningSerialNumber;
                }
                else
                {
                    messageKey = I18N.I18NStringKey.ProjectTemplatesDeviceImportStatusWarningExistBasedOnNameAndType;
                }

                returnValue = I18N.BelridorI18NReader.GetReader().GetInstance().GetString(messageKey, InstanceData.Name);
            } 

            return returnValue; 
        }
    }
}
