/*
 * Hosts a set of tab view models in one page: a row of TabHeader controls in ButtonGrid chooses
 * which tab's templated view is shown in Presenter. Binding or changing Tabs goes through
 * OnTabsSourceChanged and OnTabsChanged into UpdateBoundPage, which orders TabItems, and then into
 * UpdateViews, which rebuilds the headers and picks a tab to show. _currentTab is the shared
 * state: a header sets it, and the appearing, disappearing, tap and app-state handlers read it to
 * run that tab's commands and Load. Appearing subscribes to app-state messages and disappearing
 * unsubscribes from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Autofac;
using SyreRa.Components.Tabs;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Initializers;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.EventArgs;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.ViewModels;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedContentPage
    {
        #region Fields

        /// <summary>
        /// One-way bindable collection whose change callback rewires the CollectionChanged handler
        /// and rebuilds the headers.
        /// </summary>
        public static readonly BindableProperty TabsProperty = BindableProperty.Create(propertyName: nameof(Tabs),
            returnType: typeof(ObservableRangeCollection<CustomTabViewModel>), declaringType: typeof(TabbedContentPage),
            defaultValue: default, defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnTabsSourceChanged);

        public static readonly BindableProperty RetryCommandProperty = BindableProperty.Create(nameof(RetryCommand),
            returnType: typeof(ICommand), declaringType: typeof(TabbedContentPage), defaultValue: default(ICommand));

        /// <summary>
        /// Tab whose view sits in Presenter; InitializeTappedHeader sets it, and a tap on an
        /// out-of-range header leaves it as it was.
        /// </summary>
        private CustomTabViewModel _currentTab;

        /// <summary>
        /// Set on the first appearance that is not blocked by the offline screen; nothing in this
        /// file resets it.
        /// </summary>
        private bool _loadDataCalled;

        #endregion Fields

        #region Constructors

        public TabbedContentPage()
        {
            InitializeComponent();

            // TabItems is assigned after InitializeComponent, so a Tabs change raised during that
            // call finds TabItems null, and UpdateBoundPage returns.
            TabItems = new List<TabItem>();
            NavigationPage.SetBackButtonTitle(this, String.Empty);
        }

        #endregion Constructors

        #region Properties

        public ICommand AppearingCommand { get; set; }

        public ICommand DisappearingCommand { get; set; }

        public ICommand RetryCommand
        {
            get => (ICommand) GetValue(RetryCommandProperty);
            set => SetValue(RetryCommandProperty, value);
        }

        public ObservableRangeCollection<CustomTabViewModel> Tabs
        {
            get => (ObservableRangeCollection<CustomTabViewModel>) GetValue(TabsProperty);
            set => SetValue(TabsProperty, value);
        }

        protected IContainer Container => CoreInitializer.Container;

        private List<TabItem> TabItems { get; }

        #endregion Properties

        #region Methods

        protected override void OnAppearing()
        {
            base.OnAppearing();

            AppearingCommand?.Execute(null);

            SubscribeToPageEvents();

            if (!_loadDataCalled)
            {
                var templatedView = _currentTab?.TemplatedView;
                // The flag below is set even when no tab was current yet, which leaves both
                // commands unrun.
                var navigatingViewModel = templatedView?.Model as INavigatingViewModel;

                if (navigatingViewModel?.ShowOfflineNotSupportedScreen == true)
                    return;

                var appearingCommand = templatedView?.AppearingCommand;

                appearingCommand?.Execute(null);

                var loadCommand = navigatingViewModel?.Load;

                // Skips a second run when the view's appearing command is the same instance as the
                // view model's Load.
                if (appearingCommand != loadCommand)
                    loadCommand?.Execute(null);
                _loadDataCalled = true;
            }

            // Content already shown is left alone, so the tab the user picked survives a return to
            // the page.
            if (Presenter.Content?.GetType().ToString().IsPopulated() == true)
                return;

            // With no tabs, UpdateViews clears the headers; with one, its view is shown without
            // headers; otherwise the first header is selected.
            switch (Tabs.Count)
            {
                case 0:
                    UpdateViews();

                    break;

                case 1:
                    SetOnlyTabAsActive();

                    break;

                default:
                    SetFirstTabAsActive();

                    break;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            DisappearingCommand?.Execute(null);
            // Tells the shown tab's view that it has gone; the unsubscribe pairs with
            // SubscribeToPageEvents in OnAppearing.
            _currentTab?.TemplatedView?.DisappearingCommand?.Execute(null);

            MessagingCenter.Instance.Unsubscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged");
        }

        /// <summary>
        /// Rebuilds this page's header list from its whole collection, whichever tabs were added
        /// or removed.
        /// </summary>
        private void OnTabsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateBoundPage(Tabs);
        }

        /// <summary>
        /// Ignores non-page targets and null values; in either case it returns before any handler
        /// is detached or attached. Moves the page's CollectionChanged handler from the old
        /// collection to the new one.
        /// </summary>
        private static void OnTabsSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (!(bindable is TabbedContentPage page) || !(newvalue is ObservableRangeCollection<CustomTabViewModel>
                newItem))
                return;

            if (oldvalue is ObservableRangeCollection<CustomTabViewModel> oldItem)
                oldItem.CollectionChanged -= page.OnTabsChanged;
            newItem.CollectionChanged += page.OnTabsChanged;

            if (newItem.Any())
                page.UpdateBoundPage(newItem);
        }

        /// <summary>
        /// Rebuilds this page's header list from the given tabs. Exits early on null or empty
        /// input, so a collection cleared for a reload keeps its headers and shown tab (with its
        /// retry, should the reload fail) until the new tabs come.
        /// </summary>
        private void UpdateBoundPage(IList items)
        {
            if (items == null || items.Count == 0 || TabItems == null)
                return;

            TabItems.Clear();

            foreach (var item in items)
            {
                // Stops at the first item that is not a CustomTabViewModel, so later items get no
                // header.
                if (!(item is CustomTabViewModel tabViewModel))
                    break;

                var tabItem = new TabItem(tabViewModel.TabHeader, tabViewModel.TemplatedView as View);

                // Insertion by position gives ordered headers from unordered input: positions 2,
                // 0, 1 go Add [A], Insert(0) [B, A], Insert(1) [B, C, A].
                if (tabViewModel.TabPosition < TabItems.Count)
                    TabItems.Insert(tabViewModel.TabPosition, tabItem);
                else
                    TabItems.Add(tabItem);
            }

            UpdateViews();
        }

        private void OnHeaderTapped(object sender, EventArgs e)
        {
            var tab = (TabHeader) sender;

            InitializeTappedHeader(tab);

            (_currentTab.TemplatedView.Model as INavigatingViewModel)?.Load?.Execute(null);
        }

        private void InitializeTappedHeader(TabHeader header)
        {
            header.IsCurrent = true;

            // Only one header shows as current: the tapped one is set and every other TabHeader in
            // the grid is cleared.
            foreach (var control in ButtonGrid.Children.Where(c => c is TabHeader && c != header))
                ((TabHeader) control).IsCurrent = false;

            // TabPosition comes from the header's index in TabItems, so this check keeps a stale
            // header from indexing past Tabs.
            if (header.TabPosition >= 0 && Tabs.Count > header.TabPosition)
            {
                _currentTab = Tabs[header.TabPosition];

                var contentView = (View) _currentTab.TemplatedView;

                // Fill-and-expand makes the tab view take the whole presenter area.
                contentView.VerticalOptions = LayoutOptions.FillAndExpand;
                contentView.HorizontalOptions = LayoutOptions.FillAndExpand;

                Presenter.Content = contentView;
            }
        }

        private void SetFirstTabAsActive()
        {
            var header = (TabHeader) ButtonGrid.Children[0];

            header.IsCurrent = true;

            InitializeTappedHeader(header);
        }

        private void SetOnlyTabAsActive()
        {
            // Prefers the current tab and falls back to the first; when neither has a view, an
            // error screen is shown instead.
            var content = _currentTab?.TemplatedView ?? Tabs.FirstOrDefault()?.TemplatedView;

            Presenter.Content = content == null
                ? new TemplatedContentView
                {
                    ShowErrorScreen = true
                }
                : (View) content;
        }

        private void SubscribeToPageEvents()
        {
            MessagingCenter.Instance.Subscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged",
                (s, e) =>
                {
                    // On foreground, the current tab reloads when it has no Load or its Load can
                    // run now.
                    if (e.AppState.Equals(AppState.Foreground))
                    {
                        if (_currentTab == null)
                            return;

                        if (_currentTab.TemplatedView.Model is INavigatingViewModel navigatingViewModel
                            &&
                            (navigatingViewModel.Load == null || navigatingViewModel.Load.CanExecute(null)))
                            navigatingViewModel.Load?.Execute(null);
                    }

                    // Any state other than Background ends here, so a foreground message does not
                    // reach the timer loop.
                    if (!e.AppState.Equals(AppState.Background))
                        return;

                    // On background, every tab whose BindingContext is a time-clock view model is
                    // told to stop its timer.
                    foreach (var templatedContentView in Tabs)
                    {
                        var currentViewModel =
                            ((View) templatedContentView.TemplatedView).BindingContext as
                            INewTimeClockViewModel;

                        if (currentViewModel != null)
                            currentViewModel.ShouldContinueTimeClockTimer = false;
                    }
                });
        }

        private void UpdateViews()
        {
            // Handlers are detached before the headers are removed, so the discarded headers no
            // longer call back into this page.
            foreach (var tabHeader in ButtonGrid.Children.Where(c => c is TabHeader))
                ((TabHeader) tabHeader).HeaderTapped -= OnHeaderTapped;

            ButtonGrid.Children.Clear();

            // Blank content makes the OnAppearing check fail, so a tab is chosen again when no
            // header below is current.
            Presenter.Content = new StackLayout();

            // The header row is shown only when there are at least two tabs.
            ButtonGrid.IsVisible = TabItems.Count > 1;

            ButtonGrid.ColumnDefinitions.Clear();

            if (TabItems.IsEmpty())
                return;

            var tabSelected = false;

            foreach (var tabItem in TabItems)
            {
                // Each tab gets an equal star column; three tabs give three columns, each a third
                // of the width.
                ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = GridLength.Star
                });

                var tabItemPosition = TabItems.IndexOf(tabItem);

                var tabHeader = new TabHeader
                {
                    HeaderText = tabItem.HeaderText,
                    HeaderTextColor = (Color) Application.Current.Resources["DarkTextGrayColor"],
                    HeaderTextFontSize = 14,
                    HeaderUnderlineColor = (Color) Application.Current.Resources["PrimaryBlue"],
                    HeaderUnderlineThickness = 2,
                    HeaderUnderlineWidth = 200,
                    TabPosition = tabItemPosition,
                    IsCurrent = tabItem.IsCurrent
                };

                if (tabItem.IsCurrent)
                    tabSelected = true;

                tabHeader.HeaderTapped += OnHeaderTapped;

                ButtonGrid.Children.Add(tabHeader, tabItemPosition, 0);
            }

            if (tabSelected)
                return;

            // With no header marked current, the count of Tabs, not TabItems, decides between the
            // one-tab view and selecting the first header.
            if (Tabs.Count == 1)
                SetOnlyTabAsActive();
            else
                SetFirstTabAsActive();
        }

        #endregion Methods
    }
}
