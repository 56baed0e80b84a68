/*
 * Value type holding one BOM standard package: service response time type, annual maintenance
 * visits, service duration and a prorated-years flag. The constructor copies its four arguments
 * into private fields. default(StandardPackageForBOM) leaves the numbers at zero and the flag
 * false.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    // <summary>
    // This struct has properties to store member values for BOM.  
    // </summary>
    public struct StandardPackageForBOM
    {
        private ServiceResponseTimeType serviceResponseTimeType;
        private ushort annualMaintenanceVisit;
        private uint maintenanceAndServiceDuration;
        private bool isProratedYearsSelected;

        
        /// <summary>
        /// For standard package Constructor
        /// </summary>
        /// <param name="serviceResponseTimeType"></param>
        /// <param name="annualMaintenanceVisit"></param>
        /// <param name="maintenanceAndServiceDuration"></param>
        /// <param name="isProratedYearSelected"></param>
        public StandardPackageForBOM(ServiceResponseTimeType serviceResponseTimeType, ushort annualMaintenanceVisit, uint maintenanceAndServiceDuration,bool isProratedYearSelected)
        {
            // this is needed because each parameter has the same name as its field, except the
            // last, which is stored in the plural-named field.
            this.serviceResponseTimeType = serviceResponseTimeType;
            this.annualMaintenanceVisit = annualMaintenanceVisit;
            this.maintenanceAndServiceDuration = maintenanceAndServiceDuration;
            this.isProratedYearsSelected = isProratedYearSelected;
        }
    }

}
