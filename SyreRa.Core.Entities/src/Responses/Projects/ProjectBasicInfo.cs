/*
 * Minimal project summary: id, name, status, contractor id and name, primary photo file and URI,
 * first street address line, and double-precision coordinates; used as the project list in
 * TimeClockData.
 */
using Newtonsoft.Json;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.Projects
{
    public class ProjectBasicInfo
    {
        public int ContractorId { get; set; }

        public string ContractorName { get; set; }

        public string Name { get; set; }

        public string PrimaryPhotoFilename { get; set; }

        public string PrimaryPhotoUri { get; set; }

        public int ProjectId { get; set; }

        public ProjectStatus Status { get; set; }

        public string StreetAddress1 { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
