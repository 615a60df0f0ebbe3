/*
 * Three size classes numbered implicitly: Small is 0, Medium 1, Large 2.
 */
namespace SyreRa.Core.Entities.Enums
{
    public enum DeviceSizeType
    {
        Small,
        Medium,
        Large
    }
}
