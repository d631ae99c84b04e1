// Stand-in for the Telvolia API backend (ASP.NET Web API 2) and Google's Places/Geocoding web services, for running PrineZa here.
// Usage: dotnet run --project stubs/TelvoliaApi [--urls http://localhost:5080]

var i = Array.IndexOf(args, "--urls");
var url = i >= 0 && i + 1 < args.Length ? args[i + 1]
    : args.FirstOrDefault(a => a.StartsWith("--urls="))?["--urls=".Length..] ?? "http://localhost:5080";

using var backend = TelvoliaApi.Backend.Start(url);
Console.WriteLine($"Telvolia API stand-in listening on {backend.Url} (Ctrl+C stops it)");
var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();
stop.Wait();
