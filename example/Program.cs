// The start: does the host's part for the scripts in src/. Usage: [SCENE] [CLIP.wav]; then one line at a
// time: a key name, a button's name, or a number of seconds to play. See README.md.
using System;
using UnityEngine;

bool quit = false;
Application.quitting += () => quit = true;
Host.Clip = args.Length > 1 ? Host.ReadWav(args[1]) : null;
Host.Open(args.Length > 0 ? args[0] : "MainMenu");
Console.Write(Host.Screen());
for (string line; !quit && (line = Console.ReadLine()) != null;)
{
    Host.Type(line.Trim());
    if (!quit) Console.Write(Host.Screen());
}
