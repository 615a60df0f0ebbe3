/*
 * Statuses with explicit values from NotApplicable, 0, through NotWarranty, 5. None of the values
 * is skipped.
 */
namespace SyreRa.Core.Entities.Enums
{
    public enum ToDoStatus
    {
        NotApplicable = 0,

        Pending = 1,

        Open = 2,

        ReadyToVerify = 3,

        Completed = 4,

        NotWarranty = 5
    }
}
