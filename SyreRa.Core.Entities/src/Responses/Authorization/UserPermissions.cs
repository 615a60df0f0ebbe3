/*
 * The permission flags under plain JSON names: the same set as PermissionsStorage, plus
 * CanManageTimeClock, which PermissionsStorage lacks.
 */
namespace SyreRa.Core.Entities.Responses.Authorization
{
    public class UserPermissions
    {
        public bool CanViewContacts { get; set; }

        public bool CanEditContacts { get; set; }

        public bool CanManageTimeClock { get; set; }

        public bool CanViewFinancials { get; set; }

        public bool CanEditFinancials { get; set; }

        public bool CanEditSchedules { get; set; }

        public bool CanMarkScheduleTasksComplete { get; set; }

        public bool IsContractorAdmin { get; set; }
    }
}
