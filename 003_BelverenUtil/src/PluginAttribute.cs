using System.Collections.Generic;
using System;
using System.Reflection;

namespace Belveren.Util {
	/// <summary>
	/// Attribute indicates that a class is to be initialized when a
	/// process scan of the Binary's folder is performed.
	/// CAUTION: Only one type per assembly should have this attribute!
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	public class PluginAttribute : Attribute {
		/// <summary>
		/// Holds the error raised while initializing plugins
		/// </summary>
		private static Exception initializationException = null;
		/// <summary>
		/// Total time of the last completed Initialize, plugin type initializers included.
		/// </summary>
		private static TimeSpan initializationTime;
		/// <summary>
		/// Initialization time minus the summed plugin initializer times of that run.
		/// </summary>
		private static TimeSpan scanTime;

		private static object sync = new object();
		private static State currentState = State.Uninitialized;
		private enum State { Uninitialized, Initializing, Initialized }

		/// <summary>
		/// Process all assemblies loaded into the app domain, then scans the 
		/// binary location directory for unloaded assemblies
		/// </summary>
		public static void Initialize() {
			lock( sync ) {
				// Both Initializing and Initialized return here, so a reentrant call from inside a
				// scan does nothing.
				if( currentState != State.Uninitialized ) return;
				currentState = State.Initializing;

				initializationException = null;
				// Times of an earlier, failed run are dropped, so the scan time counts this run only.
				lock( pluginTimes ) {
					pluginTimes.Clear();
				}

				ExecutionTimer timer = new ExecutionTimer();
				timer.Start();
				try {

					// Hooking the load monitor before walking the loaded list means assemblies
					// loaded while plugins initialize are also seen.
					ReflectionUtil.MonitorLoadedModules( new ProcessModule( InitializeAssembly ) );
					foreach( Assembly a in AppDomain.CurrentDomain.GetAssemblies() ) {
						InitializeAssembly( a );
					}

					//set up to process new assemblies
					ReflectionUtil.DiscoverModules( "*.dll", new ProcessModule( ( a ) => { } ), true );
				}
				finally {
					timer.Stop();
					// Reset first so a failed run can be retried; the success path below sets
					// Initialized.
					currentState = State.Uninitialized;
				}
				if( initializationException != null ) {
					throw new Exception( "Initializing plugins failed - " + initializationException.Message, initializationException );
				}
				initializationTime = timer.TotalElapsedTime;
				//now determine the cost of scanning
				lock( pluginTimes ) {
					TimeSpan pluginTime = new TimeSpan();
					foreach( KeyValuePair<Type, TimeSpan> pluginTime2 in pluginTimes ) {
						pluginTime += pluginTime2.Value;
					}
					// Example: 500 ms total with plugins taking 120 ms and 80 ms gives a scan time
					// of 300 ms.
					scanTime = initializationTime - pluginTime;
				}
				currentState = State.Initialized;
			}
		}

		private static bool initializingAnAssembly = false;
		private static List<Assembly> assembliesToProcess = new List<Assembly>();
		private static List<KeyValuePair<Type, TimeSpan>> pluginTimes = new List<KeyValuePair<Type, TimeSpan>>();

		/// <summary>
		/// This handles any assemblies that are encountered
		/// searches the passed assembly for plugins and executes the interface method 
		/// to initialize them.
		/// </summary>
		public static void InitializeAssembly( Assembly assembly ) {
			lock( sync ) {
				// Once one assembly has failed in this run, later assemblies are skipped so the
				// first error is the one reported.
				if( currentState == State.Initializing && initializationException != null ) {
					return;
				}

				//we've encountered an assembly that is being initialized,
				//so we don't want to process assemblies in Assembly.Load.
				//we'll Initialize it in the current call stack after this one
				//unwinds
				if( initializingAnAssembly ) {
					// The lock is reentrant on the same thread, so a load raised from inside a
					// type initializer lands here and is queued, not processed mid-scan.
					assembliesToProcess.Add( assembly );
					return;
				}

				initializingAnAssembly = true;
				try {
					ProcessType<PluginAttribute> processor = delegate( Type type, PluginAttribute attr ) {
						InitializeType( type );
					};

					try {
						ReflectionUtil.DiscoverTypes<PluginAttribute>( assembly, true, processor, false, true );
					}
					catch( Exception ex ) {
						// Only the last failure is kept; Initialize wraps and rethrows it.
						initializationException = ex;
					}
				}
				finally {
					initializingAnAssembly = false;
				}

				// Each call drains one queued assembly and recurses, so the queue empties before
				// the lock is released, at one stack frame per queued assembly.
				if( assembliesToProcess.Count > 0 ) {
					assembly = assembliesToProcess[0];
					assembliesToProcess.RemoveAt( 0 );
					InitializeAssembly( assembly );
				}
			}
		}

		private static void InitializeType( Type type ) {
			// Types without a static constructor have nothing to run and get no timing entry.
			if( type.TypeInitializer == null ) {
				Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write( "Type " + type + " has Plugin attribute but does not have a type initializer", "Debug" );
				return;
			}
			ExecutionTimer timer = new ExecutionTimer();
			using( timer.NewExecutionTimingBlock() ) {
				// Runs the static constructor at most once per type; a later call for the same
				// type does nothing but is still timed and recorded.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( type.TypeHandle );
			}
			// Locked apart from sync because GetProfile reads the list without taking sync.
			lock( pluginTimes ) {
				pluginTimes.Add( new KeyValuePair<Type, TimeSpan>( type, timer.TotalElapsedTime ) );
			}
		}

		public static PluginAttribute.ExecutionProfile GetProfile() {
			PluginAttribute.ExecutionProfile ep;
			lock( pluginTimes ) {
				ep = new PluginAttribute.ExecutionProfile( initializationTime, scanTime, pluginTimes.ToArray() );
			}
			return ep;
		}

		public class ExecutionProfile {
			TimeSpan initializationTime;
			TimeSpan scanTime;
			KeyValuePair<Type, TimeSpan>[] pluginTimes;

			public ExecutionProfile( TimeSpan initTime, TimeSpan scanTime, KeyValuePair<Type, TimeSpan>[] plugins ) {
				this.initializationTime = initTime;
				this.scanTime = scanTime;
				// The copy keeps the profile from changing as later plugins record times; the
				// getter still returns this copy itself, so callers can alter it.
				this.pluginTimes = (KeyValuePair<Type, TimeSpan>[])plugins.Clone();
			}

			public TimeSpan InitializationTime {
				get { return initializationTime; }
			}

			public TimeSpan ScanTime {
				get { return scanTime; }
			}

			public KeyValuePair<Type, TimeSpan>[] PluginTimes {
				get { return pluginTimes; }
			}
		}
	}
}
