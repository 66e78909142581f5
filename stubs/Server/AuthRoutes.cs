// The backend stand-in: signing in and the account routes around it (coach and health sign-in,
// the parent token, password reset, one-time login, sign up, chat hub sign-in).
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class AuthRoutes
    {
        public const string WrongLogin = "The user name or password is incorrect.";

        public static object LoginAnswer(Store s, UserRecord u, string token)
        {
            var season = s.Data.Seasons.OrderByDescending(x => x.Year).FirstOrDefault();
            int year = u.DefaultYear ?? season?.Year ?? DateTime.Now.Year;
            return new
            {
                access_token = token,
                token_type = "bearer",
                expires_in = "86399",
                message = (string)null,
                userGuid = u.Guid,
                userId = u.Id,
                allowHealthMessenger = u.AllowHealthMessenger,
                orgGuid = u.OrgGuid,
                userTypeIdAthletics = u.UserTypeIdAthletics,
                userTypeIdFA = u.UserTypeIdFA,
                IsSoftwareVersionPRO = u.SoftwareVersionPro,
                DefaultYear = year,
                DefaultYearText = $"{year}-{year + 1}",
                CurrentYear = year,
                CurrentYearText = $"{year}-{year + 1}",
                FutureYear = year + 1,
                FutureYearText = $"{year + 1}-{year + 2}",
            };
        }

        static object Refused(string message) => new { message = message, userGuid = Guid.Empty, userId = 0 };

        /// <summary>Checks email and password; null when they don't match.</summary>
        public static UserRecord Check(Store s, string email, string password)
        {
            var u = s.UserByEmail(email);
            if (u == null || password == null || u.Password != password) return null;
            return u;
        }

        static object Forgot(int code, string message) => new { ResponseCode = code, ResponseMessage = message };

        /// <summary>ASP.NET Web API's answer to an invalid model, as the app's sign-up reads it.</summary>
        static object Invalid(string key, string message) => new { message = "The request is invalid.", modelState = new Dictionary<string, string[]> { [key] = new[] { message } } };

        public static void Map(RouteGroupBuilder coach, RouteGroupBuilder parent, RouteGroupBuilder chat)
        {
            // Coach (school user) sign-in: { username, pass }.
            coach.MapPost("/Auth/ValidateUser/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                var email = b.Str("username", "userName", "email");
                var u = s.UserByEmail(email);
                if (u == null) return Api.Json(Refused("User not found."));
                if (u.Password != b.Str("pass", "password")) return Api.Json(Refused(WrongLogin));
                if (!Kinds.IsSchoolUser(u.Kind) && u.Kind != Kinds.Health)
                    return Api.Json(Refused("This account is not a school account. Please use the parent or fan login."));
                return Api.Json(LoginAnswer(s, u, s.IssueToken(u)));
            });
            // The signed-in health user asks for a chat hub token.
            coach.MapPost("/Auth/HealthCreateRemoteLogin", (HttpContext ctx) =>
            {
                var s = ctx.S();
                return Api.Json(s.IssueToken(ctx.Me()));
            });
            coach.MapGet("/Auth/GetSchoolLoginGlobalMessage", (HttpContext ctx) =>
            {
                var d = ctx.S().Data.Districts.FirstOrDefault();
                return Api.Json(new { value = d?.LoginMessage ?? "", active = d?.LoginMessageActive ?? false });
            });
            coach.MapPost("/Auth/ResetPasswordCode", async Task<IResult> (HttpContext ctx) => Api.Json(IssueResetCode(ctx.S(), (await Api.Body(ctx)).Str("Email", "email"), true)));
            coach.MapPost("/Auth/CheckTokenAndUpdatePassword", async Task<IResult> (HttpContext ctx) => Api.Json(UseResetCode(ctx.S(), await Api.Body(ctx))));

            // Chat hub sign-in (Basic, { Username, Password }).
            chat.MapPost("/Main/Authenticate", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                var u = Check(s, b.Str("Username", "username"), b.Str("Password", "password"));
                if (u == null) return Api.Json(new { error = "invalid_grant", error_description = WrongLogin }, 400);
                return Api.Json(new { access_token = s.IssueToken(u), token_type = "bearer", expires_in = 43199 });
            });

            // Parent and fan sign-in, OAuth password grant (form or JSON body).
            parent.MapPost("/Token", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                var email = b.Str("username", "userName", "email");
                var u = Check(s, email, b.Str("password", "pass"));
                if (u == null)
                    return Api.Json(new { error = "invalid_grant", error_description = WrongLogin }, 400);
                if (!Kinds.IsPublicUser(u.Kind))
                    return Api.Json(new { error = "invalid_grant", error_description = "This account is a school account. Please use the school login." }, 400);
                return Api.Json(PublicToken(s, u));
            });
            parent.MapGet("/Account/GetParentLoginGlobalMessage", (HttpContext ctx) =>
            {
                var d = ctx.S().Data.Districts.FirstOrDefault();
                return Api.Json(new { value = d?.LoginMessage ?? "", active = d?.LoginMessageActive ?? false });
            });
            parent.MapPost("/Account/ResetParentPasswordCode", async Task<IResult> (HttpContext ctx) => Api.Json(IssueResetCode(ctx.S(), (await Api.Body(ctx)).Str("Email", "email"), false)));
            parent.MapPost("/Account/CheckTokenAndUpdateParentPassword", async Task<IResult> (HttpContext ctx) => Api.Json(UseResetCode(ctx.S(), await Api.Body(ctx))));

            // One-time login: the server records a token for the email, then signs in with it.
            parent.MapMethods("/Account/CreateOneTimeLoginToken", new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var s = ctx.S();
                string email = ctx.Q("Email", "email", "emailAddress");
                if (email == null && ctx.Request.Method == "POST")
                {
                    var b = await Api.Body(ctx);
                    email = b.Type == JTokenType.Object ? b.Str("Email", "email", "emailAddress") : b.ToString();
                }
                var u = s.UserByEmail(email);
                // The app (OneTimeLoginPageModel) counts any answer with "success" in it as sent.
                if (u == null) return Api.Json(new { message = "No account was found with that email address." }, 400);
                // The code is never sent to the email address, although the answer says it was: it
                // is only written to the server console below. It stays usable until OneTimeLogin
                // consumes it or a later request replaces it.
                lock (s.Gate) u.OneTimeToken = Random.Shared.Next(100000, 999999).ToString();
                Console.WriteLine($"[server] one-time login token for {u.Email}: {u.OneTimeToken}");
                return Api.Json(new { success = true, message = "A one-time login code has been sent to " + u.Email + "." });
            });
            parent.MapMethods("/Account/OneTimeLogin", new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var s = ctx.S();
                string email = ctx.Q("Email", "email", "username"), token = ctx.Q("token", "Token", "key");
                if (ctx.Request.Method == "POST")
                {
                    var b = await Api.Body(ctx);
                    email ??= b.Str("Email", "email", "username", "userName");
                    token ??= b.Str("token", "Token", "key", "code", "password");
                }
                var u = s.UserByEmail(email);
                if (u == null || string.IsNullOrEmpty(u.OneTimeToken) || u.OneTimeToken != token)
                    return Api.Json(new { error = "invalid_grant", error_description = "The one-time login code is not valid." }, 400);
                lock (s.Gate) u.OneTimeToken = null;
                return Api.Json(PublicToken(s, u));
            });
            parent.MapPost("/Account/Register", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                var email = b.Str("Email", "email", "UserName");
                if (string.IsNullOrWhiteSpace(email)) return Api.Json(Invalid("userModel.UserName", "Email is required."), 400);
                if (s.UserByEmail(email) != null) return Api.Json(Invalid("", "Email '" + email + "' is already taken."), 400);
                var password = b.Str("Password", "password");
                if (string.IsNullOrEmpty(password)) return Api.Json(Invalid("userModel.Password", "Password is required."), 400);
                int accountType = b.Int("AccountType", "accountType", "UserType");
                var u = new UserRecord
                {
                    Id = s.NextId(), Guid = Guid.NewGuid(), Email = email.Trim(), Password = password,
                    FirstName = b.Str("FirstName", "firstName"), LastName = b.Str("LastName", "lastName"),
                    Phone = b.Str("PhoneNumber", "Phone", "phone"),
                    Kind = accountType == 3 ? Kinds.Fan : Kinds.Parent,
                    UserType = accountType == 0 ? 1 : accountType,
                    DistrictId = s.Data.Districts.First().Id,
                };
                lock (s.Gate) s.Data.Users.Add(u);
                // The app (SignUpPageModel) counts only a bare GUID as the new account.
                return Api.Json(u.Guid);
            });
            // Sign-in with another provider: the stand-in knows no provider, so nobody is signed in.
            parent.MapPost("/Account/ExternalLogin", () => Api.Json(new { error = "invalid_grant", error_description = "External sign-in is not available.", message = "External sign-in is not available." }, 400));
            parent.MapPost("/Account/ExternalAppleLogin", () => Api.Json(new { error = "invalid_grant", error_description = "Apple sign-in is not available.", message = "Apple sign-in is not available." }, 400));
            // The app's NewRelicSettingsModel; crash reporting is a stand-in here, so it stays off.
            parent.MapGet("/Account/GetSystemNewRelicSettings", () => Api.Json(new { IsNewRelicEnabled = false }));
            // The store's latest version of the app for each platform: the version that runs here
            // (the host's app info, 1.0 unless --appversion says otherwise), with no forced upgrade.
            parent.MapGet("/Auth/GetVersionDetails", (HttpContext ctx) =>
            {
                var version = ctx.RequestServices.GetRequiredService<IConfiguration>()["appversion"] ?? "1.0";
                return Api.Json(new { AndroidVersion = version, IOSVersion = version, ForceUpgrade = false });
            });

            // Account deletion (DeleteAccountModel: email, UserId, OriginType, IsDeleteRequest): the
            // school route for coaches and health users, the public one for parents, students and fans.
            coach.MapPost("/User/DsrDataRetrievalAndDeletion", async Task<IResult> (HttpContext ctx) => DeleteAccount(ctx, await Api.Body(ctx), true));
            parent.MapPost("/Account/DsrDataRetrievalAndDeletionPublic", async Task<IResult> (HttpContext ctx) => DeleteAccount(ctx, await Api.Body(ctx), false));

            parent.MapGet("/Account/GetUserExtraFields", (HttpContext ctx) =>
            {
                var s = ctx.S();
                var u = s.UserByIdOrGuid(ctx.Q("userId", "UserGuid", "userGuid")) ?? ctx.Me();
                return Api.Json(new[] { new { FieldID = 1, FieldName = "AccountType", FieldValue = (u.Kind == Kinds.Fan ? 3 : 1).ToString() } });
            });
            parent.MapMethods("/Account/UpdateEmailAddress", new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                string email = ctx.Q("emailAddress", "Email", "email");
                if (email == null && ctx.Request.Method == "POST")
                {
                    var b = await Api.Body(ctx);
                    email = b.Type == JTokenType.Object ? b.Str("emailAddress", "Email", "email", "NewEmail") : b.ToString();
                }
                if (string.IsNullOrWhiteSpace(email) || !email.Contains('@')) return Api.Json(new { status = false, isEmailUpdated = false, message = "Invalid email address." });
                var other = s.UserByEmail(email);
                if (other != null && other != me) return Api.Json(new { status = false, isEmailUpdated = false, message = "Email '" + email + "' is already taken." });
                lock (s.Gate) me.Email = email.Trim();
                return Api.Json(new { status = true, isEmailUpdated = true, message = "Your email address has been updated to " + me.Email + "." });
            });
            parent.MapMethods("/Account/UpdateDeviceNotificationToken", new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var b = ctx.Request.Method == "POST" ? await Api.Body(ctx) : new JObject();
                // The body is the app's UpdateDeviceTokenInfo: ParentID, NewToken, OldToken, IsIOS,
                // IsTablet, IsDelete (a delete names the device's token in both fields).
                SetDeviceToken(ctx, b.Bool("IsDelete"), b.Str("NewToken"), b.Str("OldToken"));
                return Api.Json(true);
            });
            coach.MapMethods("/User/UpdateDeviceNotificationToken", new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var b = ctx.Request.Method == "POST" ? await Api.Body(ctx) : new JObject();
                // The body is App.UpdateDeviceTokenNotification's: userId, newToken, oldToken, isIos,
                // isTablet, updateVOIP, deleteOnly; the app counts only the answer "ok" as done.
                SetDeviceToken(ctx, b.Bool("deleteOnly"), b.Str("newToken"), b.Str("oldToken"));
                return Api.Json("ok");
            });
        }

        /// <summary>
        /// The signed-in user's device token: a new one replaces the old; a delete removes the
        /// token it names (a token of another device stays).
        /// </summary>
        static void SetDeviceToken(HttpContext ctx, bool delete, string newToken, string oldToken)
        {
            var me = ctx.Me();
            lock (ctx.S().Gate)
            {
                if (!delete)
                {
                    me.DeviceToken = string.IsNullOrEmpty(newToken) ? null : newToken;
                }
                else if (me.DeviceToken == newToken || me.DeviceToken == oldToken)
                {
                    me.DeviceToken = null;
                }
            }
        }

        static IResult DeleteAccount(HttpContext ctx, JToken b, bool school)
        {
            var s = ctx.S(); var me = ctx.Me();
            var who = s.UserByIdOrGuid(b.Str("UserId", "UserGuid")) ?? s.UserByEmail(b.Str("email", "Email"));
            if (who == null || who.Deleted) return Api.Json(new { Message = "No account was found to delete." });
            if (who.Id != me.Id) return Api.Json(new { Message = "You can only delete your own account." });
            if (school != (Kinds.IsSchoolUser(who.Kind) || who.Kind == Kinds.Health))
                return Api.Json(new { Message = school ? "This account is not a school account." : "This account is a school account." });
            if (!b.Bool("IsDeleteRequest"))
                return Api.Json(new { Total = new { Accounts = 1, PublicAccounts = Kinds.IsPublicUser(who.Kind) ? 1 : 0, Athletes = s.Data.Athletes.Count(a => a.GuardianIds.Contains(who.Id)) } });
            s.DeleteUser(who);
            Console.WriteLine($"[server] account deleted: {who.Email}");
            return Api.Json(true);
        }

        public static object PublicToken(Store s, UserRecord u) => new
        {
            access_token = s.IssueToken(u),
            token_type = "bearer",
            expires_in = 1209599,
            userName = u.Email,
            userGuid = u.Guid,
            userId = u.Id,
            firstName = u.FirstName,
            lastName = u.LastName,
            fullName = u.FullName,
            accountType = u.Kind == Kinds.Fan ? 3 : 1,
        };

        static object IssueResetCode(Store s, string email, bool school)
        {
            if (string.IsNullOrWhiteSpace(email)) return Forgot(400, "Please enter your email address.");
            var u = s.UserByEmail(email);
            // A health user's reset comes by either route: the app sends it to the public one (ForgotPasswordPageModel).
            if (u == null || (school ? !Kinds.IsSchoolUser(u.Kind) : !Kinds.IsPublicUser(u.Kind)) && u.Kind != Kinds.Health)
                return Forgot(404, "No account was found with that email address.");
            // As with the one-time login code, nothing is emailed: the reset code only reaches the
            // server console. It stays valid until UseResetCode accepts it or a later request
            // replaces it.
            lock (s.Gate) u.ResetCode = Random.Shared.Next(100000, 999999).ToString();
            Console.WriteLine($"[server] password reset code for {u.Email}: {u.ResetCode}");
            return Forgot(200, "A password reset code has been sent to " + u.Email + ".");
        }

        static object UseResetCode(Store s, JToken b)
        {
            var u = s.UserByEmail(b.Str("Email", "email"));
            var code = b.Str("OTP", "otp", "Code", "Token");
            if (u == null) return Forgot(404, "No account was found with that email address.");
            if (string.IsNullOrEmpty(u.ResetCode) || u.ResetCode != code) return Forgot(400, "The reset code is not valid.");
            var password = b.Str("Password", "password");
            if (string.IsNullOrEmpty(password)) return Forgot(400, "Please enter a new password.");
            lock (s.Gate) { u.Password = password; u.ResetCode = null; }
            return Forgot(200, "Your password has been updated.");
        }
    }
}
