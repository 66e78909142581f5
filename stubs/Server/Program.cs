// The backend stand-in: a small working replacement of the app's coach API, parent (public) API
// and chat hub, for this machine. Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
// The app reaches it through RALRIVIO_SERVER=http://127.0.0.1:5080/ : the coach API under coach/,
// the parent API under parent/, the chat (SignalR) under chat/.
using Newtonsoft.Json;
using Server;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]) && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ASPNETCORE_URLS")))
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Logging.AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);

var seedPath = builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
var store = Store.Load(seedPath);
builder.Services.AddSingleton(store);
builder.Services.AddSignalR();
builder.Services.Configure<Microsoft.AspNetCore.Http.Features.FormOptions>(o => o.MultipartBodyLengthLimit = 64 * 1024 * 1024);

var app = builder.Build();
app.UseWebSockets();
app.Use(Auth.Middleware);

var coach = app.MapGroup("/coach");
var parent = app.MapGroup("/parent");
var chat = app.MapGroup("/chat");

AuthRoutes.Map(coach, parent, chat);
CoachUserRoutes.Map(coach);
ScheduleRoutes.Map(coach);
AthleteRoutes.Map(coach);
NotificationRoutes.Map(coach);
ChatRoutes.Map(coach);
PublicRoutes.Map(parent);
MessengerRoutes.Map(parent);
chat.MapHub<MessageHub>("/hubs/messageHub");

app.MapGet("/", () => Results.Text("RalriVio backend stand-in: coach/, parent/, chat/hubs/messageHub"));
app.Run();
