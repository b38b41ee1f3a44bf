using System;
using System.IO;

// dotnet run --project example [-- SCRIPT]: the game from its title scene, driven by the script's commands or standard input.
var host = new Host();
host.Start();
host.RunAll(args.Length > 0 ? new StreamReader(args[0]) : Console.In);
