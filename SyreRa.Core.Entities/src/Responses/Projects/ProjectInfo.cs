/*
 * Project location and people: street address lines, city, state, zip, coordinates, the client
 * users and a ClearUpdatesUserInfo entry.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SyreRa.Core.Entities.Responses.Authentication;

namespace SyreRa.Core.Entities.Responses.Projects
{
    public class ProjectInfo
    {
        public int ProjectId { get; set; }

        public string StreetAddress1 { get; set; }

        public string StreetAddress2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }

        /// <summary>
        /// Coordinates here are decimal, while ProjectBasicInfo and Position use double, so moving
        /// values between them needs an explicit cast.
        /// </summary>
        public decimal Latitude { get; set; }

        public decimal Longitude { get; set; }

        public List<ProjectUserInfo> Clients { get; set; }

        public ProjectUserInfo ClearUpdatesUserInfo { get; set; }
    }
}
