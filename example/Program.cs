// The host: creates the start object, runs frames in real time and reads the user's lines.
//   dotnet run --project example -- [port]
// Commands: tap <object> <method> [arg] | drag <x1> <y1> <x2> <y2> | screen | quit
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

// The port comes from the first command-line argument, else 7777; a non-numeric argument makes
// int.Parse throw before anything starts.
NetworkManager.Port = args.Length > 0 ? int.Parse(args[0]) : 7777;
var lines = new BlockingCollection<string>();
// Console input is read on a background thread so the frame loop never blocks on ReadLine; when
// input ends, ReadLine returns null and a "quit" line is queued so the loop stops.
new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.Add("quit"); }) { IsBackground = true }.Start();

new GameObject("Preloader").AddComponent<Preloader>();
var clock = Stopwatch.StartNew();
double last = 0;
while (true)
{
    // Waiting up to 33 ms for a command also paces the loop at roughly 30 frames per second when
    // no input arrives.
    if (lines.TryTake(out string line, 33))
    {
        string[] parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) continue;
        if (parts[0] == "quit") break;
        // A command with too few words or a non-numeric coordinate throws here and is only
        // printed, so the loop keeps running.
        try
        {
            switch (parts[0])
            {
                case "screen":
                    Console.Write(Engine.Render());
                    break;
                case "tap":
                    GameObject target = GameObject.Find(parts[1]);
                    if (target == null) Console.WriteLine("no active object " + parts[1]);
                    else target.SendMessage(parts[2], parts.Length > 3 ? parts[3] : null);
                    break;
                case "drag":
                    var from = new Vector3(float.Parse(parts[1]), float.Parse(parts[2]), 0);
                    var to = new Vector3(float.Parse(parts[3]), float.Parse(parts[4]), 0);
                    // A drag is fed as a press at the start, a press at the end and a release at
                    // the end, all before the next Step.
                    Input.Feed(true, from);
                    Input.Feed(true, to);
                    Input.Feed(false, to);
                    break;
                default:
                    Console.WriteLine("commands: tap <object> <method> [arg] | drag <x1> <y1> <x2> <y2> | screen | quit");
                    break;
            }
        }
        catch (Exception e) { Console.WriteLine("Error: " + e.Message); }
    }
    // Step gets the real seconds since the previous frame, including any time spent handling a
    // command.
    double now = clock.Elapsed.TotalSeconds;
    Engine.Step((float)(now - last));
    last = now;
}
