/*
 * Measures elapsed wall time: constructing it stores TimeHelper's current time and a tag, and Log
 * writes a warning with the tag and the milliseconds passed since then.
 */
using System;
using UnityEngine;
namespace CProj {
    public struct TimerCounter {
        string logTag;
        DateTime orginTime;
        float threshold;
        public TimerCounter(string logTag, float threshold = 0) {
            this.logTag = logTag;
            this.orginTime = TimeHelper.GetCurrentTime();
            this.threshold = threshold;
        }

        public void Log() {
            DateTime curTime = TimeHelper.GetCurrentTime();
            var elapsed = curTime - orginTime;
            Debug.LogWarningFormat("Invoke:{0} 耗时:{1}毫秒", logTag, elapsed.TotalMilliseconds);
        }
    }
}
