/*
 * The game's clock: GameIndex is the frame rate the game runs at, so the logic loop advances
 * GameIndex indexes per second; GetCurrentTime reads the wall clock.
 */
using System;

namespace CProj {
    public static class TimeHelper {
        public const int GameIndex = 60;

        public static DateTime GetCurrentTime() {
            return DateTime.Now;
        }
    }
}
