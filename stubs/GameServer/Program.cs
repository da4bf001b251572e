// Stand-in for the game's server run by itself (dotnet run --project stubs/GameServer): serves on the port of
// BRARORA_SERVER (127.0.0.1:PORT; a free one when unset), with the operator's file read (BRARORA_SERVER_FILE),
// and keeps its state in memory until the process is ended.
using System;
using System.Threading;
using GameServer;

string server = Environment.GetEnvironmentVariable("BRARORA_SERVER");
int port = GameServerStub.Start(string.IsNullOrEmpty(server) ? 0 : int.Parse(server.Substring(server.LastIndexOf(':') + 1)));
Console.WriteLine("server stand-in on 127.0.0.1:" + port);
Thread.Sleep(Timeout.Infinite);
