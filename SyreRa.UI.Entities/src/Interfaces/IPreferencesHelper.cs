/*
 * Exposes user settings as read-write properties: the login email, project status filters, a
 * project group filter and the registered mobile device information.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses;
using System.Collections.Generic;

namespace SyreRa.UI.Entities.Interfaces
{
    public interface IPreferencesHelper
    {
        string LoginEmail { get; set; }
        List<ProjectStatus> ProjectStatusFilters { get; set; }
        int ProjectGroupFilter { get; set; }
        MobileDeviceInformation RegisteredMobileDevice { get; set; }
    }

}
