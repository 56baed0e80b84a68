/*
 * Provides one shared button action strategy, chosen by the configured product type on first
 * access. It is a simplified strategy for products passing the product-type check and the default
 * strategy otherwise. The choice is cached until OnCleanUp clears it, so the next access reads the
 * configuration again.
 */
namespace Belridor.Gulliver.ModelViews
{
  using Belridor.Gulliver.CoreInfrastructure;
  using Belridor.Gulliver.Infrastructure.Configuration;

  /// <summary>
  /// This class provides the button action groups strategy for the current product type.
  /// </summary>
  public class ButtonActionGroupsStrategyFactory : Singleton<ButtonActionGroupsStrategyFactory>
  {
    private IButtonActionGroupsStrategy buttonActionGroupsStrategy;


    /// <summary>
    /// Private, so no code outside the class can create an instance with new.
    /// </summary>
    private ButtonActionGroupsStrategyFactory()
    {
    }

    public IButtonActionGroupsStrategy ButtonActionGroupsStrategy
    {
      get
      {
        if(this.buttonActionGroupsStrategy == null)
        {
          // Reads the product type only while the cached strategy is null, so later configuration
          // changes are not seen until OnCleanUp runs.
          if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
          {

            this.buttonActionGroupsStrategy = new SimplifiedButtonActionGroupsStrategy();
          }
          else
          {
            this.buttonActionGroupsStrategy = new DefaultButtonActionGroupsStrategy();
          }
        }
    
        return this.buttonActionGroupsStrategy;
      }
    }

    protected override void OnCleanUp()
    {
      // Dropping the cached strategy makes the next getter call choose a strategy again from the
      // current configuration.
      this.buttonActionGroupsStrategy= null;
    }
  }
}
