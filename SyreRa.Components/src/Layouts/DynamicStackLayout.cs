/*
 * StackLayout that builds one child view per ItemsSource item from ItemTemplate. The views are
 * built off the UI thread while a spinner is shown, with an optional thin separator after each
 * item. A change to ItemsSource starts a task that runs SetItems, and a semaphore makes builds run
 * one after another. SetItems clears the children and shows the indicator on the main thread, then
 * creates the views inside Task.Run. Back on the main thread it adds them, attaches a tap to each
 * child that runs ItemSelectedCommand, and removes the indicator. Setting ItemSelectedCommand
 * later re-attaches taps to the existing children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Extensions;
using Xamarin.Forms;

namespace SyreRa.Components.Layouts;

public class DynamicStackLayout : StackLayout
{
    /// <summary>
    /// A single spinner view reused by every build: it is added at the start of a build and removed
    /// once the views are in.
    /// </summary>
    private readonly View _activityIndicator;
    /// <summary>
    /// Tags separator BoxViews; AttachTapCommands filters logical children by this id.
    /// </summary>
    private const string LineSeperatorAutomationId = "lineSeperator";
    /// <summary>
    /// A cold task: the constructor creates it unstarted, and OnItemsSourceChanged starts it or
    /// replaces it.
    /// </summary>
    private Task? _itemsBuilderTask;
    /// <summary>
    /// Has a count of one, so only one SetItems call holds it at a time.
    /// </summary>
    private readonly SemaphoreSlim _setItemsLock = new SemaphoreSlim(1, 1);

    public DynamicStackLayout()
    {
        _activityIndicator = new StackLayout
        {
            HeightRequest = 74,
            Padding = new Thickness(0, 12, 0, 12),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            BackgroundColor = (Color)Application.Current!.Resources["Color10"],
            Children =
            {
                new ActivityIndicator
                {
                    IsRunning = true,
                    Color = (Color)Application.Current.Resources["Color03"],
                    BackgroundColor = (Color)Application.Current.Resources["Color10"],
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            }
        };

        // The wrapped lambda is async, so the outer task completes at the lambda's first await,
        // not when SetItems ends. Waiting on a running build is handled by _setItemsLock instead.
        _itemsBuilderTask = new Task(async () => await SetItems());
    }

    public bool IsSeparatorVisible
    {
        get => (bool)GetValue(IsSeparatorVisibleProperty);
        set => SetValue(IsSeparatorVisibleProperty, value);
    }

    /// <summary>
    /// Defaults to true, so separators are drawn unless this is turned off.
    /// </summary>
    public static readonly BindableProperty IsSeparatorVisibleProperty =
        BindableProperty.Create(nameof(IsSeparatorVisible), typeof(bool), typeof(DynamicStackLayout), true, BindingMode.TwoWay);

    public System.Collections.IEnumerable ItemsSource
    {
        get => (System.Collections.IEnumerable)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create(nameof(ItemsSource), typeof(System.Collections.IEnumerable), typeof(DynamicStackLayout), null, BindingMode.TwoWay, null, OnItemsSourceChanged);

    private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Returns early for the same reference and for a non-null but empty source. Assigning an
        // empty list therefore leaves the previously built children in place. The count enumerates
        // the whole source.
        if (oldValue == newValue || (newValue != null && ((System.Collections.IEnumerable)newValue).Cast<object>().Count() == 0)) return;

        if (bindable is not DynamicStackLayout itemsStack) return;
        // A null source clears the children at once, on the calling thread, without starting a
        // build.
        if (itemsStack.ItemsSource == null)
        {
            itemsStack.Children.Clear();
            return;
        }

        // A Task can be started only once, so one already started (finished or still running) is
        // replaced with a fresh task before Start.
        if (itemsStack._itemsBuilderTask.Status != TaskStatus.Created) itemsStack._itemsBuilderTask = new Task(async () => await itemsStack.SetItems());
        itemsStack._itemsBuilderTask.Start();
    }

    public DataTemplate ItemTemplate
    {
        get => (DataTemplate)GetValue(ItemTemplateProperty);
        set => SetValue(ItemTemplateProperty, value);
    }

    /// <summary>
    /// Has no change callback, so a new template is used only at the next ItemsSource change.
    /// </summary>
    public static readonly BindableProperty ItemTemplateProperty =
        BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsStack), null, BindingMode.TwoWay);


    /// <summary>
    /// Any exception from re-attaching taps is written to the console rather than thrown to the
    /// caller that set the property.
    /// </summary>
    private static void OnItemSelectedCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        try
        {
            var itemsStack = bindable as DynamicStackLayout;

            itemsStack?.AttachTapCommands();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    public System.Windows.Input.ICommand ItemSelectedCommand
    {
        get => (System.Windows.Input.ICommand)GetValue(ItemSelectedCommandProperty);
        set => SetValue(ItemSelectedCommandProperty, value);
    }

    public static readonly BindableProperty ItemSelectedCommandProperty =
        BindableProperty.Create(nameof(ItemSelectedCommand), typeof(System.Windows.Input.ICommand), typeof(DynamicStackLayout), null, BindingMode.TwoWay, null, OnItemSelectedCommandChanged);

    /// <summary>
    /// This runs on a background task, so every change to Children goes through the main thread.
    /// A call that arrives while a build is running waits for it, then builds the current source.
    /// </summary>
    private async Task SetItems()
    {
        // The lock is released in the finally block, including on the early return for an empty
        // source.
        await _setItemsLock.WaitAsync();
        try
        {
            var viewCellsToAdd = new List<View>();

            // With no template nothing is built, and the existing children are left as they were.
            if (ItemTemplate != null && ItemsSource != null && Children != null)
            {
                // The source is counted again because it may have emptied between the change
                // callback and this run.
                if (ItemsSource.Cast<object>().Count() == 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Children.Clear();
                    });
                    return;
                }

                // BeginInvokeOnMainThread queues the action and returns at once, so the build
                // below can start before the clear has run.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Children.Clear();
                    Children.Add(_activityIndicator);
                });

                // A DataTemplateSelector picks a template for each item; otherwise one template
                // serves every item. Only content that is a ViewCell yields a view, and other
                // content is skipped.
                await Task.Run(() =>
                {
                    foreach (var item in ItemsSource)
                    {
                        if (ItemTemplate is DataTemplateSelector dataTemplateSelector)
                        {
                            var dataTemplate = dataTemplateSelector.SelectTemplate(item, null!);
                            if (dataTemplate.CreateContent() is ViewCell viewCell)
                            {
                                {
                                    SetBindingContextAndAddViewCell(viewCellsToAdd, viewCell, item);
                                }
                            }
                        }
                        else
                        {
                            if (ItemTemplate!.CreateContent() is ViewCell viewCell)
                            {
                                {
                                    SetBindingContextAndAddViewCell(viewCellsToAdd, viewCell, item);
                                }
                            }
                        }

                        // A separator follows every item, including the last, so three items give
                        // six views.
                        if (IsSeparatorVisible)
                        {
                            viewCellsToAdd.Add(new BoxView()
                            {
                                AutomationId = LineSeperatorAutomationId,
                                HeightRequest = 0.5,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                BackgroundColor = (Color)Application.Current!.Resources["Color07"]
                            });
                        }
                    }
                });

                // All views are added in one main-thread action. Taps are attached before the
                // indicator is removed.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Children.AddRange(viewCellsToAdd);
                    AttachTapCommands();
                    Children.Remove(_activityIndicator);
                });
            }
        }
        catch (Exception)
        {
            return;
        }
        finally
        {
            _setItemsLock.Release();
        }
    }

    /// <summary>
    /// The cell's View, not the cell, goes into the layout, with the item as its BindingContext.
    /// </summary>
    private void SetBindingContextAndAddViewCell(List<View> viewCellsToAdd, ViewCell viewCell, object bindingContext)
    {
        viewCell.View.BindingContext = bindingContext;
        viewCellsToAdd.Add(viewCell.View);
    }

    /// <summary>
    /// For each child, the views inside it stop taking input, and the child gets exactly one tap
    /// recognizer that runs ItemSelectedCommand with the child's BindingContext.
    /// </summary>
    private void AttachTapCommands()
    {
        if (ItemsSource == null || ItemSelectedCommand == null) return;
        foreach (var view in Children)
        {
            var newLogicalChildren = view.LogicalChildren.Where(x => x.AutomationId != LineSeperatorAutomationId);
            foreach (var child in newLogicalChildren)
            {
                if (child is View childView)
                {
                    childView.GestureRecognizers.Clear();
                    // Clearing recognizers and making inner views input-transparent keeps them
                    // from taking taps meant for the whole item.
                    childView.InputTransparent = true;
                }
            }

            var gestureRecognizer = new TapGestureRecognizer();
            gestureRecognizer.Tapped += (sender, args) =>
            {
                // The command is read when the tap happens, so a later command change applies to
                // existing recognizers, and a null command does nothing.
                ItemSelectedCommand?.Execute(view.BindingContext);
            };
            // Clearing before adding keeps repeated calls from stacking handlers on the same view.
            view.GestureRecognizers.Clear();
            view.GestureRecognizers.Add(gestureRecognizer);
        }
    }
}
