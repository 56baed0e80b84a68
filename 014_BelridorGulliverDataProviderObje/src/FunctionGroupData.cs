/*
 * Exposes a touchscreen function group as flat fields read live from the wrapped group. Each
 * getter reflects the group at call time and fails with NullReferenceException once disposal has
 * cleared the reference.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class FunctionGroupData : DataObjectBase
    {
        private TouchscreenFunctionGroup touchscreenFunctionGroup;

        public FunctionGroupData(IDomainObject domainObject) : base(domainObject)
        {
            // No type check follows this as cast, so a domain object of another type only fails
            // when a getter is first read.
            touchscreenFunctionGroup = domainObject as TouchscreenFunctionGroup;
        }

        public long DeviceComponentNumber => touchscreenFunctionGroup.ComponentNumber;

        /// <summary>
        /// Reports the same ComponentNumber as DeviceComponentNumber.
        /// </summary>
        public long CommMasterComponentNumber => touchscreenFunctionGroup.ComponentNumber;

        public long CommMasterDeviceID => GetDefaultID(touchscreenFunctionGroup.GetAncestorObject(ObjectType.Device));

        public long FunctionGroupType => (long)touchscreenFunctionGroup.FunctionGroupType;

        public long FunctionGroupInfoID => GetDefaultID(touchscreenFunctionGroup.FunctionGroupInfo);

        /// <summary>
        /// Carries the same FunctionGroupType number as FunctionGroupType.
        /// </summary>
        public long FunctionGroupImage => (long)touchscreenFunctionGroup.FunctionGroupType;

        public string FunctionGroupText => GetDefaultValue(touchscreenFunctionGroup.FunctionGroupText);

        public long IncludeZoneOrShades => Convert.ToUInt32(touchscreenFunctionGroup.IncludeZoneOrShades);

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    touchscreenFunctionGroup = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
