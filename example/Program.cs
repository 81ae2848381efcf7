// The start: builds the player's scene and plays it from standard input, one status line a line.
// Each line: frames (60 a second), the keys held by KeyCode name, optionally mouse=DX,DY each frame;
// empty lines and lines starting with # are skipped.
using System;

ParkourScene scene = new ParkourScene();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
    Console.WriteLine(scene.Run(line));
}
