/*
 * Holds a named device bucket of a given type together with the family-category placeholders added
 * to it. The constructors chain from two arguments to one to none. The placeholder list comes from
 * its field initializer, so every constructor starts with an empty list. Placeholders are added
 * through AddNewAppFamilyCategoryPlaceholder and read either as the live concrete list or as an
 * interface-typed copy.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.ApplicationData
{
    public class AppDeviceBucket : IDeviceBucket
    {

        #region Constructors
        public AppDeviceBucket(string name, DeviceBucketType bucketType):this(name)
        {

            BucketType = bucketType;
        }

        public AppDeviceBucket(string name)
            : this()
        {
            Name = name;
        }

        /// <summary>
        /// The AppFamilyCategoryPlaceholders setter can replace this list wholesale, after which
        /// all reads and adds use the new list.
        /// </summary>
        private List<AppFamilyCategoryPlaceholder> appFamilyCategoryPlaceholders = new List<AppFamilyCategoryPlaceholder>();

        public AppDeviceBucket(){}
        #endregion

        #region IDeviceBucket Members
        public string Name { get; set; }

        /// <summary>
        /// Builds a new list on every read, so adding to or removing from the returned list leaves
        /// the bucket unchanged; OfType also drops any null entries.
        /// </summary>
        public IList<IFamilyCategoryPlaceholder> FamilyCategoryPlaceholders
        {
            get { return appFamilyCategoryPlaceholders.OfType<IFamilyCategoryPlaceholder>().ToList(); }
        }

        #endregion

        #region InternalMethods
        public List<AppFamilyCategoryPlaceholder> AppFamilyCategoryPlaceholders
        {
            get { return appFamilyCategoryPlaceholders; }
            set { appFamilyCategoryPlaceholders = value; }
        }


        #endregion

        #region IDeviceBucket Members


        /// <summary>
        /// Stays at the enum's default value when the bucket is built with a constructor that takes
        /// no bucket type.
        /// </summary>
        public DeviceBucketType BucketType { get; set; }
        #endregion

        /// <summary>
        /// Creates the placeholder, appends it to the live list and returns it as the interface
        /// type. Names and IDs are not checked for duplicates, so repeated calls add repeated
        /// entries.
        /// </summary>
        internal IFamilyCategoryPlaceholder AddNewAppFamilyCategoryPlaceholder(string name, uint familyCategoryInfoId, uint selectedModelInfoId, bool isAuto)
        {
            var familyCategoryPlaceholder = new AppFamilyCategoryPlaceholder(name, familyCategoryInfoId, selectedModelInfoId, isAuto);
            AppFamilyCategoryPlaceholders.Add(familyCategoryPlaceholder);
            return familyCategoryPlaceholder;
        }
    }
}
