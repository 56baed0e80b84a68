/*
 * Describes one preset show read from JSON: six lift and tilt levels, tilt support, direct-sun
 * offsets, and localization keys for its name and description. System.Text.Json's
 * JsonStringEnumConverter reads and writes the offsets as enum names.
 */
using System.Text.Json.Serialization;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects;

public class NaturalLightOptimizerTemplate
{
	private const int MinLevelValue = 0;

	private string displayName;

	private string displayDescription;

	private const int MaxLevelValue = 10000;

	public uint? TemplateID { get; set; }

	public I18NStringKey LocalizedNameStringKey { get; set; }

	public I18NStringKey LocalizedDescriptionStringKey { get; set; }

	public int FadefighterLiftLevel { get; set; }

	public int FadefighterTiltLevel { get; set; }

	public int ViewLiftLevel { get; set; }

	public int ViewTiltLevel { get; set; }

	public int PrivacyLiftLevel { get; set; }

	public int PrivacyTiltLevel { get; set; }

	public bool NLOShowSupportsTilt { get; init; }

	[JsonConverter(typeof(JsonStringEnumConverter))]
	public NaturalLightOptimizerStartWedgeOffset DirectSunStartAdjustment { get; set; }

	[JsonConverter(typeof(JsonStringEnumConverter))]
	public NaturalLightOptimizerEndWedgeOffset DirectSunEndAdjustment { get; set; }

	public string Name { get; set; }

	public string Description { get; set; }

	/// <summary>
	/// Looked up once and cached. A null or empty lookup result is retried on the next read.
	/// </summary>
	public string DisplayName
	{
		get
		{
			if (string.IsNullOrEmpty(displayName))
			{
				displayName = VisualIdManager.GetManager().GetString(LocalizedNameStringKey);
			}
			return displayName;
		}
	}

	public string DisplayDescription
	{
		get
		{
			if (string.IsNullOrEmpty(displayDescription))
			{
				displayDescription = VisualIdManager.GetManager().GetString(LocalizedDescriptionStringKey);
			}
			return displayDescription;
		}
	}

	/// <summary>
	/// These defaults apply to any property the JSON leaves out: the block-sunlight strings,
	/// lift/tilt pairs of 2500/7500, 10000/5000 and 0/0, tilt supported, and both offsets OnTime.
	/// </summary>
	public NaturalLightOptimizerTemplate()
	{
		TemplateID = null;
		LocalizedNameStringKey = I18NStringKey.NloTemplateNameBlockSunlight;
		LocalizedDescriptionStringKey = I18NStringKey.NloTemplateDescriptionBlockSunlight;
		FadefighterLiftLevel = 2500;
		FadefighterTiltLevel = 7500;
		ViewLiftLevel = 10000;
		ViewTiltLevel = 5000;
		PrivacyLiftLevel = 0;
		PrivacyTiltLevel = 0;
		NLOShowSupportsTilt = true;
		DirectSunStartAdjustment = NaturalLightOptimizerStartWedgeOffset.OnTime;
		DirectSunEndAdjustment = NaturalLightOptimizerEndWedgeOffset.OnTime;
	}

	/// <summary>
	/// Every level must lie in the inclusive range 0 to 10000, which is the MinLevelValue to
	/// MaxLevelValue range. The defaults pass, while a single level of 10001 or -1 makes the whole
	/// template invalid.
	/// </summary>
	public bool IsTemplateValid()
	{
		if (FadefighterLiftLevel >= 0 && FadefighterLiftLevel <= 10000 && FadefighterTiltLevel >= 0 && FadefighterTiltLevel <= 10000 && ViewLiftLevel >= 0 && ViewLiftLevel <= 10000 && ViewTiltLevel >= 0 && ViewTiltLevel <= 10000 && PrivacyLiftLevel >= 0 && PrivacyLiftLevel <= 10000 && PrivacyTiltLevel >= 0)
		{
			return PrivacyTiltLevel <= 10000;
		}
		return false;
	}
}
