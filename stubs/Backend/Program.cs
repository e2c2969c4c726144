// Stand-in for the programme's server (stubs/Backend): the command-line start.
//   dotnet run --project stubs/Backend -- --port 5080 [--seed path/to/seed.json]
// It prints the one-time codes it "sends" by SMS, so they can be typed or handed to the host's
// `sms` command, and runs until Ctrl+C.
using System.Globalization;
using System.Runtime.InteropServices;
using Achievo.Backend;

int port = 5080;
string seed = null;
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--port" when i + 1 < args.Length:
            port = int.Parse(args[++i], CultureInfo.InvariantCulture);
            break;
        case "--seed" when i + 1 < args.Length:
            seed = args[++i];
            break;
        default:
            Console.Error.WriteLine("usage: Achievo.Backend [--port N] [--seed path]");
            return 2;
    }
}

await using var server = await BackendServer.StartAsync(port, seed);
Console.WriteLine($"[backend] organisation code {server.OrgCode}; InstanceFetchURL = {server.InstanceFetchUrl}");
var stop = new TaskCompletionSource();
using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, Stop);
using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, Stop);
await stop.Task;
Console.WriteLine("[backend] stopping");
return 0;

void Stop(PosixSignalContext context)
{
    context.Cancel = true;
    stop.TrySetResult();
}
