using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Content;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Android;
using SyreRa.Api;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs
{
    /// <summary>
    /// Jobs share the app's singletons (the container, Application.Current), so they run one at a
    /// time.
    /// </summary>
    [CollectionDefinition("Jobs", DisableParallelization = true)]
    public class JobsCollection
    {
    }

    /// <summary>
    /// One run of the program as a user meets it: the back-end stand-in started on 127.0.0.1 with
    /// data the test writes, then the app started through MainActivity as host/ does.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "syrera-job-" + Guid.NewGuid().ToString("N"));
        private readonly string _previousDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly string _dataFile;

        public WebApplication Server { get; private set; }

        public MainActivity Activity { get; private set; }

        /// <summary>
        /// Starts the server with the sample data, as changed by <paramref name="editData"/>, and the
        /// app on a device with no stored user.
        /// </summary>
        public AppRun(Action<JObject> editData = null)
        {
            Directory.CreateDirectory(_folder);
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(RepositoryRoot(), "stubs", "Api", "sample-data.json")));
            editData?.Invoke(data);
            _dataFile = Path.Combine(_folder, "data.json");
            File.WriteAllText(_dataFile, data.ToString());

            // Polling instead of one inotify instance per server start, which the machine caps.
            Environment.SetEnvironmentVariable("DOTNET_USE_POLLING_FILE_WATCHER", "1");
            Server = ApiServer.Start(new[] { "--urls", "http://127.0.0.1:0", "--data", _dataFile });
            Environment.SetEnvironmentVariable("SYRERA_API_URL", Server.Urls.First());
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            global::Android.App.Application.Manifest = new global::Android.Content.PM.PackageInfo { PackageName = "com.syrera.app", VersionName = "1.0.0", VersionCode = 1 };

            Launch();
        }

        /// <summary>
        /// Closes the app and starts it again from the launcher, keeping what it stored.
        /// </summary>
        public void Relaunch()
        {
            Close();
            Launch();
        }

        /// <summary>
        /// Closes the app, restarts the server on its address as a new instance of the data it was
        /// started with (the tokens it issued are gone), and starts the app again, keeping what the
        /// app stored.
        /// </summary>
        public void RelaunchWithARestartedServer()
        {
            Close();
            string url = Server.Urls.First();
            Server.StopAsync().GetAwaiter().GetResult();
            Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
            Server = ApiServer.Start(new[] { "--urls", url, "--data", _dataFile });
            Launch();
        }

        /// <summary>
        /// The page on screen: the top modal page or the main page, down through navigation and
        /// tabbed pages.
        /// </summary>
        public Page CurrentPage => PagesOnScreen().LastOrDefault();

        /// <summary>
        /// The top modal page or the main page, then each container's current page, read on the
        /// main thread so that no page is seen half set.
        /// </summary>
        public IEnumerable<Page> PagesOnScreen()
        {
            var pages = new List<Page>();
            OnMain(() =>
            {
                Page page = Xamarin.Forms.Application.Current?.MainPage;
                if (page?.Navigation.ModalStack.Count > 0)
                    page = page.Navigation.ModalStack.Last();
                for (; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                    pages.Add(page);
            });
            return pages;
        }

        /// <summary>
        /// Waits until a <typeparamref name="T"/> is on screen and has loaded.
        /// </summary>
        public async Task<T> WaitForPageAsync<T>(int seconds = 20) where T : Page
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                T page = PagesOnScreen().OfType<T>().FirstOrDefault();
                if (page != null && !(page.BindingContext is MvvmHelpers.BaseViewModel { IsBusy: true }))
                    return page;
                await Task.Delay(100);
            }

            throw new TimeoutException($"{typeof(T).Name} did not show; on screen: {CurrentPage?.GetType().Name}");
        }

        /// <summary>
        /// Waits until the condition holds: the app works on its own threads. On a timeout it names
        /// <paramref name="what"/>, the dialogs shown and the errors reported.
        /// </summary>
        public static async Task Until(Func<bool> condition, string what = "The condition", int seconds = 20)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException(what + " did not hold in time. Shown: " + string.Join(" | ", ((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).Shown)
                        + " Errors: " + string.Join(" | ", Microsoft.AppCenter.Crashes.Crashes.Errors.Select(e => e.Exception.Message)));
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// The element the user sees under <paramref name="automationId"/> on the current page.
        /// </summary>
        public Element Find(string automationId) => Find(CurrentPage, automationId)
            ?? throw new InvalidOperationException($"No '{automationId}' on {CurrentPage?.GetType().Name}");

        /// <summary>
        /// The native view that a touch on <paramref name="element"/> reaches: the view of its
        /// renderer, or of the nearest element around it that has one.
        /// </summary>
        public static global::Android.Views.View NativeView(Element element)
        {
            for (; element != null; element = element.Parent)
                if (element is VisualElement visual && Xamarin.Forms.Platform.Android.Platform.GetRenderer(visual) is { } renderer)
                    return renderer.View;
            throw new InvalidOperationException("No renderer takes the touch");
        }

        /// <summary>
        /// Types into the field, then taps the button, as a user would.
        /// </summary>
        public void Type(string automationId, string text) => OnMain(() => ((InputView)Find(automationId)).Text = text);

        public void Tap(string automationId) => OnMain(() => ((IButtonController)Find(automationId)).SendClicked());

        /// <summary>
        /// Runs the command as a tap on its element does, once it is enabled: a command ignores a
        /// tap while its page is busy. The check and the tap are one piece of main-thread work.
        /// </summary>
        public static Task TapWhenEnabledAsync(System.Windows.Input.ICommand command, object parameter = null) =>
            Until(() => TapIf(() => command.CanExecute(parameter), () => command.Execute(parameter)), "The tap");

        /// <summary>
        /// Whether the element shows: it and every element around it are visible.
        /// </summary>
        public static bool Shows(Element e) => e is not VisualElement v || (v.IsVisible && Shows(e.Parent));

        /// <summary>
        /// Taps when <paramref name="ready"/> holds, checked and tapped in one piece of main-thread
        /// work; says whether it tapped.
        /// </summary>
        public static bool TapIf(Func<bool> ready, Action tap)
        {
            bool tapped = false;
            OnMain(() =>
            {
                tapped = ready();
                if (tapped)
                    tap();
            });
            return tapped;
        }

        /// <summary>
        /// Runs a user's action on the main thread, where a tap runs on the device, so that the
        /// work it starts resumes there too.
        /// </summary>
        public static void OnMain(Action action) => Device.BeginInvokeOnMainThread(action);

        /// <summary>
        /// Signs in on the sign-in page and waits for the main tabs.
        /// </summary>
        public async Task<Page> SignInAsync<TLanding>(string email, string password) where TLanding : Page
        {
            await WaitForPageAsync<SyreRa.UI.Pages.Auth.SignInPage>();
            Type("emailEntry", email);
            Type("passwordEntry", password);
            Tap("signInAction");
            return await WaitForPageAsync<TLanding>();
        }

        public void Dispose()
        {
            Close();
            // On a device the app's listeners end with its process. Here they would hold this run's
            // whole app, and run its work at each network change, for the rest of the test run.
            typeof(Connectivity).GetField("ConnectivityChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // Pages of this run stay subscribed to the app's messages until they are collected.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Server.StopAsync().GetAwaiter().GetResult();
            Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previousDataHome);
            // The app's background fetches may still store into this run's folder, as they would
            // on a device, so it is removed when the test process ends.
            string folder = _folder;
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (IOException)
                {
                }
            };
        }

        private void Launch()
        {
            Activity = new MainActivity { Intent = new Intent(Intent.ActionMain) };
            Activity.PerformCreate(null);
            Activity.PerformStart();
            Activity.PerformResume();
        }

        private void Close()
        {
            Activity.PerformPause();
            Activity.PerformStop();
            Activity.PerformDestroy();
        }

        private static Element Find(Element root, string automationId)
        {
            if (root == null)
                return null;
            if (root.AutomationId == automationId)
                return root;

            IEnumerable<Element> children = ((IElementController)root).LogicalChildren;
            return children.Select(child => Find(child, automationId)).FirstOrDefault(found => found != null);
        }

        private static string RepositoryRoot([CallerFilePath] string sourceFile = "")
        {
            string folder = Path.GetDirectoryName(sourceFile);
            while (!File.Exists(Path.Combine(folder, "SyreRa.sln")))
                folder = Path.GetDirectoryName(folder);
            return folder;
        }
    }
}
