/*
 * Holds partition-wall runtime data in two forms: a serializable PartitionWallActionInfo that
 * copies a wall's id and the type name of its programming model, and a runtime object that tracks
 * the wall's PartitionWallStateEnum status. The status starts as Close and then changes only
 * through its setter or through Update, when the controller reports the PartitionWallStatus
 * runtime number.
 */
using System.Diagnostics;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// The public parameterless constructor and settable properties let both fields be filled by
    /// assignment, or copied from a wall through SetPartitionWallActionInfoParameters.
    /// </summary>
    [Serializable]
    public class PartitionWallActionInfo
    {
        private UInt32 partitionWallId;
        private String programmingModel;

        public PartitionWallActionInfo()
        {
        }
        public UInt32 PartitionWallId
        {
            get
            {
                return this.partitionWallId;
            }
            set
            {
                this.partitionWallId = value;
            }
        }
        public String ProgrammingModel
        {
            get
            {
                return this.programmingModel;
            }
            set
            {
                this.programmingModel = value;
            }
        }
        /// <summary>
        /// Sets the partitionWall specific parameters of the PartitionWallActionInfo class.
        /// </summary>
        public void SetPartitionWallActionInfoParameters(PartitionWall partitionWall)
        {
            this.partitionWallId = partitionWall.Id;
            // Stores the programming model's ObjectType as text through ToString, so consumers
            // compare names rather than enum values; a null ProgrammingModel throws
            // NullReferenceException.
            this.programmingModel = partitionWall.ProgrammingModel.ObjectType.ToString();
        }
    }

    /// <summary>
    /// Tracks a single property, the wall status, which is numbered as a runtime property.
    /// </summary>
    public class PartitionWallRuntimeDomainObject : RuntimeDomainObjectBase
    {
        #region Private Members
        private ControllableMonitorableRuntimeProperty<PartitionWallStateEnum> partitionWallStatus;
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        #endregion

        #region init
        /// <summary>
        /// Constructor
        /// </summary>
        public PartitionWallRuntimeDomainObject(IDomainObject domainObject)
            : base(domainObject)
        {
            
            Trace.Assert(domainObject is PartitionWall, stringManager.GetString(I18NStringKey.FW_SH_TYPE_MISMATCH_MESSAGE, "PartitionWall"));
            this.partitionWallStatus = new ControllableMonitorableRuntimeProperty<PartitionWallStateEnum>(true, "PartitionWallStatus", RuntimePropertyNumberEnum.PartitionWallStatus, this, ActivityType.ExecutePartitionWallState);

            // Starts at Close through UpdateValueByServer and keeps that value until the
            // controller reports a status or the setter is used.
            this.partitionWallStatus.UpdateValueByServer(PartitionWallStateEnum.Close);
        }
        #endregion
        #region properties
       
        [MonitorableRuntimeProperty("PartitionWallStatus", true, true, RuntimePropertyNumberEnum.PartitionWallStatus)]
        public PartitionWallStateEnum PartitionWallStatus
        {
            get { return this.partitionWallStatus.PropertyValue; }
            set { this.partitionWallStatus.PropertyValue = value; }
        }
        #endregion

        /// <summary>
        /// Update the property values based on the monitorValue.
        /// </summary>
        public override void Update(MonitorValue value)
        {
            // Only runtime identifiers are checked: a runtime value with any number other than
            // PartitionWallStatus throws InvalidOperationException, while a configuration value
            // returns without any change.
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                if (((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber == (UInt16)RuntimePropertyNumberEnum.PartitionWallStatus)
                {
                    // Direct unbox of ParameterValue, so a null report throws.
                    partitionWallStatus.UpdateValueByServer((PartitionWallStateEnum)value.ParameterValue);
                    return;
                }
                throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// Get the property name
        /// </summary>
        protected override string GetPropertyName(UInt16 propertyNumber, Boolean isRuntimeProperty)
        {
            // Unlike Update, a configuration number also throws here, because every path other
            // than PartitionWallStatus reaches the final throw.
            if (isRuntimeProperty)
            {
                if (propertyNumber == (UInt16)RuntimePropertyNumberEnum.PartitionWallStatus)
                    return partitionWallStatus.PropertyName;
            }
            throw new InvalidOperationException();
        }
    }
}
