// The start: builds the scene with the named controller (scrPlayer when none), then for each typed
// line feeds the input, steps its frames and prints the status line.
using System;

Scene scene = new Scene(args.Length > 0 ? args[0] : "scrPlayer");
for (string line; (line = Console.ReadLine()) != null;) {
	scene.Run(line);
	Console.WriteLine(scene.Status());
}
