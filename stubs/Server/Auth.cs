// The backend stand-in: who may call what. Sign-in routes take the app's Basic token (any Basic
// value is accepted, since the app's ConfigValues tokens are placeholders here); every other
// route needs a bearer token that a sign-in handed out, or answers 401.
namespace Server
{
    public static class Auth
    {
        static readonly HashSet<string> Open = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "/",
            "/coach/auth/validateuser",
            "/coach/auth/healthvalidateuser",
            "/coach/auth/getschoolloginglobalmessage",
            "/coach/auth/resetpasswordcode",
            "/coach/auth/checktokenandupdatepassword",
            "/coach/user/getsystemnewrelicsettings",
            "/parent/token",
            "/parent/account/register",
            "/parent/account/resetparentpasswordcode",
            "/parent/account/checktokenandupdateparentpassword",
            "/parent/account/getparentloginglobalmessage",
            "/parent/account/sendforgotemail",
            "/parent/account/createonetimelogintoken",
            "/parent/account/onetimelogin",
            "/parent/account/externallogin",
            "/parent/account/externalapplelogin",
            "/parent/account/getadunitid",
            "/parent/account/getsystemnewrelicsettings",
            "/parent/auth/getversiondetails",
            "/parent/account/getstates",
            "/parent/account/getdistricstbystate",
            "/parent/account/getdistrictrequirements",
            "/chat/main/authenticate",
        };

        public static string BearerOf(HttpContext ctx)
        {
            string h = ctx.Request.Headers.Authorization.ToString();
            if (!string.IsNullOrEmpty(h))
            {
                var parts = h.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2 && parts[0].Equals("bearer", StringComparison.OrdinalIgnoreCase)) return parts[1].Trim();
            }
            var q = ctx.Request.Query["access_token"].ToString();
            return string.IsNullOrEmpty(q) ? null : q;
        }

        public static async Task Middleware(HttpContext ctx, Func<Task> next)
        {
            var store = ctx.S();
            var path = (ctx.Request.Path.Value ?? "/").TrimEnd('/');
            if (path.Length == 0) path = "/";
            var user = store.UserByToken(BearerOf(ctx));
            if (user != null) ctx.Items["user"] = user;
            // Open routes are passed on without the Authorization header being read, so a request
            // with no Basic token at all gets through as well as one with any Basic value.
            bool open = Open.Contains(path) || OpenPrefix(path);
            if (!open && user == null)
            {
                ctx.Response.StatusCode = 401;
                ctx.Response.ContentType = "application/json";
                await ctx.Response.WriteAsync("{\"message\":\"Authorization has been denied for this request.\"}");
                return;
            }
            await next();
        }

        static bool OpenPrefix(string path) =>
            path.StartsWith("/parent/account/getdistricstbystate/", StringComparison.OrdinalIgnoreCase)
            || path.StartsWith("/parent/account/getdistrictrequirements/", StringComparison.OrdinalIgnoreCase)
            || path.StartsWith("/coach/auth/validateuser/", StringComparison.OrdinalIgnoreCase)
            || path.StartsWith("/coach/auth/healthvalidateuser/", StringComparison.OrdinalIgnoreCase)
            // A chat file by its id, as a file service's address: an image loads it without the API's token.
            || path.StartsWith("/coach/chat/file/", StringComparison.OrdinalIgnoreCase);
    }
}
