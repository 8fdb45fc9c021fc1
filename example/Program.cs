// The start: a new run from the splash scene, then one command a line from standard input until
// `quit`, the end of input, or the game quits.
using System;

Player.Start();
string line;
while ((line = Console.ReadLine()) != null && Player.Run(line)) { }
