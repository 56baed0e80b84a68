/*
 * Pairs a transformer plug type with the model that provides it, and reads lists of these pairs
 * from the reference database. Each fetch method runs a stored query and turns each row into a
 * TransformerType and an optional model id. The constructor resolves that id through
 * ModelInfoController. A row without a model id gives a detail whose plug is reported as
 * unavailable.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class TransformerPlugModelDetail
    {
        public TransformerType TransformerType { get; private set; }
        public InfoObjects.ModelInfo.ModelInfo TransformerPlugModel { get; private set; }

        public TransformerPlugModelDetail(TransformerType plugType, uint? modelInfoId)
        {
            TransformerType = plugType;
            // With no id the model stays null, and that null is what IsTransformerPlugAvailable
            // tests.
            if (modelInfoId.HasValue)
                TransformerPlugModel = ModelInfoController.GetController().GetModelInfo(modelInfoId.Value);
        }

        public bool IsTransformerPlugAvailable
        {
            get { return TransformerPlugModel != null; }
        }

        public static List<TransformerPlugModelDetail> FetchTransformerPlugs(TransformerPlugType plugType )
        {
            List<TransformerPlugModelDetail> plugModelDetails = new List<TransformerPlugModelDetail>();
            using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("SEL_PLUGTYPESFORLOCATION"))
            {
                // The requested TransformerPlugType is passed as its integer value, while the rows
                // that come back carry TransformerType values, a different enum.
                provider.Add("@INPTRANSFORMERPLUGTYPELISTID", Convert.ToInt32(plugType));
                var reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    TransformerType plugtype = (TransformerType)reader.GetNotNullInt32("TRANSFORMERPLUGTYPEID");
                    uint? modelInfoId = reader.GetUInt32("MODELINFOID");
                    // The model is looked up inside the constructor, so each row costs one
                    // ModelInfoController call while the reader is still open.
                    plugModelDetails.Add(new TransformerPlugModelDetail(plugtype,modelInfoId));
                }

                // A query with no rows gives an empty list, never null.
                return plugModelDetails;
            }
        }

        public static List<TransformerPlugModelDetail> FetchAllTransformerPlugs()
        {
            List<TransformerPlugModelDetail> plugModelDetails = new List<TransformerPlugModelDetail>();
            // Same row handling as FetchTransformerPlugs, but with no filter parameter, so every
            // plug type row is returned.
            using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("SEL_ALLPLUGTYPES"))
            {
                var reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    TransformerType plugtype = (TransformerType)reader.GetNotNullInt32("TRANSFORMERPLUGTYPEID");
                    uint? modelInfoId = reader.GetUInt32("MODELINFOID");
                    plugModelDetails.Add(new TransformerPlugModelDetail(plugtype, modelInfoId));
                }

                return plugModelDetails;
            }
        }
    }
}
