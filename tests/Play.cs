using System;
using System.IO;
using Xunit;

// The engine's stand-in keeps one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play {
	
	// Runs the typed lines on the scene and returns what it printed.
	public static string Lines (Scene scene, params string[] lines) {
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			foreach (string line in lines) {
				scene.Run(line);
			}
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
