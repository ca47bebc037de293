/*
 * Holds the process-wide run status and wake-up event that ServiceComponent's control methods and
 * its main loop share.
 */
using System.Threading;

namespace Syslog.Service
{
	public enum ServiceStatus { OnStart, OnPause, OnContinue, OnStop, OnConfigurationChanged };

	public class ServiceRunState
	{
		public ServiceRunState()
		{
		}

		/// <summary>
		/// Starts as OnStop; reads and writes lock on the type, so both threads see the latest
		/// value.
		/// </summary>
		private static ServiceStatus status = ServiceStatus.OnStop;
		public static ServiceStatus Status
		{
			get
			{
				lock(typeof(ServiceRunState))
				{
					return ServiceRunState.status;
				}
			}
			set
			{
				lock(typeof(ServiceRunState))
				{
					ServiceRunState.status = value;
				}
			}
		}

        /// <summary>
        /// Null until ProcessingLoop assigns the listener's event; each Set releases one waiter.
        /// </summary>
        private static AutoResetEvent EventSignal = null;
        public static AutoResetEvent Signal
        {
            get
            {
                return ServiceRunState.EventSignal;
            }
            set
            {
                ServiceRunState.EventSignal = value;
            }
        }
	}
}
