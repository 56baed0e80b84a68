/*
 * Keeps the set of shows that belong to one Domain. It loads them from the project database and
 * creates new ones from a template id or from explicit parameters. Each AddNew builds the show
 * through NaturalLightOptimizerShow.Create and adds it to this list.
 */
using System.Globalization;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

internal class NaturalLightOptimizerShowList : DomainObjectListBase<NaturalLightOptimizerShow, Domain>
{
	public NaturalLightOptimizerShowList(Domain parent, string listName)
		: base(parent, listName)
	{
		// Items created without an explicit name are based on this localized string.
		DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BaseNameNewNLOShow, (CultureInfo)null);
	}

	/// <summary>
	/// FetchNaturalLightOptimizerShowList reassigns OwnerOfTheList, so the domain fetched
	/// beforehand is put back afterwards.
	/// </summary>
	public override void Fetch()
	{
		uint id = OwnerOfTheList.Id;
		Domain ownerOfTheList = Domain.Fetch(id);
		FetchNaturalLightOptimizerShowList(id);
		OwnerOfTheList = ownerOfTheList;
	}

	internal NaturalLightOptimizerShow AddNew(string nloShowName, uint? naturalLightOptimizerTemplateId)
	{
		NaturalLightOptimizerShow naturalLightOptimizerShow = NaturalLightOptimizerShow.Create(nloShowName, naturalLightOptimizerTemplateId, OwnerOfTheList);
		Add(naturalLightOptimizerShow);
		return naturalLightOptimizerShow;
	}

	internal NaturalLightOptimizerShow AddNew(string nloShowName, NLOShowParameters showParameters)
	{
		NaturalLightOptimizerShow naturalLightOptimizerShow = NaturalLightOptimizerShow.Create(nloShowName, showParameters, OwnerOfTheList);
		Add(naturalLightOptimizerShow);
		return naturalLightOptimizerShow;
	}

	internal NaturalLightOptimizerShow AddNew(NLOShowParameters showParameters)
	{
		NaturalLightOptimizerShow naturalLightOptimizerShow = NaturalLightOptimizerShow.Create(GetNextObjectName(1), showParameters, OwnerOfTheList);
		Add(naturalLightOptimizerShow);
		return naturalLightOptimizerShow;
	}

	internal NaturalLightOptimizerShow AddNew(uint? naturalLightOptimizerShowTemplateId)
	{
		NaturalLightOptimizerTemplate naturalLightOptimizerTemplate = NaturalLightOptimizerTemplateProvider.GetNaturalLightOptimizerTemplate(naturalLightOptimizerShowTemplateId);
		// Names the new show after the template's localized display name, made unique by
		// GetNextObjectName. It then delegates to the named overload, which resolves the template
		// again.
		return AddNew(GetNextObjectName(naturalLightOptimizerTemplate.DisplayName, 3), naturalLightOptimizerShowTemplateId);
	}

	/// <summary>
	/// A domain that is not yet saved has no rows, so loading is skipped. List-changed events on
	/// the owner are suppressed while rows are added and switched back on afterwards.
	/// </summary>
	private void FetchNaturalLightOptimizerShowList(uint parentDomainId)
	{
		if (OwnerOfTheList.IsNew)
		{
			return;
		}
		using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_NaturalLightOptimizerShowInDomain"))
		{
			provider.Add("@DomainID", parentDomainId);
			IBelridorDataReader belridorDataReader = provider.ExecuteReader();
			OwnerOfTheList = Domain.Fetch(parentDomainId);
			base.OwnerOfTheList.SuppressListChangedEvent = true;
			while (belridorDataReader.Read())
			{
				NaturalLightOptimizerShow item = NaturalLightOptimizerShow.CreateNewIfNotInCacheElseReturnCachedVersion(belridorDataReader);
				Add(item);
			}
			base.OwnerOfTheList.SuppressListChangedEvent = false;
		}
	}
}
