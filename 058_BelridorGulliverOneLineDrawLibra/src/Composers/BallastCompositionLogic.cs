/*
 * Chooses the drawing block name for a ballast collection from the ballast interface type, its
 * emergency flag and the page size. GetBaseComponentName overrides the base CompositionLogic, and
 * each constant below is the literal name it returns. Page size matters only for some interface
 * types, and emergency ballasts mostly share one block across page sizes.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    /// <summary>
    /// Represents the component composition logic for ballast collection (one line item = <see cref="OneLineBallastCollection"/>
    /// </summary>
    internal class BallastCompositionLogic : CompositionLogic
    {
		#region Constants

		/// <summary>
		/// Plain names serve D pages and emergency entries; names ending in LSize are the variants
		/// for other page sizes.
		/// </summary>
		private const string BallastBMJ = "Load BMJ";
		private const string EmgBallastBMJ = "Load BMJ Emg";
		private const string BallastBMF = "Load BMF";
		private const string BallastXPJ = "Load XPJ";
		private const string EmgBallastXPJ = "Load XPJ Emg";
		private const string BallastBMJWBX = "BMJ+WBX";
		private const string EmgBallastBMJWBX = "BMJ+WBX Emg";
        private const string BallastBMJLSize = "Load BMJ LSize";
        private const string BallastBMFLSize = "Load BMF LSize";
        private const string BallastXPJLSize = "Load XPJ LSize";
		private const string BallastBMJWBXLSize = "BMJ+WBX LSize";
		/// <summary>
		/// The TVI-BMJ group is the only one with an emergency LSize variant.
		/// </summary>
		private const string BallastBMJTVI = "BMJ + GRX-TVI";
		private const string EmBallastBMJTVI = "BMJ + GRX-TVI Emg";
		private const string BallastBMJTVILSize = "BMJ + GRX-TVI LSize";
		private const string EmBallastBMJTVILSize = "BMJ + GRX-TVI LSize Emg";
		private const string BlstHiLume0Point1Percent = "HiLume0Point1Percent";
		private const string EmBlstHiLume0Point1Percent = "HiLume0Point1PercentEmg";
		private const string BallastTVILMF = "TVI-LMF-2A";
		private const string EmgBallastTVILMF = "TVI-LMF-2A Emg";

		#endregion
		/// <summary>
		/// Only the BMJ, XPJ, BMJ+WBX and TVI-BMJ cases read the page size.
		/// </summary>
		private readonly PageSizeType pageSize;
		/// <summary>
		/// Initializes a new instance of the <see cref="BallastCompositionLogic"/> class.
		/// </summary>
		/// <param name="oneLineItem">The one line item.</param>
		/// <param name="pageSize">Size of the page.</param>
		public BallastCompositionLogic(IOneLineItem oneLineItem, PageSizeType pageSize)
			: base(oneLineItem)
        {
            this.pageSize = pageSize;
        }

        /// <summary>
        /// Figure out the ballast model and page size and return the matching block name
        /// </summary>
        /// <returns></returns>
        protected override string GetBaseComponentName()
        {
			// Any interface type not matched below falls back to the plain BMJ block, whatever the
			// page size or emergency flag.
			string componentName = BallastBMJ;
			var item = this.oneLineItem.GetObjectOfType<IOneLineBallastInterface>();
            switch (item.Type)
            {
                case InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.BMJ:
                    // Emergency BMJ, XPJ and BMJ+WBX ballasts use one block on every page size;
                    // for example a non-emergency XPJ on a non-D page gives "Load XPJ LSize",
                    // while an emergency one gives "Load XPJ Emg".
                    if (!item.IsEmergency)
                        componentName = this.pageSize == PageSizeType.D ? BallastBMJ : BallastBMJLSize;
                    else
                        componentName = EmgBallastBMJ;
					break;
                case InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.XPJ:
                    if (!item.IsEmergency)
                        componentName = this.pageSize == PageSizeType.D ? BallastXPJ : BallastXPJLSize;
                    else
                        componentName = EmgBallastXPJ;
					break;
                case InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.BMJWBX:
                    if (!item.IsEmergency)
						componentName = this.pageSize == PageSizeType.D ? BallastBMJWBX : BallastBMJWBXLSize;
					else
						componentName = EmgBallastBMJWBX;
					break;
				case InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.TviBmj:
					// Here both branches follow page size, so an emergency TVI-BMJ on a non-D page
					// gives "BMJ + GRX-TVI LSize Emg".
					if (!item.IsEmergency)
						componentName = this.pageSize == PageSizeType.D ? BallastBMJTVI : BallastBMJTVILSize;
					else
						componentName = this.pageSize == PageSizeType.D ? EmBallastBMJTVI : EmBallastBMJTVILSize;
					break;
				case InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.HiLum015TVInterface:
					// Neither HiLume interface nor the LMF case below looks at page size.
					if (!item.IsEmergency)
						componentName = BlstHiLume0Point1Percent;
					else
						componentName = EmBlstHiLume0Point1Percent;
					break;
				case InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.HiLum03TVInterface:
					// This type maps to the same HiLume0Point1Percent block pair as the previous
					// case.
					if (!item.IsEmergency)
						componentName = BlstHiLume0Point1Percent;
					else
						componentName = EmBlstHiLume0Point1Percent;
					break;
				case InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.LMF:
					if (!item.IsEmergency)
						componentName = BallastTVILMF;
					else
						componentName = EmgBallastTVILMF;
					break;
			}
            return componentName;
        }
    }
}
