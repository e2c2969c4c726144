// Stand-in for the programme's server (stubs/Backend): the state it keeps in memory and the rules
// every area shares: sign-in tokens, one-time codes, points, the outbox of messages it "sends", and
// the sums that balances, promotions and charts are computed from.
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;

namespace Achievo.Backend;

/// <summary>A message the server sent (an SMS or an e-mail): printed on the console and kept here.</summary>
public sealed record OutboxMessage(DateTime Utc, string Channel, string To, string UserId, string Text);

public sealed class TokenRecord
{
    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
    public string UserId { get; set; }
    public DateTime IssuedUtc { get; set; }
    public DateTime ExpiresUtc { get; set; }
    public DateTime RefreshExpiresUtc { get; set; }
    public bool Revoked { get; set; }
    /// <summary>Set when the refresh token has been exchanged: the pair it was exchanged for.</summary>
    public TokenRecord Successor { get; set; }
    public DateTime? RotatedUtc { get; set; }
}

public sealed class OtpRecord
{
    public string ReferenceId { get; set; }
    public string UserId { get; set; }
    public string Code { get; set; }
    /// <summary>"login" or "activation".</summary>
    public string Purpose { get; set; }
    public DateTime ExpiresUtc { get; set; }
    public bool Used { get; set; }
    public int FailedAttempts { get; set; }
}

public sealed class Store
{
    /// <summary>Every handler runs under this lock, so the records are never changed concurrently.</summary>
    public object Sync { get; } = new();

    public SeedData Data { get; }

    /// <summary>This server's address, e.g. "http://127.0.0.1:5080" (no trailing slash).</summary>
    public string BaseUrl { get; internal set; } = "";

    /// <summary>The time the server goes by; tests may move it to expire tokens and codes.</summary>
    public Func<DateTime> Clock { get; set; } = () => DateTime.UtcNow;
    public DateTime Now => Clock();

    public List<TokenRecord> Tokens { get; } = new();
    public List<OtpRecord> Otps { get; } = new();
    public List<OutboxMessage> Outbox { get; } = new();
    public List<CouponClaimRecord> CouponClaims { get; } = new();
    public List<DealerSubmissionRecord> DealerSubmissions { get; } = new();
    /// <summary>Catalogue sessions handed out for the redemption SSO: session id -> user id.</summary>
    public Dictionary<string, string> CatalogueSessions { get; } = new();
    /// <summary>Password-reset links sent by e-mail: token -> user and expiry.</summary>
    public Dictionary<string, (string UserId, DateTime Expires)> PasswordResets { get; } = new();

    private int nextNotificationId;

    public Store(SeedData data)
    {
        Data = data;
        nextNotificationId = data.Notifications.Count == 0 ? 1 : data.Notifications.Max(n => n.Id) + 1;
        foreach (var coupon in data.Coupons.Where(c => c.ClaimedBy != null))
        {
            CouponClaims.Add(new CouponClaimRecord
            {
                UserId = coupon.ClaimedBy,
                Code = coupon.Code,
                ProductId = coupon.ProductId,
                Status = "Used",
                Points = coupon.Points,
                ClaimedUtc = coupon.ClaimedUtc ?? Now,
            });
        }
        // Lines approved in the seed earn their points the same way an approval made here does.
        foreach (var invoice in data.Invoices)
        {
            foreach (var line in invoice.Lines.Where(l => l.Status == "Approved" && l.PointsAwarded == 0))
            {
                AwardInvoiceLine(invoice, line, line.ActionDate ?? invoice.ClaimedUtc);
            }
        }
    }

    // ---------------------------------------------------------------- users

    public UserRecord UserById(string id) =>
        Data.Users.FirstOrDefault(u => string.Equals(u.Id, id, StringComparison.OrdinalIgnoreCase));

