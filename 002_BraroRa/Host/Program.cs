// The program's start: starts the game-server stand-in, loads the boot scene and reads the player's
// commands from standard input, one a line (see HostRunner).
using System;
using BraroRa.Host;

var host = new HostRunner(Console.Out);
host.Start();
string line;
while (!host.Finished && (line = Console.ReadLine()) != null)
    host.Execute(line);
host.Stop();
GameServer.GameServerStub.Stop();
