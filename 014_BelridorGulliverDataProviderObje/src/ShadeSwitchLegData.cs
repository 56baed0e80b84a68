/*
 * Adds shade values to switch-leg data: the shade and fabric types, the three travel limits as
 * processor distances, a project object ID and the ID of the facade the leg is assigned to. The
 * domain object must be a ShadeSwitchLeg, because the as-cast leaves the field null otherwise and
 * the getters then throw.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ShadeSwitchLegData: SwitchLegData
    {
        private ShadeSwitchLeg shadeSwitchLeg;
        public ShadeSwitchLegData(IDomainObject domainObject) : base(domainObject)
        {
            shadeSwitchLeg = domainObject as ShadeSwitchLeg;
        }
        
        public Int64 ShadeType
        {
            get { return (uint)shadeSwitchLeg.ShadeType; }
        }
        
        public Int64 Fabric
        {
            get { return (int)shadeSwitchLeg.Fabric; }
        }
        
        public Int64 RefPointToClosedLimitDistance
        {
            // The closed limit, the calibration point and the open limit all go through the same
            // static ShadeSwitchLeg.CalculateDistanceForProcessor, so the three distances are
            // converted alike.
            get { return ShadeSwitchLeg.CalculateDistanceForProcessor(shadeSwitchLeg.CloseLimit); }
        }
        
        public Int64 RefPointToCalibrationPointDistance
        {
            get { return ShadeSwitchLeg.CalculateDistanceForProcessor(shadeSwitchLeg.CalibrationPoint); }
        }
        
        public Int64 RefPointToOpenLimitDistance
        {
            get { return ShadeSwitchLeg.CalculateDistanceForProcessor(shadeSwitchLeg.OpenLimit); }
        }
        
        public string MyProjectsGUID
        {
            get { return shadeSwitchLeg.GetMyProjectItemsToDomainObjectMap().MyProjectObjectId.ToString(); }
        }

        public Int64? FacadeID
        {
            // With no facade the ID is null rather than a default number; only an assigned
            // facade's ID goes through GetNullableValue.
            get { return shadeSwitchLeg.FacadeAssignedTo == null ? (Int64?)null : GetNullableValue(shadeSwitchLeg.FacadeAssignedTo.Id); }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    shadeSwitchLeg = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
