/*
 * Holds one rentable-space programming option read from the reference database. It carries a
 * presence-detection programming type, a room action, an optional rented-space state and access
 * type, two optional flags and description keys. Fetch first looks in the shared reference cache
 * by id. On a miss it builds an instance and runs DBFetch, which calls InitializeFromDatabase on
 * the first row returned. The result is cached only if that row set a nonzero id. Callers can only
 * read the values, which are set only during that load.
 */
using System.Text;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
	public class RentableSpaceProgrammingType : ReferenceInfoObjectBase
	{
		private PresenceDetectionProgrammingType presenceDetectionProgrammingType;
		public PresenceDetectionProgrammingType PresenceDetectionProgrammingType
		{
			get { return presenceDetectionProgrammingType; }
		}

		private RoomProgrammingAction roomProgrammingAction;
		public RoomProgrammingAction RoomProgrammingAction
		{
			get { return roomProgrammingAction; }
		}

		/// <summary>
		/// Stays null when the database column is null; accessType behaves the same way, and the
		/// two flags below stay null when their columns are null.
		/// </summary>
		private RentedSpaceState? rentedSpaceState;
		public RentedSpaceState? RentedSpaceState
		{
			get { return rentedSpaceState; }
		}

		private AccessType? accessType;
		public AccessType? AccessType
		{
			get { return accessType; }
		}

		private bool? isTurnDownServiceActivated;
		public bool? IsTurnDownServiceActivated
		{
			get { return isTurnDownServiceActivated; }
		}

		private bool? initialGuestEntryPending;
		public bool? InitialGuestEntryPending
		{
			get { return initialGuestEntryPending; }
		}

		/// <summary>
		/// Optional key; when it is null, AdditionalDescription returns an empty string instead of
		/// looking up text.
		/// </summary>
		private I18NStringKey additionalDescriptionStringKey;
		public string AdditionalDescription
		{
			get
			{
				string description = string.Empty;
				if (additionalDescriptionStringKey != null)
				{
					description = BelridorI18NReader.GetReader().GetInstance().GetString(additionalDescriptionStringKey, null);
				}
				return description;
			}
		}

		protected RentableSpaceProgrammingType() : base(ReferenceInfoObjectType.RentableSpaceProgrammingType) { }

		/// <summary>
		/// Reads the reader's current row without advancing it; the description key is required,
		/// while the additional description key may be absent.
		/// </summary>
		protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
		{
			Id = reader.GetNotNullUInt32("RENTABLESPACEPROGRAMMINGTYPEINFOID");
			presenceDetectionProgrammingType = PresenceDetectionProgrammingType.FromID(reader.GetByte("PRESENCEDETECTIONPROGRAMMINGTYPE"));
			roomProgrammingAction = (RoomProgrammingAction)reader.GetByte("ROOMPROGRAMMINGACTION");

			if (reader.GetNullableByte("RENTEDSPACESTATE") != null)
			{
				rentedSpaceState = (RentedSpaceState)reader.GetNullableByte("RENTEDSPACESTATE").Value;
			}

			if (reader.GetNullableByte("ACCESSTYPE") != null)
			{
				accessType = (AccessType)reader.GetNullableByte("ACCESSTYPE").Value;
			}

			isTurnDownServiceActivated = reader.GetNullableBool("ISTURNDOWNSERVICEACTIVATED");
			initialGuestEntryPending = reader.GetNullableBool("INITIALGUESTENTRYPENDING");
			DescriptionStringKey = reader.GetNotNullI18NStringKey("DESCRIPTIONSTRINGKEY", "DESCRIPTIONSTRINGID");
			additionalDescriptionStringKey = reader.GetI18NStringKey("ADDITIONALDESCRIPTIONSTRINGKEY", "ADDITIONALDESCRIPTIONSTRINGID");
		}

		/// <summary>
		/// Returns null when no row matches the id, because Id then stays 0. Such misses are not
		/// cached, so a later call for the same id queries again.
		/// </summary>
		public static RentableSpaceProgrammingType Fetch(uint id)
		{
			RentableSpaceProgrammingType retVal = (RentableSpaceProgrammingType)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.RentableSpaceProgrammingType, id);

			if (retVal == null)
			{
				retVal = new RentableSpaceProgrammingType();
				retVal.DBFetch(id);

				if (!retVal.HasValidId)
				{
					retVal = null;
				}
				else
				{
					ReferenceInfoObjectCache.GetCache().Cache.Add(retVal);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Only the first row returned is used; with no rows the instance stays unloaded and
		/// HasValidId is false.
		/// </summary>
		protected void DBFetch(uint id)
		{
			using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("SEL_RENTABLESPACEPROGRAMMINGTYPEINFOS", true))
			{
				provider.Add("@INPRENTABLESPACEPROGRAMMINGTYPEINFOID", id);

				Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = provider.ExecuteReader();

				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}
	}
}
