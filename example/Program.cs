using System;

// The start: boots the game like the engine would, then carries out the user's actions read from standard input.
Host.Boot();
string line;
while ((line = Console.ReadLine()) != null) {
	Console.WriteLine("> " + line);
	Host.Do(line);
}