    /// <summary>Finds a user by what they type: a username, an e-mail address or a mobile number.</summary>
    public UserRecord FindUser(string login, string loginType = null)
    {
        if (string.IsNullOrWhiteSpace(login))
        {
            return null;
        }
        login = login.Trim();
        string digits = new string(login.Where(char.IsDigit).ToArray());
        bool Mobile(UserRecord u) => digits.Length >= 10 && u.Mobile != null && Digits(u.Mobile).EndsWith(digits[^10..]);
        bool Email(UserRecord u) => string.Equals(u.Email, login, StringComparison.OrdinalIgnoreCase);
        bool Name(UserRecord u) => string.Equals(u.Username, login, StringComparison.OrdinalIgnoreCase);
        return (loginType ?? "").ToLowerInvariant() switch
        {
            "mobile" => Data.Users.FirstOrDefault(Mobile),
            "email" => Data.Users.FirstOrDefault(Email),
            "username" => Data.Users.FirstOrDefault(Name),
            _ => Data.Users.FirstOrDefault(u => Name(u) || Email(u) || Mobile(u)),
        };
    }

    public static string Digits(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());

    public OrganisationRecord Organisation(string code) =>
        Data.Organisations.FirstOrDefault(o => string.Equals(o.Code, code, StringComparison.OrdinalIgnoreCase));

    public bool InAudience(string audienceId, string userId)
    {
        if (string.IsNullOrEmpty(audienceId))
        {
            return true;
        }
        var audience = Data.Audiences.FirstOrDefault(a => string.Equals(a.Id, audienceId, StringComparison.OrdinalIgnoreCase));
        return audience != null && audience.Members.Any(m => string.Equals(m, userId, StringComparison.OrdinalIgnoreCase));
    }

    public IEnumerable<UserRecord> AudienceMembers(string audienceId) =>
        string.IsNullOrEmpty(audienceId)
            ? Data.Users.Where(u => u.Activated && u.Has("participant"))
            : Data.Users.Where(u => u.Activated && InAudience(audienceId, u.Id));

    // ---------------------------------------------------------------- tokens

