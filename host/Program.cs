// Host: the console program that stands in for the Unity player. It starts at "Initialize" and
// reads one command a line from standard input.
using System;

namespace Host
{
	public static class Program
	{
		public static void Main()
		{
			Session session = new Session(Console.WriteLine);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!session.Run(line))
					break;
			}
		}
	}
}
