namespace Belridor.Gulliver.UIFramework.WpfCore.Automation
{
	public interface IAutomationPatternSupport<TPattern>
		where TPattern : class
	{
		public bool IsPatternSupported => true;

		public TPattern GetPatternImplementation() => this as TPattern;
	}
}
