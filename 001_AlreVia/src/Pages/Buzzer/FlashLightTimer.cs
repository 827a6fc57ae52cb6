/*
 * Gives the light-flashing timer its own type; it adds nothing and behaves exactly like RunTimer
 * with the same arguments.
 */
using System;
using AlreVia.Pages.Home;

namespace AlreVia.Pages.Buzzer
{
    /// <summary>
    /// ライトを点滅させるタイマー
    /// </summary>
    public class FlashLightTimer : RunTimer
    {
        public FlashLightTimer(TimeSpan interval, Action callback, bool repeat)
            : base(interval, callback, repeat)
        {
        }
    }
}
