/*
 * Concrete GroupModel pairing a string Item1 with a bool Item2; the two-argument constructor sets
 * both.
 */
namespace SyreRa.UI.Entities.DisplayModels
{
    public sealed class BoolGroupModel : GroupModel<bool>
    {
        public override bool Item2 { get; set; }

        public BoolGroupModel()
        {
        }

        public BoolGroupModel(string item1, bool item2) : base(item1)
        {
            Item2 = item2;
        }
    }
}
