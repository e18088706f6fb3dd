// The start: loads the menu, then reads one command a line from standard input until quit or the end.
using System;

public static class Program {
	public static void Main() {
		Host.Boot();
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			if (!Host.Do(line)) break;
		}
	}
}
