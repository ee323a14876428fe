using System;
using UnityEngine;

// The start: builds the scenes, loads "Preloader" and plays the game from commands on standard input
// (tap, key NAME, click NAME [N], send OBJECT METHOD [ARG], wait SECONDS, show).
Scenes.Register();
Player.Load("Preloader");
Player.Run(Console.In);
