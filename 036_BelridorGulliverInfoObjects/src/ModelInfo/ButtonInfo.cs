/*
 * Holds one button row from the model database: its numbers, backlight flags, optional flag,
 * switch-leg output and optional links to an LED and alias text. Instances come from Fetch or
 * CreateNew through the controller's ModelInfoObjectCache, so an id maps to one shared object. The
 * LED and alias text are stored as ReferenceLazyLoad wrappers built from an id and a Fetch
 * delegate. Position infos come from the controller's preloaded map, or from a query if the map
 * has no entry. Engraving suggestions come from their own query. The IR, phantom and physical
 * flags are worked out from the position infos' logical types and kept in nullable fields after
 * the first read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents a ModelInfoBareComponentObject for a Button.
    /// <para> A bare component object is a physical part contained within a spec sheet that has no
    /// footprint within the job file or on the engraving. </para>
    /// </summary>
    public class ButtonInfo : ModelInfoBareComponentObjectBase
    {
        #region Private Fields

        private List<ButtonPositionInfo> buttonPositionInfoList;
        private bool canBacklightBrightnessBeChanged;
        private bool canBacklightColorBeChanged;
        private uint componentNumber;
        /// <summary>
        /// These three stay null until the matching property is first read; after that they hold
        /// that computed answer for good.
        /// </summary>
        private bool? isIRButton;
        private bool? isPhantomButton;
        private bool? isPhysicalButton;
        /// <summary>
        /// Left null when the row has no LEDInfoID; HasLed and LedInfo both test for this.
        /// </summary>
        private ReferenceLazyLoad<uint, ModelInfoObjectType, LedInfo> ledInfo;
        private uint number;
        private uint leapButtonNumber;
        /// <summary>
        /// Stays null when the row has no OutputNumberOfAssociatedSlc, which
        /// HasAssociatedSwitchLegControllerOutput reports as false.
        /// </summary>
        private uint? outputNumberOfAssociatedSwitchLegController;

        /// <summary>
        /// Every button reports this same fixed width; it is not read from the database.
        /// </summary>
        private const double engravableWidth = 53.361;
        private bool isOptional;
        /// <summary>
        /// Stays 0 when the COMMMASTERDEVICEOFFSET column is null.
        /// </summary>
        private int commMasterDeviceOffset;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, AliasTextInfo> aliasTextInfo;
        /// <summary>
        /// Rebuilt by ButtonEngravingSuggestionInfos whenever it is null or empty.
        /// </summary>
        private ReferenceLazyLoadList<uint, ModelInfoObjectType, ButtonEngravingSuggestionInfo> buttonEngravingSuggestionInfos;

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so instances come only from CreateNew and Fetch, which register them in the
        /// cache.
        /// </summary>
        private ButtonInfo()
            : base(ModelInfoObjectType.ButtonInfo)
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// Returns the button position info objects for this button
        /// </summary>
        public ReadOnlyCollection<ButtonPositionInfo> ButtonPositionInfoList
        {
            get
            {
                if (buttonPositionInfoList == null)
                {
                    //
                    //IMPORTANT!!! This is a SPECIAL CASE and is a CRUTCH for ButtonPositionInfoList because 
                    // ButtonPositionInfoList is NOT meant to be a uniquely fetchable or instantiatable Model Info Object.
                    // ModelInfoController fetches all ButtonPositionInfos (and LabelPositionInfos) when it is loaded and 
                    // the ButtonPositionInfo intances are cached in ModelInfoController.  ButtonPositionInfo instances are keyed by 
                    // ButtonInfoId so each Button will have a List of Button Position Info objects.
                    //

                    if (ModelInfoController.GetController().ButtonPositionInfos != null && 
                                ModelInfoController.GetController().ButtonPositionInfos.ContainsKey(Id))
                    {
                        // The cast expects the map to hold List<ButtonPositionInfo> values. This
                        // keeps a reference to the controller's own list rather than a copy.
                        buttonPositionInfoList = (List<ButtonPositionInfo>)ModelInfoController.GetController().ButtonPositionInfos[Id];
                    }
                    else
                    {
                        if (buttonPositionInfoList == null)
                        {
                            buttonPositionInfoList = new List<ButtonPositionInfo>();
                        }

                        // This runs when the controller has no entry for this id. It queries this
                        // button's positions and builds each one with
                        // ButtonPositionInfo.CreateNew.
                        using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_BTNPOSITIONINFOSFORBTNINFO"))
                        {
                            dbProvider.Add("@BUTTONINFOID", Id);
                            IBelridorDataReader reader = dbProvider.ExecuteReader();

                            while (reader.Read())
                            {
                                buttonPositionInfoList.Add(ButtonPositionInfo.CreateNew(reader));
                            }
                        }
                    }
                }
                // An empty list is kept when no positions exist, so neither source is consulted
                // again for this button.
                return buttonPositionInfoList.AsReadOnly();
            }
        }

        public bool CanBacklightBrightnessBeChanged
        {
            get { return canBacklightBrightnessBeChanged; }
        }

        public int CommMasterDeviceOffset
        {
            get { return commMasterDeviceOffset; }
        }

        public bool CanBacklightColorBeChanged
        {
            get { return canBacklightColorBeChanged; }
        }

        public uint ComponentNumber
        {
            get { return componentNumber; }
        }

        public bool HasLed
        {
            // Tests only the wrapper, which InitializeFromDatabase creates only when the row has
            // an LEDInfoID.
            get { return ledInfo.IsNotNothing(); }
        }

        /// <summary>
        /// Returns true if the Button is a Physical IR Button
        /// </summary>
        public bool IsIRButton
        {
            get
            {
                if (!isIRButton.HasValue)
                {
                    // Computed once from the position infos and then cached. A button with no
                    // positions gets false, and that false is kept.
                    isIRButton = EvaluateLogicalButtonType(LogicalButtonTypes.IR);
                }
                return isIRButton.Value;
            }
        }

        /// <summary>
        /// Returns true if the Button is a Phantom Button
        /// </summary>
        public bool IsPhantomButton
        {
            get
            {
                if (!isPhantomButton.HasValue)
                {
                    isPhantomButton = EvaluateLogicalButtonType(LogicalButtonTypes.Phantom);
                }
                return isPhantomButton.Value;
            }
        }

        /// <summary>
        /// Returns true if the Button is a Physical Button
        /// </summary>
        public bool IsPhysicalButton
        {
            get
            {
                if (!isPhysicalButton.HasValue)
                {
                    isPhysicalButton = EvaluateLogicalButtonType(LogicalButtonTypes.Physical);
                }
                return isPhysicalButton.Value;
            }
        }

        public LedInfo LedInfo
        {
            get
            {
                if (ledInfo.IsNothing())
                {
                    return null;
                }
                else
                {
                    // The wrapper holds the LED's id together with LedInfo.Fetch; Value yields the
                    // LedInfo for that id.
                    return ledInfo.Value;
                }
            }
        }

        public uint Number
        {
            get { return number; }
        }

        public uint LEAPButtonNumber
        {
            get { return leapButtonNumber; }
        }

        public uint ButtonNumberOneBased
        {
            // Number is zero-based, so Number 0 gives 1 and Number 3 gives 4. LEAPButtonNumber is
            // read separately and is not derived from this.
            get { return number + 1; }
        }

        public double EngravableWidth
        {
            get { return engravableWidth; }
        }

        /// <summary>
        /// Gets a value indicating whether this button is optional.
        /// </summary>
        public bool IsOptional
        {
            get { return isOptional; }
            private set { isOptional = value; }
        }

        public ReferenceLazyLoadReadOnlyCollection<uint, ModelInfoObjectType, ButtonEngravingSuggestionInfo> ButtonEngravingSuggestionInfos
        {
            get
            {
                // Runs whenever the list is null or empty. A button that has no suggestions
                // therefore queries the database again on every read.
                if ((buttonEngravingSuggestionInfos.IsNothing() || (buttonEngravingSuggestionInfos.Count <= 0)))
                {
                    buttonEngravingSuggestionInfos = new ReferenceLazyLoadList<uint, ModelInfoObjectType, ButtonEngravingSuggestionInfo>();
                    using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ButtonEngravingSuggestionInfos")) 
                    {
                        dbProvider.Add("@ButtonInfoId", Id);

                        IBelridorDataReader reader = dbProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            // Rows whose suggestion id is null are skipped.
                            uint? buttonEngravingSuggestionInfoId = reader.GetUInt32("ButtonEngravingSuggestionInfoId");
                            if (buttonEngravingSuggestionInfoId.HasValue)
                            {
                                buttonEngravingSuggestionInfos.Add(ButtonEngravingSuggestionInfo.Fetch(buttonEngravingSuggestionInfoId.Value));
                            }
                        }
                    }
                }

                return buttonEngravingSuggestionInfos.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the type of the component.
        /// </summary>
        /// <value>The type of the component.</value>
        public override ComponentType ComponentType
        {
            get { return ComponentType.Button; }
        }

        public uint? OutputNumberOfAssociatedSwitchLegController
        {
            get { return outputNumberOfAssociatedSwitchLegController; }
        }

        public bool HasAssociatedSwitchLegControllerOutput
        {
            // True exactly when the row supplied an OutputNumberOfAssociatedSlc.
            get { return OutputNumberOfAssociatedSwitchLegController.HasValue; }
        }

        public AliasTextInfo AliasTextInfo
        {
            get
            {
                if (this.aliasTextInfo.IsNothing())
                {
                    return null;
                }
                else
                {
                    return aliasTextInfo.Value;
                }
            }
        }

        public string AliasText
        {
            get
            {
                // Returns the empty string rather than null when the button has no alias text
                // info.
                if (this.AliasTextInfo.IsNotNothing())
                {
                    return this.AliasTextInfo.AliasText;
                }
                return String.Empty;
            }
        }

        public bool IsAliasTextSupported
        {
            get
            {
                // Support depends only on whether the row linked an alias text info; the text
                // itself is not checked.
                return this.AliasTextInfo.IsNotNothing();
            }
        }

        public bool CanHaveBlankAliasText
        {
            get
            {
                bool canHaveBlankAliasText = false;
                // True only when an alias text info exists and has no string key. With no alias
                // text info at all, the result is false.
                if (this.AliasTextInfo.IsNotNothing())
                {
                    if (this.AliasTextInfo.AliasTextStringKey.IsNothing())
                    {
                        canHaveBlankAliasText = true;   
                    }
                }
                return canHaveBlankAliasText;
            }
        }
        #endregion

        #region Public Fetch Methods

        internal static ButtonInfo CreateNew(IBelridorDataReader reader)
        {
            // The reader must be positioned on a row with a ButtonInfoID. A cached object for that
            // id wins, and the row's other columns are then ignored.
            ButtonInfo buttonInfo = (ButtonInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ButtonInfo, reader.GetNotNullUInt32("ButtonInfoID"));

            if (buttonInfo.IsNothing())
            {
                buttonInfo = new ButtonInfo();
                buttonInfo.InitializeFromDatabase(reader);

                ModelInfoController.GetController().ModelInfoObjectCache.Add(buttonInfo);
            }

            return buttonInfo;
        }

        public static ButtonInfo Fetch(uint id)
        {
            ButtonInfo buttonInfo = (ButtonInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ButtonInfo, id);

            if (buttonInfo.IsNothing())
            {
                buttonInfo = new ButtonInfo();
                buttonInfo.DBFetch(id);

                // When no row matched, the object is dropped, null is returned and nothing is
                // cached, so a later Fetch for the same id queries again.
                if (!buttonInfo.HasValidId)
                {
                    buttonInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(buttonInfo);
                }
            }

            return buttonInfo;
        }

        #endregion

        #region Private Fetch Methods

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ButtonInfo"))
            {
                dbProvider.Add("@ButtonInfoID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Only the first row is used. With no row, Id is never set, and Fetch detects this
                // through HasValidId.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        #region Overrides

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ButtonInfoID");
            canBacklightBrightnessBeChanged = reader.GetBool("CanBacklightBrightnessBeChanged");
            canBacklightColorBeChanged = reader.GetBool("CanBacklightColorBeChanged");
            number = reader.GetNotNullUInt32("Number");
            componentNumber = reader.GetNotNullUInt32("ComponentNumber");
            leapButtonNumber = reader.GetNotNullUInt32("LEAPButtonNumber");

            // Each optional column is checked with the nullable read first, so the not-null read
            // runs only when a value is present.
            if(reader.GetUInt32("LEDInfoID").HasValue)
            {
                ledInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, LedInfo>(reader.GetNotNullUInt32("LEDInfoID"), LedInfo.Fetch);    
            }

            if(reader.GetUInt32("OutputNumberOfAssociatedSlc").HasValue)
            { 
                outputNumberOfAssociatedSwitchLegController = reader.GetNotNullUInt32("OutputNumberOfAssociatedSlc");
            }

            isOptional = reader.GetBool("Optional");
            if (reader.GetInt32("COMMMASTERDEVICEOFFSET").HasValue)
            {
                commMasterDeviceOffset = reader.GetNotNullInt32("COMMMASTERDEVICEOFFSET");
            }

            // Like the LED, only the id and the AliasTextInfo.Fetch delegate are stored here.
            uint? aliasTextInfoId = reader.GetUInt32("AliasTextInfoId");
            if (aliasTextInfoId.HasValue)
            {
                aliasTextInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, AliasTextInfo>(aliasTextInfoId.Value, AliasTextInfo.Fetch);
            }
        }

        /// <summary>
        /// Combines each position's logical types with OR and returns true at the first position
        /// where the requested flag shows up. Because the flags only accumulate, the result is true
        /// when any one position has the flag. For example, with positions Physical then Phantom
        /// and Phantom requested, the first pass gives Physical with no match, and the second adds
        /// Phantom and returns true. Passing None always gives false, because anything ANDed with
        /// None equals None.
        /// </summary>
        private bool EvaluateLogicalButtonType(LogicalButtonTypes logicalButtonTypeToEvaluate)
        {
            LogicalButtonTypes totalTypes = LogicalButtonTypes.None;
            foreach (ButtonPositionInfo info in ButtonPositionInfoList)
            {
                totalTypes |= info.LogicalButtonTypes;
                if ((totalTypes & logicalButtonTypeToEvaluate) != LogicalButtonTypes.None)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
