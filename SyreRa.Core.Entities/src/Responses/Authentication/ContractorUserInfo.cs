/*
 * Carries contractor-level account figures for the signed-in user: client-project limit and usage,
 * active and prospect project counts, plan name, add dates and the preferred date format. The copy
 * constructor copies only DateFormat. Every other property keeps its default, and a null source
 * leaves the whole object at defaults.
 */
using AutoMapper;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Responses.Authorization;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Authentication
{
    public class ContractorUserInfo
    {
        /// <summary>
        /// .NET custom pattern: abbreviated weekday, abbreviated month name, two-digit day,
        /// four-digit year.
        /// </summary>
        public const string DefaultDateFormat = "ddd, MMM dd, yyyy";

        public ContractorUserInfo()
        {
        }

        /// <summary>
        /// Copies DateFormat only, so counts, names and dates must be set separately after copying.
        /// </summary>
        public ContractorUserInfo(ContractorUserInfo contractorUserInfo)
        {
            if (contractorUserInfo == null)
                return;

            this.DateFormat = contractorUserInfo.DateFormat;
        }

        public int AllowedNumberOfClientProjects { get; set; }

        public int ContractorActiveProjectCount { get; set; }

        /// <summary>
        /// Held as a preformatted string, not a DateTime, like UserAddDate.
        /// </summary>
        public string ContractorAddDate { get; set; }

        public string ContractorName { get; set; }

        public int ContractorProspectProjectCount { get; set; }

        public DateFormat DateFormat { get; set; }

        public int NumberOfClientProjectsUsed { get; set; }

        public int NumberOfNoClientProjectsUsed { get; set; }

        public string PricingPlanName { get; set; }

        public string UserAddDate { get; set; }

        public bool UserIsDefaultContractorUser { get; set; }
    }
}
