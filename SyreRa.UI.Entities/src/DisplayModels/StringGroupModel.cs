/*
 * Concrete GroupModel holding a string in both Item1 and Item2; the two-argument constructor fills
 * both slots.
 */
namespace SyreRa.UI.Entities.DisplayModels
{
    public sealed class StringGroupModel : GroupModel<string>
    {
        public override string Item2 { get; set; }

        public StringGroupModel()
        {
        }

        public StringGroupModel(string item1, string item2) : base(item1)
        {
            Item2 = item2;
        }
    }
}
