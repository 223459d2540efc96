/*
 * Produces a Dots string that cycles through one, two, three and then no dots. A 250 ms dispatcher
 * timer, started in the constructor and stopped in the finalizer, drives the cycle and notifies
 * bindings on each tick.
 */
using System;
using System.Windows.Threading;
using de.BrileTia.Core.UI;

namespace de.BrileTia.NetInfoman.Permissions
{
    class DotAnimator : NotifyBase
    {
        DispatcherTimer timer;

        int dotCount = 1;

        string _Dots;

        public DotAnimator()
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(250);
            WeakReference weakSelf = new WeakReference(this);
            // The handler captures only a weak reference, so the timer does not keep this object
            // reachable. After collection, each tick finds a null target and does nothing.
            timer.Tick += (s, e) => (weakSelf.Target as DotAnimator)?.Timer_Tick(s, e);
            timer.Start();

        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (dotCount > 3)
            {
                dotCount = 0;
            }
            string tmpStr = null;
            for (int i = 0; i < dotCount; i++)
			{
				tmpStr += ".";
			}
            _Dots = tmpStr;
            RaisePropertyChanged("Dots");
            dotCount++;
        }

        ~DotAnimator()
        {
            timer.Stop();
        }

        public string Dots { get { return _Dots; } }
    }
}
