/*
 * Checks adding the contractor shortcut to the home screen from settings. The branding icon is
 * served by a local HTTP listener so the app can fetch it. At the current platform level the test
 * expects one pinned shortcut labelled with the contractor's name and carrying a bitmap. With the
 * level lowered to an older release, the app sends a broadcast instead and shows a toast. Counts
 * taken before the command let each assertion look only at the entries this test adds.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using SyreRa.UI.Entities.PageModels.Settings;
using Xunit;

namespace SyreRa.Tests.Jobs.Settings
{
    [Collection("Jobs")]
    public class HomeScreenShortcutTests
    {
        [Fact]
        public async Task TheShortcutIsPinnedWithTheBrandingNameAndIcon()
        {
            using var icon = new IconServer();
            using var run = new AppRun(data => data["contractors"][0]["Branding"]["ContractorAppIconUrl"] = icon.Url);
            var vm = (AppSettingsPageViewModel)(await OpenSettings.AsAsync(run, "dana@harborline.example", "build-it")).BindingContext;
            // The pinned record persists between tests, so the count taken here separates this
            // test's shortcut from earlier ones.
            int pinned = ShortcutManager.Pinned.Count;

            vm.AddToHomeScreen.Execute(null);

            await OpenSettings.UntilAsync(() => ShortcutManager.Pinned.Count > pinned);
            ShortcutInfo shortcut = ShortcutManager.Pinned.Skip(pinned).Single();
            Assert.Equal("Harbor Line Builders", shortcut.ShortLabel);
            // Checks only that the icon holds a bitmap, not what it contains.
            Assert.NotNull(shortcut.Icon.Bitmap);
        }

        [Fact]
        public async Task OnOlderAndroidTheShortcutIsBroadcastAndAToastSaysSo()
        {
            using var icon = new IconServer();
            using var run = new AppRun(data => data["contractors"][0]["Branding"]["ContractorAppIconUrl"] = icon.Url);
            var vm = (AppSettingsPageViewModel)(await OpenSettings.AsAsync(run, "dana@harborline.example", "build-it")).BindingContext;
            int sent = Context.SentBroadcasts.Count, toasts = Toast.Shown.Count;
            // The SDK level is a settable static, so the test lowers it to take the older path.
            // The finally block restores it, so later tests in the collection run at the current
            // level even if the wait fails.
            Build.VERSION.SdkInt = BuildVersionCodes.NMr1;
            try
            {
                vm.AddToHomeScreen.Execute(null);

                await OpenSettings.UntilAsync(() => Toast.Shown.Count > toasts);
            }
            finally
            {
                Build.VERSION.SdkInt = BuildVersionCodes.Tiramisu;
            }

            // The older path is recognised by the launcher install action on the single broadcast
            // it sends.
            Assert.Equal("com.android.launcher.action.INSTALL_SHORTCUT", Context.SentBroadcasts.Skip(sent).Single().Action);
            Assert.Equal("Shortcut added to homescreen", Toast.Shown.Skip(toasts).Single().Text);
        }

        /// <summary>
        /// The contractor's icon, served as a PNG on this machine.
        /// </summary>
        private sealed class IconServer : IDisposable
        {
            /// <summary>
            /// Owned by this server and closed in Dispose, which also ends the serving loop.
            /// </summary>
            private readonly HttpListener _listener = new HttpListener();

            public IconServer()
            {
                // Binding a TCP listener to port 0 lets the system choose a free port. It is
                // stopped at once so HttpListener can take that port for its prefix.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = $"http://127.0.0.1:{port}/icon.png";
                _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                _listener.Start();
                // The loop runs in the background and answers every request with the same fixed
                // bytes. The discard keeps the constructor from waiting on it.
                _ = Task.Run(async () =>
                {
                    while (_listener.IsListening)
                    {
                        HttpListenerContext context;
                        // GetContextAsync throws once Dispose closes the listener, and returning
                        // then ends the loop without an unhandled error.
                        try { context = await _listener.GetContextAsync(); } catch (Exception) { return; }
                        byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 0 };
                        await context.Response.OutputStream.WriteAsync(png);
                        context.Response.Close();
                    }
                });
            }

            public string Url { get; }

            public void Dispose() => _listener.Close();
        }
    }
}
