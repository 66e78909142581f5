// The backend stand-in: small helpers shared by the route files (JSON answers written with
// Newtonsoft, as the app reads them; request bodies; the signed-in user of a request).
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class Api
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            DateFormatString = "yyyy-MM-ddTHH:mm:ss",
            NullValueHandling = NullValueHandling.Include
        };

        public static IResult Json(object value, int status = 200) =>
            Results.Content(JsonConvert.SerializeObject(value, Settings), "application/json", Encoding.UTF8, status);

        public static IResult Text(string value) => Results.Content(value ?? "", "text/plain", Encoding.UTF8);

        public static IResult Error(string message, int status = 400) =>
            Json(new { message = message, Message = message }, status);

        public static async Task<JToken> Body(HttpContext ctx)
        {
            if (ctx.Request.HasFormContentType)
            {
                var form = await ctx.Request.ReadFormAsync();
                var o = new JObject();
                foreach (var kv in form) o[kv.Key] = kv.Value.ToString();
                if (form.Files.Count > 0)
                {
                    var files = new JArray();
                    foreach (var f in form.Files)
                    {
                        using var ms = new MemoryStream();
                        await f.CopyToAsync(ms);
                        files.Add(new JObject { ["name"] = f.Name, ["fileName"] = f.FileName, ["contentType"] = f.ContentType, ["data"] = Convert.ToBase64String(ms.ToArray()), ["size"] = ms.Length });
                    }
                    o["__files"] = files;
                }
                return o;
            }
            using var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8);
            var text = await reader.ReadToEndAsync();
            if (string.IsNullOrWhiteSpace(text)) return new JObject();
            try
            {
                var t = JToken.Parse(text);
                // A body that is a JSON string holding JSON (serialized twice) is opened once more.
                if (t.Type == JTokenType.String)
                {
                    var s = t.Value<string>();
                    if (s.TrimStart().StartsWith("{") || s.TrimStart().StartsWith("["))
                    {
                        try { return JToken.Parse(s); } catch { }
                    }
                }
                return t;
            }
            catch (JsonReaderException)
            {
                return new JValue(text);
            }
        }

        /// <summary>
        /// The files of a multipart upload, whatever the parts' disposition type ("form-data" or
        /// "attachment", as the app's uploads send), each as { name, fileName, contentType, data
        /// (base64), size }; the parts without a file name come back as fields.
        /// </summary>
        public static async Task<(List<JObject> Files, Dictionary<string, string> Fields)> Files(HttpContext ctx)
        {
            var files = new List<JObject>();
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var type = ctx.Request.ContentType;
            if (type == null || !type.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase)) return (files, fields);
            var boundary = Microsoft.Net.Http.Headers.HeaderUtilities.RemoveQuotes(Microsoft.Net.Http.Headers.MediaTypeHeaderValue.Parse(type).Boundary).Value;
            var reader = new Microsoft.AspNetCore.WebUtilities.MultipartReader(boundary, ctx.Request.Body) { BodyLengthLimit = 64 * 1024 * 1024 };
            Microsoft.AspNetCore.WebUtilities.MultipartSection section;
            while ((section = await reader.ReadNextSectionAsync()) != null)
            {
                string fileName = null, name = null;
                if (Microsoft.Net.Http.Headers.ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out var cd))
                {
                    var fn = cd.FileNameStar.HasValue ? cd.FileNameStar : cd.FileName;
                    fileName = Microsoft.Net.Http.Headers.HeaderUtilities.RemoveQuotes(fn).Value;
                    name = Microsoft.Net.Http.Headers.HeaderUtilities.RemoveQuotes(cd.Name).Value;
                }
                using var ms = new MemoryStream();
                await section.Body.CopyToAsync(ms);
                if (string.IsNullOrEmpty(fileName))
                {
                    if (!string.IsNullOrEmpty(name)) fields[name] = Encoding.UTF8.GetString(ms.ToArray());
                    continue;
                }
                files.Add(new JObject { ["name"] = name, ["fileName"] = Path.GetFileName(fileName), ["contentType"] = section.ContentType ?? "application/octet-stream", ["data"] = Convert.ToBase64String(ms.ToArray()), ["size"] = ms.Length });
            }
            return (files, fields);
        }

        public static string MimeOf(string fileName)
        {
            switch (Path.GetExtension(fileName ?? "").ToLowerInvariant())
            {
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".gif": return "image/gif";
                case ".pdf": return "application/pdf";
                case ".txt": return "text/plain";
                case ".doc": return "application/msword";
                case ".docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                default: return "application/octet-stream";
            }
        }

        /// <summary>A property of a JSON object, looked up without regard to case.</summary>
        public static JToken Get(this JToken t, string name)
        {
            if (t is JObject o)
                return o.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return null;
        }

        public static string Str(this JToken t, params string[] names)
        {
            foreach (var n in names)
            {
                var v = t.Get(n);
                if (v != null && v.Type != JTokenType.Null) return v is JValue { Value: DateTimeOffset o } ? o.ToString("o") : v.Type == JTokenType.Date ? v.Value<DateTime>().ToString("o") : v.ToString();
            }
            return null;
        }

        public static int Int(this JToken t, params string[] names)
        {
            var s = t.Str(names);
            return int.TryParse(s, out var i) ? i : 0;
        }

        public static bool Bool(this JToken t, params string[] names)
        {
            var s = t.Str(names);
            return bool.TryParse(s, out var b) ? b : s == "1";
        }

        public static Guid Guid(this JToken t, params string[] names)
        {
            var s = t.Str(names);
            return System.Guid.TryParse(s, out var g) ? g : System.Guid.Empty;
        }

        public static DateTime? Date(this JToken t, params string[] names)
        {
            foreach (var n in names)
            {
                var v = t.Get(n);
                if (v == null || v.Type == JTokenType.Null) continue;
                if (v is JValue { Value: DateTimeOffset o }) return o.DateTime;
                if (v.Type == JTokenType.Date) return v.Value<DateTime>();
                if (DateTime.TryParse(v.ToString(), out var d)) return d;
            }
            return null;
        }

        public static string Q(this HttpContext ctx, params string[] names)
        {
            foreach (var n in names)
            {
                if (ctx.Request.Query.TryGetValue(n, out var v)) return v.ToString().Trim();
            }
            return null;
        }

        public static int QInt(this HttpContext ctx, params string[] names) => int.TryParse(ctx.Q(names), out var i) ? i : 0;

        public static Guid QGuid(this HttpContext ctx, params string[] names) => System.Guid.TryParse(ctx.Q(names), out var g) ? g : System.Guid.Empty;

        public static bool QBool(this HttpContext ctx, params string[] names) => bool.TryParse(ctx.Q(names), out var b) && b;

        /// <summary>The user whose token the request carries (the auth middleware put it there).</summary>
        public static UserRecord Me(this HttpContext ctx) => ctx.Items["user"] as UserRecord;

        public static Store S(this HttpContext ctx) => ctx.RequestServices.GetRequiredService<Store>();
    }
}
