/*
 * Gives a window type's hembar limits and default flag as numbers. The minimum comes from the base
 * height and the maximum from the window height, both in processor form, and Convert.ToUInt32
 * turns IsDefault into 1 or 0.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class HyperionWindowTypeData : DataObjectBase
	{
		WindowType hyperionWindowTypeData;
		public HyperionWindowTypeData(IDomainObject hyperionWindowTypeData) : base(hyperionWindowTypeData)
		{
			this.hyperionWindowTypeData = hyperionWindowTypeData as WindowType;
		}

		public long MinHembarHeight
		{
			get { return hyperionWindowTypeData.GetBaseHeightForProcessor(); }
		}

		public long MaxHembarHeight
		{
			get { return hyperionWindowTypeData.GetWindowHeightForProcessor(); }
		}

		public long IsDefault
		{
			get { return Convert.ToUInt32(hyperionWindowTypeData.IsDefault); }
		}

		protected override void Dispose(bool disposing)
		{
			if(!isDisposed)
			{
				if(disposing)
				{
					hyperionWindowTypeData = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
