/*
 * Builds a support package in a folder, reporting through an ISupportFileConsumer; the flags
 * select extra content.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
	/// <summary>
	/// Support Creator helper interface
	/// This is used by derived application for creating support script
	/// </summary>
	public interface ISupportDataCreator
	{
		void Create(string supportFileFolderPath, ISupportFileConsumer supportFileConsumer, bool isincludeProcessorLog, string selectedDBPath, bool isInPlaceFirstMode);

	}
}
