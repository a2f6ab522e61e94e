using System;

namespace Network.Client
{
	internal class Timer
	{ 
		/// <summary>
		/// interval of time
		/// </summary>
		public int periodMs {get; set;}
		
		/// <summary>
		/// is the timer active
		/// </summary>
		public bool started {get{return _startTimeMs>0;}}
		private int _startTimeMs = -1;
		
		/// <summary>
		/// what a poor man's event!
		/// </summary>
		public onTimer elapsed { get; set; }
		
		/// <summary>
		/// are we a once ever timer? or a repeater?
		/// </summary>
		public bool autoReset = false;
		
		public  delegate void onTimer ();
		
		public Timer (int periodMs) {
			this.periodMs = periodMs;
		}
		public void start () {
			_startTimeMs = currTimeMs ();
		}
		
		public void service() {
			if (started) {
				int nowTimeMs = currTimeMs ();
				if (nowTimeMs >= (_startTimeMs + periodMs)) {
					if (!autoReset) {
						stop();
					} else {
						_startTimeMs = nowTimeMs;
					}
					if(elapsed != null) {
						elapsed();
					}
				}
			}
		}

		
		public void stop() {
			_startTimeMs = 0;
		}
		private static readonly long _baseTicks = DateTime.Now.Ticks;
		private int currTimeMs() {
			
			int timemillisecond = (int)((DateTime.Now.Ticks - _baseTicks) / (long)10000) + 1;
			return timemillisecond;
		}
	}
}
