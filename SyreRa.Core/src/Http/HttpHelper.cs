/*
 * Sends every API call as a JSON POST through one HttpClient whose base address comes from the URL
 * resolver at construction. The public Send methods read the stored user, put its token into the
 * client's default headers, and return an empty result when a required user is missing. Otherwise
 * they call PostAsync, which checks app status, calls PostAsyncInternal, logs status codes to
 * analytics and turns failures into CustomHttpException. PostAsyncInternal serializes the body,
 * rebuilds the client when the timeout changes and saves any token the server returns. The client,
 * its timeout and the base URL are shared by all callers.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Exceptions;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Responses.Authentication;
using Newtonsoft.Json;

namespace SyreRa.Core.Http
{
    public class HttpHelper : IHttpHelper
    {
        /// <summary>
        /// The base URL is read once here; a blank URL makes InitOrUpdateClient throw
        /// InvalidOperationException, so the helper cannot be constructed without an environment.
        /// </summary>
        public HttpHelper(IAnalyticsService analyticsService,
            INativeHandler nativeHandler,
            IUserDataHelper userDataHelper,
            IUrlResolver urlResolver,
            IAppStatusHelper appStatusHelper)
        {
            _appStatusHelper = appStatusHelper;
            _analyticsService = analyticsService;
            this._nativeHandler = nativeHandler;
            _userDataHelper = userDataHelper;

            _baseUrl = urlResolver.GetApiUrl();
            InitOrUpdateClient();
        }
        const string ApiCallStatusReportingMessage = "API Calls With Status : {0}";
        const string ApiErrorMessage = "Error with an API call. Url: {0}";
        const string ConnectionFailureMessage = "Connection failure, please check your network connection.";
        string? _baseUrl;
        const int DefaultTimeOutInSeconds = 30;

        readonly IAnalyticsService _analyticsService;
        readonly INativeHandler _nativeHandler;
        readonly IUserDataHelper _userDataHelper;
        readonly IAppStatusHelper _appStatusHelper;
        HttpClient? _client;
        /// <summary>
        /// Holds the current client timeout; PostAsyncInternal updates it before rebuilding so the
        /// new client picks it up.
        /// </summary>
        TimeSpan _httpTimeOutTimeSpan = TimeSpan.FromSeconds(DefaultTimeOutInSeconds);
        readonly TimeSpan _httpInfiniteTimeOutSpan = TimeSpan.FromSeconds(150);

        /// <summary>
        /// Returns null when no user is stored, so callers must check before filling and sending
        /// the request; otherwise the contractor, user id and user type come from the stored user
        /// data.
        /// </summary>
        public T GetBaseRequest<T>() where T : BaseRequest, new()
        {
            UserData? userData = _userDataHelper.GetUserData();

            if (userData.IsNull()) return null;

            T request = new T
            {
                ContractorId = userData.ContractorId,
                CurrentUserId = userData.UserId,
                CurrentUserType = userData.CurrentUserType
            };

            return request;
        }

        async Task<string?> PostAsync(object objectToPost, string url, [CallerMemberName] string memberName = "", int httpTimeOutSeconds = DefaultTimeOutInSeconds)
        {
            // Fails fast with OfflineException before any network work when the app is already
            // known to be under maintenance or offline; the maintenance check itself still asks.
            if ((_appStatusHelper.IsSiteUnderMaintenance && !url.EndsWith("/IsSiteUnderMaintenanceMode")) || _appStatusHelper.IsOffline)
            {
                throw new OfflineException(ConnectionFailureMessage);
            }

            // Built before the call so every failure path throws the same exception carrying the
            // URL; StatusCode is filled only when a response came back with a non-success code.
            CustomHttpException exception = new CustomHttpException(string.Format(ApiErrorMessage, url));
            UserData? userData = _userDataHelper.GetUserData();

            // With no signed-in user the analytics event records UserId as -1.
            string userIdToLog = userData.IsNull() ? "-1" : userData.UserId.ToString();
            var reportingProperties = new System.Collections.Generic.Dictionary<string, string>
            {
                { "URL", url },
                { "UserId", userIdToLog }
            };
            try
            {
                var response = await PostAsyncInternal(objectToPost, url, memberName, httpTimeOutSeconds);
                var eventName = string.Format(ApiCallStatusReportingMessage, (int)response.StatusCode);
                _analyticsService.LogEvent(eventName, 
                    reportingProperties);

                // The throw below is caught by the catch block, which, since it is not a
                // TaskCanceledException, rethrows this same exception with its StatusCode intact.
                if (!response.IsSuccessStatusCode)
                {
                    exception.StatusCode = response.StatusCode;
                    throw exception;
                }
                
                var result = await response.Content.ReadAsStringAsync();

                // A success response with a blank body is not returned; it falls through to the
                // final throw, so PostAsync only ever returns non-blank text.
                if (!result.IsBlank())
                {
                    return result;
                }
            }
            catch (Exception e)
            {
                // A TaskCanceledException whose token was not cancelled is how an HttpClient
                // timeout shows up here; it is logged as status 408 and then ends in the final
                // throw. Any other exception, including an OfflineException from
                // PostAsyncInternal, is replaced by the CustomHttpException.
                var taskCancellationException = e as TaskCanceledException;
                if (taskCancellationException == null || taskCancellationException.CancellationToken.IsCancellationRequested) throw exception;
                
                var eventName = string.Format(ApiCallStatusReportingMessage, 408);
                _analyticsService.LogEvent(eventName, 
                    reportingProperties);
            }

            throw exception;
        }

        async Task<T?> PostAsync<T>(object objectToPost, string url, [CallerMemberName] string memberName = "", int httpTimeOutSeconds = DefaultTimeOutInSeconds)
        {
            Exception exception = new Exception(string.Format(ApiErrorMessage, url));
            
            string result = await PostAsync(objectToPost, url, memberName, httpTimeOutSeconds);
            
            // A JSON body of null deserializes to default(T) rather than throwing.
            if (!result.IsBlank()) return JsonConvert.DeserializeObject<T>(result);
            
            throw exception;
        }

        /// <summary>
        /// Unlike the SendRequest overloads, this swallows every exception, logs it to analytics
        /// and returns default, so callers see failures only as a default result.
        /// </summary>
        public async Task<T?> SendNonBaseRequest<T, TR>(TR request, string relativeUrl, bool requiresAuth = true)
        {
            try
            {
                UserData? userData = _userDataHelper.GetUserData();
                // When no user is stored and auth is not required, the request goes out with
                // whatever default headers the client already has.
                if (!userData.IsNull()) UpdateHeaders(userData.ValidationToken);
                if (userData.IsNull() && requiresAuth)
                    return default;
                return await PostAsync<T>(request, relativeUrl, "SendNonBaseRequest", DefaultTimeOutInSeconds);
            }
            catch (Exception e)
            {
                _analyticsService.LogException(e);
            }

            return default;
        }

        public async Task<string?> SendRequest<TR>(TR request, string relativeUrl, bool requiresAuth = true) where TR : BaseRequest
        {
            UserData? userData = _userDataHelper.GetUserData();
            if (!userData.IsNull()) UpdateHeaders(userData.ValidationToken);
            // A missing required user yields string.Empty here, whereas the generic overloads
            // return default.
            if (userData.IsNull() && requiresAuth) return string.Empty;
            return await PostAsync(request, relativeUrl, "SendRequest", DefaultTimeOutInSeconds);
        }
        public async Task<T?> SendRequest<T, TR>(TR request, string relativeUrl, bool requiresAuth = true) where TR : BaseRequest
        {
            UserData? userData = _userDataHelper.GetUserData();
            if (!userData.IsNull()) UpdateHeaders(userData.ValidationToken);
            if (userData.IsNull() && requiresAuth) return default;
            return await PostAsync<T>(request, relativeUrl, "SendRequest", DefaultTimeOutInSeconds);
        }
        public async Task<T?> SendRequestWithMaxTimeOut<T, TR>(TR request, string relativeUrl, bool requiresAuth = true) where TR : BaseRequest
        {
            UserData? userData = _userDataHelper.GetUserData();
            if (!userData.IsNull()) UpdateHeaders(userData.ValidationToken);
            if (userData.IsNull() && requiresAuth) return default;
            return await PostAsync<T>(request, relativeUrl, string.Empty,-1);
        }
        /// <summary>
        /// The UITests build configuration takes the handler from the platform's INativeHandler;
        /// every other configuration gets a HttpClientHandler that follows redirects and
        /// decompresses gzip and deflate responses.
        /// </summary>
        HttpMessageHandler? GetHandler()
        {
            if (ClientConstants.BuildConfiguration.Configuration != BuildConfigurations.UITests)
            {
                return new HttpClientHandler()
                {
                    AllowAutoRedirect = true,
                    AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip
                };
            }

            return _nativeHandler.MessageHandler;
        }

        void AddInitialHeaders()
        {
            // Accept is sent as text/json on every request, and any default Accept-Language header
            // is removed.
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/json"));
            _client.DefaultRequestHeaders.Remove("Accept-Language");
        }

        void InitOrUpdateClient()
        {
            // The old client is left to finish the requests still running on it and is not
            // disposed. The new one has no auth header, so callers must set the token again.

            if (_baseUrl.IsBlank()) throw new InvalidOperationException("No Environment Set!");
            
            // A new handler is created for each rebuild, and the BaseAddress lets callers pass
            // relative URLs.
            _client = new HttpClient(GetHandler())
            {
                BaseAddress = new Uri(_baseUrl),
                Timeout = _httpTimeOutTimeSpan
            };

            AddInitialHeaders();
        }

        /// <summary>
        /// Resets the base URL to the ClientConstants value and rebuilds the client; the auth
        /// header is restored only by the next Send call or timeout rebuild that finds a stored
        /// user.
        /// </summary>
        public void ModifyClientUrl()
        {
            _baseUrl = ClientConstants.SyreRaApiUrl;
            InitOrUpdateClient();
        }


        async Task<HttpResponseMessage> PostAsyncInternal(object objectToPost, string url, string memberName, int httpTimeOutSeconds)
        {
            string json = JsonConvert.SerializeObject(objectToPost);
            StringContent contentToPost = new StringContent(json, Encoding.UTF8, "application/json");

            UserData? userData = _userDataHelper.GetUserData();
            // The client is rebuilt only when the requested timeout differs from the current one,
            // because HttpClient.Timeout cannot be changed after the first request. -1 stands for
            // the 150-second timeout.
            var httpTimeOutTimeSpan = httpTimeOutSeconds == -1 ? _httpInfiniteTimeOutSpan : TimeSpan.FromSeconds(httpTimeOutSeconds);
            // Example: the client sits at 30 seconds and SendRequestWithMaxTimeOut asks for 150,
            // so the client is rebuilt; the next SendRequest asks for 30 and rebuilds it again.
            if (_client.Timeout != httpTimeOutTimeSpan)
            {
                _httpTimeOutTimeSpan = httpTimeOutTimeSpan;
                InitOrUpdateClient();
                // Reapplies the token because the rebuilt client starts without the auth header.
                if (!userData.IsNull()) UpdateHeaders(userData.ValidationToken);
            }

            try
            {
                HttpResponseMessage result = await _client.PostAsync(url, contentToPost);

                // The auth header name is matched case-insensitively against the response headers.
                System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IEnumerable<string>> returnedTokenHeader = result.Headers.FirstOrDefault(h => h.Key.ToLowerInvariant() == ClientConstants.AuthTokenHeaderKey.ToLowerInvariant());

                if (returnedTokenHeader.IsNull() || returnedTokenHeader.Value.IsNull()) return result;

                // Only the first value is used when the header carries several.
                string token = returnedTokenHeader.Value.FirstOrDefault();

                // With no signed-in user (after sign-out) there is no stored token to replace.
                if (token.IsBlank() || userData.IsNull()) return result;

                // When the server returns a new token it replaces the stored one, so later
                // requests send the latest token.
                userData.ValidationToken = token;
                _userDataHelper.UpdateUserData(userData);

                return result;
            }
            catch (TimeoutException ex)
            {
                // A timeout becomes an OfflineException only when the app status already reports
                // offline; otherwise the TimeoutException is rethrown unchanged.
                if (!_appStatusHelper.IsOffline) throw;
                throw new OfflineException(ex.Message);
            }
        }

        /// <summary>
        /// Uses the shared client, so a relative uri resolves against the base address and the
        /// current auth header and timeout apply; exceptions reach the caller unchanged.
        /// </summary>
        public async Task<byte[]?> DownloadMediaAsync(string uri)
        {
            try
            {
                var dataInBytes = await _client.GetByteArrayAsync(uri);
                return dataInBytes;
            }
            catch (Exception)
            {
                throw;
            }
        }

        void UpdateHeaders(string tokenString)
        {
            // The existing header is removed first because Add appends a second value instead of
            // replacing it.
            if (_client.DefaultRequestHeaders.Contains(ClientConstants.AuthTokenHeaderKey)) _client.DefaultRequestHeaders.Remove(ClientConstants.AuthTokenHeaderKey);
            // Sets Connection: close on every later request, so connections are not kept alive
            // between calls.
            _client.DefaultRequestHeaders.ConnectionClose = true;
            _client.DefaultRequestHeaders.Add(ClientConstants.AuthTokenHeaderKey, tokenString);
        }
    }
}
