// Stand-in for the portal's REST server (not available here): /token, the password reset and every
// IJalnoliaApi route under /api/mobilev2, on 127.0.0.1 only, with state from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.RegularExpressions;
using ApiServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
// Port from --urls / ASPNETCORE_URLS; the host is always the loopback address.
var urls = builder.Configuration["urls"] ?? ":5080";
builder.WebHost.UseUrls("http://127.0.0.1:" + Regex.Match(urls, @":(\d+)").Groups[1].Value);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

var seedPath = Environment.GetEnvironmentVariable("TELTALOR_SEED") ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
var state = JsonSerializer.Deserialize<State>(File.ReadAllText(seedPath));
var site = state.Site;
site.Prepare(DateTime.Now);
var lifetime = int.TryParse(Environment.GetEnvironmentVariable("TELTALOR_TOKEN_LIFETIME"), out var l) ? l : 3600;
var tokens = new Dictionary<string, (User User, DateTimeOffset Expires)>();
var refreshTokens = new Dictionary<string, User>();

object Fail(string message) => new { Success = false, Message = message };
object Ok(string message) => new { Success = true, Message = message };
User FindUser(string name) => state.Users.FirstOrDefault(u => string.Equals(u.Username, name, StringComparison.OrdinalIgnoreCase));
string NewToken() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
IResult TokenError(string error, string description) =>
    Results.Json(new Dictionary<string, string> { ["error"] = error, ["error_description"] = description }, statusCode: 400);

// Runs a call for the bearer's user under the state lock: 401 without a valid token, the
// expired-subscription failure for a user whose subscription has ended.
IResult Authed(HttpContext ctx, Func<User, DateTime, object> handle)
{
    var header = ctx.Request.Headers.Authorization.ToString();
    var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
    lock (state)
    {
        if (token == null || !tokens.TryGetValue(token, out var session) || session.Expires <= DateTimeOffset.UtcNow)
        {
            return Results.Unauthorized();
        }
        var now = DateTime.Now;
        return Results.Ok(session.User.SubscriptionExpires < now ? Fail(state.SubscriptionExpiredMessage) : handle(session.User, now));
    }
}

app.MapPost("/token", async (HttpRequest request) =>
{
    var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
    string F(string key) => form?[key].ToString();
    if (F("client_id") != state.ClientId || F("client_secret") != state.ClientSecret)
    {
        return TokenError("invalid_client", "The client id or secret is incorrect.");
    }
    lock (state)
    {
        User user;
        var refresh = F("refresh_token");
        switch (F("grant_type"))
        {
            case "password":
                user = FindUser(F("username"));
                if (user == null || user.Password != F("password"))
                {
                    return TokenError("invalid_grant", "The user name or password is incorrect.");
                }
                refresh = NewToken();
                refreshTokens[refresh] = user;
                break;
            case "refresh_token":
                if (refresh == null || !refreshTokens.TryGetValue(refresh, out user))
                {
                    return TokenError("invalid_grant", "The refresh token is invalid.");
                }
                break;
            default:
                return TokenError("unsupported_grant_type", "The grant type is not supported.");
        }
        var token = NewToken();
        var issued = DateTimeOffset.UtcNow;
        tokens[token] = (user, issued.AddSeconds(lifetime));
        return Results.Json(new Dictionary<string, object>
        {
            ["access_token"] = token,
            ["token_type"] = "bearer",
            ["expires_in"] = lifetime,
            ["refresh_token"] = refresh,
            ["userName"] = user.Username,
            [".issued"] = issued.ToString("o"),
            [".expires"] = issued.AddSeconds(lifetime).ToString("o"),
        });
    }
});

app.MapGet("/api/mobilev2/resetpassword/{username}", (string username) =>
{
    lock (state)
    {
        var user = FindUser(username);
        if (user == null)
        {
            return Results.Ok(Fail($"No account was found for {username}."));
        }
        user.PasswordResets++;
        return Results.Ok(Ok($"A password reset email was sent to {user.Username}."));
    }
});

app.MapGet("/api/mobilev2/healthcheck", () => "OK");

app.MapGet("/api/mobilev2/default", (HttpContext ctx) => Authed(ctx, (u, now) => site.DefaultPayload(now)));
app.MapGet("/api/mobilev2/historical", (HttpContext ctx) => Authed(ctx, (u, now) => site.HistoricalPayload(now)));
app.MapGet("/api/mobilev2/control", (HttpContext ctx) => Authed(ctx, (u, now) => site.ControlPage(now)));

