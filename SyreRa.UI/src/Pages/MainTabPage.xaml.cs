/*
 * A Xamarin.Forms tabbed shell builds its tab children from the names held by a shared view model
 * and orders them with its own string comparer. Each tab is a NavigationPage around a content page
 * that the navigation helper creates for a given view-model interface. Both the model and the
 * helper are resolved from the Autofac container. When the user switches tabs, the new index goes
 * back to the model as its default position; on iOS, changes to that position select the matching
 * tab. Sleep and resume are broadcast through MessagingCenter, and resume can reload the model
 * once enough time has passed since the last sleep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects;
using SyreRa.UI.Entities.EventArgs;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class MainTabPage : TabbedPage,
        IAppStateAware, IComparer<string>, IBaseAppView<IMainTabPageViewModel>
    {
        #region Private Members

        /// <summary>
        /// Sorted names that the current Children were built from; a new set of names is checked
        /// against it so an unchanged set skips the rebuild.
        /// </summary>
        private List<string> _currentPageNames;
        /// <summary>
        /// Stays true until the first OnCurrentPageChanged call with a non-null page; that call
        /// only updates the helper and the iOS icon and records no position.
        /// </summary>
        private bool _isInitialPage = true;
        /// <summary>
        /// Null until the first sleep; a lifted comparison against null is false, so a resume
        /// without a prior sleep goes on to the checks.
        /// </summary>
        private DateTime? _lastSleepTime;
        /// <summary>
        /// Index last reported to the model; it starts at 0 and on Android picks the tab that is
        /// sent disappearing when the user leaves it.
        /// </summary>
        private int _previousPageIndex;
        /// <summary>
        /// Most recently built projects tab, whose Popped event disposes the pages popped off it.
        /// </summary>
        private NavigationPage _projectsNavigationPage;

        #endregion Private Members

        #region Constructor

        public MainTabPage()
        {
            InitializeComponent();
            // Starts empty, so the first non-empty names collection always differs from it and
            // builds the tabs.
            _currentPageNames = new List<string>();
            
            // Must be resolved before the tabs are built below, because every page builder creates
            // its content through this helper.
            NavigationHelper = CoreInitializer.Container.Resolve<INavigationHelper>();
            
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            // Tabs are built from the names the shared model already holds (a notification's new
            // app keeps them), then each time the names collection changes.
            Model.TabPageNames.CollectionChanged += OnCollectionChanged;
            // Passing null args works because the handler reads Model.TabPageNames directly and
            // ignores the event args.
            OnCollectionChanged(this, null);
            Model.PropertyChanged += OnModelPropertyChanged;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Resolved from the container on every access rather than stored; the constructor
        /// subscribes its handlers to the instance returned at that time.
        /// </summary>
        public IMainTabPageViewModel Model => CoreInitializer.Container.Resolve<IMainTabPageViewModel>();
        public ICommand AppearingCommand { get; set; }

        public ICommand DisappearingCommand { get; set; }
        #endregion Public Properties

        #region Public Methods

        public void DisposePage()
        {
        }

        #region EventHandlers

        /// <summary>
        /// Raised only on iOS, with the newly selected child page as the argument.
        /// </summary>
        public event EventHandler<Page> UpdateTabIcon;

        #endregion EventHandlers

        #endregion Public Methods

        object IBaseAppView.Model => Model;

        #region Private Properties

        private INavigationHelper NavigationHelper { get; }

        #endregion Private Properties

        #region IComparer

        /// <summary>
        /// Earlier checks win, so names sort as ProjectsPage, TimeClockPageNative,
        /// CommunicationsPage, TaskPage, ContactsPage, MoreTabsPage, Settings, ProjectsPageSingle,
        /// and CommunicationsPageSingle sorts after all of these. For example, Compare("TaskPage",
        /// "ContactsPage") passes the first six checks and returns -1 at the TaskPage test. Names
        /// not listed compare equal to each other, so their relative order after List.Sort is not
        /// fixed.
        /// </summary>
        public int Compare(string x, string y)
        {
            if (x == y)
                return 0;

            if (x == "ProjectsPage")
                return -1;

            if (y == "ProjectsPage")
                return 1;

            if (x == "TimeClockPageNative")
                return -1;

            if (y == "TimeClockPageNative")
                return 1;

            if (x == "CommunicationsPage")
                return -1;

            if (y == "CommunicationsPage")
                return 1;

            if (x == "TaskPage")
                return -1;

            if (y == "TaskPage")
                return 1;

            if (x == "ContactsPage")
                return -1;

            if (y == "ContactsPage")
                return 1;

            if (x == "MoreTabsPage")
                return -1;

            if (y == "MoreTabsPage")
                return 1;

            if (x == "Settings")
                return -1;

            if (y == "Settings")
                return 1;

            if (x == "ProjectsPageSingle")
                return -1;

            if (y == "ProjectsPageSingle")
                return 1;

            if (x == "CommunicationsPageSingle")
                return 1;

            return 0;
        }

        #endregion IComparer

        #region IAppStateAware

        public async Task OnResumeApplicationAsync()
        {
            // Posted to the main thread, whereas the sleep broadcast is sent synchronously on the
            // calling thread.
            Device.BeginInvokeOnMainThread(() => MessagingCenter.Instance.Send(this, "AppStateChanged", new AppStateChangeEventArgs
            {
                AppState = AppState.Awake
            }));

            // Returns early while the last sleep is more recent than NeedsToRefreshTimeInSeconds.
            // With a threshold of N seconds, a sleep N−1 seconds ago skips the refresh, and a
            // sleep N+1 seconds ago continues to the checks.
            if (_lastSleepTime > DateTime.UtcNow - TimeSpan.FromSeconds(ClientConstants.NeedsToRefreshTimeInSeconds))
                return;

            // Each check that reports false stops the refresh; ConfigureAwait(true) resumes on the
            // captured context so Model.Load runs there.
            if (await Model.PerformInitialCheckForOfflineUsageAsync(true).ConfigureAwait(true) == false)
                return;

            if (await Model.IsUserValidatedAsync(false).ConfigureAwait(true) == false)
                return;

            // On resume only iOS reloads; on other platforms the method ends after the checks.
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (Model.Load.CanExecute(true))
                    Model.Load.Execute(true);
            }

            await Task.CompletedTask;
        }

        public async Task OnSleepApplicationAsync()
        {
            MessagingCenter.Instance.Send(this, "AppStateChanged", new AppStateChangeEventArgs
            {
                AppState = AppState.Sleep
            });

            // Recorded in UTC, which is the same clock the resume threshold is compared with.
            _lastSleepTime = DateTime.UtcNow;
            await Task.CompletedTask;
        }

        public async Task OnStartApplicationAsync()
        {
            // Unlike resume, start loads on every platform without time or validation checks.
            if (Model.Load.CanExecute(true))
                Model.Load.Execute(true);

            await Task.CompletedTask;
        }

        #endregion IAppStateAware

        #region Page Events

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance whenever the command allows it, not only the first time.
            if (Model.Load.CanExecute(true))
                Model.Load.Execute(true);
            
            NavigationPage.SetHasNavigationBar(this, false);

            if (CurrentPage.IsAssigned() == false)
                return;

            // The helper tracks the top of the selected tab's own navigation stack, which is the
            // page visible inside that tab.
            NavigationHelper.CurrentPage = CurrentPage.Navigation.NavigationStack.LastOrDefault();
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            if (CurrentPage.IsNull())
            {
                NavigationHelper.CurrentPage = null;
                return;
            }

            // Updated on every call, including the first, before any of the early returns below.
            NavigationHelper.CurrentPage = CurrentPage.Navigation.NavigationStack.LastOrDefault();

            if (_isInitialPage)
            {
                if (Device.RuntimePlatform == Device.iOS)
                    UpdateTabIcon?.Invoke(this, CurrentPage);

                _isInitialPage = false;
                return;
            }

            // On Android the inner page of the newly selected NavigationPage is sent appearing by
            // hand.
            if (CurrentPage is NavigationPage currentNavigationPage)
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    currentNavigationPage.CurrentPage.SendAppearing();
                }
            }

            Title = CurrentPage?.Title;

            if (Device.RuntimePlatform == Device.iOS)
                UpdateTabIcon?.Invoke(this, CurrentPage);

            // IndexOf gives -1 when CurrentPage is not among Children; that value is reported as 0
            // at the end.
            var newPageIndex = Children.IndexOf(CurrentPage);

            // When the selection already matches the model, the method returns without reporting.
            // This is the case when the iOS property handler sets CurrentPage from
            // DefaultPosition, so the model is not updated again. Example: DefaultPosition 2, tab
            // 2 selected, return.
            if (Model.DefaultPosition == newPageIndex)
                return;

            if (_previousPageIndex == newPageIndex)
                return;

            // Bounds check, because Children may have been rebuilt with fewer tabs since
            // _previousPageIndex was stored.
            if (Device.RuntimePlatform == Device.Android)
                if (_previousPageIndex >= 0 && Children.Count > _previousPageIndex)
                {
                    if (Children[_previousPageIndex] is NavigationPage previousNavigationPage)
                    {
                        previousNavigationPage.SendDisappearing();
                        previousNavigationPage.CurrentPage?.SendDisappearing();
                    }
                }

            _previousPageIndex = newPageIndex;
            // Stores the index before reporting it; a -1 index is sent as 0.
            Model.UpdateDefaultPosition.Execute(newPageIndex == -1 ? 0 : newPageIndex);
        }

        private Page GetCommunicationsPage()
        {
            // Every builder wraps its content page in a NavigationPage with an icon and a title
            // translated by key.
            var contentPage = (Page)NavigationHelper.SetupModelAndGetView<ICommunicationsPageViewModel>(null);

            return new NavigationPage(contentPage)
            {
                IconImageSource = "Messages.png",
                Title = TranslateExtension.GetValue("Inbox", false, false)
            };
        }

        private Page GetContactsPage()
        {
            var contentPage = (Page)NavigationHelper.SetupModelAndGetView<IContactsPageViewModel>(null);

            return new NavigationPage(contentPage)
            {
                IconImageSource = "Contacts.png",
                Title = TranslateExtension.GetValue("Contacts", false, false)
            };
        }

        private Page GetMoreTabsPage()
        {
            // The More and Settings tabs both use IAppSettingsPageViewModel with Model.MoreItems;
            // only their icon and title differ.
            var contentPage = (Page)NavigationHelper.SetupModelAndGetView<IAppSettingsPageViewModel>(Model.MoreItems);

            return new NavigationPage(contentPage)
            {
                IconImageSource = "More.png",
                Title = TranslateExtension.GetValue("More", false, false)
            };
        }

        private Page GetNativeTimeClockPage()
        {
            var contentPage = (Page)NavigationHelper.SetupModelAndGetView<ITimeClockLandingPageViewModel>(null, null, true);

            return new NavigationPage(contentPage)
            {
                IconImageSource = "TimeClock.png",
                Title = TranslateExtension.GetValue("TimeClock", false, false)
            };
        }

        private Page GetProjectsPage()
        {
            Page contentPage;

            // A single-project client gets the overview of its one project under the ProjectsPage
            // name instead of the project list.
            if (Model.IsASingleProjectClient)
            {
                var dataTransfer = new ProjectOverviewDataTransfer
                {
                    ProjectBasicInfo = Model.SingleProjectInfo,
                    UserHasMultipleProjects = false
                };

                contentPage = (Page)NavigationHelper.SetupModelAndGetView<IProjectOverviewPageViewModel>(dataTransfer);
            }
            else
            {
                contentPage = (Page)NavigationHelper.SetupModelAndGetView<IProjectsPageViewModel>(null);
            }

            _projectsNavigationPage = new NavigationPage(contentPage)
            {
                IconImageSource = "Projects.png",
                Title = TranslateExtension.GetValue("Projects", false, false)
            };

            // Only the projects tab disposes its popped pages; the other tabs attach no Popped
            // handler.
            _projectsNavigationPage.Popped += ProjectsNavigationPage_Popped;

            return _projectsNavigationPage;
        }

        private Page GetSettingsPage()
        {
            var contentPage = (Page)NavigationHelper.SetupModelAndGetView<IAppSettingsPageViewModel>(Model.MoreItems);

            return new NavigationPage(contentPage)
            {
                IconImageSource = "Settings.png",
                Title = TranslateExtension.GetValue("Settings", false, false)
            };
        }

        private void ProjectsNavigationPage_Popped(object sender, NavigationEventArgs e)
        {
            // Popped pages that do not implement IBaseAppView are left alone.
            if (e.Page is IBaseAppView baseAppView)
                baseAppView.DisposePage();
        }

        private Page GetSingleCommunicationPage()
        {
            // Reads SingleProjectInfo without a null check; if it throws here, the exception is
            // caught during the tab rebuild and the error screen is shown.
            var dataTransfer = new ConversationsPageDataTransfer
            {
                IsSingleProjectUser = true,
                ProjectName = Model.SingleProjectInfo.Name,
                ProjectId = Model.SingleProjectInfo.ProjectId
            };

            var contentPage = (Page)NavigationHelper.SetupModelAndGetView<IConversationsPageViewModel>(dataTransfer);

            return new NavigationPage(contentPage)
            {
                IconImageSource = "Messages.png",
                Title = TranslateExtension.GetValue("Inbox", false, false)
            };
        }

        /// <summary>
        /// Builds the same overview as the single-client branch of GetProjectsPage, but the tab is
        /// not stored and has no Popped handler.
        /// </summary>
        private Page GetSingleProjectDetailsPage()
        {
            var dataTransfer = new ProjectOverviewDataTransfer
            {
                ProjectBasicInfo = Model.SingleProjectInfo,
                UserHasMultipleProjects = false
            };

            var contentPage = (Page)NavigationHelper.SetupModelAndGetView<IProjectOverviewPageViewModel>(dataTransfer);

            return new NavigationPage(contentPage)
            {
                IconImageSource = "Projects.png",
                Title = TranslateExtension.GetValue("Projects", false, false)
            };
        }

        private Page GetTasksPage()
        {
            var contentPage = (Page)NavigationHelper.SetupModelAndGetView<ITasksPageViewModel>(null);

            return new NavigationPage(contentPage)
            {
                IconImageSource = "Tasks.png",
                Title = TranslateExtension.GetValue("Tasks", false, false)
            };
        }

        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // An empty names collection leaves the existing tabs as they are instead of clearing
            // them.
            if (Model.TabPageNames.Any() == false)
                return;

            var newPageNames = Model.TabPageNames.ToList();
            newPageNames.Sort(this);

            // Skips the rebuild when the counts match and every new name is already present. For
            // example, current names [ProjectsPage, TaskPage] followed by new names that add
            // ContactsPage differ in count, so the tabs are rebuilt. The Children count check also
            // forces a rebuild after names with no matching case left fewer tabs than names.
            if (_currentPageNames.Count == newPageNames.Count && Children.Count == newPageNames.Count && newPageNames.TrueForAll(p => _currentPageNames.Contains(p)))
                return;

            // Recorded before the pages are built; if building fails, Children keep the old tabs.
            _currentPageNames = newPageNames;

            var newTabPages = new List<Page>();

            try
            {
                foreach (var name in newPageNames)
                {
                    // Names with no matching case produce no tab, so Children can end up shorter
                    // than the names list.
                    switch (name)
                    {
                        case "ProjectsPage":
                            newTabPages.Add(GetProjectsPage());
                            break;

                        case "CommunicationsPage":
                            newTabPages.Add(GetCommunicationsPage());
                            break;

                        case "MoreTabsPage":
                            newTabPages.Add(GetMoreTabsPage());
                            break;

                        case "TaskPage":
                            newTabPages.Add(GetTasksPage());
                            break;

                        case "TimeClockPageNative":
                            newTabPages.Add(GetNativeTimeClockPage());
                            break;

                        case "ContactsPage":
                            newTabPages.Add(GetContactsPage());
                            break;

                        case "ProjectsPageSingle":
                            newTabPages.Add(GetSingleProjectDetailsPage());
                            break;

                        case "CommunicationsPageSingle":
                            newTabPages.Add(GetSingleCommunicationPage());
                            break;

                        case "Settings":
                            newTabPages.Add(GetSettingsPage());
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Any exception from a builder aborts the whole rebuild and raises the model's
                // error screen flag.
                Model.ShowErrorScreen = true;
                return;
            }

            // Old tabs are removed before the new ones are added, so selection events may fire
            // against an empty or partly filled Children.
            Children.Clear();

            // Adds in one call when Children is a List<Page>; otherwise each page is added one at
            // a time.
            if (Children is List<Page> list)
                list.AddRange(newTabPages);
            else
                foreach (var item in newTabPages)
                    Children.Add(item);
        }

        private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Taken together, the first three checks mean only iOS acts, and only on
            // DefaultPosition changes.
            if (e.PropertyName == nameof(IMainTabPageViewModel.DefaultPosition) && Device.RuntimePlatform == Device.Android)
                return;

            if (Device.RuntimePlatform != Device.iOS)
                return;

            if (e.PropertyName != nameof(IMainTabPageViewModel.DefaultPosition))
                return;

            var position = Model.DefaultPosition;

            // Out-of-range positions are ignored; with 3 children, position 3 or -1 leaves the
            // selection unchanged.
            if (Children.Count <= position)
                return;

            if (position < 0)
                return;

            // Selecting the tab triggers OnCurrentPageChanged, which returns at its
            // DefaultPosition check because the index equals this position.
            CurrentPage = Children[position];
        }

        public void Dispose()
        {
        }

        #endregion Page Events
    }
}
