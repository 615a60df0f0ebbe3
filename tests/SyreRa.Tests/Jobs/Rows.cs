using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.UI.Pages.Shared;
using Xamarin.Forms;

namespace SyreRa.Tests.Jobs
{
    /// <summary>
    /// A list's rows as the platform builds them: each item's cell made from the list's template,
    /// and a tap on a row's own tap gesture.
    /// </summary>
    internal static class Rows
    {
        /// <summary>
        /// The view of every row of the list, group by group where the list is grouped.
        /// </summary>
        public static List<View> Of(ListView list)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var groups = list.IsGroupingEnabled ? Enumerable.Range(0, items.Count).Select(items.GetGroup) : new[] { items };
            return groups.SelectMany(group => Enumerable.Range(0, group.Count).Select(i => ((ViewCell)group[i]).View)).ToList();
        }

        /// <summary>
        /// Opens the people picker from the action's button, waits until its groups read as given
        /// (see <see cref="Groups"/>) and goes back to the page that opened it.
        /// </summary>
        public static async Task PickerGroupsReadAsync(AppRun run, string action, string groups)
        {
            run.Tap(action);
            await run.WaitForPageAsync<DefaultOneRowMultiSelectableItemsListPage>();
            var people = (ListView)run.Find("oneRowDisplayGenericGroupedList");
            await AppRun.Until(() => Groups(people) == groups, "The groups: " + Groups(people));
            run.Activity.OnBackPressed();
        }

        /// <summary>
        /// Each group of a grouped list of one-row displays as it reads: its header's label, a colon
        /// and the primary texts of its rows, groups joined by "|".
        /// </summary>
        public static string Groups(ListView list)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            return string.Join("|", Enumerable.Range(0, items.Count).Select(items.GetGroup).Select(group =>
                ((ViewCell)group.HeaderContent).View.Descendants().OfType<Label>().First().Text + ": "
                + string.Join(", ", Enumerable.Range(0, group.Count).Select(i => ((SyreRa.Components.RowDisplays.DefaultOneRowDisplay)((ViewCell)group[i]).View).PrimaryText))));
        }

        /// <summary>
        /// The view of every item of the collection view, group by group where it is grouped, each
        /// made from the item's template and set in the view as the platform does.
        /// </summary>
        public static List<View> Of(CollectionView list)
        {
            var items = ((IEnumerable)list.ItemsSource).Cast<object>();
            return (list.IsGrouped ? items.SelectMany(group => ((IEnumerable)group).Cast<object>()) : items).Select(item =>
            {
                var view = (View)Xamarin.Forms.Internals.DataTemplateExtensions.SelectDataTemplate(list.ItemTemplate, item, list).CreateContent();
                view.BindingContext = item;
                list.AddLogicalChild(view);
                return view;
            }).ToList();
        }

        /// <summary>
        /// Taps the list's row at the index as Android's list passes a tap on: to an enabled cell only.
        /// </summary>
        public static void Tap(ListView list, int index)
        {
            var cell = ((ITemplatedItemsView<Cell>)list).TemplatedItems[index];
            if (cell.IsEnabled)
                AppRun.OnMain(() => list.NotifyRowTapped(index, cell));
        }

        /// <summary>
        /// Taps the row where the user's finger meets its tap gesture.
        /// </summary>
        public static void Tap(View row)
        {
            var target = row.Descendants().OfType<View>().Prepend(row).First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            AppRun.OnMain(() => target.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(target));
        }
    }
}
