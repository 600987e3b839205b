using System;
using System.Collections.Generic;

namespace LogicSchedule
{
    /// <summary>
    /// Runs each action once after its delay, on the clock that Update advances. A non-empty key
    /// replaces the action pending under it; "" never does.
    /// </summary>
    public class LogicScheduler
    {
        private class Entry
        {
            public Action action;
            public float time;
            public string key;
        }

        private List<Entry> entries = new List<Entry>();
        private float now;

        public void Schedule(Action action, float delay, string key)
        {
            if (key != "")
            {
                UnSchedule(key);
            }
            entries.Add(new Entry { action = action, time = now + delay, key = key });
        }

        public void UnSchedule(string key)
        {
            entries.RemoveAll(e => e.key == key);
        }

        public void Update(float deltaTime)
        {
            now += deltaTime;
            List<Entry> due = entries.FindAll(e => e.time <= now);
            entries.RemoveAll(due.Contains);
            foreach (Entry entry in due)
            {
                entry.action();
            }
        }
    }
}
