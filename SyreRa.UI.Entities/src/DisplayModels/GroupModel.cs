/*
 * Abstract pair base: Item1 is a string stored here, while each subclass supplies its own storage
 * for Item2.
 */
namespace SyreRa.UI.Entities.DisplayModels
{
    public abstract class GroupModel<T>
    {
        public string Item1 { get; set; }
        public abstract T Item2 { get; set; } 

        protected GroupModel()
        {
        }

        protected GroupModel(string item1)
        {
            Item1 = item1;
        }
    }
}
