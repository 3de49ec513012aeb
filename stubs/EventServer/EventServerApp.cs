// Stand-in for the event backend: a loopback ASP.NET Core server answering the app's API and user-state calls from data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EventServer
{
    /// <summary>
    /// Serves data/event.json by event and participant (token in "Authorization: Bearer TOKEN", 401 for an
    /// unknown one, 410 for a removed event) and keeps favourites, segment answers, cleared participants and
    /// analytics in memory. Routes: api/events/current, api/events/{id}/(participant|programs|customcategories|
    /// participants|myinformation|ticket|segments|cleardata|analytics), userstate/events/{id}/state, files/{name},
    /// admin/events/{id}/(remove|restore).
    /// </summary>
    public sealed class EventServerApp : IDisposable
    {
        readonly WebApplication app;
        readonly EventStore store;
        readonly string dataDir;

        public string BaseUrl { get; }
        public SeedInfo Seed { get; }

        EventServerApp(string dataDir)
        {
            this.dataDir = dataDir;
            store = new EventStore(Path.Combine(dataDir, "event.json"));
            Seed = store.Seed();

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = dataDir });
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton<IHostLifetime, ServerLifetime>();
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0));
            app = builder.Build();
            MapRoutes();
            app.StartAsync().GetAwaiter().GetResult();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            BaseUrl = address.TrimEnd('/') + "/";
        }

        /// <summary>Starts a server on a free loopback port, serving the data/ folder beside this assembly.</summary>
        public static EventServerApp Start()
        {
            return new EventServerApp(Path.Combine(Path.GetDirectoryName(typeof(EventServerApp).Assembly.Location), "data"));
        }

        /// <summary>Marks the event deleted on the server: its calls answer 410 Gone until RestoreEvent.</summary>
        public void RemoveEvent(int eventId) => store.SetRemoved(eventId, true);
        public void RestoreEvent(int eventId) => store.SetRemoved(eventId, false);

        /// <summary>Program ids the participant's posted user state marks as favourites.</summary>
        public IReadOnlyList<int> GetFavourites(int eventId, int participantId) =>
            store.UserState(eventId, participantId).Where(e => (bool?)e["IsActive"] != false).Select(e => (int)e["EntityId"]).ToList();

        /// <summary>Saved segment answers by question id (free text, or the choice id as text).</summary>
        public IReadOnlyDictionary<int, string> GetSegmentAnswers(int eventId, int participantId) => store.SegmentAnswers(eventId, participantId);

        public bool IsParticipantCleared(int participantId) => store.IsCleared(participantId);

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }

        void MapRoutes()
        {
            app.MapGet("/files/{name}", (string name) =>
            {
                var path = Path.Combine(dataDir, Path.GetFileName(name));
                if (name == "event.json" || !File.Exists(path)) return Results.NotFound();
                var type = path.EndsWith(".pdf") ? "application/pdf" : path.EndsWith(".png") ? "image/png" : "application/octet-stream";
                return Results.File(File.ReadAllBytes(path), type);
            });

            app.MapGet("/api/events/current", (HttpContext ctx) =>
            {
                var account = Authenticate(ctx);
                if (account == null) return Results.Unauthorized();
                var code = (string)ctx.Request.Query["code"];
                var ev = !string.IsNullOrEmpty(code) ? store.EventByCode(code)
                    : store.Event(int.TryParse(ctx.Request.Query["eventId"], out var eventId) ? eventId : account.EventId);
                if (ev == null) return Results.NotFound();
                var id = (int)ev["eventId"];
                if (store.IsRemoved(id)) return Results.StatusCode(StatusCodes.Status410Gone);
                if ((bool)ev["IsPrivate"] && id != account.EventId && string.IsNullOrEmpty(code)) return Results.StatusCode(StatusCodes.Status403Forbidden);
                var info = (JObject)ev.DeepClone();
                info.Remove("Removed");
                return Json(ctx, new JObject { ["Event"] = info, ["LiveStreaming"] = store.Rows("LiveStreaming", id) });
            });

            MapEventGet("participant", (ctx, a) => store.Row("ParticipantInfo", x => (int)x["eventId"] == a.EventId && (int)x["participantId"] == a.ParticipantId));
            MapEventGet("programs", (ctx, a) => ctx.Request.Query.TryGetValue("type", out var type) && type != "AllProgram" ? null : new JObject
            {
                ["Programs"] = store.Rows("Programs", a.EventId),
                ["ProgramTrack"] = store.Rows("ProgramTrack", a.EventId),
                ["ApplicationInstanceTags"] = store.Rows("ApplicationInstanceTags", a.EventId, "ApplicationInstanceId"),
                ["ProgramTags"] = store.Rows("ProgramTags", a.EventId),
                ["ProgramMedia"] = store.Rows("ProgramMedia", a.EventId, "evenId"),
                ["ProgramCustomCategories"] = store.Rows("ProgramCustomCategories", a.EventId)
            });
            MapEventGet("customcategories", (ctx, a) => new JObject
            {
                ["CustomCategories"] = store.Rows("CustomCategories", a.EventId),
                ["CustomCategoryMedias"] = store.Rows("CustomCategoryMedias", a.EventId),
                ["LinkedPrograms"] = store.Rows("LinkedPrograms", a.EventId),
                ["PinnedFolder"] = store.Rows("PinnedFolder", a.EventId)
            });
            MapEventGet("participants", (ctx, a) => store.Rows("Participants", a.EventId));
            MapEventGet("myinformation", (ctx, a) => new JArray(store.Rows("MyInformation", a.EventId).Where(x => (int)x["participantId"] == a.ParticipantId)));
            MapEventGet("ticket", (ctx, a) => store.Row("MyTicket", x => (int)x["EventId"] == a.EventId && (int)x["ParticipantId"] == a.ParticipantId));
            MapEventGet("segments", (ctx, a) => store.Segments(a.EventId, a.ParticipantId));

            MapEventPost("/api/events/{eventId:int}/segments", (a, body) =>
                body is JArray answers && store.SaveSegmentAnswers(a.EventId, a.ParticipantId, answers) ? Success() : null);
            MapEventPost("/api/events/{eventId:int}/cleardata", (a, body) =>
            {
                store.ClearParticipant(a.ParticipantId);
                return Success();
            });
            MapEventPost("/api/events/{eventId:int}/analytics", (a, body) =>
            {
                store.AddAnalytics(a.EventId, a.ParticipantId, body as JArray ?? new JArray(body));
                return Success();
            });

            app.MapGet("/userstate/events/{eventId:int}/state", (HttpContext ctx, int eventId) =>
            {
                var result = Authorize(ctx, eventId, out var a);
                return result ?? Json(ctx, store.UserState(eventId, a.ParticipantId));
            });
            MapEventPost("/userstate/events/{eventId:int}/state", (a, body) =>
            {
                if (!(body is JArray entities)) return null;
                store.SaveUserState(a.EventId, a.ParticipantId, entities);
                return Success();
            });

            app.MapPost("/admin/events/{eventId:int}/remove", (int eventId) => { RemoveEvent(eventId); return Results.NoContent(); });
            app.MapPost("/admin/events/{eventId:int}/restore", (int eventId) => { RestoreEvent(eventId); return Results.NoContent(); });
        }

        /// <summary>GET api/events/{eventId}/NAME for the token's participant; a null answer is 404.</summary>
        void MapEventGet(string name, Func<HttpContext, Account, JToken> answer)
        {
            app.MapGet("/api/events/{eventId:int}/" + name, (HttpContext ctx, int eventId) =>
            {
                var result = Authorize(ctx, eventId, out var a);
                if (result != null) return result;
                var body = answer(ctx, a);
                return body == null ? Results.NotFound() : Json(ctx, body);
            });
        }

        /// <summary>POST with a JSON body for the token's participant; a null answer is 400.</summary>
        void MapEventPost(string pattern, Func<Account, JToken, JToken> answer)
        {
            app.MapPost(pattern, async (HttpContext ctx, int eventId) =>
            {
                var result = Authorize(ctx, eventId, out var a);
                if (result != null) return result;
                JToken body;
                try
                {
                    using (var reader = new StreamReader(ctx.Request.Body))
                    {
                        var text = await reader.ReadToEndAsync();
                        body = string.IsNullOrWhiteSpace(text) ? new JObject() : JToken.Parse(text);
                    }
                }
                catch (JsonException)
                {
                    return Results.BadRequest();
                }
                var reply = answer(a, body);
                return reply == null ? Results.BadRequest() : Json(ctx, reply);
            });
        }

        /// <summary>Null when the token's participant may use the event, else the refusal.</summary>
        IResult Authorize(HttpContext ctx, int eventId, out Account account)
        {
            account = Authenticate(ctx);
            if (account == null) return Results.Unauthorized();
            if (store.Event(eventId) == null) return Results.NotFound();
            if (store.IsRemoved(eventId)) return Results.StatusCode(StatusCodes.Status410Gone);
            if (account.EventId != eventId) return Results.StatusCode(StatusCodes.Status403Forbidden);
            return null;
        }

        Account Authenticate(HttpContext ctx)
        {
            var header = (string)ctx.Request.Headers.Authorization;
            const string prefix = "Bearer ";
            return header != null && header.StartsWith(prefix) ? store.FindAccount(header.Substring(prefix.Length).Trim()) : null;
        }

        static JObject Success() => new JObject { ["Success"] = true };

        /// <summary>Writes the answer with every "~/path" string made an absolute URL of this request's host.</summary>
        static IResult Json(HttpContext ctx, JToken body)
        {
            var root = ctx.Request.Scheme + "://" + ctx.Request.Host + "/";
            var copy = body.DeepClone();
            foreach (var value in copy.SelectTokens("$..*").OfType<JValue>().Where(v => v.Type == JTokenType.String && ((string)v.Value).StartsWith("~/")).ToList())
                value.Value = root + ((string)value.Value).Substring(2);
            if (copy is JValue single && single.Type == JTokenType.String && ((string)single.Value).StartsWith("~/"))
                single.Value = root + ((string)single.Value).Substring(2);
            return Results.Content(copy.ToString(Formatting.None), "application/json");
        }
    }
}
