/*
 * Pairs a model with an optional interface model and a load type. The display name is built once
 * in the constructor from the model number bases, and an optional flag marks obsolete pairs. The
 * comparer orders pairs by that name and sorts nulls last.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// Defines a load type and interface modelinfo pair for a modelInfo
	/// </summary>
	public class ModelInterfaceInfoPair
	{
		/// <summary>
		/// Construct the ModelInterfacePairInfo defined by an owner modelInfo and its info
		/// </summary>
		public ModelInterfaceInfoPair(ModelInfo modelInfo, ModelInfo interfaceModelInfo, LoadType loadType)
		{
			this.modelInfo = modelInfo;
			this.interfaceModelInfo = interfaceModelInfo;
			this.loadType = loadType;

			// modelInfo is read on both branches, so it must not be null; only the interface model
			// is optional.
			if (interfaceModelInfo == null)
			{
				this.name = modelInfo.BelridorModelNumberBase;
			}
			else
			{
				// Example: interface base "X" and model base "Y" give the name "X + Y".
				this.name = $"{interfaceModelInfo.BelridorModelNumberBase} + {modelInfo.BelridorModelNumberBase}";
			}
		}

        /// <summary>
        /// Also indicates whether this pair is obsolete, and should be displayed
        /// dimmed in the UI.
        /// </summary>
        public ModelInterfaceInfoPair(ModelInfo modelInfo, ModelInfo interfaceModelInfo, LoadType loadType, bool isObsolete)
			: this(modelInfo, interfaceModelInfo, loadType)
        {
            // Runs after the chained constructor has already set the name, models and load type.
            this.isObsolete = isObsolete;
        }

		/// <summary>
		/// Store the load type of the modelInfo
		/// </summary>
		public LoadType LoadType
		{
			get
			{
				return this.loadType;
			}
		}

        /// <summary>
        /// Stores the interface ModelInfo, if applicable
        /// </summary>
        public ModelInfo InterfaceModelInfo
		{
			get
			{
				return this.interfaceModelInfo;
			}
		}

        /// <summary>
        /// Stores the modelInfo
        /// </summary>
        public ModelInfo ModelInfo
		{
			get
			{
				return this.modelInfo;
			}
		}

		/// <summary>
		/// If interface is null, name is modelInfo's BelridorMOdelNumberBase. Else name is
		/// interface + modelInfo's BelridorModelNumberBase
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
		}
		
		/// <summary>
		/// Returns this instance.
		/// </summary>
		public ModelInterfaceInfoPair Self
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// False unless the pair was built with the four-argument constructor.
		/// </summary>
		public bool IsObsolete
		{
			get
			{
				return this.isObsolete;
			}
		}

		private LoadType loadType;
		private ModelInfo interfaceModelInfo;
		private ModelInfo modelInfo;
		private string name;
		private bool isObsolete;
	}

	/// <summary>
	/// Comparer for ModelInterfaceInfoPair
	/// </summary>
	/// <remarks>
	/// Compares ModelInterfaceInfoPair based on Name
	/// </remarks>
	public class ModelInterfaceInfoPairComparer : IComparer<ModelInterfaceInfoPair>
	{
		#region IComparer<ModelInterfaceInfoPair> Members

		/// <summary>
		/// Compares two ModlelInfoPairs
		/// </summary>
		public int Compare(ModelInterfaceInfoPair x, ModelInterfaceInfoPair y)
		{
			// If both are null, they're equal
			if (x == null && y == null)
			{
				return 0;
			}
			
			// If x is null but y isn't, then x sorts after y
			if (x == null)
			{
				return 1;
			}
			
			// If y is null but x isn't, then y sorts after x
			if (y == null)
			{
				return -1;
			}
			
			// string.CompareTo is culture-sensitive, so the order can differ between cultures.
			// Both names must be non-null at this point.
			return x.Name.CompareTo(y.Name);
		}

		#endregion
	}

}
