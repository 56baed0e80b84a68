/*
 * Exposes one curve guide of a natural show: the parent and assigned object ids, the assigned
 * object's type, the intensity and CCT bounds, and the vibrancy settings. The intensity bounds and
 * vibrancy are optional and come out as long? with null kept. MinCCT and MaxCCT are read as plain
 * values. Every getter reads through the typed reference set in the constructor.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalShowCurveGuideData : DataObjectBase
    {
        private NaturalShowCurveGuide naturalShowCurveGuide;

        public NaturalShowCurveGuideData(IDomainObject naturalShowCurveGuideObject) : base(naturalShowCurveGuideObject)
        {
            naturalShowCurveGuide = naturalShowCurveGuideObject as NaturalShowCurveGuide;
        }

        public long ParentNaturalShowID
        {
            get
            {
                // Reads the Id of BelridorParent, so the parent link must be set before this
                // property is read.
                return naturalShowCurveGuide.BelridorParent.Id;
            }
        }

        public long AssignableObjectID
        {
            get
            {
                // The assigned object supplies both this id and the type number below, so the two
                // always describe the same object.
                return naturalShowCurveGuide.AssignableObject.Id;
            }
        }

        public long AssignableObjectType
        {
            get
            {
                // Convert.ToInt32 turns the ObjectType enum into its underlying number.
                return Convert.ToInt32(naturalShowCurveGuide.AssignableObject.ObjectType);
            }
        }

        public long? MinIntensity
        {
            get
            {
                // A null MinIntensity stays null instead of becoming 0. A value such as 75 becomes
                // 75L before it goes through GetNullableValue.
                return GetNullableValue(naturalShowCurveGuide.MinIntensity != null ? (long)naturalShowCurveGuide.MinIntensity : (long?)null);
            }
        }

        public long? MaxIntensity
        {
            get
            {
                return GetNullableValue(naturalShowCurveGuide.MaxIntensity != null ? (long)naturalShowCurveGuide.MaxIntensity : (long?)null);
            }
        }

        public long MinCCT
        {
            get
            {
                // The CCT bounds are read without a null check, unlike the intensity bounds above.
                return naturalShowCurveGuide.MinCCT;
            }
        }

        public long MaxCCT
        {
            get
            {
                return naturalShowCurveGuide.MaxCCT;
            }
        }

        public long GUIAutoVibrancy
        {
            get
            {
                // AutoVibrancy is a flag exported as 1 or 0. The separate Vibrancy value below can
                // still be null either way.
                return Convert.ToUInt32(naturalShowCurveGuide.AutoVibrancy);
            }
        }

        public long? Vibrancy
        {
            get
            {
                // Same null-keeping conversion as MinIntensity, applied to Vibrancy.
                return GetNullableValue(naturalShowCurveGuide.Vibrancy != null ? (long)naturalShowCurveGuide.Vibrancy : (long?)null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    naturalShowCurveGuide = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
