// Stand-in for the Unity editor and player: runs the commands of the file named on the command
// line, or of standard input.
using System;
using System.IO;

namespace StepsHost
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			TextReader reader = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
			new Host(Console.Out).Run(reader);
		}
	}
}
