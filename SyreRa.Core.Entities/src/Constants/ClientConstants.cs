/*
 * Holds the app's environment-dependent endpoints as static state. Init picks a web address and an
 * API address from the build configuration, and ModifyEnvironment can later swap them for a named
 * environment. Both methods derive the same base Uri, three webview page Uris and the API URL from
 * those two addresses. Init must run before any derived property or either webview helper is read,
 * because the Uris stay null until one of the two methods sets them. The helpers then build
 * webview URLs from whichever environment was set last.
 */
using System;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Shared;

namespace SyreRa.Core.Entities.Constants
{
    public static class ClientConstants
    {
        /// <summary>
        /// Contractor and Client share the contractor/client menu page, and every other UserType
        /// value falls to the partner menu page. The returned string ends in "redirectTo=", so any
        /// text appended to it becomes that parameter's value.
        /// </summary>
        public static string GetProjectWebviewBaseUrl(UserType userType)
        {
            return userType switch
            {
                UserType.Contractor => ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri,
                UserType.Client => ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri,
                _ => ClientConstants.SyreRaPartnerWebViewBaseUri.AbsoluteUri
            };
        }

        /// <summary>
        /// Wraps a mobile page in the contractor/client menu. The web base plus "mobile/" plus the
        /// suffix is URL-encoded, which turns ':' and '/' into %3A and %2F, so the whole target
        /// travels as one redirectTo value. For suffix "tasks" the result is the menu URL followed
        /// by the encoded form of the base address plus "mobile/tasks".
        /// </summary>
        public static string GetTabWebviewUrl(string suffix) => $"{ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri}{System.Net.WebUtility.UrlEncode(ClientConstants.SyreRaBaseUri.AbsoluteUri + $"mobile/{suffix}")}";

        // Values for portal hits (non api calls)
        // SyreRaContractorClientWebViewBaseUri - to be used for contractor/client webviews that route through MainMenu.aspx
        // SyreRaPartnerWebViewBaseUri - to be used for partner webviews that route through PartnerMainMenu.aspx
        public static Uri SyreRaContractorClientWebViewBaseUri { get; private set; }
        public static Uri SyreRaPartnerWebViewBaseUri { get; private set; }
        /// <summary>
        /// Landing-page Uri, built from the same web address but without the showNewDesign flag.
        /// </summary>
        public static Uri SyreRaWebViewLandingBaseUri { get; private set; }

        /// <summary>
        /// Web portal address, from which the base Uri and all three webview Uris are built. Every
        /// case sets it with a trailing slash.
        /// </summary>
        static string _oldAddress = string.Empty;
        /// <summary>
        /// API host address; only SyreRaApiUrl is built from it, also relying on its trailing
        /// slash.
        /// </summary>
        static string _newAddress = string.Empty;
        public const string SyncFusionLicenseKey = "YOUR_SYNCFUSION_LICENSE_KEY";
        /// <summary>
        /// Root of the web portal. GetTabWebviewUrl appends "mobile/&lt;suffix&gt;" directly to it,
        /// so it depends on the trailing slash that AbsoluteUri keeps.
        /// </summary>
        public static Uri SyreRaBaseUri { get; private set; }
        /// <summary>
        /// The API address with "api/" appended, rebuilt on every Init or ModifyEnvironment call.
        /// </summary>
        public static string SyreRaApiUrl { get; private set; }

        /// <summary>
        /// Reply address for the chosen environment; the developer and Local configurations leave
        /// it empty.
        /// </summary>
        public static string XReplyAddress { get; private set; }
        public static MSBuildConfiguration BuildConfiguration { get; set; }
        /// <summary>
        /// True only for Release, AppCenterTests and Debug; every other build configuration hides
        /// the selector.
        /// </summary>
        public static bool IsEnvironmentSelectorVisible => BuildConfiguration.Configuration == BuildConfigurations.Release || BuildConfiguration.Configuration == BuildConfigurations.AppCenterTests || BuildConfiguration.Configuration == BuildConfigurations.Debug;
        /// <summary>
        /// Init sets it to 300 by default. Debug, Release and AppCenterTests use 120, and two
        /// developer configurations use 15 and 10.
        /// </summary>
        public static int NeedsToRefreshTimeInSeconds { get; private set; }
        /// <summary>
        /// Set true only by Init, for Staging and Production. ModifyEnvironment never changes it,
        /// so switching environments keeps the build's value.
        /// </summary>
        public static bool IsProductionOrStaging { get; private set; }
        /// <summary>
        /// True for Debug and three of the developer configurations, false otherwise.
        /// ModifyEnvironment leaves it untouched.
        /// </summary>
        public static bool IsDebugMode { get; private set; }
        /// <summary>
        /// Starts true, and Init never touches it. ModifyEnvironment sets it false for ARA, ARA2,
        /// Core, DeltaForce and DeltaForce2 and true for Quality, and leaves it unchanged for every
        /// other environment. A false set by an earlier switch therefore carries over into the next
        /// one.
        /// </summary>
        public static bool CanRegisterForPushNotifications { get; set; } = true;
        public static bool IsDalravexUser { get; set; }

