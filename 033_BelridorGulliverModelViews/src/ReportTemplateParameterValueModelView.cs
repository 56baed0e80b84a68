/*
 * Presents one value of a report template parameter, exposing it as a string and as a list of ids.
 * The add and remove helpers read the current id list, change it and then write the whole list
 * back through SetValue, even when nothing changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    public class ReportTemplateParameterValueModelView : DomainObjectModelViewBase, IParentModelViewType<ReportTemplateModelView, ReportTemplate>
    {
        #region properties

        public string Value
        {
            get
            {
                // Both reading and writing go through the domain object's string conversion.
                return ( ( ReportTemplateParameterValue )DomainObject ).GetValueAsString();
            }
            set
            {
                ( ( ReportTemplateParameterValue )DomainObject ).SetValue(value);
            }
        }

        public ReportFunctionParameterInfo ReportFunctionParameterInfo
        {
            get
            {
                return ( ( ReportTemplateParameterValue )DomainObject ).ReportFunctionParameterInfo;
            }
        }

        #endregion

        #region methods

        public void AddIdInValueList( uint id )
        {
            var value = DomainObject as ReportTemplateParameterValue;
            var idList = value.GetValuesAsIds();
            // Ids already present are skipped, so adding the same id twice leaves one entry.
            if( !idList.Contains( id ) )
            {
                idList.Add( id );
            }

            value.SetValue( idList );
        }

        public void RemoveIdInValueList( uint id )
        {
            var value = DomainObject as ReportTemplateParameterValue;
            var idList = value.GetValuesAsIds();
            if( idList.Contains( id ) )
            {
                // List.Remove drops only the first match, so any duplicates already in the list
                // keep their other copies.
                idList.Remove( id );
            }

            value.SetValue( idList );
        }

        public List<uint> ValuesAsIds
        {
            get { return ( DomainObject as ReportTemplateParameterValue ).GetValuesAsIds(); }
        }
        #endregion
    }
}
