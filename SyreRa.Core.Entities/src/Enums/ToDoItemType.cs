/*
 * Tells a to-do (0) apart from a warranty item (1) by explicit value.
 */
namespace SyreRa.Core.Entities.Enums
{
    public enum ToDoItemType
    {
        Todo = 0,
        Warranty = 1
    }
}
