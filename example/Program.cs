// Starts the game as the engine would: level 0 first, then the commands of the file named on the
// command line, if any, and then those typed on standard input.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		using var runner = new Runner(Console.Out);
		if (args.Length > 0)
			runner.Run(new StringReader(File.ReadAllText(args[0])));
		runner.Run(Console.In);
		return 0;
	}
}
