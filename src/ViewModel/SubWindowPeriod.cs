/*
 * Polls device status every five seconds on the UI dispatcher. Each tick fans out on thread-pool
 * threads across every group and every device in it, and calls GetStatusSync for each device not
 * marked Unknown. A flag skips ticks while an earlier poll is still running, so polls do not
 * overlap. Start and Stop control the timer, and the finalizer also stops it.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using System;
using System.Threading.Tasks;
using FenneFen.Model;

namespace FenneFen.ViewModel
{
    public class SubWindowPeriod
    {
        private const int SubWindowTimerPeriod = 5;
        private readonly List<LA1Group> LA1Groups;
        /// <summary>
        /// True while no poll is in flight. A tick that arrives while it is false returns at once
        /// instead of starting a second pass.
        /// </summary>
        private bool ActiveTimer;

        private readonly DispatcherTimer DispatcherTimer;

        public SubWindowPeriod(List<LA1Group> LA1Groups)
        {
            this.LA1Groups = LA1Groups;
            ActiveTimer = true;

            DispatcherTimer = new();
            DispatcherTimer.Tick += DispatcherTimerTick;
            // TimeSpan(days, hours, minutes, seconds), so each tick comes five seconds after the
            // previous one.
            DispatcherTimer.Interval = new(0, 0, 0, SubWindowTimerPeriod);
        }

        ~SubWindowPeriod()
        {
            Stop();
        }

        public void Start()
        {
            DispatcherTimer?.Start();
        }

        public void Stop()
        {
            DispatcherTimer?.Stop();
        }
        private async void DispatcherTimerTick(object? sender, EventArgs? e)
        {
            if (!ActiveTimer)
            {
                return;
            }

            ActiveTimer = false;

            await Task.Run(() =>
            {
                Parallel.ForEach(LA1Groups, Group =>
                {
                    Parallel.ForEach(Group.GroupList, Device =>
                    {
                        if (!Device.Unknown)
                        {
                            Device.GetStatusSync();
                        }
                    });
                });
            });

            // Reset only after the parallel pass has finished, which re-enables the next tick's
            // poll.
            ActiveTimer = true;
        }
    }

}
