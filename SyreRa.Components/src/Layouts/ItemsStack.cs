/*
 * StackLayout that rebuilds its children from ItemsSource and ItemTemplate on the calling thread
 * whenever either property changes. Each item gets the View of the ViewCell its template creates,
 * with the item as BindingContext. Taps are attached only when the source is an IEnumerable of
 * FileAttachment. Each tap then sends the command a tuple of the item's index and a list of all
 * attachments.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SyreRa.Components.Layouts;

public class ItemsStack : StackLayout
{
    public System.Collections.IEnumerable ItemsSource
    {
        get => (System.Collections.IEnumerable)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create(nameof(ItemsSource), typeof(System.Collections.IEnumerable), typeof(ItemsStack), null, BindingMode.TwoWay, null, OnItemsSourceChanged);

    private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var itemsStack = bindable as ItemsStack;

        itemsStack?.SetItems();
    }

    public DataTemplate ItemTemplate
    {
        get => (DataTemplate)GetValue(ItemTemplateProperty);
        set => SetValue(ItemTemplateProperty, value);
    }

    /// <summary>
    /// Shares OnItemsSourceChanged with ItemsSource, so the children are built once both are set,
    /// in either order.
    /// </summary>
    public static readonly BindableProperty ItemTemplateProperty =
        BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsStack), null, BindingMode.TwoWay, null, OnItemsSourceChanged);


    private static void OnItemSelectedCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var itemsStack = bindable as ItemsStack;

        itemsStack?.AttachTapCommands();
    }

    public System.Windows.Input.ICommand ItemSelectedCommand
    {
        get => (System.Windows.Input.ICommand)GetValue(ItemSelectedCommandProperty);
        set => SetValue(ItemSelectedCommandProperty, value);
    }
    public static readonly BindableProperty ItemSelectedCommandProperty =
        BindableProperty.Create(nameof(ItemSelectedCommand), typeof(System.Windows.Input.ICommand), typeof(ItemsStack), null, BindingMode.TwoWay, null, OnItemSelectedCommandChanged);

    public void SetItems()
    {
        if (ItemTemplate != null && ItemsSource != null && Children != null)
        {
            // Clears before adding, so an empty source leaves the layout with no children.
            Children.Clear();

            foreach (var item in ItemsSource)
            {
                if (ItemTemplate is DataTemplateSelector dataTemplateSelector)
                {
                    var dataTemplate = dataTemplateSelector.SelectTemplate(item, null);
                    // The template content is expected to be a ViewCell; its View is added, not
                    // the cell itself.
                    var viewCell = dataTemplate.CreateContent() as ViewCell;
                    viewCell.View.BindingContext = item;
                    Children.Add(viewCell.View);
                }
                else
                {
                    var viewCell = ItemTemplate.CreateContent() as ViewCell;
                    viewCell.View.BindingContext = item;
                    Children.Add(viewCell.View);
                }
            }
            // Taps are attached only after every child exists, so the indices line up with the
            // items.
            if (ItemSelectedCommand != null) AttachTapCommands();
        }
    }

    private void AttachTapCommands()
    {
        if (ItemsSource == null || ItemSelectedCommand == null) return;

        // Only a FileAttachment sequence gets taps; any other source leaves the children without
        // tap handling.
        if (ItemsSource is not IEnumerable<SyreRa.Core.Entities.Responses.Comments.FileAttachment> fileAttachments) return;

        // Counts children in order; SetItems adds one child per item, so the index equals the
        // item's position.
        int attachmentIndex = 0;
        foreach (var view in Children)
        {
            var gestureRecognizer = new TapGestureRecognizer
            {
                Command = ItemSelectedCommand,
                CommandParameter = (attachmentIndex, fileAttachments.ToList())
            };

            view.GestureRecognizers.Add(gestureRecognizer);

            attachmentIndex++;
        }
    }
}
