/*
 * Exposes a power-on state's light settings as processor values. Intensity goes through the
 * compiler's level calculation, and the CIE 1931 coordinates and warm-dim curve go through
 * PowerOnState's static processor-value conversion. Color temperature goes through the state's
 * chroma-zone method, vibrancy is passed as stored, and auto vibrancy goes through the
 * default-value helper.
 */
using System;
 

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Compiler = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DataProviderObjects
{
  public   class PowerOnStateData : DataObjectBase
    {
      private PowerOnState powerOnState;

      public PowerOnStateData(IDomainObject domainObject)
          : base(domainObject)
      {
          powerOnState = (PowerOnState)domainObject;
      }

        public Int64  Intensity
        {
            get
            {
                return Compiler.Utilities.CalculateProcessorLevel(powerOnState.Intensity);
            }
        }

        public Int64? CIE1931X
        {
            get
            {
                // X and Y use the same static conversion, and its nullable result is returned
                // unchanged.
                return PowerOnState.GetProcessorValue( powerOnState.CIE1931X ) ;
            }
        }

        public Int64? CIE1931Y
        {
            get
            {
                return PowerOnState.GetProcessorValue( powerOnState.CIE1931Y ) ;
            }
        }

        public Int64? Vibrancy
        {
            get
            {
                // Unlike the other color values, vibrancy is not converted before transfer.
                return powerOnState.Vibrancy; 
            }
        }

        public Int64? ColorTemperature
        {
            get
            {
                return powerOnState.GetProcessorValueForChromaZone();
            }
        }

        public Int64? GUIAutoVibrancy
        {
            get
            {
                return base.GetDefaultValue(powerOnState.IsAutoVibrancy);
            }
        }

        public Int64? WarmDimID
        {
            get
            {
                return PowerOnState.GetProcessorValue( powerOnState.WarmDimCurveID );
            }
        } 

        public string Xid
        {
            get
            {
                return powerOnState.Xid;
            }
        }
 
    }
}
