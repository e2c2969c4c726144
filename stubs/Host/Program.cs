// Stands in for the phone, on the console:
//   dotnet run --project stubs/Host -- --data DIR [--api URL] [--script FILE]
// starts the app with its data in DIR (and the server at URL), prints the screen, then reads one
// command a line from FILE or standard input (# starts a comment), echoes it, runs it and prints
// what the app printed and the screen once the app has settled. PhoneHost.Help lists the commands.
using System.Collections.Concurrent;
using Achievo.Host;

string data = null, api = null, script = null;
for (var i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--data":
            data = args[i + 1];
            break;
        case "--api":
            api = args[i + 1];
            break;
        case "--script":
            script = args[i + 1];
            break;
        default:
            Console.Error.WriteLine($"unknown option {args[i]}");
            return 2;
    }
}

if (data == null || args.Length % 2 != 0)
{
    Console.Error.WriteLine("usage: --data DIR [--api URL] [--script FILE]");
    return 2;
}

var host = PhoneHost.Start(data, api);
var output = host.Stdout;
output.WriteLine(PhoneHost.Help);
Print(host.TakeMessages().Concat(host.Screen()));

// Lines come from a reader thread, so that what the app prints while nobody types still shows.
var input = new BlockingCollection<string>();
var reader = script != null ? File.OpenText(script) : Console.In;
new Thread(() =>
{
    while (reader.ReadLine() is { } line)
    {
        input.Add(line);
    }

    input.CompleteAdding();
}) { IsBackground = true }.Start();

var asked = false;
while (!input.IsCompleted)
{
    if (!input.TryTake(out var line, 200))
    {
        Print(host.TakeMessages());
        if (host.QuestionWaiting != asked && (asked = host.QuestionWaiting))
        {
            Print(host.Screen().Where(l => l.StartsWith("??")));
        }

        continue;
    }

    var command = line.Trim();
    if (command.Length == 0 || command.StartsWith('#'))
    {
        continue;
    }

    output.WriteLine("> " + command);
    if (command == "quit")
    {
        break;
    }

    Print(host.Execute(command));
    asked = host.QuestionWaiting;
}

return 0;

void Print(IEnumerable<string> lines)
{
    foreach (var line in lines)
    {
        output.WriteLine(line);
    }

    output.Flush();
}
