/*
 * Publishes a requests-per-second performance counter for the simulator. The static constructor
 * deletes and recreates the counter category, then starts a one-second timer. Callers invoke
 * Increment once per request, and each tick moves the tally into the counter and clears it.
 */
using System;
using System.Diagnostics;
using System.Timers;

namespace SnmpDeviceSimulatorLibrary.Solderex.Tools.SnmpDeviceSimulator.Utilities
{
	public class SNMPDeviceSimulatorPerfCounter
	{
		const string CATEGORY = "SoldeRex SNMP Device Simulator";
		const string COUNTER_NAME = "RequestsPerSec";

		private static PerformanceCounter _performanceCount;	//The object that conducts the counter.
		/// <summary>
		/// _currentCounter counts requests since the last tick; _lastCounter keeps the tally taken
		/// at the previous tick.
		/// </summary>
		private static long _lastCounter;
		private static long _currentCounter;
		private static System.Timers.Timer TickTimer;


		static SNMPDeviceSimulatorPerfCounter()
		{
			// The category is recreated on every start, so it holds just this one counter
			// definition.
			if(PerformanceCounterCategory.Exists(CATEGORY))
				PerformanceCounterCategory.Delete(CATEGORY);

			// Create a collection of counter information.
			CounterCreationDataCollection cccs = new CounterCreationDataCollection();
			
			// Create a counter.
			CounterCreationData ccd = new CounterCreationData();
			ccd.CounterName = COUNTER_NAME;
			ccd.CounterType = PerformanceCounterType.NumberOfItems32;
			ccd.CounterHelp = "Requests Received per Second";
			cccs.Add(ccd);

			// Create a counter category.
			PerformanceCounterCategory.Create(CATEGORY, CATEGORY, 
				PerformanceCounterCategoryType.SingleInstance, 
				cccs);

			// Initialize counters.
			_performanceCount = new PerformanceCounter(CATEGORY, COUNTER_NAME, false);
			_currentCounter = 0;
			_lastCounter = 0;

			// The interval is in milliseconds; Elapsed runs on a thread-pool thread.
			TickTimer = new System.Timers.Timer(1000);
			TickTimer.Elapsed += new ElapsedEventHandler(OnTick);
			TickTimer.Enabled = true;
		}

		private static void OnTick(object source, ElapsedEventArgs e)
		{
			try{
				// E.g. 7 requests this second and 4 the last: the counter rises by 3, _lastCounter
				// becomes 7 and the tally restarts at 0.
				long deltaCounter = _currentCounter - _lastCounter;
				_performanceCount.IncrementBy(deltaCounter);
				_lastCounter = _currentCounter;
				_currentCounter = 0;
				System.Console.WriteLine(_lastCounter);
			}
			catch{}
		}

		public static void Increment()
		{
			// Locks on the counter object so that concurrent request threads do not lose
			// increments.
			lock(_performanceCount){
				_currentCounter++;
			}
		}

	}
}
