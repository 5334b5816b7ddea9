using System;
using System.Collections.Concurrent;
using System.Threading;

/// <summary>
/// The start: loads SplashScene, then runs frames at the game's frame rate and the typed commands
/// from standard input between them, until Application.Quit, `quit` or the end of input.
/// </summary>
public static class Program
{
	public static int Main()
	{
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Commands commands = new Commands(Console.Out, true);
		commands.Start();
		while (!commands.quit)
		{
			string line;
			if (lines.TryTake(out line))
				commands.Run(line);
			else if (lines.IsCompleted)
				break;
			else
				commands.Frame();
		}
		return 0;
	}
}
