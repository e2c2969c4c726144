// Stand-in for the programme's server (stubs/Backend): account activation. A participant proves who
// they are with the activation code they were given (or a one-time code sent by SMS, which yields
// that activation code), then sets a password and a security question. The hosted activation form
// (web-url, then the form definition at its baseUrl) is answered from the person and form asked for.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Achievo.Backend;

public static class ActivationEndpoints
{
    public const string ActivationFormId = "form-activation";
    public const string ProfileFormId = "form-profile";
    public const string RegisterFormId = "form-register";
    public const string EditFormId = "form-edit";

    public static void Map(WebApplication app, Store store)
    {
        app.MapPost("/api/activation/validate-code", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Open(ctx, _ =>
            {
                string type = (form.Get("type") ?? "username").ToLowerInvariant();
                var user = store.FindUser(form.Get("username"), type);
                if (user == null)
                {
                    return NoSuchUser(type);
                }
                if (user.Activated)
                {
                    return Api.Invalid("This account is already active. Please sign in.", "participantActivation.ActivationActive");
                }
                if (string.IsNullOrEmpty(user.ActivationCode)
                    || !string.Equals(user.ActivationCode, form.Get("activationCode")?.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return Api.Invalid("The activation code is not valid.", "participantActivation.ActivationInvalid");
                }
                return Api.Json(UserJson(store, user));
            });
        });

        app.MapPost("/api/activation/validate-otp", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Open(ctx, _ =>
            {
                string referenceId = form.Get("referenceID");
                // The reference names the account the code was sent for; the username the app
                // sends may be whatever was last typed.
                var sent = store.Otps.FirstOrDefault(o => o.Purpose == "activation"
                    && string.Equals(o.ReferenceId, referenceId, StringComparison.OrdinalIgnoreCase));
                var user = sent != null ? store.UserById(sent.UserId) : store.FindUser(form.Get("username"));
                if (user == null)
                {
                    return Api.Invalid("The one-time code is not valid.", "participantActivation.OtpInvalid");
                }
                if (user.Activated)
                {
                    return Api.Invalid("This account is already active. Please sign in.", "participantActivation.ActivationActive");
                }
                string result = store.CheckOtp(user, "activation", form.Get("otp"), referenceId, out OtpRecord _);
                if (result == "expired")
                {
                    return Api.Invalid("The one-time code has expired. Please ask for a new one.", "participantActivation.OtpExpired");
                }
                if (result != "ok")
                {
                    return Api.Invalid("The one-time code is not valid.", "participantActivation.OtpInvalid");
                }
                if (string.IsNullOrEmpty(user.ActivationCode))
                {
                    user.ActivationCode = Store.RandomToken(6)[..8].ToUpperInvariant();
                }
                return Api.Json(new { user = UserJson(store, user), activationCode = user.ActivationCode });
            });
        });

        app.MapPost("/api/activation/activate", async (HttpContext ctx) =>
        {
            var form = await Api.FormAsync(ctx);
            return store.Open(ctx, _ => Activate(store, form));
        });

        // GetActivationWeburl: where the hosted activation/profile form lives and what to tell it.
        app.MapGet("/api/activation/web-url", (HttpContext ctx) => store.Open(ctx, user =>
        {
            // Signed in (profile edit), the form gets the user's session; otherwise a one-off token.
            string token = user != null ? Store.BearerOf(ctx) : Store.RandomToken();
            var org = store.Organisation(user?.OrganisationCode) ?? store.Data.Organisations.FirstOrDefault();
            return Api.Json(new
            {
                url = store.BaseUrl + "/",
                baseUrl = store.BaseUrl + "/api/activation/web-form",
                token,
                regId = store.Data.Instance.ClientKey,
                companyId = org?.Id,
                userRegisterFormId = RegisterFormId,
                activationFormId = ActivationFormId,
                userProfileFormId = ProfileFormId,
                editUserFormId = EditFormId,
                OrgCode = store.Data.Instance.Code,
            });
        }));

