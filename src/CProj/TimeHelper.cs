/*
 * The game's clock: FrameRate is the frame rate the game runs at, so the logic loop advances
 * that many indexes per second; GetCurrentTime reads the wall clock.
 */
using System;

namespace CProj {
    public static class TimeHelper {
        public const int FrameRate = 60;

        public static DateTime GetCurrentTime() {
            return DateTime.Now;
        }
    }
}
