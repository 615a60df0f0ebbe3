/*
 * Pairs a numeric id with a description for lookup lists.
 */
namespace SyreRa.Core.Entities.Responses
{
    public class MappedType
    {
        public string Description { get; set; }

        public int Id { get; set; }
    }
}
