/*
 * Holds the single template that belongs to a button group. It loads it from the database by
 * parent ID, or creates it with `ButtonGroupTemplate.Create` and then sets or replaces it.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	internal class ButtonGroupTemplateSingleChild : DomainObjectSingleChildBase<ButtonGroupTemplate, ButtonGroup>
	{
		public ButtonGroupTemplateSingleChild(ButtonGroup parent, string defaultName)
			: base(parent, defaultName)
		{
		}

		public override void Fetch()
		{
			// A new button group has nothing stored yet, so no query is made for it.
			if (!Owner.IsNew)
			{
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_BtnGrpTmplInBtnGrp"))
				{
					provider.Add("@InpParentButtonGroupID", Owner.Id);
					IBelridorDataReader reader = provider.ExecuteReader();
					// The owner's list-change events are turned off while the loaded template is
					// attached. Only the first row is used.
					Owner.SuppressListChangedEvent = true;
					if (reader.Read())
					{
						ButtonGroupTemplate template = ButtonGroupTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
						Set(template);
					}
					Owner.SuppressListChangedEvent = false;
				}
			}
		}

		public ButtonGroupTemplate SetNew(TemplateButtonGroupInfo templateButtonGroupInfo)
		{
			// `Create` picks the subclass from the allowable control types and can return null
			// when none of them match.
			ButtonGroupTemplate result = ButtonGroupTemplate.Create(DefaultName, templateButtonGroupInfo, Owner);
			Set(result);
			return result;
		}

		public ButtonGroupTemplate ReplaceNew(TemplateButtonGroupInfo templateButtonGroupInfo)
		{
			ButtonGroupTemplate result = ButtonGroupTemplate.Create(DefaultName, templateButtonGroupInfo, Owner);
			Replace(result);
			return result;
		}
	}
}
