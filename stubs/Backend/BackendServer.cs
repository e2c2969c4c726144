// Stand-in for the programme's server (stubs/Backend): starts the minimal API on 127.0.0.1, loads the
// seed and maps every area's endpoints. Program.cs starts it from the command line; tests start it
// in-process with StartAsync(port: 0) and read BaseUrl.
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Achievo.Backend;

public sealed class BackendServer : IAsyncDisposable, IDisposable
{
    private readonly WebApplication app;

    private BackendServer(WebApplication app, Store store, string baseUrl)
    {
        this.app = app;
        Store = store;
        BaseUrl = baseUrl;
    }

    /// <summary>The bound address, e.g. "http://127.0.0.1:5080" (no trailing slash).</summary>
    public string BaseUrl { get; }

    /// <summary>What the app's AppConstants.ApiUrl.InstanceFetchURL should be: BaseUrl + "/".</summary>
    public string InstanceFetchUrl => BaseUrl + "/";

    public int Port => new Uri(BaseUrl).Port;

    /// <summary>The organisation code of the seeded instance.</summary>
    public string OrgCode => Store.Data.Instance.Code;

    /// <summary>The server's state, for tests: users, claims, transactions, the outbox of sent messages.</summary>
    public Store Store { get; }

    /// <summary>The last one-time code sent to a user (by username, e-mail or mobile), or null.</summary>
    public string LastOtpFor(string login)
    {
        lock (Store.Sync)
        {
            var user = Store.FindUser(login);
            return user == null ? null : Store.Otps.LastOrDefault(o => o.UserId == user.Id)?.Code;
        }
    }

    /// <summary>Starts the server on 127.0.0.1 (port 0 picks a free one), seeded from seedPath or the built-in seed.</summary>
    public static async Task<BackendServer> StartAsync(int port = 0, string seedPath = null)
    {
        var store = new Store(LoadSeed(seedPath));
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
        {
            ContentRootPath = AppContext.BaseDirectory,
            Args = Array.Empty<string>(),
        });
        builder.WebHost.UseUrls($"http://127.0.0.1:{port.ToString(CultureInfo.InvariantCulture)}");
        builder.Logging.ClearProviders();
        builder.Logging.AddSimpleConsole().SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(o => o.Limits.MaxRequestBodySize = 50 * 1024 * 1024);
        // No console lifetime: a test process keeps its own Ctrl+C and SIGTERM; Program.cs
        // stops the server itself.
        builder.Services.AddSingleton<IHostLifetime, QuietLifetime>();

        var app = builder.Build();
        // The web-portal addresses the app derives from privacyPolicyUrl carry "//" ("...//engage/...").
        app.Use((ctx, next) =>
        {
            string path = ctx.Request.Path.Value ?? "";
            if (path.Contains("//", StringComparison.Ordinal))
            {
                ctx.Request.Path = Regex.Replace(path, "/{2,}", "/");
            }
            return next(ctx);
        });
        app.UseRouting();

        AuthEndpoints.Map(app, store);
        ActivationEndpoints.Map(app, store);
        InvoiceEndpoints.Map(app, store);
        CouponEndpoints.Map(app, store);
        SalesEndpoints.Map(app, store);
        ContentEndpoints.Map(app, store);
        HubEndpoints.Map(app, store);
        NotificationEndpoints.Map(app, store);
        PointsEndpoints.Map(app, store);
        PromotionEndpoints.Map(app, store);
        WebPages.Map(app, store);

        await app.StartAsync();
        string address = app.Urls.First(u => u.StartsWith("http://127.0.0.1", StringComparison.Ordinal)).TrimEnd('/');
        store.BaseUrl = address;
        Console.WriteLine($"[backend] {store.Data.Instance.ClientName} ({store.Data.Instance.Code}) listening on {address}");
        return new BackendServer(app, store, address);
    }

    public Task StopAsync() => app.StopAsync();

    public async ValueTask DisposeAsync()
    {
        await app.StopAsync();
        await app.DisposeAsync();
    }

    public void Dispose() => DisposeAsync().AsTask().GetAwaiter().GetResult();

    /// <summary>Reads a seed file; null reads the seed built into this assembly.</summary>
    public static SeedData LoadSeed(string seedPath)
    {
        string json;
        if (!string.IsNullOrEmpty(seedPath))
        {
            json = File.ReadAllText(seedPath);
        }
        else
        {
            using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Achievo.Backend.seed.json")
                ?? throw new InvalidOperationException("The built-in seed is missing.");
            using var reader = new StreamReader(stream);
            json = reader.ReadToEnd();
        }
        var settings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver(),
            Converters = { new RelativeDateConverter() },
            DateParseHandling = DateParseHandling.None,
        };
        return JsonConvert.DeserializeObject<SeedData>(json, settings) ?? new SeedData();
    }
}

/// <summary>A host lifetime that leaves the process's signals alone.</summary>
internal sealed class QuietLifetime : IHostLifetime
{
    public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}

/// <summary>
/// Reads seed dates written as ISO text or relative to the start day: "today", "today-30",
/// "today+7", optionally with a time ("today-3 14:30").
/// </summary>
public sealed class RelativeDateConverter : JsonConverter
{
    private static readonly Regex Relative = new(@"^today\s*(?<days>[+-]\s*\d+)?(\s+(?<time>\d{1,2}:\d{2}))?$", RegexOptions.IgnoreCase);

    public override bool CanConvert(Type objectType) => objectType == typeof(DateTime) || objectType == typeof(DateTime?);

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return objectType == typeof(DateTime?) ? null : default(DateTime);
        }
        string text = reader.Value?.ToString() ?? "";
        var match = Relative.Match(text.Trim());
        if (match.Success)
        {
            var date = DateTime.UtcNow.Date;
            if (match.Groups["days"].Success)
            {
                date = date.AddDays(int.Parse(match.Groups["days"].Value.Replace(" ", ""), CultureInfo.InvariantCulture));
            }
            if (match.Groups["time"].Success)
            {
                date = date.Add(TimeSpan.Parse(match.Groups["time"].Value, CultureInfo.InvariantCulture));
            }
            return DateTime.SpecifyKind(date, DateTimeKind.Utc);
        }
        return Api.ParseDate(text) ?? throw new JsonSerializationException($"Not a date: {text}");
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
        writer.WriteValue(value);
}
