// Stand-in for the programme's server (stubs/Backend): the web portal pages the app opens in a WebView
// or the browser, all derived from the instance's privacyPolicyUrl: the legal pages, games, quizzes
// and reports (".../engage/...", ".../quizsurvey/...", ".../reports/..."), the profile edit form
// (".../editprofile/selfregistration"), the rewards catalogue reached by single sign-on, the
// password-reset page the reset e-mail links to, and the programme logo. Pages that need the user
// read the session the app injects (the access_token cookie), a bearer header or ?token=.
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Achievo.Backend;

/// <summary>
/// Routes other than the two legal pages take store.Sync before reading the store, and every page
/// goes through Page, which escapes the title, client name and support address into a shared header
/// and footer while inserting the body as given. Redeeming checks the catalogue session, the item
/// and the balance before it posts a "redeemed" transaction and a notification. A reset token is
/// removed only after the new password matches its confirmation and passes PasswordProblem.
/// </summary>
public static class WebPages
{
    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/assets/logo.png", () =>
        {
            lock (store.Sync)
            {
                return Results.Bytes(Images.SolidPng(store.Data.Instance.PrimaryColor, 96, 96), "image/png");
            }
        });

        app.MapGet("/legal/privacypolicy", () => Page(store, "Privacy policy",
            $"<p>{Api.Escape(store.Data.Instance.ClientName)} keeps the details you give it (name, contact details, claims and points) only to run the programme.</p>"
            + $"<p>Questions: {Api.Escape(store.Data.Settings.SupportEmail)}</p>"));

        app.MapGet("/legal/termsofuse", () => Page(store, "Terms of use",
            $"<p>Points are earned on approved claims and valid coupons of {Api.Escape(store.Data.Instance.ClientName)}, and can be redeemed in the rewards catalogue.</p>"));

        app.MapGet("/engage/{**path}", (HttpContext ctx, string path) => WebItemPage(store, ctx, "game", path));
        app.MapGet("/reports/{**path}", (HttpContext ctx, string path) => WebItemPage(store, ctx, "report", path));
        app.MapGet("/quizsurvey/{**path}", (HttpContext ctx, string path) => WebItemPage(store, ctx, "quiz", path));

        app.MapGet("/editprofile/selfregistration", (HttpContext ctx) =>
        {
            lock (store.Sync)
            {
                var user = store.UserFromAccessToken(Store.BearerOf(ctx, allowWebFallbacks: true));
                return user == null ? SignInNeeded(store) : ProfileForm(store, user, null);
            }
        });

        app.MapPost("/editprofile/selfregistration", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            lock (store.Sync)
            {
                var user = store.UserFromAccessToken(Store.BearerOf(ctx, allowWebFallbacks: true) ?? form.Get("token"));
                if (user == null)
                {
                    return SignInNeeded(store);
                }
                string first = form.Get("firstName")?.Trim();
                string last = form.Get("lastName")?.Trim();
                string mobile = form.Get("mobileNumber")?.Trim();
                string email = form.Get("email")?.Trim();
                if (string.IsNullOrEmpty(first))
                {
                    return ProfileForm(store, user, "The first name is required.");
                }
                if (!string.IsNullOrEmpty(mobile) && Store.Digits(mobile).Length < 10)
                {
                    return ProfileForm(store, user, "The mobile number needs 10 digits.");
                }
                if (!string.IsNullOrEmpty(email) && store.Data.Users.Any(u => u != user && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
                {
                    return ProfileForm(store, user, "This e-mail address is registered to another account.");
                }
                user.FirstName = first;
                user.LastName = string.IsNullOrEmpty(last) ? user.LastName : last;
                user.Mobile = string.IsNullOrEmpty(mobile) ? user.Mobile : mobile;
                user.Email = string.IsNullOrEmpty(email) ? user.Email : email;
                return ProfileForm(store, user, "Your profile has been saved.");
            }
        });

        app.MapPost("/catalogue/sso", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            lock (store.Sync)
            {
                return Catalogue(store, form.Get("token"), null);
            }
        });

        app.MapGet("/catalogue/sso", (HttpContext ctx) =>
        {
            lock (store.Sync)
            {
                return Catalogue(store, Api.Query(ctx, "token"), null);
            }
        });

        app.MapPost("/catalogue/redeem", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            lock (store.Sync)
            {
                string session = form.Get("token");
                if (session == null || !store.CatalogueSessions.TryGetValue(session, out string userId))
                {
                    return Catalogue(store, session, null);
                }
                var item = store.Data.Catalogue.FirstOrDefault(c => c.Id == form.Get("itemId"));
                if (item == null)
                {
                    return Catalogue(store, session, "That item is not in the catalogue.");
                }
                if (store.Balance(userId) < item.Points)
                {
                    return Catalogue(store, session, $"{item.Name} needs {item.Points} points.");
                }
                var t = store.Post(userId, "redeemed", item.Points, $"Redeemed: {item.Name}");
                t.CatalogueItemId = item.Id;
                store.Notify(userId, "Reward ordered", $"Your order for {item.Name} ({item.Points} points) has been placed.");
                return Catalogue(store, session, $"Ordered {item.Name} for {item.Points} points.");
            }
        });

        app.MapGet("/account/password-reset/{token}", (string token) =>
        {
            lock (store.Sync)
            {
                return ResetPage(store, token, null);
            }
        });

        app.MapPost("/account/password-reset/{token}", async (HttpContext ctx, string token) =>
        {
            var form = await Api.FormAsync(ctx);
            lock (store.Sync)
            {
                if (!store.PasswordResets.TryGetValue(token, out var reset) || reset.Expires < store.Now)
                {
                    return ResetPage(store, token, null);
                }
                var user = store.UserById(reset.UserId);
                string password = form.Get("password") ?? "";
                if (password != (form.Get("confirmPassword") ?? ""))
                {
                    return ResetPage(store, token, "The passwords do not match.");
                }
                string problem = AuthEndpoints.PasswordProblem(password);
                if (problem != null)
                {
                    return ResetPage(store, token, problem);
                }
                user.Password = password;
                store.PasswordResets.Remove(token);
                return Page(store, "Password reset", "<p>Your password has been changed. You can sign in with it in the app.</p>");
            }
        });
    }

    /// <summary>A one-hour password-reset link for a user.</summary>
    public static string IssuePasswordReset(Store store, UserRecord user)
    {
        string token = Store.RandomToken(24);
        store.PasswordResets[token] = (user.Id, store.Now.AddHours(1));
        return $"{store.BaseUrl}/account/password-reset/{token}";
    }

    private static IResult Page(Store store, string title, string body) => Api.Html(
        "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width\">"
        + $"<title>{Api.Escape(title)} - {Api.Escape(store.Data.Instance.ClientName)}</title></head>"
        + $"<body style=\"font-family:sans-serif\"><div class=\"globalHeader\">{Api.Escape(store.Data.Instance.ClientName)}</div>"
        + $"<h1>{Api.Escape(title)}</h1>{body}<div class=\"globalFooter\">{Api.Escape(store.Data.Settings.SupportEmail)}</div></body></html>");

    private static IResult SignInNeeded(Store store) =>
        Page(store, "Please sign in", "<p>Your session has ended. Open this page from the app again.</p><button class=\"btn-link\">Sign in</button>");

    private static IResult WebItemPage(Store store, HttpContext ctx, string kind, string path)
    {
        lock (store.Sync)
        {
            string last = (path ?? "").TrimEnd('/').Split('/').LastOrDefault() ?? "";
            var item = store.Data.WebItems.FirstOrDefault(w => string.Equals(w.Kind, kind, StringComparison.OrdinalIgnoreCase)
                && (string.Equals(w.Id, last, StringComparison.OrdinalIgnoreCase) || string.Equals(w.Slug, last, StringComparison.OrdinalIgnoreCase)));
            if (item == null)
            {
                return Api.Html($"<html><body><h1>Not found</h1><p>There is no {kind} at '{Api.Escape(path)}'.</p></body></html>", 404);
            }
            var user = store.UserFromAccessToken(Store.BearerOf(ctx, allowWebFallbacks: true));
            if (user == null)
            {
                return SignInNeeded(store);
            }
            var body = new StringBuilder();
            body.Append(CultureInfo.InvariantCulture, $"<p>{Api.Escape(item.Description)}</p><p>Player: {Api.Escape(user.FullName)} ({store.Balance(user.Id)} points)</p>");
            if (kind == "report")
            {
                body.Append("<table><tr><th>Month</th><th>Units</th><th>Value</th></tr>");
                foreach (var month in store.CreditsOf(user.Id, null, store.Now.AddMonths(-6), store.Now)
                    .GroupBy(c => c.Date.ToString("yyyy-MM", CultureInfo.InvariantCulture)).OrderBy(g => g.Key))
                {
                    body.Append(CultureInfo.InvariantCulture, $"<tr><td>{month.Key}</td><td>{month.Sum(c => c.Quantity)}</td><td>{month.Sum(c => c.Value):0.##}</td></tr>");
                }
                body.Append("</table>");
            }
            else if (kind == "quiz")
            {
                body.Append("<ol>");
                foreach (string question in item.Questions)
                {
                    body.Append(CultureInfo.InvariantCulture, $"<li>{Api.Escape(question)}</li>");
                }
                body.Append("</ol>");
            }
            else
            {
                body.Append("<button class=\"instantPlayGame\">Play</button>");
            }
            return Page(store, item.Title, body.ToString());
        }
    }

    private static IResult ProfileForm(Store store, UserRecord user, string message)
    {
        string Input(string name, string label, string value) =>
            $"<label>{label}<input name=\"{name}\" value=\"{Api.Escape(value)}\"></label><br>";
        return Page(store, "Edit profile",
            (message == null ? "" : $"<p class=\"message\">{Api.Escape(message)}</p>")
            + "<form method=\"post\" id=\"selfRegistrationRoot\">"
            + Input("firstName", "First name", user.FirstName)
            + Input("lastName", "Last name", user.LastName)
            + Input("email", "E-mail", user.Email)
            + Input("mobileNumber", "Mobile number", user.Mobile)
            + $"<p>Organisation: {Api.Escape(store.Organisation(user.OrganisationCode)?.Name)}</p>"
            + "<button type=\"submit\">Save</button></form>");
    }

    private static IResult Catalogue(Store store, string session, string message)
    {
        if (session == null || !store.CatalogueSessions.TryGetValue(session, out string userId))
        {
            return Page(store, "Rewards catalogue", "<p>This catalogue session is not valid. Open the catalogue from the app again.</p>");
        }
        var user = store.UserById(userId);
        int balance = store.Balance(userId);
        var body = new StringBuilder();
        if (message != null)
        {
            body.Append(CultureInfo.InvariantCulture, $"<p class=\"message\">{Api.Escape(message)}</p>");
        }
        body.Append(CultureInfo.InvariantCulture, $"<p>Welcome {Api.Escape(user?.FirstName)}: you have {balance} points.</p><ul>");
        foreach (var item in store.Data.Catalogue.OrderBy(c => c.Points))
        {
            body.Append(CultureInfo.InvariantCulture,
                $"<li><img src=\"{ContentEndpoints.ImageUrl(store, item.ImageToken)}\" width=\"48\"> {Api.Escape(item.Name)}: {item.Points} points "
                + $"<form method=\"post\" action=\"{store.BaseUrl}/catalogue/redeem\"><input type=\"hidden\" name=\"token\" value=\"{session}\">"
                + $"<input type=\"hidden\" name=\"itemId\" value=\"{item.Id}\"><button{(balance < item.Points ? " disabled" : "")}>Redeem</button></form></li>");
        }
        body.Append("</ul>");
        return Page(store, "Rewards catalogue", body.ToString());
    }

    private static IResult ResetPage(Store store, string token, string message)
    {
        if (!store.PasswordResets.TryGetValue(token, out var reset) || reset.Expires < store.Now)
        {
            return Page(store, "Password reset", "<p>This link has expired. Ask for a new one in the app.</p>");
        }
        var user = store.UserById(reset.UserId);
        return Page(store, "Password reset",
            (message == null ? "" : $"<p class=\"message\">{Api.Escape(message)}</p>")
            + $"<p>New password for {Api.Escape(user?.Username)}:</p><form method=\"post\">"
            + "<input type=\"password\" name=\"password\"><input type=\"password\" name=\"confirmPassword\"><button>Save</button></form>");
    }
}
