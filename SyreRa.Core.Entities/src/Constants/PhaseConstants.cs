/*
 * Lists three project statuses, Prospect, Active and Warranty, in that order; readonly fixes the
 * reference but not the list's contents.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Constants
{
    public static class PhaseConstants
    {
        public static readonly List<ProjectStatus> PhasesList = new List<ProjectStatus>
        {
            ProjectStatus.Prospect,
            ProjectStatus.Active,
            ProjectStatus.Warranty,
        };
    }
}
