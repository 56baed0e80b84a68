/*
 * Represents one selectable product type on the selection screen: its group heading, whether it
 * can be picked, an optional template, and a command that hands the choice to the shared product
 * type controller. Instances come from the static Create methods, which return null when the
 * entry's feature flag is disabled and take the group heading from localized strings.
 */
using System.Windows.Input;
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main;

public class ProductTypeViewModel : ViewModelBase
{
	private bool isEnabled = false;
	/// <summary>
	/// Create sets this only for MyRoomXCPlus, and changing it raises no property notification.
	/// </summary>
	MyRoomXCProductTemplateType templateProductType;

	public ProductTypeViewModel()
	{
		Initialize();
	}

	#region Properties

	public ICommand SetProductTypeCommand { get; private set; }

	public ProductType ProductType { get; set; }

	public string GroupName { get; set; }

	public bool IsEnabled
	{
		get { return isEnabled; }
		set
		{
			if (isEnabled != value)
			{
				isEnabled = value;
				OnPropertyChanged("IsEnabled");
			}
		}
	}

	public MyRoomXCProductTemplateType TemplateProductType
	{
		get { return templateProductType; }
		set
		{
			if (templateProductType != value)
			{
				templateProductType = value;
			} 
		}
	}

	public string ToolTip { get; set; }

	#endregion

	protected override void ConfigureCommands()
	{
		base.ConfigureCommands();
		SetProductTypeCommand = new DelegateCommand<ProductTypeViewModel>(SetProductType);
	}

	/// <summary>
	/// The command parameter is passed to the controller rather than this instance, so the binding
	/// must supply the entry being chosen.
	/// </summary>
	private void SetProductType(ProductTypeViewModel productTypeViewModel)
	{
		Singleton<ProductTypeController>.Instance.SetProductType(productTypeViewModel);
	}

	public static ProductTypeViewModel Create(ProductType productType)
	{
		return ProductTypeViewModel.Create(productType, FeatureFlagType.None);
	}

	/// <summary>
	/// Returns null when a feature flag is given and it is not enabled; FeatureFlagType.None always
	/// yields an instance.
	/// </summary>
	public static ProductTypeViewModel Create(ProductType productType, FeatureFlagType featureFlagType)
	{
		ProductTypeViewModel productTypeViewModel = null;
		if ((featureFlagType == FeatureFlagType.None) || (featureFlagType.IsFeatureFlagEnabled()))
		{
			var reader = BelridorI18NReader.GetReader().GetInstance();
			// Quantum, standalone and MyRoom products go under the app group heading, and all
			// others go under the product group heading. The field is set directly without a
			// notification, since a new object has no listeners yet. An entry is enabled in the
			// first running instance, and in any instance when its product type supports multiple
			// instances.
			productTypeViewModel = new ProductTypeViewModel
			{
				ProductType = productType,
				GroupName = productType.IsQuantumOrStandAloneOrMyRoomProduct() ? reader.GetString(I18NStringKey.GulliverQuantumProductSelectionAppGroup) :
				reader.GetString(I18NStringKey.GulliverQuantumProductSelectionProductGroup),
				isEnabled = CommunicationUtilities.IsFirstInstanceOfApplication || productType.SupportsMutipleInstance(),
			};
			if (productType == ProductType.MyRoomXCPlus)
			{
				productTypeViewModel.TemplateProductType = MyRoomXCProductTemplateType.PendantPlus;
			}
		}
		return productTypeViewModel;
	}
}
