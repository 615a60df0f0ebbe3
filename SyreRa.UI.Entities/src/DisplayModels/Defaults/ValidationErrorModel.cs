/*
 * Carries the title and content text of one validation error.
 */
namespace SyreRa.UI.Entities.DisplayModels.Defaults
{
    public class ValidationErrorModel
    {
        public string Title { get; set; }

        public string Content { get; set; }
    }
}
