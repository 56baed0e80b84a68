/*
 * Summarizes a list of design-item lead times for a report: the longest time as text, and a label
 * that says whether the total is complete.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
  using System.Collections.Generic;
  using System.Linq;
  using Belridor.Gulliver.InfoObjects.ModelInfo;
  using Belridor.Gulliver.Infrastructure.I18N;

  /// <summary>
  /// LeadTimeData for sorting the data
  /// </summary>
  public class LeadTimeData
  {
    private const int IncompleteTotalStringID = 12210; // "{0} weeks incomplete total"; "{0}" is an integer.  For example: "4 weeks incomplete total"
    private const int CompleteTotalStringID = 12211; // "{0} weeks complete total"; "{0}" is an integer.  For example: "4 weeks complete total"

    private List<int> leadTimes;

    /// <summary>
    /// Inializes a new instance of the LeadTimeData.
    /// </summary>
    /// <param name="values">List of lead times from design items.</param>
    public LeadTimeData(List<int> values)
    {
      // The caller's list is stored by reference, so later changes to it show in IsPartial,
      // Description and ToString.
      this.leadTimes = values;
    }

    /// <summary>
    /// Gets the description for total label
    /// </summary>
    public string Description
    {
      get
      {
        if (this.IsPartial)
        {
          return VisualIdManager.GetManager().GetString((I18NStringKey)IncompleteTotalStringID);
        }

        return VisualIdManager.GetManager().GetString((I18NStringKey)CompleteTotalStringID);
      }
    }

    /// <summary>
    /// Gets a bool value indicating if the lead times are complete or not
    /// </summary>
    public bool IsPartial
    {
      // -1 is incomplete; -2 is infinity which is equivalent to partial
      get { return this.leadTimes.Any(leadTime => leadTime == -1 || leadTime == -2); }
    }

    /// <summary>
    /// Override ToString method and find the max lead time 
    /// </summary>
    public override string ToString()
    {
      string s = VisualIdManager.GetManager().GetString(I18NStringKey.UI_condstringNASpace);
      if (this.leadTimes.Count > 0)
      {
        // Max runs over every value, the -1 and -2 markers included: 4, -1 and 6 give 6, while a
        // list holding only -1 and -2 gives -1. An empty list keeps the not-applicable text.
        s = LeadTimeInfo.GetLeadTimeAsString(this.leadTimes.Max(), I18NStringKey.IET_QVL_Columns_SILeadTime);
      }

      return s;
    }
  }
}