app.MapPost("/api/mobilev2/thermostats/settings", (HttpContext ctx, SettingsRequest body) => Authed(ctx, (u, now) =>
{
    if (body.ActiveSchedule != null && !site.Schedules.Contains(body.ActiveSchedule)) return Fail($"Unknown schedule {body.ActiveSchedule}.");
    if (body.OverrideDuration != null && !site.OverrideDurations.Contains(body.OverrideDuration)) return Fail($"Unknown override duration {body.OverrideDuration}.");
    var points = body.TstatSettings ?? new List<SetPoints>();
    foreach (var point in points)
    {
        if (site.Tstats.All(t => t.Guid != point.Guid)) return Fail($"Unknown thermostat {point.Guid}.");
        if (point.Mode >= Site.Modes.Length) return Fail($"Unknown thermostat mode {point.Mode}.");
        if (point.TempHeat + 3 > point.TempCool) return Fail("The cool set point must be at least 3°F above the heat set point.");
    }
    site.ActiveSchedule = body.ActiveSchedule ?? site.ActiveSchedule;
    site.OverrideDuration = body.OverrideDuration ?? site.OverrideDuration;
    foreach (var point in points)
    {
        var t = site.Tstats.First(x => x.Guid == point.Guid);
        t.Mode = Site.Modes[point.Mode];
        t.CoolTemp = point.TempCool;
        t.HeatTemp = point.TempHeat;
        t.Overridden = true;
    }
    return site.ControlPage(now);
}));

app.MapPost("/api/mobilev2/thermostats/override/cancel", (HttpContext ctx, OverrideCancellation body) => Authed(ctx, (u, now) =>
{
    var matches = site.Tstats.Where(t => t.Guid == body.DeviceGuid || t.HostDeviceGuid == body.DeviceGuid).ToList();
    if (matches.Count == 0) return Fail($"Unknown thermostat {body.DeviceGuid}.");
    foreach (var t in matches.Where(_ => body.CancelScheduleOverride))
    {
        var entry = site.CurrentEntry(t, now);
        t.Overridden = false;
        t.CoolTemp = entry.coolTemp;
        t.HeatTemp = entry.heatTemp;
    }
    return site.ControlPage(now);
}));

app.MapPost("/api/mobilev2/push/devices", (HttpContext ctx, string token, string platform) => Authed(ctx, (u, now) =>
{
    u.PushDevices.RemoveAll(d => d[0] == token);
    u.PushDevices.Add(new[] { token, platform });
    return Ok("Device registered.");
}));

app.MapPost("/api/mobilev2/push/tags/{installationId}", (HttpContext ctx, string installationId) => Authed(ctx, (u, now) =>
{
    u.PushTags[installationId] = new[] { "user:" + u.Username, "gateway:" + site.GatewayGuid };
    Console.WriteLine($"Push tags {installationId}: {string.Join(" ", u.PushTags[installationId])}");
    return Ok("Tags added.");
}));

app.MapPost("/api/mobilev2/gateways/{gatewayId}/demandcontrol", (HttpContext ctx, Guid gatewayId, bool enabled) => Authed(ctx, (u, now) =>
{
    if (gatewayId != site.GatewayGuid) return Fail($"Unknown gateway {gatewayId}.");
    if (site.IsDemandControlEnabled != enabled) site.Notify(now, "Demand control was " + (enabled ? "enabled." : "disabled."));
    site.IsDemandControlEnabled = enabled;
    return new { Success = true, Message = "Demand control " + (enabled ? "enabled." : "disabled."), IsDemandControlEnabled = enabled };
}));

app.MapGet("/api/mobilev2/gateways/{gatewayId}/demandlimits", (HttpContext ctx, string gatewayId) => Authed(ctx, (u, now) =>
    Guid.TryParse(gatewayId, out var g) && g == site.GatewayGuid
        ? new
        {
            Success = true,
            DemandLimitPage = new { Success = true, PopupText = site.Popups["DemandLimitPage"].Select(x => x[0]), Limits = site.DemandLimits },
        }
        : Fail($"Unknown gateway {gatewayId}.")));

app.MapGet("/api/mobilev2/gateways/{gatewayId}/demandpriorities", (HttpContext ctx, string gatewayId) => Authed(ctx, (u, now) =>
    Guid.TryParse(gatewayId, out var g) && g == site.GatewayGuid
        ? new
        {
            Success = true,
            DemandPrioritiesPage = new
            {
                Success = true,
                PopupText = site.Popups["DemandPrioritiesPage"].Select(x => x[0]),
                DevicePriorities = site.Tstats.Select(t => (t, "Thermostat")).Concat(site.Switches.Select(s => (s, "Switch")))
                    .Select(x => new { DeviceGuid = x.Item1.Guid, x.Item1.Name, Type = x.Item2, x.Item1.Priority }),
            },
        }
        : Fail($"Unknown gateway {gatewayId}.")));

