// Stand-in for the programme's server (stubs/Backend): what every endpoint shares. Bodies are
// written with Newtonsoft (as the app reads them), errors take the two shapes the app parses
// ({message, modelState} and OAuth's {error, error_description}), and Authed/Open run a handler
// under the store's lock after the environment-key and bearer-token checks.
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Achievo.Backend;

public static class Api
{
    public static readonly JsonSerializerSettings Out = new()
    {
        DateFormatHandling = DateFormatHandling.IsoDateFormat,
        DateTimeZoneHandling = DateTimeZoneHandling.Utc,
        Formatting = Formatting.None,
    };

    public static string Serialize(object value) => JsonConvert.SerializeObject(value, Out);

    public static IResult Json(object value, int status = 200) =>
        Results.Text(Serialize(value), "application/json", Encoding.UTF8, status);

    public static IResult Html(string html, int status = 200) =>
        Results.Text(html, "text/html", Encoding.UTF8, status);

    /// <summary>The app's ValidateErrorResponse: {"message": .., "modelState": {"key": ["text"]}}.</summary>
    public static IResult Invalid(string message, string key = null, int status = 400)
    {
        var modelState = new Dictionary<string, string[]>();
        if (key != null)
        {
            modelState[key] = new[] { message };
        }
        return Json(new { message, modelState }, status);
    }

    /// <summary>The sign-in errors: {"error": .., "error_description": ..}, status 400.</summary>
    public static IResult OAuthError(string error, string description, int status = 400) =>
        Json(new Dictionary<string, string> { ["error"] = error, ["error_description"] = description }, status);

    public static IResult Unauthorized() =>
        Json(new { message = "Authorization has been denied for this request." }, 401);

    public static IResult Forbidden(string message) => Json(new { message, modelState = new { } }, 403);

    public static IResult NotFound(string message) => Json(new { message, modelState = new { } }, 404);

    // ---------------------------------------------------------------- reading requests

    /// <summary>The form fields of a urlencoded or multipart body (case-insensitive names); empty for other bodies.</summary>
    public static async Task<Dictionary<string, string>> FormAsync(HttpContext ctx)
    {
        var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (ctx.Request.HasFormContentType)
        {
            var form = await ctx.Request.ReadFormAsync();
            foreach (var pair in form)
            {
                fields[pair.Key] = pair.Value.ToString();
            }
        }
        return fields;
    }

    public static async Task<string> BodyAsync(HttpContext ctx)
    {
        using var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8);
        return await reader.ReadToEndAsync();
    }

    /// <summary>The JSON body, or null when it is empty or not JSON.</summary>
    public static async Task<JToken> JsonBodyAsync(HttpContext ctx)
    {
        string text = await BodyAsync(ctx);
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        try
        {
            return JToken.Parse(text);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public static string Get(this Dictionary<string, string> fields, params string[] names)
    {
        foreach (string name in names)
        {
            if (fields.TryGetValue(name, out var value) && value != null)
            {
                return value;
            }
        }
        return null;
    }

    public static string Query(HttpContext ctx, string name)
    {
        foreach (var pair in ctx.Request.Query)
        {
            if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
            {
                string value = pair.Value.ToString();
                return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
            }
        }
        return null;
    }

    public static string Str(this JToken token, params string[] names)
    {
        if (token is not JObject obj)
        {
            return null;
        }
        foreach (string name in names)
        {
            var property = obj.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (property != null && property.Value.Type != JTokenType.Null)
            {
                return property.Value.Type == JTokenType.Date
                    ? property.Value.Value<DateTime>().ToString("o", CultureInfo.InvariantCulture)
                    : property.Value.ToString();
            }
        }
        return null;
    }

    public static JToken Node(this JToken token, params string[] names)
    {
        if (token is not JObject obj)
        {
            return null;
        }
        foreach (string name in names)
        {
            var property = obj.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (property != null && property.Value.Type != JTokenType.Null)
            {
                return property.Value;
            }
        }
        return null;
    }

    public static bool IsTrue(string value) =>
        string.Equals(value?.Trim(), "true", StringComparison.OrdinalIgnoreCase) || value?.Trim() == "1";

    private static readonly string[] DateFormats =
    {
        "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK", "yyyy-MM-dd'T'HH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss",
        "yyyy MM dd'T'HH:mm:ss.FFFFFFF", "yyyy MM dd", "dd/MM/yyyy", "dd-MM-yyyy", "dd MM yyyy", "MM/dd/yyyy",
        "dd/MM/yyyy HH:mm:ss", "MM/dd/yyyy HH:mm:ss", "MM/dd/yyyy, HH:mm:ss", "MM/dd/yyyy, hh:mm:ss",
    };

    /// <summary>Reads the date formats the app sends (ISO, "yyyy MM dd", day-first); null when none fits.</summary>
    public static DateTime? ParseDate(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        text = text.Trim().Trim('"');
        if (DateTime.TryParseExact(text, DateFormats, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var exact))
        {
            return exact;
        }
        if (DateTime.TryParse(text, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var loose))
        {
            return loose;
        }
        return null;
    }

    public static readonly string[] MonthNames = CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedMonthNames.Take(12).ToArray();

    // ---------------------------------------------------------------- running handlers

    /// <summary>
    /// The Nexus-Environment-Key header, when sent, must be the instance's key or one of the accepted
    /// ones (the app sends a separate key on ordinary POSTs).
    /// </summary>
    public static IResult CheckEnvironment(this Store store, HttpContext ctx)
    {
        string key = ctx.Request.Headers["Nexus-Environment-Key"].ToString();
        if (string.IsNullOrEmpty(key))
        {
            return null;
        }
        var instance = store.Data.Instance;
        if (key == instance.EnvironmentKey || instance.AcceptedEnvironmentKeys.Contains(key))
        {
            return null;
        }
        return Json(new { message = "Unknown environment key.", modelState = new { } }, 403);
    }

    /// <summary>Runs a handler for the signed-in user: 401 when the bearer token is missing, unknown or expired.</summary>
    public static IResult Authed(this Store store, HttpContext ctx, Func<UserRecord, IResult> handler)
    {
        lock (store.Sync)
        {
            var bad = store.CheckEnvironment(ctx);
            if (bad != null)
            {
                return bad;
            }
            var user = store.UserFromAccessToken(Store.BearerOf(ctx));
            return user == null ? Unauthorized() : handler(user);
        }
    }

    /// <summary>Runs a handler that needs no sign-in (the user, when a live token is sent, is passed on).</summary>
    public static IResult Open(this Store store, HttpContext ctx, Func<UserRecord, IResult> handler)
    {
        lock (store.Sync)
        {
            var bad = store.CheckEnvironment(ctx);
            if (bad != null)
            {
                return bad;
            }
            return handler(store.UserFromAccessToken(Store.BearerOf(ctx)));
        }
    }

    /// <summary>Fills "{base}" in seed text with this server's address.</summary>
    public static string Expand(this Store store, string text) =>
        text?.Replace("{base}", store.BaseUrl, StringComparison.Ordinal);

    public static string Escape(string text) => System.Net.WebUtility.HtmlEncode(text ?? "");
}
