// Stand-in for the app's back-end server (which can't be had): an ASP.NET Core server bound to
// 127.0.0.1 that answers every route the app calls, from an in-memory store loaded from a JSON
// data file.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SyreRa.Api.Controllers;

namespace SyreRa.Api
{
    /// <summary>
    /// Builds and starts the server. Arguments: <c>--urls http://127.0.0.1:PORT</c> (port 0 picks a
    /// free one) and <c>--data FILE</c>. Every route is <c>POST /api/{Controller}/{Action}</c> with
    /// a JSON body written by Newtonsoft.Json, answered the same way.
    /// </summary>
    public static class ApiServer
    {
        /// <summary>
        /// The header that carries the token issued at sign-in.
        /// </summary>
        public const string AuthTokenHeader = "CoConMobileAuthToken";

        /// <summary>
        /// The address used when no --urls is given.
        /// </summary>
        public const string DefaultUrl = "http://127.0.0.1:5080";

        /// <summary>
        /// Builds the server from the arguments without starting it. The store is registered as a
        /// singleton, so a test can reach it through <c>app.Services</c>.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            string urls = builder.Configuration["urls"];
            if (string.IsNullOrEmpty(urls)) urls = DefaultUrl;
            if (urls.Split(';').Any(u => !new Uri(u.Replace("*", "x").Replace("+", "x")).IsLoopback))
                throw new ArgumentException("The stand-in only listens on 127.0.0.1: " + urls);
            builder.WebHost.UseUrls(urls);

            string dataFile = builder.Configuration["data"];
            Store store = string.IsNullOrEmpty(dataFile) ? new Store(null) : Store.Load(dataFile);
            builder.Services.AddSingleton(store);

            WebApplication app = builder.Build();
            BelroVikMobileAppController.Map(app);
            BudgetedHoursController.Map(app);
            ChangeOrdersController.Map(app);
            CoConMobileAppController.Map(app);
            ContactsController.Map(app);
            FeatureFlagController.Map(app);
            FilesServiceController.Map(app);
            FinancialsController.Map(app);
            PermissionsController.Map(app);
            ProjectsController.Map(app);
            ScheduleController.Map(app);
            SettingsController.Map(app);
            SpecsAndSelectionsController.Map(app);
            TimeEntryController.Map(app);
            VersionController.Map(app);
            WorkItemsController.Map(app);
            return app;
        }

        /// <summary>
        /// Builds and starts the server; <c>app.Urls</c> then holds the bound address.
        /// </summary>
        public static WebApplication Start(string[] args)
        {
            WebApplication app = Build(args);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>
        /// Maps <c>POST /api/{path}</c>. The body is read as <typeparamref name="TRequest"/>; unless
        /// <paramref name="requiresAuth"/> is false a call without a valid token gets 401. The
        /// handler runs with the store locked; its result is written as JSON and, on a call that
        /// needs a token, the caller's token is sent back in the token header.
        /// </summary>
        public static void Post<TRequest>(this IEndpointRouteBuilder app, string path, Func<TRequest, Caller, object> handler, bool requiresAuth = true)
            where TRequest : new()
        {
            app.MapPost("/api/" + path, async (HttpContext context, Store store) =>
            {
                string body;
                using (var reader = new StreamReader(context.Request.Body))
                    body = await reader.ReadToEndAsync();
                TRequest request = string.IsNullOrWhiteSpace(body) ? new TRequest() : JsonConvert.DeserializeObject<TRequest>(body) ?? new TRequest();

                string result;
                Caller caller;
                lock (store)
                {
                    string token = context.Request.Headers[AuthTokenHeader].FirstOrDefault();
                    caller = new Caller(store, store.UserForToken(token), token, context);
                    if (requiresAuth && caller.User == null) return Results.StatusCode(401);
                    try
                    {
                        result = JsonConvert.SerializeObject(handler(request, caller));
                    }
                    catch (ApiException e)
                    {
                        return Results.StatusCode(e.StatusCode);
                    }
                }

                if (requiresAuth) context.Response.Headers[AuthTokenHeader] = caller.Token;
                return Results.Content(result, "application/json");
            });
        }

        /// <summary>
        /// The integer route value of the given name (e.g. the user id in GetUserInfo/{userId}).
        /// </summary>
        public static int RouteId(this Caller caller, string name)
        {
            return int.TryParse(caller.Context.Request.RouteValues[name]?.ToString(), out int id) ? id : 0;
        }
    }
}
