/*
 * Defines a fixed set of design steps as static instances with integer codes, and builds a table
 * that gives each product type its own order of steps. The static constructor creates the
 * instances first and only then builds the table, because the table stores references to them.
 * ValuesForCurrentProduct joins the two sources: it takes the table's order for the configured
 * product type and keeps only the steps that Values also holds. FromCode turns a stored integer
 * back into one of the instances.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class DesignAction : ActionSelectorTypeEnum
    {
        [I18NName(10162)]
        [I18NInformation(10162)]
        public static DesignAction DefineControls;

        [I18NName(10164)]
        [I18NInformation(19569)]
        public static DesignAction DefineLoads;

        [I18NName(11593)]
        [I18NInformation(15410)]
        public static DesignAction DefineShades;

        [I18NName(10165)]
        [I18NInformation(10165)]
        public static DesignAction DefineEquipment;

        [I18NName(10166)]
        [I18NInformation(16023)]
        [ValidProductTypes(ProductTypes = new[]{ProductType.StandaloneQS , ProductType.Quantum, ProductType.MyRoom, ProductType.QuantumResi })]
        public static DesignAction DefineLinkAssignment;

        [I18NName(18000)]
        [I18NInformation(18000)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS, ProductType.Quantum, ProductType.MyRoom, ProductType.QuantumResi })]
        public static DesignAction DefineLineItems;

        [I18NName(27085)]
        [I18NInformation(27085)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS, ProductType.Quantum, ProductType.MyRoom })]
        public static DesignAction DefineAreaFunctions;

        [I18NName(16374)]
        [I18NInformation(16374)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.MyRoom })]
        public static DesignAction DefineSubsystem;

        [I18NName(518)]
        [I18NInformation(518)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        public static DesignAction DefineAreaScenes;

        [I18NName(36134)]
        [I18NInformation(36134)]
        public static DesignAction DefineLights;

        private static IDictionary<ProductType, IList<DesignAction>> productWiseOrderedValues;

        static DesignAction()
        {
            // Instances must be assigned before InitializeValues runs, because the collection
            // expressions copy the current field values; building the table first would fill it
            // with nulls.
            DefineControls = new DesignAction(1);
            DefineLoads = new DesignAction(2);
            DefineShades = new DesignAction(3);
            DefineEquipment = new DesignAction(4);
            DefineLinkAssignment = new DesignAction(5);
            DefineLineItems = new DesignAction(6);
            DefineAreaFunctions = new DesignAction(7);
            DefineSubsystem = new DesignAction(8);
            DefineAreaScenes = new DesignAction(9);
            // Codes 1 to 10 are the integers FromCode matches against, such as the ActionId column
            // that DeviceToolboxInfo reads.
            DefineLights = new DesignAction(10);

            productWiseOrderedValues = new Dictionary<ProductType, IList<DesignAction>>();
            InitializeValues();
        }

        private DesignAction(int code)
        {
            this.Code = code;
        }

        public int Code { get; private set; }
        
        /// <summary>
        /// Hides the base Values with a typed list whose contents come from
        /// TypeSafeEnum.GetValuesForCurrentProduct; both FromCode and the filtering in
        /// ValuesForCurrentProduct use this list.
        /// </summary>
        public static new IList<DesignAction> Values
        {
            get
            {
                return Infrastructure.Utilities.TypeSafeEnum.GetValuesForCurrentProduct<DesignAction>();
            }
        }

        private static IDictionary<ProductType, IList<DesignAction>> ProductWiseOrderedValues
        {
            get
            {
                // Rebuilds the table after ClearValues has set it to null, so this property never
                // returns null to its callers.
                if (productWiseOrderedValues == null || productWiseOrderedValues.Count == 0)
                {
                    InitializeValues();
                }

                return productWiseOrderedValues;
            }
        }

        /// <summary>
        /// A product type with an entry gets the table's order; any other type falls back to Values
        /// in Values' own order.
        /// </summary>
        internal static IList<DesignAction> GetOrderedValuesForProductType(ProductType productType)
        {
            if (ProductWiseOrderedValues.ContainsKey(productType))
            {
                return ProductWiseOrderedValues[productType];
            }

            return Values;
        }

        public static IList<DesignAction> ValuesForCurrentProduct()
        {
            // Intersect keeps the order of the first sequence, drops duplicates and drops steps
            // missing from Values. For QuantumResi the result starts with DefineControls, while for StandaloneQS
            // it starts with DefineLoads.
            return GetOrderedValuesForProductType(GulliverConfiguration.Instance.ProductType).Intersect(Values).ToList();
        }

        public static DesignAction FromCode(int code)
        {
            // A linear search over Values only. A code whose step is not in Values returns null,
            // just as an unknown code does; for example, 9 returns null when DefineAreaScenes is
            // absent from Values.
            foreach (DesignAction action in Values)
            {
                if (action.Code == code)
                {
                    return action;
                }
            }

            return null;
        }

        public static void ClearValues()
        {
            // Only nulls the table; the next read of ProductWiseOrderedValues rebuilds it from the
            // static instances.
            productWiseOrderedValues = null;
        }

        private static void InitializeValues()
        {
            // Each list is the display order for its product type. RadioRA2 is the only type that uses
            // DefineLights, and DefineSubsystem appears in none of the five lists.
            productWiseOrderedValues = new Dictionary<ProductType, IList<DesignAction>>
                {
                    {
                        ProductType.StandaloneQS, [DefineLoads, DefineShades, DefineControls,
                            DefineEquipment, DefineLinkAssignment,
                            DefineLineItems, DefineAreaFunctions, DefineAreaScenes]
                    },
                    {
                        ProductType.Quantum, [DefineLoads, DefineShades, DefineControls,
                            DefineEquipment, DefineLinkAssignment,
                            DefineLineItems, DefineAreaFunctions]
                    },
                    {
                        ProductType.MyRoom, [DefineLoads, DefineShades, DefineControls,
                            DefineEquipment, DefineLinkAssignment,
                            DefineLineItems, DefineAreaFunctions]
                    },
                    {
                        ProductType.QuantumResi, [DefineControls, DefineLoads, DefineShades, DefineEquipment,
                            DefineLinkAssignment, DefineLineItems]
                    },
                    {
                        ProductType.RadioRA2, [DefineControls, DefineLights, DefineShades, DefineEquipment]
                    }
                };
        }
    }
}