        public static readonly string AuthTokenHeaderKey = "CoConMobileAuthToken";
        public static readonly string IosGoogleMapsStoreID = "585027354";
        public static readonly string IosGoogleMapsUrl = "comgooglemapsurl://";

        /// <summary>
        /// Resets the refresh interval and both flags first, so each case below only sets what
        /// differs from those defaults. It then rebuilds every derived value from the two chosen
        /// addresses.
        /// </summary>
        public static void Init(MSBuildConfiguration buildConfiguration)
        {
            BuildConfiguration = buildConfiguration;
            NeedsToRefreshTimeInSeconds = 300;
            IsProductionOrStaging = false;
            IsDebugMode = false;

            switch (buildConfiguration.Configuration)
            {
                case BuildConfigurations.DevGali:
                    _oldAddress = "http://192.168.196.162/";
                    _newAddress = "http://192.168.196.162:81/";
                    XReplyAddress = "";
                    IsDebugMode = true;
                    break;
                case BuildConfigurations.DevNeeraj:
                    _oldAddress = "http://192.168.0.10/";
                    _newAddress = "http://192.168.0.10:81/";
                    NeedsToRefreshTimeInSeconds = 15;
                    XReplyAddress = "";
                    break;
                case BuildConfigurations.DevLuc:
                    _oldAddress = "http://10.0.0.12/";
                    _newAddress = "http://10.0.0.12:81/";
                    XReplyAddress = "";
                    IsDebugMode = true;
                    break;
                case BuildConfigurations.DevSankaran:
                    NeedsToRefreshTimeInSeconds = 10;
                    _oldAddress = "http://192.168.68.104:90/";
                    _newAddress = "http://192.168.68.104:81/";
                    XReplyAddress = "";
                    IsDebugMode = true;
                    break;
                case BuildConfigurations.Debug:
                    NeedsToRefreshTimeInSeconds = 120;
                    _oldAddress = "https://mobile.apptest.example/";
                    _newAddress = "https://mobile-mobileapi.apptest.example/";
                    XReplyAddress = "x@mobile.apptest-alt.example";
                    IsDebugMode = true;
                    break;
                case BuildConfigurations.Release:
                // Release and AppCenterTests share one case; they differ from Debug only in
                // XReplyAddress and IsDebugMode.
                case BuildConfigurations.AppCenterTests:
                    NeedsToRefreshTimeInSeconds = 120;
                    _oldAddress = "https://mobile.apptest.example/";
                    _newAddress = "https://mobile-mobileapi.apptest.example/";
                    XReplyAddress = "x@mobile.apptest.example";
                    break;
                case BuildConfigurations.Staging:
                    _oldAddress = "https://prodtest.apptest.example/";
                    _newAddress = "https://prodtest-mobileapi.apptest.example/";
                    XReplyAddress = "x@prodtest.apptest.example";
                    IsProductionOrStaging = true;
                    break;
                case BuildConfigurations.Production:
                    _oldAddress = "https://app.example/";
                    _newAddress = "https://mobileapi.app.example/";
                    XReplyAddress = "x@reply.app.example";
                    IsProductionOrStaging = true;
                    break;
                // The back-end on this machine: both addresses come from settings, the web address
                // falling back to the API address.
                case BuildConfigurations.Local:
                    // Trimming and then re-adding '/' leaves exactly one trailing slash, whether
                    // the value ended in "//" or in no slash at all. When the variable is unset, a
                    // loopback default is used.
                    _newAddress = (Environment.GetEnvironmentVariable("SYRERA_API_URL") ?? "http://127.0.0.1:5080").TrimEnd('/') + "/";
                    // The web address falls back to the already normalised API address, so with
                    // only the API variable set, both addresses point at the same server.
                    _oldAddress = (Environment.GetEnvironmentVariable("SYRERA_WEB_URL") ?? _newAddress).TrimEnd('/') + "/";
                    XReplyAddress = "";
                    break;
                // Configurations without a case of their own get the Release addresses and reply
                // address, but keep the 300-second refresh default.
                default:
                    _oldAddress = "https://mobile.apptest.example/";
                    _newAddress = "https://mobile-mobileapi.apptest.example/";
                    XReplyAddress = "x@mobile.apptest.example";
                    break;
            }

            // new Uri throws UriFormatException when the address is not absolute. This matters for
            // the Local case, where the text comes from the environment.
            SyreRaBaseUri = new Uri(_oldAddress);

            SyreRaContractorClientWebViewBaseUri = new Uri(_oldAddress + "/mobile/shared/mainmenu.aspx?showNewDesign=true&redirectTo=");
            SyreRaPartnerWebViewBaseUri = new Uri(_oldAddress + "/mobile/partner/partnermainmenu.aspx?showNewDesign=true&redirectTo=");
            SyreRaWebViewLandingBaseUri = new Uri(_oldAddress + "/mobile/shared/MobileWebViewLandingPage.aspx?redirectTo=");

            // AbsoluteUri keeps the address's trailing slash, so "api/" joins as a path segment
            // after it.
            SyreRaApiUrl = new Uri(_newAddress).AbsoluteUri + "api/";
        }

