// Starts the game at the menu and plays it from typed commands, one a line; after each, what the screen shows.
using System;
using UnityEngine;

var game = new Game();
Console.Write(game.Screen());
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
	Console.Write(game.Run(line));
