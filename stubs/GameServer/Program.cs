// The game server stand-in as a console program:
//   dotnet run --project stubs/GameServer -- [port] [reply-file]
// Prints each request as a JSON line. Each line read from stdin is sent to the game: a golf.req
// as JSON, or "udp <base64>" for a datagram.
using System;
using GameServerStandIn;

int port = args.Length > 0 ? int.Parse(args[0]) : 7777;
using var server = new GameServer(port, line => Console.WriteLine(line));
if (args.Length > 1) server.LoadReplies(args[1]);
Console.Error.WriteLine($"game server stand-in listening on 127.0.0.1:{server.Port}");
string input;
while ((input = Console.ReadLine()) != null)
{
    input = input.Trim();
    if (input.Length == 0) continue;
    try
    {
        if (input.StartsWith("udp ")) server.SendUdp(Convert.FromBase64String(input.Substring(4)));
        else server.Send(GameServer.Parse(input));
    }
    catch (Exception e)
    {
        Console.Error.WriteLine("not sent: " + e.Message);
    }
}
