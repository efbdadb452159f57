/*
 * Runs delayed actions on the logic loop: Schedule turns a delay in seconds into a loop index
 * (TimeHelper.FrameRate indexes per second) counted from the index last seen, and OnLogicLoop runs
 * every action that has come due, once each, in the order scheduled. An action may schedule
 * another; one that comes due at once still runs in the same loop.
 */
using System;
using System.Collections.Generic;

namespace CProj {
    public class LogicScheduler {
        class Entry {
            public Action action;
            public int dueIndex;
        }

        private readonly List<Entry> mEntries = new List<Entry>();
        private int mLoopIndex;

        public void Schedule(Action action, float delay, string key = "") {
            int frames = (int)Math.Round(delay * TimeHelper.FrameRate);
            mEntries.Add(new Entry { action = action, dueIndex = mLoopIndex + frames });
        }

        public void OnLogicLoop(int loopIndex) {
            mLoopIndex = loopIndex;
            for (int i = 0; i < mEntries.Count; i++) {
                Entry entry = mEntries[i];
                if (entry.dueIndex <= loopIndex) {
                    mEntries.RemoveAt(i--);
                    entry.action();
                }
            }
        }
    }
}
