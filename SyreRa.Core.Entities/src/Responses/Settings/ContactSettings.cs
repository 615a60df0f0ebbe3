/*
 * Contact-related picklists, each a list of GenericListItem: lead ratings, sources, stages and
 * project types, active users, and contact types. None is initialised, so each stays null until
 * set.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Settings
{
    public class ContactSettings
    {
        public List<GenericListItem> LeadRatings { get; set; }

        public List<GenericListItem> LeadSources { get; set; }

        public List<GenericListItem> LeadStages { get; set; }

        public List<GenericListItem> LeadProjectTypes { get; set; }

        public List<GenericListItem> ActiveUsers { get; set; }

        public List<GenericListItem> ContactTypes { get; set; }
    }
}