        /// <summary>
        /// Switches to a named environment after Init. It replaces both addresses and the reply
        /// address and rebuilds the same derived values as Init. BuildConfiguration, the refresh
        /// interval, IsProductionOrStaging and IsDebugMode all stay as Init set them.
        /// </summary>
        public static void ModifyEnvironment(EnvironmentConfigurations config)
        {
            switch (config)
            {
                case EnvironmentConfigurations.ARA:
                    _oldAddress = "https://ara.apptest.example/";
                    _newAddress = "https://ara-mobileapi.apptest.example/";
                    CanRegisterForPushNotifications = false;
                    XReplyAddress = "x@ara.apptest.example";
                    break;
                case EnvironmentConfigurations.ARA2:
                    _oldAddress = "https://ara2.apptest.example/";
                    _newAddress = "https://ara2-mobileapi.apptest.example/";
                    CanRegisterForPushNotifications = false;
                    XReplyAddress = "x@ara2.apptest.example";
                    break;
                case EnvironmentConfigurations.Core:
                    _oldAddress = "https://core.apptest.example/";
                    _newAddress = "https://core-mobileapi.apptest.example/";
                    XReplyAddress = "x@core.apptest-alt.example";
                    CanRegisterForPushNotifications = false;
                    break;
                case EnvironmentConfigurations.Core2:
                    _oldAddress = "https://core2.apptest.example/";
                    _newAddress = "https://core2-mobileapi.apptest.example/";
                    XReplyAddress = "x@core2.apptest.example";
                    break;
                case EnvironmentConfigurations.Core3:
                    _oldAddress = "https://core3.apptest.example/";
                    _newAddress = "https://core3-mobileapi.apptest.example/";
                    XReplyAddress = "x@core3.apptest.example";
                    break;
                case EnvironmentConfigurations.ProdTest:
                    _oldAddress = "https://prodtest.apptest.example/";
                    _newAddress = "https://prodtest-mobileapi.apptest.example/";
                    XReplyAddress = "x@prodtest.apptest.example";
                    break;
                case EnvironmentConfigurations.Quality:
                    _oldAddress = "https://quality.apptest.example/";
                    _newAddress = "https://quality-mobileapi.apptest.example/";
                    CanRegisterForPushNotifications = true;
                    XReplyAddress = "x@quality.app.example";
                    break;
                case EnvironmentConfigurations.PT:
                    _oldAddress = "https://app.example/";
                    _newAddress = "https://mobileapi.app.example/";
                    XReplyAddress = "x@reply.app.example";
                    break;
                case EnvironmentConfigurations.CloudDawgs:
                    _oldAddress = "https://clouddawgs.apptest.example/";
                    _newAddress = "https://clouddawgsmobileapi.apptest.example/";
                    XReplyAddress = "x@clouddawgs.app.example";
                    break;
                case EnvironmentConfigurations.Shield:
                    _oldAddress = "https://shield.apptest.example/";
                    _newAddress = "https://shieldmobileapi.apptest.example/";
                    XReplyAddress = "x@shield.app.example";
                    break;
                case EnvironmentConfigurations.DeltaForce:
                    _oldAddress = "https://deltaforce.apptest.example/";
                    _newAddress = "https://deltaforcemobileapi.apptest.example/";
                    CanRegisterForPushNotifications = false;
                    XReplyAddress = "x@deltaforce.app.example";
                    break;
                case EnvironmentConfigurations.DeltaForce2:
                    _oldAddress = "https://deltaforce2.apptest.example/";
                    _newAddress = "https://deltaforce2mobileapi.apptest.example/";
                    CanRegisterForPushNotifications = false;
                    XReplyAddress = "x@deltaforce2.app.example";
                    break;
                // Any other value gets the same addresses and reply address as the Debug build,
                // and leaves the push flag unchanged.
                default:
                    _oldAddress = "https://mobile.apptest.example/";
                    _newAddress = "https://mobile-mobileapi.apptest.example/";
                    XReplyAddress = "x@mobile.apptest-alt.example";
                    break;
            }

            // Repeats Init's derivation exactly, so a URL built after switching has the same shape
            // as one built after Init.
            SyreRaBaseUri = new Uri(_oldAddress);
            SyreRaContractorClientWebViewBaseUri = new Uri(_oldAddress + "/mobile/shared/mainmenu.aspx?showNewDesign=true&redirectTo=");
            SyreRaPartnerWebViewBaseUri = new Uri(_oldAddress + "/mobile/partner/partnermainmenu.aspx?showNewDesign=true&redirectTo=");
            SyreRaWebViewLandingBaseUri = new Uri(_oldAddress + "/mobile/shared/MobileWebViewLandingPage.aspx?redirectTo=");

            SyreRaApiUrl = new Uri(_newAddress).AbsoluteUri + "api/";
        }
    }
}