    public static string RandomToken(int bytes = 32) =>
        Convert.ToBase64String(RandomNumberGenerator.GetBytes(bytes)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    public TokenRecord IssueToken(UserRecord user)
    {
        var now = Now;
        var token = new TokenRecord
        {
            AccessToken = RandomToken(),
            RefreshToken = RandomToken(),
            UserId = user.Id,
            IssuedUtc = now,
            ExpiresUtc = now.AddSeconds(Data.Settings.AccessTokenSeconds),
            RefreshExpiresUtc = now.AddSeconds(Data.Settings.RefreshTokenSeconds),
        };
        Tokens.Add(token);
        return token;
    }

    /// <summary>The user of a live access token, or null when it is missing, unknown, revoked or expired.</summary>
    public UserRecord UserFromAccessToken(string accessToken)
    {
        if (string.IsNullOrEmpty(accessToken))
        {
            return null;
        }
        var token = Tokens.FirstOrDefault(t => t.AccessToken == accessToken);
        if (token == null || token.Revoked || token.ExpiresUtc <= Now)
        {
            return null;
        }
        var user = UserById(token.UserId);
        return user != null && user.Activated && !user.LockedOut ? user : null;
    }

    /// <summary>The bearer token of a request (Authorization header, or the web pages' cookie or query).</summary>
    public static string BearerOf(HttpContext ctx, bool allowWebFallbacks = false)
    {
        string header = ctx.Request.Headers.Authorization.ToString();
        if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
        {
            return header.Substring(7).Trim();
        }
        if (allowWebFallbacks)
        {
            if (ctx.Request.Cookies.TryGetValue("access_token", out var cookie) && !string.IsNullOrWhiteSpace(cookie))
            {
                return cookie.Trim();
            }
            string query = ctx.Request.Query["token"];
            if (!string.IsNullOrEmpty(query))
            {
                return query;
            }
        }
        return null;
    }

    /// <summary>
    /// Exchanges a refresh token for a new pair. The old refresh token stops working, except that
    /// the same exchange repeated within a minute (the app's concurrent requests each refresh on
    /// their 401) gets the same new pair back.
    /// </summary>
    public TokenRecord Refresh(string refreshToken)
    {
        if (string.IsNullOrEmpty(refreshToken))
        {
            return null;
        }
        var token = Tokens.FirstOrDefault(t => t.RefreshToken == refreshToken);
        if (token == null || token.RefreshExpiresUtc <= Now)
        {
            return null;
        }
        if (token.Successor != null)
        {
            return token.RotatedUtc.HasValue && (Now - token.RotatedUtc.Value).TotalSeconds <= 60 && !token.Successor.Revoked
                ? token.Successor
                : null;
        }
        if (token.Revoked)
        {
            return null;
        }
        var user = UserById(token.UserId);
        if (user == null || !user.Activated || user.LockedOut)
        {
            return null;
        }
        var next = IssueToken(user);
        token.Successor = next;
        token.RotatedUtc = Now;
        return next;
    }

    // ---------------------------------------------------------------- one-time codes and messages

    public OtpRecord IssueOtp(UserRecord user, string purpose)
    {
        foreach (var old in Otps.Where(o => o.UserId == user.Id && o.Purpose == purpose && !o.Used))
        {
            old.Used = true;
        }
        var otp = new OtpRecord
        {
            ReferenceId = Guid.NewGuid().ToString(),
            UserId = user.Id,
            Code = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6"),
            Purpose = purpose,
            ExpiresUtc = Now.AddSeconds(Data.Settings.OtpSeconds),
        };
        Otps.Add(otp);
        string what = purpose == "activation" ? "activation" : "login";
        Send("sms", user.Mobile, user.Id,
            $"<#> {otp.Code} is your {Data.Instance.ClientName} {what} code. It expires in {Data.Settings.OtpSeconds / 60} minutes. Ref {otp.ReferenceId[..8]}");
        return otp;
    }

    /// <summary>
    /// Checks a one-time code: "ok", "invalid" or "expired". A code is used once; five wrong
    /// tries use it up.
    /// </summary>
    public string CheckOtp(UserRecord user, string purpose, string code, string referenceId, out OtpRecord matched)
    {
        matched = null;
        var candidates = Otps
            .Where(o => o.UserId == user.Id && o.Purpose == purpose && !o.Used)
            .Where(o => string.IsNullOrEmpty(referenceId) || string.Equals(o.ReferenceId, referenceId, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(o => o.ExpiresUtc)
            .ToList();
        var otp = candidates.FirstOrDefault();
        if (otp == null)
        {
            return "invalid";
        }
        if (otp.ExpiresUtc <= Now)
        {
            otp.Used = true;
            return "expired";
        }
        if (!string.Equals(otp.Code, (code ?? "").Trim(), StringComparison.Ordinal))
        {
            if (++otp.FailedAttempts >= 5)
            {
                otp.Used = true;
            }
            return "invalid";
        }
        otp.Used = true;
        matched = otp;
        return "ok";
    }

    public void Send(string channel, string to, string userId, string text)
    {
        var message = new OutboxMessage(Now, channel, to, userId, text);
        Outbox.Add(message);
        Console.WriteLine($"[backend {channel} to {to}] {text}");
    }

    // ---------------------------------------------------------------- points

    public IEnumerable<TransactionRecord> TransactionsOf(string userId) =>
        Data.Transactions.Where(t => string.Equals(t.UserId, userId, StringComparison.OrdinalIgnoreCase));

    public TransactionRecord Post(string userId, string type, int points, string description, string promotionId = null, string promotionName = null, string batchId = null)
    {
        var transaction = new TransactionRecord
        {
            Id = Guid.NewGuid().ToString(),
            UserId = userId,
            Date = Now,
            Type = type,
            Points = points,
            Description = description,
            PromotionId = promotionId,
            PromotionName = promotionName,
            BatchId = batchId ?? "B" + Now.ToString("yyyyMMdd"),
        };
        Data.Transactions.Add(transaction);
        return transaction;
    }

    /// <summary>Earned minus redeemed plus adjustments, up to (not including) a moment.</summary>
    public int Balance(string userId, DateTime? before = null)
    {
        int sum = 0;
        foreach (var t in TransactionsOf(userId).Where(t => before == null || t.Date < before))
        {
            sum += SignedPoints(t);
        }
        return sum;
    }

    public static int SignedPoints(TransactionRecord t) =>
        string.Equals(t.Type, "redeemed", StringComparison.OrdinalIgnoreCase) ? -Math.Abs(t.Points) : t.Points;

    /// <summary>Points that claims still waiting for a decision would earn.</summary>
    public int PendingPoints(string userId)
    {
        int pending = 0;
        foreach (var invoice in Data.Invoices.Where(i => i.UserId == userId))
        {
            foreach (var line in invoice.Lines.Where(l => l.Status is "Submitted" or "Challenged" or "Resubmitted"))
            {
                pending += LinePoints(invoice, line);
            }
        }
        return pending;
    }

    public ProductRecord Product(string id) =>
        Data.Products.FirstOrDefault(p => string.Equals(p.Id, id, StringComparison.OrdinalIgnoreCase)
            || string.Equals(p.ExternalIdentifier, id, StringComparison.OrdinalIgnoreCase));

    public ClaimConfigRecord ClaimConfig(string id) =>
        Data.ClaimConfigurations.FirstOrDefault(c => string.Equals(c.Id, id, StringComparison.OrdinalIgnoreCase));

    /// <summary>An invoice line earns its product's points per unit claimed.</summary>
    public int LinePoints(InvoiceRecord invoice, InvoiceLineRecord line)
    {
        var product = Product(line.ProductId);
        return product == null ? 0 : product.PointsPerUnit * Math.Max(0, line.Quantity);
    }

    public void AwardInvoiceLine(InvoiceRecord invoice, InvoiceLineRecord line, DateTime when)
    {
        int points = LinePoints(invoice, line);
        if (points <= 0)
        {
            return;
        }
        var product = Product(line.ProductId);
        var t = Post(invoice.UserId, "earned", points,
            $"Invoice {invoice.InvoiceNumber}: {product?.Name ?? line.ProductId} x {line.Quantity}");
        t.Date = when;
        line.PointsAwarded = points;
    }

    // ---------------------------------------------------------------- notifications

    public NotificationRecord Notify(string userId, string title, string message)
    {
        var n = new NotificationRecord
        {
            Id = nextNotificationId++,
            UserId = userId,
            Title = title,
            Message = message,
            CreatedDate = Now,
        };
        Data.Notifications.Add(n);
        return n;
    }

    // ---------------------------------------------------------------- sales achieved

    /// <summary>One unit of sales a participant is credited with: an approved invoice line or a claimed sale.</summary>
    public sealed record SaleCredit(string UserId, string ProductId, DateTime Date, int Quantity, double Value);

    public IEnumerable<SaleCredit> Credits()
    {
        foreach (var invoice in Data.Invoices)
        {
            foreach (var line in invoice.Lines.Where(l => l.Status == "Approved"))
            {
                yield return new SaleCredit(invoice.UserId, line.ProductId, invoice.DateOfSale, line.Quantity, line.Value);
            }
        }
        foreach (var sale in Data.Sales.Where(s => s.ClaimedBy != null && s.Status is "Claimed" or "Resolved"))
        {
            yield return new SaleCredit(sale.ClaimedBy, sale.ProductId, sale.DateOfSale, sale.Quantity, sale.Value);
        }
    }

    public IEnumerable<SaleCredit> CreditsOf(string userId, IEnumerable<string> productIds, DateTime from, DateTime to)
    {
        var products = productIds?.ToList() ?? new List<string>();
        return Credits().Where(c => string.Equals(c.UserId, userId, StringComparison.OrdinalIgnoreCase)
            && c.Date >= from && c.Date <= to
            && (products.Count == 0 || products.Any(p => string.Equals(p, c.ProductId, StringComparison.OrdinalIgnoreCase))));
    }

    public double Achieved(string userId, IEnumerable<string> productIds, DateTime from, DateTime to, string metricsOn)
    {
        var credits = CreditsOf(userId, productIds, from, to);
        return string.Equals(metricsOn, "value", StringComparison.OrdinalIgnoreCase)
            ? credits.Sum(c => c.Value)
            : credits.Sum(c => c.Quantity);
    }

    /// <summary>The last time anything counted in a promotion changed for a user.</summary>
    public DateTime? LastCreditDate(string userId, IEnumerable<string> productIds, DateTime from, DateTime to)
    {
        var credits = CreditsOf(userId, productIds, from, to).ToList();
        return credits.Count == 0 ? null : credits.Max(c => c.Date);
    }
}
