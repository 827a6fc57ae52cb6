/*
 * Calls an action from the platform timer at a fixed interval, once or repeatedly, until Stop or a
 * later Start ends it. Each Start bumps Generation and keeps its own copy, so every tick checks
 * both IsRunning and that copy before calling back.
 */
using System;
using Xamarin.Forms;

namespace AlreVia.Pages.Home
{
    /// <summary>
    /// 一定間隔で処理を呼ぶタイマー（メインスレッドで呼ぶ）
    /// </summary>
    public class RunTimer
    {
        private readonly TimeSpan Interval;
        private readonly Action Callback;
        private readonly bool Repeat;

        /// <summary>
        /// Start ごとに増やし、止めた後に残った前回のタイマーを終わらせる
        /// </summary>
        private int Generation;

        /// <summary>
        /// 動作中かどうか
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <param name="interval">間隔</param>
        /// <param name="callback">呼ぶ処理</param>
        /// <param name="repeat">true:繰り返す false:1回だけ</param>
        public RunTimer(TimeSpan interval, Action callback, bool repeat)
        {
            Interval = interval;
            Callback = callback;
            Repeat = repeat;
        }

        public void Start()
        {
            int generation = ++Generation;
            IsRunning = true;
            Device.StartTimer(Interval, () =>
            {
                // A stopped timer ends here without calling back. So does one replaced by a newer
                // Start: after Stop then Start, the old tick holds 1 against Generation 2.
                if (!IsRunning || generation != Generation)
                {
                    return false;
                }
                // One-shot timers are cleared before the callback, so a callback that calls Start
                // again gets a fresh run while this old tick returns false.
                IsRunning = Repeat;
                Callback();
                return IsRunning && generation == Generation;
            });
        }

        public void Stop()
        {
            IsRunning = false;
        }
    }
}
