/*
 * Describes one catalog block shown in a report: its name, catalog, model key, state text and
 * block type. It also holds fixed names and state labels used for placeholder gang blocks. All
 * properties are plain settable values, only IsCustomBlock is derived, and GetHashCode combines
 * them all into one hash.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
  using System;
  using Belridor.Gulliver.InfoObjects.ModelInfo;
  using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
  using Belridor.Gulliver.Infrastructure.Utilities;
  /// <summary>
  /// ReportBlockInfo holds details regarding block detail of the report and which will used by CatalogAccessServiceUtils.GetBlockInfo()
  /// </summary>
  public class ReportBlockInfo
  {
    /// <summary>
    /// The dummy block name used for filling in Blocks within a Control Intent report Gangable Device column that have no corresponding Block in the master catalog file.
    /// </summary>
    public const string DummyBlockName = "PlaceholderBlockGangable";

    /// <summary>
    /// The dummy catalog key used for filling in Blocks within a Control Intent report Gangable Device column that have no corresponding Block in the master catalog file.
    /// </summary>
    public const string DummyCatalogkName = "ControlIntentDummySource";

    /// <summary>
    /// String used for displaying Block state type used for filling in Blocks within a Control Intent report Gangable Device column that have no corresponding.
    /// </summary>
    public const string FirstOfGang = "First Of Gang";

    /// <summary>
    /// String used for displaying Block state type used for filling in Blocks within a Control Intent report Gangable Device column that have no corresponding.
    /// </summary>
    public const string MiddleOfGang = "Mid Of Gang";

    /// <summary>
    /// String used for displaying Block state type used for filling in Blocks within a Control Intent report Gangable Device column that have no corresponding.
    /// </summary>
    public const string LastOfGang = "End Of Gang";

    /// <summary>
    /// Gets or sets the ModelNumberKey.
    /// </summary>
    public string ModelNumberKey { get; set; }

    /// <summary>
    /// Gets or sets the block name.
    /// </summary>
    /// <value>
    /// The block name.
    /// </value>
    public string BlockName { get; set; }

    /// <summary>
    /// Gets or sets the state of the block.
    /// </summary>
    /// <value>
    /// The state of the block.
    /// </value>
    public string State { get; set; }

    /// <summary>
    /// Gets or sets the CatalogName.
    /// </summary>
    public string CatalogName { get; set; }

    /// <summary>
    /// Gets or sets value indicating whether State is available from DA service.
    /// </summary>
    public bool IsStateFound { get; set; }

    /// <summary>
    /// Gets whether the block info is of custom device block or not.
    /// </summary>
    public bool IsCustomBlock
    {
      get
      {
        // Computed on each read from ReportBlockType, so it has no setter and follows any
        // reassignment of the type; it is true for custom and third-party device blocks only.
        return this.ReportBlockType == ReportBlockType.CustomDeviceBlock || this.ReportBlockType == ReportBlockType.ThirdPartyDeviceBlock;
      }
    }

    /// <summary>
    /// Gets or sets the ReportBlockType.
    /// </summary>
    public ReportBlockType ReportBlockType { get; set; }

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportBlockInfo" /> class.
    /// </summary>
    /// <param name="blockName">Name of the block.</param>
    /// <param name="catalogKey">The catalog key.</param>
    public ReportBlockInfo(string blockName, string catalogKey)
    {
      // Only the name and catalog are set here. State and ModelNumberKey stay null, IsStateFound
      // stays false and ReportBlockType keeps its enum default until assigned.
      this.BlockName = blockName;
      this.CatalogName = catalogKey;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportBlockInfo"/> class.
    /// </summary>
    public ReportBlockInfo()
    {
      // Do nothing
    }

    #endregion Constructor

    /// <summary>
    /// Gets the hashcode.
    /// </summary>
    /// <returns>
    /// hashcode based on value of Block name and State
    /// </returns>
    public override int GetHashCode()
    {
      // Hashes the concatenated text of all six values: a null string adds nothing and each bool
      // adds True or False. The parts are joined without separators, so BlockName AB with
      // CatalogName C hashes the same as A with BC. Equals is not overridden here, so equality
      // stays by reference. Every input is settable, so leave them unchanged while the instance is
      // held as a hash key.
      return (this.BlockName + this.CatalogName + this.State + this.IsCustomBlock + this.ModelNumberKey + this.IsStateFound).GetHashCode();
    }
  }
}
