// The start's program: `dotnet run --project host [-- SCENE]` (a scene past the boot chain is loaded after it: see GameHost.Boot), then one command a line on standard input (see GameHost.Command).
using System;

namespace Host
{
	static class Program
	{
		static int Main(string[] args)
		{
			if (!GameHost.Boot(args.Length > 0 ? args[0] : GameHost.FirstScene)) return 1;
			if (!Console.IsInputRedirected) { GameHost.Seconds(60f); return 0; }
			string line;
			while ((line = Console.ReadLine()) != null && GameHost.Command(line)) { }
			return 0;
		}
	}
}
