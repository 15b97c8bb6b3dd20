/*
 * Tracks pending events that wait for a result: OpenEvent registers an Event with a deadline in
 * TimeMgr seconds, SetResult stores a value by id, and Update, called with each frame's timer,
 * marks expired events and drops expired or answered ones from the table. The static Wait
 * overloads poll a condition or an Event every millisecond until it resolves or a wall-clock limit
 * passes. OpenEvent, Update and SetResult each lock the events dictionary.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections.Generic;

namespace Game
{
    public class ThreadSafeEventMgr
    {
        public class Event
        {
            public bool hasResult { get; protected set; }
            public object result { get; protected set; }

            public void SetResult(object ret) { this.hasResult = true; this.result = ret; }

            public int id;
            /// <summary>
            /// Absolute deadline in whole TimeMgr seconds: the requested timeout plus the second at
            /// open time.
            /// </summary>
            public float time_out;
            public bool isTimeout;
        }
        /// <summary>
        /// Stays non-negative: once the increment wraps negative it restarts at 0.
        /// </summary>
        private int next_id;
        Dictionary<int, Event> events = new Dictionary<int, Event>();
        /// <summary>
        /// Ids are collected here and removed after the loop because the dictionary can't change
        /// during its foreach.
        /// </summary>
        List<int> deletes = new List<int>();

        public ThreadSafeEventMgr() { }

        public Event OpenEvent(float time_out)
        {
            lock (this.events)
            {
                // Takes the pre-increment value; after a wrap, the loop below skips ids that are
                // still open. Example: at int.MaxValue that id is used and the counter restarts at
                // 0.
                var id = this.next_id++;
                if (this.next_id < 0)
                {
                    this.next_id = 0;
                }
                while (this.events.ContainsKey(id))
                {
                    id = this.next_id++;
                    if (this.next_id < 0)
                    {
                        this.next_id = 0;
                    }
                }
                // Timeout 5 opened at second 1000 gives a deadline of 1005.
                var r = new Event() { id = id, time_out = time_out + TimeMgr.singleton.second };
                this.events[id] = r;
                return r;
            }
        }

        public void Update(FrameTimer ft)
        {
            lock (this.events)
            {
                foreach (var ev in this.events.Values)
                {
                    // ft.t is the earlier sample of the frame. Expiry is checked first, so an
                    // event past its deadline is marked timed out even if a result already
                    // arrived.
                    if (ft.t.second >= ev.time_out)
                    {
                        ev.isTimeout = true;
                        this.deletes.Add(ev.id);
                    }
                    else
                    {
                        if (ev.hasResult)
                        {
                            this.deletes.Add(ev.id);
                        }
                    }
                }
                foreach (var id in this.deletes)
                {
                    this.events.Remove(id);
                }
                this.deletes.Clear();
            }
        }

        /// <summary>
        /// Unknown or already removed ids are ignored.
        /// </summary>
        public void SetResult(int id, object v)
        {
            lock (this.events)
            {
                Event e;
                if (this.events.TryGetValue(id, out e))
                {
                    e.SetResult(v);
                }
            }
        }

        /// <summary>
        /// ftime is real seconds, independent of TimeMgr; the final check after the deadline still
        /// counts a completion that landed at the last moment.
        /// </summary>
        public static bool Wait(Action update, Func<bool> com, float ftime)
        {
            update();
            if (com()) return true;

            DateTime t = DateTime.Now + TimeSpan.FromSeconds(ftime);

            while (DateTime.Now < t)
            {
                update();
                if (com()) return true;
                Thread.Sleep(1);
            }
            return com();
        }

        public static bool Wait(Func<bool> com, float ftime)
        {
            if (com()) return true;

            DateTime t = DateTime.Now + TimeSpan.FromSeconds(ftime);

            while (DateTime.Now < t)
            {
                if (com()) return true;
                Thread.Sleep(1);
            }
            return com();
        }

        /// <summary>
        /// isTimeout only changes when Update runs, so this overload sees a timeout only if Update
        /// runs elsewhere.
        /// </summary>
        public static bool Wait(Event _event, float ftime)
        {
            if (_event.hasResult) return true;
            if (_event.isTimeout) return false;

            DateTime t = DateTime.Now + TimeSpan.FromSeconds(ftime);

            while (DateTime.Now < t)
            {
                if (_event.hasResult) return true;
                if (_event.isTimeout) return false;
                Thread.Sleep(1);
            }
            return _event.hasResult;
        }

        public static bool Wait(Action update, Event _event, float ftime)
        {
            update();
            if (_event.hasResult) return true;
            if (_event.isTimeout) return false;

            DateTime t = DateTime.Now + TimeSpan.FromSeconds(ftime);

            while (DateTime.Now < t)
            {
                update();
                if (_event.hasResult) return true;
                if (_event.isTimeout) return false;
                Thread.Sleep(1);
            }
            return _event.hasResult;
        }
    }
}
