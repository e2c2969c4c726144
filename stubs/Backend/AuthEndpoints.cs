// Stand-in for the programme's server (stubs/Backend): organisation lookup, sign-in (password, one-time
// code, fingerprint), refresh, the signed-in user's profile and account settings, devices, app
// settings and the app-version check. Paths are AppConstants.ApiUrl's.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Achievo.Backend;

public static class AuthEndpoints
{
    public static void Map(WebApplication app, Store store)
    {
        // GetInstanceInfo: InstanceFetchURL + "api/instances/{code}". The app sends it on a shared
        // client that may still carry another instance's key, so the key is not checked here. An
        // organisation's own code opens the programme too (the app queues offline claims for acvo2).
        app.MapGet("/api/instances/{code}", (string code) =>
        {
            lock (store.Sync)
            {
                var instance = store.Data.Instance;
                if (!string.Equals(code?.Trim(), instance.Code, StringComparison.OrdinalIgnoreCase) && store.Organisation(code?.Trim()) == null)
                {
                    return Api.NotFound($"No programme has the organisation code '{code}'.");
                }
                return Api.Json(InstanceJson(store));
            }
        });

        app.MapPost("/api/token", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Open(ctx, _ => SignIn(store, form));
        });

        app.MapPost("/api/token/refresh", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Open(ctx, _ =>
            {
                var token = store.Refresh(form.Get("refresh_token", "refreshToken"));
                return token == null
                    ? Api.OAuthError("invalid_grant", "The refresh token is invalid or has expired. Please sign in again.")
                    : Api.Json(TokenJson(store, token));
            });
        });

        app.MapPost("/api/token/fingerprint", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Open(ctx, _ => FingerprintSignIn(store, form.Get("username"), form.Get("fptoken")));
        });

        // GetUserAccountDetails: who a login id belongs to, activated or not.
        app.MapGet("/api/account/details", (HttpContext ctx) => store.Open(ctx, _ =>
        {
            string loginId = Api.Query(ctx, "loginId");
            string loginType = (Api.Query(ctx, "loginType") ?? "username").ToLowerInvariant();
            var user = store.FindUser(loginId, loginType);
            if (user == null)
            {
                return loginType switch
                {
                    "mobile" => Api.Invalid("No account is registered with this mobile number.", "accounts.MobileInvalid"),
                    "email" => Api.Invalid("No account is registered with this e-mail address.", "accounts.EmailInvalid"),
                    _ => Api.Invalid("No account has this user ID.", "accounts.UserInvalid"),
                };
            }
            return Api.Json(new
            {
                id = user.Id,
                username = user.Username,
                emailAddress = user.Email,
                mobilePhoneNumber = user.Mobile,
            });
        }));

        app.MapPost("/api/otp/login", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Open(ctx, _ =>
            {
                var user = store.UserById(form.Get("userId"));
                if (user == null)
                {
                    return Api.Invalid("No account has this user ID.", "accounts.UserInvalid");
                }
                if (!user.Activated)
                {
                    return Api.Invalid("This account has not been activated yet. Please activate it first.", "accounts.AccountNotActivated");
                }
                if (string.IsNullOrEmpty(user.Mobile))
                {
                    return Api.Invalid("No mobile number is registered for this account.", "accounts.MobileInvalid");
                }
                var otp = store.IssueOtp(user, "login");
                return Api.Json(new Dictionary<string, string> { ["ReferenceID"] = otp.ReferenceId });
            });
        });

        app.MapPost("/api/otp/activation", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Open(ctx, _ =>
            {
                var user = store.UserById(form.Get("userId"));
                if (user == null)
                {
                    return Api.Invalid("No account has this user ID.", "accounts.UserInvalid");
                }
                if (user.Activated)
                {
                    return Api.Invalid("This account is already active. Please sign in.", "participantActivation.ActivationActive");
                }
                if (string.IsNullOrEmpty(user.Mobile))
                {
                    return Api.Invalid("No mobile number is registered for this account.", "accounts.MobileInvalid");
                }
                var otp = store.IssueOtp(user, "activation");
                return Api.Json(new Dictionary<string, string> { ["ReferenceID"] = otp.ReferenceId });
            });
        });

        app.MapPost("/api/account/password-reset", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Open(ctx, _ =>
            {
                var user = store.FindUser(form.Get("username"));
                if (user == null)
                {
                    return Api.Invalid("No account has this user ID.", "accounts.UserInvalid");
                }
                if (!user.Activated)
                {
                    return Api.Invalid("This account has not been activated yet.", "accounts.AccountNotActivated");
                }
                string link = WebPages.IssuePasswordReset(store, user);
                store.Send("email", user.Email, user.Id, $"Reset your {store.Data.Instance.ClientName} password here: {link}");
                return Api.Json(new { success = true, message = $"A password reset link has been sent to {Mask(user.Email)}." });
            });
        });

        app.MapGet("/api/profile", (HttpContext ctx) => store.Authed(ctx, user => Api.Json(UserData(store, user))));

        app.MapPost("/api/reports/login-activity", async (HttpContext ctx) =>
        {
            var body = await Api.JsonBodyAsync(ctx);
            return store.Authed(ctx, user =>
            {
                if (body == null)
                {
                    return Api.Invalid("The login report is missing.");
                }
                user.LoginReports.Add(new LoginReportRecord
                {
                    ReceivedUtc = store.Now,
                    LoginDateTime = body.Str("LoginDateTime"),
                    Source = body.Str("Source"),
                    LoginType = body.Str("loginType"),
                    LoginMethod = body.Str("loginMethod"),
                    UserAgent = body.Str("userAgent"),
                });
                return Api.Json(new { success = true, logins = user.LoginReports.Count });
            });
        });

        // CreatePlayerID: the device the app runs on, and whether it signs in with a fingerprint.
        app.MapPost("/api/devices", async (HttpContext ctx) =>
        {
            var body = await Api.JsonBodyAsync(ctx);
            return store.Authed(ctx, user =>
            {
                if (body == null)
                {
                    return Api.Invalid("The device details are missing.");
                }
                string userId = body.Str("userId");
                if (!string.IsNullOrEmpty(userId) && !string.Equals(userId, user.Id, StringComparison.OrdinalIgnoreCase))
                {
                    return Api.Forbidden("A device can only be registered for the signed-in user.");
                }
                string playerId = body.Str("playerId") ?? user.Id;
                string name = body.Str("deviceName") ?? "";
                var device = user.Devices.FirstOrDefault(d => d.PlayerId == playerId && d.DeviceName == name);
                if (device == null)
                {
                    device = new DeviceRecord { PlayerId = playerId, DeviceName = name, RegisteredUtc = store.Now };
                    user.Devices.Add(device);
                }
                device.DeviceMake = body.Str("deviceMake") ?? "";
                device.OsVersion = body.Str("osVersion") ?? "";
                device.PlatformType = body.Str("platformType") ?? "";
                device.IsFingerPrintEnabled = Api.IsTrue(body.Str("isFingerPrintEnabled"));
                return Api.Json(new
                {
                    success = true,
                    userId = user.Id,
                    playerId,
                    isFingerPrintEnabled = device.IsFingerPrintEnabled,
                    devices = user.Devices.Count,
                });
            });
        });

        app.MapGet("/api/app-version", (HttpContext ctx) => store.Open(ctx, _ =>
        {
            var s = store.Data.Settings;
            return Api.Json(new
            {
                defaultPlatformLanguage = s.DefaultPlatformLanguage,
                ianaTimeZone = s.IanaTimeZone,
                platformLanguages = s.PlatformLanguages.Select(l => new { languageCulture = l.Culture, languageName = l.Name }),
                otpBasedActivation = s.OtpBasedActivation,
                otpBasedLogin = s.OtpBasedLogin,
                preloginAccess = new { preLoginPrivacyPolicy = true, preLoginCookies = true, preLoginContactUs = true, preLoginTermsOfUse = true, preLoginAccessAdvice = false },
                androidStoreVersion = s.AndroidStoreVersion,
                isAndroidForceUpdateRequired = s.IsAndroidForceUpdateRequired,
                appleStoreVersion = s.AppleStoreVersion,
                isIOSForceUpdateRequired = false,
            });
        }));

        app.MapGet("/api/settings/public", (HttpContext ctx) => store.Open(ctx, _ => Api.Json(AppSettings(store, null))));
        app.MapGet("/api/settings", (HttpContext ctx) => store.Authed(ctx, user => Api.Json(AppSettings(store, user))));

        app.MapPost("/api/account/change-password", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user =>
            {
                string username = form.Get("username");
                if (!string.IsNullOrEmpty(username) && store.FindUser(username) != user)
                {
                    return Api.Forbidden("The password can only be changed for the signed-in user.");
                }
                string oldPassword = form.Get("oldpassword") ?? "";
                string newPassword = form.Get("newpassword") ?? "";
                if (oldPassword != user.Password)
                {
                    return Api.Invalid("The current password is incorrect.", "accounts.TheOldPasswordIsIncorrect");
                }
                if (newPassword == user.Password)
                {
                    return Api.Invalid("The new password cannot be the same as the old one.", "accounts.TheNewPasswordcannotBeSameAsOld");
                }
                if (newPassword != (form.Get("confirmpassword") ?? ""))
                {
                    return Api.Invalid("The new password and its confirmation do not match.");
                }
                string problem = PasswordProblem(newPassword);
                if (problem != null)
                {
                    return Api.Invalid(problem);
                }
                user.Password = newPassword;
                store.Notify(user.Id, "Password changed", "Your password was changed from the app. If this was not you, contact support.");
                return Api.Json(new { success = true, message = "Your password has been changed." });
            });
        });

        app.MapPost("/api/account/security-question", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Authed(ctx, user =>
            {
                string question = form.Get("securityQuestion")?.Trim();
                string answer = form.Get("securityAnswer")?.Trim();
                if (string.IsNullOrEmpty(question) || string.IsNullOrEmpty(answer))
                {
                    return Api.Invalid("Both the security question and its answer are required.");
                }
                user.SecurityQuestion = question;
                user.SecurityAnswer = answer;
                return Api.Json(new { success = true, securityQuestion = question });
            });
        });
    }

    // ---------------------------------------------------------------- sign-in

    private static IResult SignIn(Store store, Dictionary<string, string> form)
    {
        string login = form.Get("username");
        string secret = form.Get("password") ?? "";
        string mode = form.Get("loginMode") ?? "login";
        var user = store.FindUser(login, form.Get("loginType"));
        if (user == null)
        {
            user = store.FindUser(login);
        }
        if (user == null)
        {
            return Api.OAuthError("ParticipantLogin.InvalidUsernameOrPassword", "The user name or password is incorrect.");
        }
        if (user.LockedOut)
        {
            return Api.OAuthError("ParticipantLogin.AccountLockedOut", "This account is locked. Please contact support.");
        }
        if (!user.Activated)
        {
            return Api.OAuthError("ParticipantLogin.AccountNotActivated", "This account has not been activated yet. Please activate it first.");
        }
        if (string.Equals(mode, "otp", StringComparison.OrdinalIgnoreCase))
        {
            string result = store.CheckOtp(user, "login", secret, form.Get("referenceID"), out _);
            if (result == "expired")
            {
                return Api.OAuthError("ParticipantLogin.OtpInvalid", "The one-time code has expired. Please ask for a new one.");
            }
            if (result != "ok")
            {
                return Api.OAuthError("ParticipantLogin.OtpInvalid", "The one-time code is not valid.");
            }
        }
        else if (user.Password == null || secret != user.Password)
        {
            return Api.OAuthError("ParticipantLogin.InvalidUsernameOrPassword", "The user name or password is incorrect.");
        }
        return Api.Json(TokenJson(store, store.IssueToken(user)));
    }

    /// <summary>
    /// The fingerprint token is AES-CBC of (user id + platform + make + device name, "-" removed),
    /// keyed by PBKDF2-SHA1 of the environment key (8 zero bytes of salt, 300 rounds), sent as
    /// "cipher;iv" in base 64. It is good for a device the user enrolled with fingerprint on.
    /// </summary>
    private static IResult FingerprintSignIn(Store store, string username, string fptoken)
    {
        var user = store.FindUser(username);
        string plain = DecryptFingerprintToken(store.Data.Instance.EnvironmentKey, fptoken);
        if (user == null || plain == null || !user.Activated || user.LockedOut)
        {
            return Api.OAuthError("ParticipantLogin.InvalidFingerprint", "Fingerprint sign-in failed. Please sign in with your password.");
        }
        string prefix = user.Id.Replace("-", "");
        bool enrolled = user.Devices.Any(d => d.IsFingerPrintEnabled
            && string.Equals(plain, (prefix + d.PlatformType + d.DeviceMake + d.DeviceName).Replace("-", ""), StringComparison.OrdinalIgnoreCase));
        if (!enrolled)
        {
            return Api.OAuthError("ParticipantLogin.InvalidFingerprint", "Fingerprint sign-in is not set up on this device.");
        }
        return Api.Json(TokenJson(store, store.IssueToken(user)));
    }

    public static string DecryptFingerprintToken(string environmentKey, string fptoken)
    {
        try
        {
            var parts = (fptoken ?? "").Split(';');
            if (parts.Length != 2)
            {
                return null;
            }
            byte[] key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(environmentKey ?? ""), new byte[8], 300, HashAlgorithmName.SHA1, 32);
            using var aes = Aes.Create();
            aes.Key = key;
            byte[] plain = aes.DecryptCbc(Convert.FromBase64String(parts[0]), Convert.FromBase64String(parts[1]));
            return Encoding.UTF8.GetString(plain);
        }
        catch (Exception ex) when (ex is FormatException or CryptographicException or ArgumentException)
        {
            return null;
        }
    }

    public static string EncryptFingerprintToken(string environmentKey, string plain)
    {
        byte[] key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(environmentKey ?? ""), new byte[8], 300, HashAlgorithmName.SHA1, 32);
        using var aes = Aes.Create();
        aes.Key = key;
        aes.GenerateIV();
        byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
        return Convert.ToBase64String(cipher) + ";" + Convert.ToBase64String(aes.IV);
    }

    public static Dictionary<string, object> TokenJson(Store store, TokenRecord token)
    {
        var user = store.UserById(token.UserId);
        return new Dictionary<string, object>
        {
            ["access_token"] = token.AccessToken,
            ["token_type"] = "bearer",
            ["expires_in"] = (int)Math.Max(0, (token.ExpiresUtc - store.Now).TotalSeconds),
            ["refresh_token"] = token.RefreshToken,
            ["userName"] = user?.Username,
            ["userId"] = user?.Id,
            [".issued"] = token.IssuedUtc.ToString("r", CultureInfo.InvariantCulture),
            [".expires"] = token.ExpiresUtc.ToString("r", CultureInfo.InvariantCulture),
            ["expiresUTC"] = token.ExpiresUtc,
        };
    }

    // ---------------------------------------------------------------- shapes

    public static object InstanceJson(Store store)
    {
        var i = store.Data.Instance;
        return new
        {
            code = i.Code,
            clientName = i.ClientName,
            apiInstanceURL = store.BaseUrl + "/",
            clientKey = i.ClientKey,
            environmentKey = i.EnvironmentKey,
            logoUrl = store.BaseUrl + "/assets/logo.png",
            primaryColor = i.PrimaryColor,
            secondaryColor = i.SecondaryColor,
            tertiaryColor = i.TertiaryColor,
            privacyPolicyUrl = store.BaseUrl + "/legal/privacypolicy",
            termsOfUseUrl = store.BaseUrl + "/legal/termsofuse",
        };
    }

    public static object UserData(Store store, UserRecord user)
    {
        var org = store.Organisation(user.OrganisationCode);
        return new
        {
            id = user.Id,
            email = user.Email,
            username = user.Username,
            firstName = user.FirstName,
            lastName = user.LastName,
            mobileNumber = user.Mobile,
            isRegistrationRemainderEmailSent = false,
            accountActivatedDate = user.ActivatedDate ?? DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc),
            accountLockedOut = user.LockedOut,
            status = user.Activated ? "Active" : "Pending",
            termsAccepted = user.TermsAccepted,
            primaryOrganisation = org == null ? null : OrganisationJson(org),
            primaryJobRoleDescription = user.JobRole,
            userBank = new { userId = user.Id, accountId = "ACC-" + user.Id[..8].ToUpperInvariant(), accountNumber = user.AccountNumber },
            userEmails = string.IsNullOrEmpty(user.Email) ? new object[0] : new object[] { new { email = user.Email, isPrimary = true } },
            userPhoneNumbers = string.IsNullOrEmpty(user.Mobile) ? new object[0] : new object[] { new { phoneNumber = user.Mobile, isPrimary = true } },
            userAddresses = new object[0],
            deleted = false,
            isAdmin = user.Has("admin"),
            country = org?.CountryName,
            deviceId = user.Devices.LastOrDefault()?.PlayerId,
            timeZone = store.Data.Settings.IanaTimeZone,
            tier = user.Tier,
            culture = string.IsNullOrEmpty(user.Culture) ? store.Data.Settings.DefaultPlatformLanguage : user.Culture,
        };
    }

    public static object OrganisationJson(OrganisationRecord org) => new
    {
        id = org.Id,
        name = org.Name,
        organisationCode = org.Code,
        phone = org.Phone,
        email = org.Email,
        online = true,
        address1 = org.Address1,
        address2 = (string)null,
        address3 = (string)null,
        town = org.Town,
        county = org.County,
        postCode = org.PostCode,
        country = new { isoCode = org.CountryIso, fullName = org.CountryName, isoCode2 = org.CountryIso },
    };

    /// <summary>The app settings (LanguageResponse); signed in, the default language is the user's.</summary>
    public static object AppSettings(Store store, UserRecord user)
    {
        var s = store.Data.Settings;
        return new
        {
            organisationUpdateMethod = "Manual",
            userUpdateMethod = "Manual",
            platformAdminEmail = s.PlatformAdminEmail,
            showPointBalanceInPlatform = s.ShowPointBalanceInPlatform,
            ianaTimeZone = s.IanaTimeZone,
            defaultPlatformLanguage = user?.Culture ?? s.DefaultPlatformLanguage,
            platformLanguages = s.PlatformLanguages.Select(l => new { languageCulture = l.Culture, languageName = l.Name }),
            catalogueReferences = new[]
            {
                new
                {
                    isoCode = store.Organisation(user?.OrganisationCode)?.CountryIso ?? "IN",
                    catalogueId = s.CatalogueId,
                    programNumber = s.ProgramNumber,
                    isEnableMerchandise = s.EnableMerchandise,
                    isEnableExperience = s.EnableExperience,
                },
            },
            enableFingerprintLogin = s.EnableFingerprintLogin,
            enableFacialIdLogin = s.EnableFacialIdLogin,
            otpBasedActivation = s.OtpBasedActivation,
            otpBasedLogin = s.OtpBasedLogin,
            securityQuestions = s.SecurityQuestions,
        };
    }

    /// <summary>The password rule: 8 or more characters with an upper- and a lower-case letter, a digit and a symbol.</summary>
    public static string PasswordProblem(string password)
    {
        if (string.IsNullOrEmpty(password) || password.Length < 8
            || !password.Any(char.IsUpper) || !password.Any(char.IsLower) || !password.Any(char.IsDigit)
            || password.All(char.IsLetterOrDigit))
        {
            return "The password needs at least 8 characters, with an upper-case letter, a lower-case letter, a digit and a symbol.";
        }
        return null;
    }

    private static string Mask(string email)
    {
        if (string.IsNullOrEmpty(email) || !email.Contains('@'))
        {
            return "your registered address";
        }
        int at = email.IndexOf('@');
        return email[..1] + new string('*', Math.Max(1, at - 1)) + email[at..];
    }
}
