// Starts the stand-in game server, builds the scene and runs the player loop, then carries out one command a
// line from standard input (see the README) until "quit", when the app loses focus as a phone's app does when left.
using System;
using UnityEngine;

using var server = new GameServer();
Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
Scene.Start();
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    try
    {
        Scene.Execute(line);
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
}
Engine.Focus(false);
