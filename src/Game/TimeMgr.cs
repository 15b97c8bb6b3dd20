/*
 * Keeps a game clock as seconds since the fixed cStartTime, optionally shifted by an offset set
 * through SetTime. Each Update samples the clock, builds a FrameTimer from the previous and new
 * samples, calls the registered per-frame callbacks, then fires due timers from two priority
 * queues, one scheduled in whole seconds and one in fractional seconds. Handles from the AddEvent
 * family count executions and can be cancelled. TimeMgr adds a static singleton that other code
 * reads, such as ThreadSafeEventMgr for deadlines.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Collections;

namespace Game
{
    public class FrameTimer
    {
        /// <summary>
        /// The earlier of the two samples, i.e. the previous Update's time.
        /// </summary>
        public TimeInfo t;
        public TimeSpan Elapse;
        /// <summary>
        /// Milliseconds between the samples, truncated to int; deltaTime converts it to seconds.
        /// </summary>
        public int iElapse;
        public long lElapse;
        public float deltaTime;
    }

    public class TimeInfo
    {
        public DateTime Now;
        /// <summary>
        /// Whole seconds since cStartTime; secondD keeps the fraction.
        /// </summary>
        public int second;
        public long secondL;
        public double secondD;
        /// <summary>
        /// Holds milliseconds since cStartTime: TimeSpan ticks divided by 10000.
        /// </summary>
        public long ticks;
    }

    public class TimeBaseMgr
    {
        public const int ONE_HOUR_SECOND = 3600;
        public const int ONE_MINUTE_SECOND = 60;

        public delegate void OnUpdateEvent(FrameTimer frame);
        public delegate void OnTimeEvent(TimeInfo time);

        public static readonly DateTime cStartTime = new DateTime(2016, 1, 1);

        private TimeInfo mCurTime;
        private TimeInfo mLastTime;
        /// <summary>
        /// Added to the system clock on every sample.
        /// </summary>
        private TimeSpan mTimeOffset = new TimeSpan(0);
        List<OnUpdateEvent> mFrameEvents = new List<OnUpdateEvent>();
        PriorityQueue<EventInfo> mCustomEvents = new PriorityQueue<EventInfo>(new EventInfoCom());
        PriorityQueue<EventInfoDouble> mCustomDoubleEvents = new PriorityQueue<EventInfoDouble>(new EventInfoComFloat());

        class EventInfoCom : IComparer<EventInfo>
        {
            public int Compare(EventInfo x, EventInfo y)
            {
                // Reverses the natural order of due times; Update stops at the first Top that
                // isn't due, so the queue has to surface the earliest due time.
                return y.mNextEventSecond.CompareTo(x.mNextEventSecond);
            }
        }

        public interface IEventHandle
        {
            int excCount { get; }
            event OnTimeEvent onEvent;
            void Cancle();
        }

        class EventInfo : IEventHandle
        {

            public event OnTimeEvent onEvent;

            public int mSecondPerEvent;
            public int mNextEventSecond;
            /// <summary>
            /// Negative repeats forever, positive is the runs left, 0 means finished or cancelled.
            /// </summary>
            public int eventCount = -1;
            int mExcCount = 0;
            public int excCount { get { return mExcCount; } }
            /// <summary>
            /// Returns whether the event should be rescheduled. Handler exceptions are swallowed.
            /// With no handler it still counts the call but returns false, so the event is dropped.
            /// Example: a once event starts at 1, drops to 0, returns false and isn't pushed back.
            /// </summary>
            public bool Exc(TimeInfo curTime)
            {
                if (eventCount == 0)
                {
                    return false;
                }
                mExcCount++;
                if (onEvent != null)
                {
                    try
                    {
                        onEvent(curTime);
                    }
                    catch (Exception)
                    {
                    }

                    if (eventCount < 0)
                    {
                        return true;
                    }
                    else
                    {
                        if (eventCount > 0)
                            --eventCount;

                        return eventCount > 0;
                    }
                }
                return false;

            }

            /// <summary>
            /// The event stays queued until its due time; then Exc returns false without firing and
            /// Update drops it.
            /// </summary>
            public void Cancle()
            {
                eventCount = 0;
            }

        }

        class EventInfoComFloat : IComparer<EventInfoDouble>
        {
            public int Compare(EventInfoDouble x, EventInfoDouble y)
            {
                return y.mNextEventSecond.CompareTo(x.mNextEventSecond);
            }
        }
        /// <summary>
        /// Like EventInfo but with fractional periods, compared against secondD.
        /// </summary>
        class EventInfoDouble : IEventHandle
        {

            public event OnTimeEvent onEvent;

            public double mSecondPerEvent;
            public double mNextEventSecond;

            public int eventCount = -1;
            int mExcCount;
            public int excCount { get { return mExcCount; } }
            public bool Exc(TimeInfo curTime)
            {
                if (eventCount == 0)
                {
                    return false;
                }
                mExcCount++;
                if (onEvent != null)
                {
                    try
                    {
                        onEvent(curTime);
                    }
                    catch (Exception)
                    {
                    }

                    if (eventCount < 0)
                    {
                        return true;
                    }
                    else
                    {
                        if (eventCount > 0)
                            --eventCount;

                        return eventCount > 0;
                    }
                }
                return false;

            }
            public void Cancle()
            {
                eventCount = 0;
            }

        }

        /// <summary>
        /// Last and current start equal, so the first Update's delta spans from construction.
        /// </summary>
        public TimeBaseMgr()
        {
            mCurTime = makeTimeInfo();
            mLastTime = mCurTime;
        }

        /// <summary>
        /// current time
        /// </summary>
        public DateTime Now { get { return mCurTime.Now; } }

        public int second { get { return mCurTime.second; } }
        public long secondL { get { return mCurTime.secondL; } }
        public double secondD { get { return mCurTime.secondD; } }

        public long ticks { get { return mCurTime.ticks; } }

        public TimeInfo curTime { get { return mCurTime; } }

        public IEventHandle AddEvent(int iSecondPerEvent, OnTimeEvent _event = null)
        {
            return AddEventEx(iSecondPerEvent, -1, _event);
        }
        public IEventHandle AddOnceEvent(int iSecondPerEvent, OnTimeEvent _event = null)
        {
            return AddEventEx(iSecondPerEvent, 1, _event);
        }
        public IEventHandle AddEventEx(int iSecondPerEvent, int iEventCount, OnTimeEvent _event = null)
        {

            EventInfo newEvent = new EventInfo();
            newEvent.mSecondPerEvent = iSecondPerEvent;
            // Counts from the second of the last Update, not the live clock: period 5 at second
            // 200 first fires when secondL reaches 205.
            newEvent.mNextEventSecond = this.second + iSecondPerEvent;
            newEvent.eventCount = iEventCount;
            if (_event != null)
            {
                newEvent.onEvent += _event;
            }

            mCustomEvents.Push(newEvent);

            return newEvent;

        }

        public IEventHandle AddEvent(double iSecondPerEvent, OnTimeEvent _event = null)
        {
            return AddEventEx(iSecondPerEvent, -1, _event);
        }
        public IEventHandle AddOnceEvent(double iSecondPerEvent, OnTimeEvent _event = null)
        {
            return AddEventEx(iSecondPerEvent, 1, _event);
        }
        public IEventHandle AddEventEx(double iSecondPerEvent, int iEventCount, OnTimeEvent _event = null)
        {

            EventInfoDouble newEvent = new EventInfoDouble();
            newEvent.mSecondPerEvent = iSecondPerEvent;
            // Uses the whole second even for fractional periods: at secondD 100.7 with period 0.5
            // the first due time is 100.5, already passed, so it fires on the next Update.
            newEvent.mNextEventSecond = this.second + iSecondPerEvent;
            newEvent.eventCount = iEventCount;
            if (_event != null)
            {
                newEvent.onEvent += _event;
            }

            mCustomDoubleEvents.Push(newEvent);

            return newEvent;

        }

        /// <summary>
        /// Nothing fires; existing handles are simply no longer scheduled.
        /// </summary>
        public void Clear()
        {
            mCustomEvents.Clear();
            mCustomDoubleEvents.Clear();
            mFrameEvents.Clear();
        }

        public void AddFrameUpdate(OnUpdateEvent _update)
        {
            mFrameEvents.Add(_update);
        }

        public void RemoveEvent(IEventHandle handle)
        {
            if (handle != null)
            {
                handle.Cancle();
            }
        }

        TimeInfo makeTimeInfo()
        {
            return makeTimeInfo(System.DateTime.Now + mTimeOffset);
        }

        /// <summary>
        /// Turns a second count since cStartTime back into a full TimeInfo.
        /// </summary>
        public static TimeInfo makeTimeInfoBySecond(int _second)
        {
            return makeTimeInfo(cStartTime + System.TimeSpan.FromSeconds(_second));
        }

        public static TimeInfo makeTimeInfo(System.DateTime t)
        {
            TimeInfo temp = new TimeInfo();
            temp.Now = t;

            TimeSpan Span = temp.Now - TimeBaseMgr.cStartTime;
            temp.secondD = Span.TotalSeconds;
            temp.secondL = (long)Span.TotalSeconds;
            temp.second = (int)temp.secondL;
            temp.ticks = Span.Ticks / 10000;

            return temp;
        }

        /// <summary>
        /// Later samples read as time running on from the given moment; curTime keeps the old value
        /// until the next Update.
        /// </summary>
        public void SetTime(System.DateTime time)
        {

            mTimeOffset = time - System.DateTime.Now;

        }

        /// <summary>
        /// Example: samples with ticks 1000 and 1016 give lElapse 16 and deltaTime 0.016.
        /// </summary>
        public static FrameTimer makeFrameTime(TimeInfo tLast, TimeInfo tNew)
        {

            FrameTimer frameTime = new FrameTimer();
            frameTime.t = tLast;
            frameTime.Elapse = tNew.Now - tLast.Now;
            frameTime.lElapse = tNew.ticks - tLast.ticks;
            frameTime.iElapse = (int)frameTime.lElapse;
            frameTime.deltaTime = frameTime.iElapse * 0.001f;

            return frameTime;
        }

        public FrameTimer Update()
        {
            TimeInfo newTime = makeTimeInfo();
            mLastTime = mCurTime;
            mCurTime = newTime;
            FrameTimer sFt = makeFrameTime(mLastTime, newTime);

            // Runs in registration order; an exception in one callback doesn't stop the rest.
            foreach (var v in mFrameEvents)
            {
                try
                {
                    v(sFt);
                }
                catch (Exception)
                {
                }
            }

            // A repeating event is rescheduled from its old due time, not from now, so after a
            // stall it catches up in this loop: period 1, due at 10, secondL 13 fires at 10, 11,
            // 12 and 13, then stops at 14.
            while (mCustomEvents.Count > 0)
            {
                var top = mCustomEvents.Top();
                if (mCurTime.secondL >= top.mNextEventSecond)
                {
                    mCustomEvents.Pop();
                    if (top.Exc(mCurTime))
                    {
                        top.mNextEventSecond += top.mSecondPerEvent;
                        mCustomEvents.Push(top);
                    }
                }
                else
                {
                    break;
                }
            }

            // Same loop for fractional timers, compared against secondD.
            while (mCustomDoubleEvents.Count > 0)
            {
                var top = mCustomDoubleEvents.Top();
                if (mCurTime.secondD >= top.mNextEventSecond)
                {
                    mCustomDoubleEvents.Pop();
                    if (top.Exc(mCurTime))
                    {
                        top.mNextEventSecond += top.mSecondPerEvent;
                        mCustomDoubleEvents.Push(top);
                    }
                }
                else
                {
                    break;
                }
            }
            // The same FrameTimer that the frame callbacks received.
            return sFt;
        }
    }

    public class TimeMgr : TimeBaseMgr, ISingleton
    {
        public TimeMgr()
        {
            // A second instance only logs an error and still replaces the singleton, so the most
            // recently constructed TimeMgr wins.
            if (s_singleton != null)
            {
                Debuger.LogError(JsonFx.Json.JsonWriter.Serialize(new
                {
                    code = "code_errDoubleTimeMgr",
                }));
            }
            s_singleton = this;
        }
        private static TimeMgr s_singleton;
        public static TimeMgr singleton
        {
            get
            {
                return s_singleton;
            }
        }

        /// <summary>
        /// Afterwards singleton returns null until another TimeMgr is built, and readers such as
        /// OpenEvent would throw.
        /// </summary>
        public virtual void ClearSingleton()
        {
            s_singleton = null;
        }
    }
}
