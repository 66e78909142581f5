// Stands in for the Android device's launcher: `dotnet run --project stubs/Host [--data DIR] [--settle SECONDS] [--health]`
// starts the app and reads the user's commands from standard input, printing the screen after each.
// --health stands in for the phone with the health app installed: this app whose install holds the
// stored app mode Health (a data folder with no stored mode yet gets it, as that install's first start).
using StandIn.Host;

var dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ralrivio-host");
var settle = TimeSpan.FromSeconds(10);
var health = false;
for (var i = 0; i < args.Length; i++)
{
    if (args[i] == "--data" && i + 1 < args.Length)
    {
        dataDir = args[++i];
    }
    else if (args[i] == "--settle" && i + 1 < args.Length)
    {
        settle = TimeSpan.FromSeconds(double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture));
    }
    else if (args[i] == "--health")
    {
        health = true;
    }
    else
    {
        Console.Error.WriteLine("usage: RalriVio.Host [--data DIR] [--settle SECONDS] [--health]");
        Console.Error.WriteLine(HostFront.Commands);
        return 2;
    }
}

if (health)
{
    Directory.CreateDirectory(dataDir);
    var preferences = new JsonPreferences(Path.Combine(dataDir, "preferences.json"));
    if (!preferences.ContainsKey("AppMode"))
    {
        preferences.Set("AppMode", (int)RalriVio.Enums.AppMode.Health);
    }
}

var front = new HostFront { SettleCap = settle };
try
{
    Console.Write(front.Start(dataDir));
}
catch (Exception ex)
{
    Console.Error.WriteLine("the app did not start: " + ex);
    return 1;
}
Console.Out.Flush();
string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith('#'))
    {
        continue;
    }
    Console.WriteLine("> " + line);
    if (line == "quit" || line == "exit")
    {
        break;
    }
    Console.Write(front.Run(line));
    Console.Out.Flush();
}
front.Stop();
Console.Out.Flush();
// App threads (timers, connections) don't keep the process alive once the user quits.
Environment.Exit(0);
return 0;