        // The form definition the hosted form script renders (window.__selfRegistrationAppData__):
        // which form, for whom (personId), prefilled with what the server knows.
        app.MapGet("/api/activation/web-form", (HttpContext ctx) => store.Open(ctx, _ =>
        {
            var headers = ctx.Request.Headers;
            string orgCode = headers["orgcode"].ToString();
            if (!string.IsNullOrEmpty(orgCode) && !string.Equals(orgCode, store.Data.Instance.Code, StringComparison.OrdinalIgnoreCase))
            {
                return Api.Forbidden("This form belongs to another programme.");
            }
            string formId = headers["formid"].ToString();
            if (formId != ActivationFormId && formId != ProfileFormId && formId != RegisterFormId && formId != EditFormId)
            {
                return Api.NotFound($"No form has the id '{formId}'.");
            }
            var person = store.UserById(headers["personId"].ToString());
            bool editing = Api.IsTrue(headers["editForm"].ToString());
            string locale = headers["locale"].ToString();
            return Api.Json(new
            {
                formId,
                formType = formId == ProfileFormId || formId == EditFormId ? "profile" : formId == RegisterFormId ? "registration" : "activation",
                editForm = editing,
                locale = string.IsNullOrEmpty(locale) ? person?.Culture ?? store.Data.Settings.DefaultPlatformLanguage : locale,
                orgCode = store.Data.Instance.Code,
                companyId = headers["companyId"].ToString(),
                regId = headers["regid"].ToString(),
                personId = person?.Id,
                submitUrl = store.BaseUrl + "/api/activation/activate",
                fields = FormFields(store, formId, person),
                securityQuestions = store.Data.Settings.SecurityQuestions,
            });
        }));
    }

    private static IResult Activate(Store store, Dictionary<string, string> form)
    {
        string type = (form.Get("type") ?? "username").ToLowerInvariant();
        var user = store.UserById(form.Get("userId")) ?? store.FindUser(form.Get("username"), type);
        if (user == null)
        {
            return NoSuchUser(type);
        }
        if (user.Activated)
        {
            return Api.Invalid("This account is already active. Please sign in.", "participantActivation.ActivationActive");
        }
        if (string.IsNullOrEmpty(user.ActivationCode)
            || !string.Equals(user.ActivationCode, form.Get("activationCode")?.Trim(), StringComparison.OrdinalIgnoreCase))
        {
            return Api.Invalid("The activation code is not valid.", "participantActivation.ActivationInvalid");
        }
        string password = form.Get("password") ?? "";
        if (password != (form.Get("confirmPassword") ?? ""))
        {
            return Api.Invalid("The password and its confirmation do not match.");
        }
        string problem = AuthEndpoints.PasswordProblem(password);
        if (problem != null)
        {
            return Api.Invalid(problem);
        }
        if (string.IsNullOrWhiteSpace(form.Get("securityQuestion")) || string.IsNullOrWhiteSpace(form.Get("securityAnswer")))
        {
            return Api.Invalid("A security question and its answer are required.");
        }
        if (!Api.IsTrue(form.Get("termsAccepted")))
        {
            return Api.Invalid("The terms and conditions must be accepted.");
        }
        string email = form.Get("email")?.Trim();
        if (!string.IsNullOrEmpty(email) && store.Data.Users.Any(u => u != user && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
        {
            return Api.Invalid("This e-mail address is registered to another account.", "accounts.EmailInvalid");
        }
        string mobile = form.Get("mobileNumber")?.Trim();
        if (!string.IsNullOrEmpty(mobile) && store.Data.Users.Any(u => u != user && Store.Digits(u.Mobile) == Store.Digits(mobile)))
        {
            return Api.Invalid("This mobile number is registered to another account.", "accounts.MobileInvalid");
        }

        user.Password = password;
        user.SecurityQuestion = form.Get("securityQuestion").Trim();
        user.SecurityAnswer = form.Get("securityAnswer").Trim();
        user.TermsAccepted = true;
        user.EmailOptIn = user.SmsOptIn = Api.IsTrue(form.Get("preferenceAccepted"));
        if (!string.IsNullOrEmpty(email))
        {
            user.Email = email;
        }
        if (!string.IsNullOrEmpty(mobile))
        {
            user.Mobile = mobile;
        }
        if (!string.IsNullOrWhiteSpace(form.Get("firstName")))
        {
            user.FirstName = form.Get("firstName").Trim();
        }
        if (!string.IsNullOrWhiteSpace(form.Get("lastName")))
        {
            user.LastName = form.Get("lastName").Trim();
        }
        user.Activated = true;
        user.ActivatedDate = store.Now;
        user.ActivationCode = null;
        store.Notify(user.Id, $"Welcome to {store.Data.Instance.ClientName}", $"Hello {user.FirstName}, your account is active. Start claiming to earn points.");
        return Api.Json(new { success = true, userId = user.Id, username = user.Username, message = "You are now active." });
    }

    private static IResult NoSuchUser(string type) => type switch
    {
        "mobile" => Api.Invalid("No account is registered with this mobile number.", "accounts.MobileInvalid"),
        "email" => Api.Invalid("No account is registered with this e-mail address.", "accounts.EmailInvalid"),
        _ => Api.Invalid("No account has this user ID.", "accounts.UserInvalid"),
    };

    /// <summary>The app's User (activation): note the key "userid".</summary>
    public static object UserJson(Store store, UserRecord user)
    {
        var org = store.Organisation(user.OrganisationCode);
        return new
        {
            userid = user.Id,
            username = user.Username,
            email = user.Email,
            firstName = user.FirstName,
            lastName = user.LastName,
            mobileNumber = user.Mobile,
            hasBeenActivated = user.Activated,
            organisation = org == null ? null : AuthEndpoints.OrganisationJson(org),
            jobRole = new { id = "role-" + (user.JobRole ?? "participant").ToLowerInvariant().Replace(' ', '-'), description = user.JobRole, isAttachedToUserOrAudience = true },
        };
    }

    private static object[] FormFields(Store store, string formId, UserRecord person)
    {
        var fields = new List<object>
        {
            Field("firstName", "First name", "text", true, person?.FirstName),
            Field("lastName", "Last name", "text", true, person?.LastName),
            Field("email", "E-mail", "email", true, person?.Email),
            Field("mobileNumber", "Mobile number", "tel", true, person?.Mobile),
        };
        if (formId == ActivationFormId || formId == RegisterFormId)
        {
            fields.Add(Field("password", "Password", "password", true, null));
            fields.Add(Field("confirmPassword", "Confirm password", "password", true, null));
            fields.Add(Field("securityQuestion", "Security question", "select", true, person?.SecurityQuestion));
            fields.Add(Field("securityAnswer", "Security answer", "text", true, null));
            fields.Add(Field("termsAccepted", "I accept the terms and conditions", "checkbox", true, null));
        }
        else
        {
            var org = store.Organisation(person?.OrganisationCode);
            fields.Add(Field("organisation", "Organisation", "readonly", false, org?.Name));
            fields.Add(Field("jobRole", "Job role", "readonly", false, person?.JobRole));
        }
        return fields.ToArray();
    }

    private static object Field(string name, string label, string type, bool required, string value) =>
        new { name, label, type, required, value };
}
