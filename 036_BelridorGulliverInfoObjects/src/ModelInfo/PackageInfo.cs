/*
 * Describes a package model and the member models it contains. Fetch loads the package row by id
 * with the cache-first pattern, setting only the id and the package's own model info. Members are
 * loaded later: the first read of PackageMembersList runs a second query keyed by the package id.
 * That query builds PackageMember values, each pairing a member model with an optional color plus
 * two quantities. Later reads reuse that list, so a cached package reflects the member rows as
 * they stood at first access.
 */
using System.Collections.Generic;
using System.Data.Common;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Pairs a member model with its color; Color stays at its default when the member row carries
    /// no color id.
    /// </summary>
    public struct ModelColorPair
    {
        public ModelInfo Model { get; private set; }
        public ColorInfo Color { get; private set; }

        public ModelColorPair(ModelInfo model, ColorInfo color)
            : this()
        {
            this.Model = model;
            this.Color = color;
        }
    }

    /// <summary>
    /// One member row of a package: the model/color pair plus Quantity and PaddableQuantity, copied
    /// exactly as read.
    /// </summary>
    public struct PackageMember
    {
        public ModelColorPair ModelColorPair { get; private set; }
        public uint Quantity { get; private set; }

        public uint PaddableQuantity { get; private set; }

        public PackageMember(ModelColorPair modelColorPair, uint quantity, uint paddableQuantity)
            : this()
        {
            this.ModelColorPair = modelColorPair;
            this.Quantity = quantity;
            this.PaddableQuantity = paddableQuantity;
        }
    }

    public class PackageInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Null until PackageMembersList is first read; after that it holds the loaded members for
        /// the life of the object.
        /// </summary>
        private List<PackageMember> packageMembersList;

        /// <summary>
        /// Loaded lazily on first access, and callers get a read-only wrapper, so they cannot add
        /// or remove members. A package with no member rows leaves an empty, non-null list, so the
        /// query is not run again.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<PackageMember> PackageMembersList
        {
            get
            {
                if (packageMembersList == null)
                {
                    var loadedMembers = new List<PackageMember>();
                    using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_PkgInfoPkgMembersMap"))
                    {
                        // Uses the Id set by InitializeFromDatabase, so the members query only
                        // makes sense on an instance that came through Fetch.
                        dbProvider.Add("@InpPackageInfoID", Id);
                        var packageMembersReader = dbProvider.ExecuteReader();
                        while (packageMembersReader.Read())
                        {
                            ModelInfo packageMemberModelInfo = ModelInfoController.GetController().GetModelInfo(packageMembersReader.GetNotNullUInt32("PackageMemberModelInfoID"));

                            // Read as nullable because DeviceColorInfoID is optional; a null here
                            // means the member has no color.
                            uint? deviceColorInfoId = packageMembersReader.GetUInt32("DeviceColorInfoID");

                            //This is now a generic package object model. Package may contain the devices with colors (for e.g HWNeo Presentation stations kit have keypads with possilbe finishes) or may not
                            ColorInfo deviceColorInfo = default(ColorInfo);
                            if (deviceColorInfoId != null)
                            {
                                deviceColorInfo = ColorInfo.Fetch(deviceColorInfoId.Value);
                            }

                            uint quantity = packageMembersReader.GetNotNullUInt32("Quantity");
                            uint paddableQuantity = packageMembersReader.GetNotNullUInt32("PaddableQuantity");


                            // Members are appended in the order the query returns them.
                            loadedMembers.Add(new PackageMember(new ModelColorPair(packageMemberModelInfo, deviceColorInfo), quantity, paddableQuantity));
                        }
                    }

                    packageMembersList = loadedMembers;
                }

                return packageMembersList.AsReadOnly();
            }
        }

        private PackageInfo()
            : base(ModelInfoObjectType.PackageInfo)
        {
        }


        /// <summary>
        /// Cache-first fetch by package id. It returns null, and caches nothing, when no package
        /// row is found.
        /// </summary>
        public static PackageInfo Fetch(uint id)
        {
            PackageInfo retInfo = (PackageInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PackageInfo, id);
            if (retInfo == null)
            {
                retInfo = new PackageInfo();
                retInfo.DBFetch(id);
                if (!retInfo.HasValidId)
                {
                    retInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(retInfo);
                }
            }

            return retInfo;
        }

        #region Database fetch

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_PackageInfo"))
            {
                dbProvider.Add("@InpPackageInfoID", id);
                var reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        #region Initialization

        protected override void InitializeFromDatabase(PCDesignerDataAccessServices.IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("PackageInfoID");
            // PackageModelInfoID is the package's own model, separate from the member model ids
            // read in PackageMembersList.
            this.SetModelInfo(reader.GetNotNullUInt32("PackageModelInfoID"));
        }

        #endregion
    }
}
