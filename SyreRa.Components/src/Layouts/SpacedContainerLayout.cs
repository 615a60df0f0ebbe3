using Xamarin.Forms;

namespace SyreRa.Components.Layouts
{
    /// <summary>
    /// Grid that stacks its children one per row, in the order they are added, each row as tall as
    /// its child. RowSpacing sets the gap between them, through which the layout's background
    /// shows.
    /// </summary>
    public class SpacedContainerLayout : Grid
    {
        protected override void OnAdded(View view)
        {
            base.OnAdded(view);

            var row = Children.IndexOf(view);
            while (RowDefinitions.Count <= row)
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            SetRow(view, row);
        }
    }
}