app.MapPost("/api/mobilev2/devices/{hostDeviceId}/switches/{switchGuid}", (HttpContext ctx, Guid hostDeviceId, Guid switchGuid, bool state) => Authed(ctx, (u, now) =>
{
    var s = site.Switches.FirstOrDefault(x => x.Guid == switchGuid && x.HostDeviceGuid == hostDeviceId);
    if (s == null) return Fail($"Unknown switch {switchGuid} on device {hostDeviceId}.");
    s.State = state;
    return Ok($"{s.Name} switched {(state ? "on" : "off")}.");
}));

app.MapPost("/api/mobilev2/demandpriorities", (HttpContext ctx, PrioritiesRequest body) => Authed(ctx, (u, now) =>
{
    if (body.GatewayGuid != site.GatewayGuid) return Fail($"Unknown gateway {body.GatewayGuid}.");
    var items = body.DevicePriorities ?? new List<PriorityItem>();
    var unknown = items.FirstOrDefault(x => site.Devices.All(d => d.Guid != x.DeviceGuid));
    if (unknown != null) return Fail($"Unknown device {unknown.DeviceGuid}.");
    if (items.Any(x => x.Priority < 0 || x.Priority > 10)) return Fail("Priorities go from 0 to 10.");
    foreach (var x in items) site.Devices.First(d => d.Guid == x.DeviceGuid).Priority = x.Priority;
    return Ok("Demand priorities updated.");
}));

app.MapPost("/api/mobilev2/demandlimits", (HttpContext ctx, LimitsRequest body) => Authed(ctx, (u, now) =>
{
    if (body.GatewayGuid != site.GatewayGuid) return Fail($"Unknown gateway {body.GatewayGuid}.");
    if (body.Limits?.Length != 12 || body.Limits.Any(x => x?.Length != 2 || x.Any(v => v <= 0))) return Fail("Give twelve months of positive on and off peak limits.");
    site.DemandLimits = body.Limits;
    site.Notify(now, "Your monthly demand limits were updated.");
    return Ok("Demand limits updated.");
}));

app.MapGet("/api/mobilev2/thermostats/{thermostatId}/schedule", (HttpContext ctx, Guid thermostatId) => Authed(ctx, (u, now) =>
{
    var t = site.Tstats.FirstOrDefault(x => x.Guid == thermostatId);
    if (t == null) return Fail($"Unknown thermostat {thermostatId}.");
    return new
    {
        Success = true,
        TStatSchedule = new { TstatGuid = t.Guid, site.GatewayGuid, t.Name, ConversionSupported = true, t.Normal, t.Vacation },
        NormalChangedBy = t.ChangedBy,
        NormalChangedOn = t.ChangedOn,
    };
}));

app.MapPost("/api/mobilev2/thermostats/schedule", (HttpContext ctx, ScheduleRequest body) => Authed(ctx, (u, now) =>
{
    var t = site.Tstats.FirstOrDefault(x => x.Guid == body.TstatGuid);
    if (t == null) return Fail($"Unknown thermostat {body.TstatGuid}.");
    // The app sends five slots a day and leaves the unused ones null.
    Entry[][] Clean(Entry[][] rows) => rows?.Select(r => (r ?? new Entry[0]).Where(e => e != null).OrderBy(e => e.startHour).ToArray()).ToArray();
    var normal = Clean(body.Normal);
    var vacation = Clean(body.Vacation);
    if (normal?.Length != 7 || vacation?.Length != 2 || normal.Concat(vacation).Any(r => r.Length == 0))
    {
        return Fail("A schedule needs seven normal days and two vacation days, each with at least one block.");
    }
    if (normal.Concat(vacation).SelectMany(r => r).Any(e => e.startHour < 0 || e.endHour > 24 || e.heatTemp < 60 || e.coolTemp > 90 || e.heatTemp + 3 > e.coolTemp))
    {
        return Fail("Each block needs hours within the day and set points from 60°F to 90°F, cool at least 3°F above heat.");
    }
    t.Normal = normal;
    t.Vacation = vacation;
    t.ChangedBy = u.Username;
    t.ChangedOn = now;
    return Ok($"The schedule of {t.Name} was uploaded.");
}));

app.Run();

public record SetPoints(Guid Guid, byte Mode, int TempCool, int TempHeat);
public record SettingsRequest(Guid DeviceGuid, string ActiveSchedule, string OverrideDuration, List<SetPoints> TstatSettings);
public record OverrideCancellation(Guid DeviceGuid, bool CancelScheduleOverride);
public record PriorityItem(Guid DeviceGuid, string Name, string Type, int Priority);
public record PrioritiesRequest(Guid GatewayGuid, List<PriorityItem> DevicePriorities);
public record LimitsRequest(Guid GatewayGuid, double[][] Limits);
public record ScheduleRequest(Guid TstatGuid, Guid GatewayGuid, string Name, bool ConversionSupported, Entry[][] Normal, Entry[][] Vacation);
