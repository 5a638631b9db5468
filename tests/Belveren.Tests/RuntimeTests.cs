/*
 * Covers the runtime helpers. These include the Date type with its Past and Future values, date
 * ranges and times, the time zone name, the timed cache and thread-safe dictionary under load, an
 * execution timer, plugin start-up from loaded and compiled assemblies, script execution, the
 * factory, string templates, escaping and hashing, enum parsing, stream copying, and weak event
 * handlers. Several tests touch process-wide state: AppDomain data, trace listeners, the factory's
 * registrations and the current thread's culture. Helper types near the top stand in for plugins,
 * event receivers, a slow stream and a trace recorder.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Belveren.Util;
using Microsoft.CSharp;
using Xunit;

namespace Belveren.Tests
{
    /// <summary>
    /// PluginAttribute.Initialize is expected to run this static constructor, which sets `Ran`.
    /// </summary>
    [Plugin]
    public class LoadedPlugin
    {
        public static bool Ran;

        static LoadedPlugin()
        {
            Ran = true;
        }
    }

    /// <summary>
    /// Has no static constructor. Initialize writes a trace line naming it, which the plugin test
    /// looks for.
    /// </summary>
    [Plugin]
    public class PluginWithoutInitializer
    {
    }

    public class RuntimeTests
    {
        /// <summary>
        /// Includes a negative member so that parsing "-1" as a number can be checked.
        /// </summary>
        private enum Signed { Minus = -1, One = 1 }

        private class Widget
        {
        }

        private class Receiver
        {
            public int Calls;

            public void OnEvent(object sender, EventArgs e)
            {
                Calls++;
            }
        }

        /// <summary>
        /// Hands out one byte a read, as a network stream may.
        /// </summary>
        private class TrickleStream : MemoryStream
        {
            public TrickleStream(byte[] data) : base(data)
            {
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                // Caps every read at one byte, so a caller must loop to get more than one.
                return base.Read(buffer, offset, Math.Min(count, 1));
            }
        }

        private class RecordingListener : TraceListener
        {
            public readonly List<string> Lines = new List<string>();

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                // Trace output may arrive from other threads, so additions to `Lines` are locked.
                lock (Lines) Lines.Add(message);
            }
        }

        [Fact]
        public void DatesRangesAndTimes()
        {
            Date date = new Date(2024, 1, 31);
            // In 2024, 31 January plus one day is 1 February.
            Assert.Equal(new Date(2024, 2, 1), date + TimeSpan.FromDays(1));
            Assert.Equal(new Date(2024, 3, 1), Date.Parse("2024-03-01", CultureInfo.InvariantCulture));
            Assert.True(Date.Past < date && date < Date.Future);
            // Future absorbs arithmetic: adding a day leaves it Future, and AddDays keeps IsFuture
            // true. The same holds for Past and AddMonths.
            Assert.Equal(Date.Future, Date.Future + TimeSpan.FromDays(1));
            Assert.True(Date.Future.AddDays(1).IsFuture);
            Assert.True(Date.Past.AddMonths(-1).IsPast);
            // Per this assertion, default(Date) behaves like Today in arithmetic.
            Assert.Equal(Date.Today - TimeSpan.FromDays(1), default(Date) - TimeSpan.FromDays(1));
            // Past and Future have no calendar parts, so reading Day throws with this message.
            InvalidOperationException e = Assert.Throws<InvalidOperationException>(() => Date.Past.Day);
            Assert.Equal("The date is Past and has no year, month or day.", e.Message);
            DateRange range = new DateRange(new Date(2024, 1, 1), new Date(2024, 1, 31));
            // 31 January counts as inside 1–31 January, so the end is inclusive.
            Assert.True(range.IsContaining(date));
            Assert.True(range.IsOverlapping(new DateRange(date, new Date(2024, 2, 5))));
            // The two ranges share 31 January, so they overlap, but the second runs past the first
            // and is not contained.
            Assert.False(range.IsContaining(new DateRange(date, new Date(2024, 2, 5))));
            Time time = new Time(10, 30, 0);
            // 10:30 minus 9:00 is 90 minutes, and 10:30 plus 30 minutes is 11:00.
            Assert.Equal(TimeSpan.FromMinutes(90), time - new Time(9, 0, 0));
            Assert.Equal(new Time(11, 0, 0), time + TimeSpan.FromMinutes(30));
            Assert.Equal(time, Time.Parse("10:30:00"));
        }

        [Fact]
        public void TimeZoneNameComesFromTheRegistry()
        {
            string name = TimeZoneUtil.GetServerTimezoneName();
            // The name must be the DisplayName of a zone whose StandardName matches the current
            // zone. The local zone is added in case the system list lacks it.
            Assert.Contains(TimeZoneInfo.GetSystemTimeZones().Concat(new[] { TimeZoneInfo.Local }), zone =>
                zone.StandardName == TimeZone.CurrentTimeZone.StandardName && zone.DisplayName == name);
        }

        [Fact]
        public void TimedCacheExpiresUntouchedEntries()
        {
            // Entries expire two seconds after they were last set or touched. ItemsExpired reports
            // the expired pairs.
            TimedCache<string, int> cache = new TimedCache<string, int>(TimeSpan.FromSeconds(2), false);
            ManualResetEvent expired = new ManualResetEvent(false);
            string[] expiredKeys = null;
            cache.ItemsExpired += delegate(object sender, TimedCache<string, int>.ExpiredEventArgs e)
            {
                expiredKeys = e.ExpiredItems.Select(p => p.Key).ToArray();
                expired.Set();
            };
            cache["old"] = 1;
            cache["kept"] = 2;
            IDictionary<string, int> dictionary = cache;
            // Through IDictionary, keys and values are sorted before comparing, since their order
            // is not fixed.
            Assert.Equal(new[] { "kept", "old" }, dictionary.Keys.OrderBy(k => k));
            Assert.Equal(new[] { 1, 2 }, dictionary.Values.OrderBy(v => v));
            // Touch reports false for a key the cache does not hold.
            Assert.False(cache.Touch("missing"));
            // "kept" is touched until the sweep fires, however late its tick comes.
            for (int i = 0; !expired.WaitOne(100); i++)
            {
                // Gives up after 300 waits of 100 ms, about 30 seconds, rather than looping
                // forever.
                Assert.True(i < 300);
                Assert.True(cache.Touch("kept"));
            }
            // Only the untouched entry expired, and the touched one is still present.
            Assert.Equal(new[] { "old" }, expiredKeys);
            Assert.True(cache.ContainsKey("kept"));
        }

        [Fact]
        public void ThreadSafeDictionaryUnderConcurrentReadersAndWriters()
        {
            ThreadSafeDictionary<int, int> dictionary = new ThreadSafeDictionary<int, int>();
            // Threads 0, 2, 4 and 6 each write 500 keys from t*1000 onward, and the odd threads
            // only read. That gives 4 × 500 = 2000 distinct keys.
            Thread[] threads = Enumerable.Range(0, 8).Select(t => new Thread(() =>
            {
                for (int i = 0; i < 500; i++)
                {
                    if (t % 2 == 0) dictionary[t * 1000 + i] = i;
                    else dictionary.ContainsKey(i);
                }
            })).ToArray();
            foreach (Thread thread in threads) thread.Start();
            foreach (Thread thread in threads) Assert.True(thread.Join(10000));
            Assert.Equal(2000, dictionary.Count);

            // A lookup inside an enumeration goes on while a writer waits for the enumeration.
            Thread writer = new Thread(() => dictionary[-1] = -1) { IsBackground = true };
            // The reader holds an enumeration open, starts the writer, and sleeps so the writer is
            // already waiting. Its lookup must then still return rather than deadlock. Both
            // threads are background threads, so a hang fails the Join checks without keeping the
            // process alive.
            Thread reader = new Thread(() =>
            {
                foreach (KeyValuePair<int, int> pair in dictionary)
                {
                    writer.Start();
                    Thread.Sleep(300);
                    dictionary.ContainsKey(pair.Key);
                    break;
                }
            }) { IsBackground = true };
            reader.Start();
            Assert.True(reader.Join(10000));
            Assert.True(writer.Join(10000));
            // Once the enumeration ends, the waiting write goes through.
            Assert.Equal(-1, dictionary[-1]);
        }

        [Fact]
        public void ExecutionTimerTimesBlocks()
        {
            ExecutionTimer timer = new ExecutionTimer();
            // Two 50 ms blocks are timed. Disposing each block stops the timer, and the 90–2000 ms
            // range allows for sleep imprecision.
            using (timer.NewExecutionTimingBlock()) Thread.Sleep(50);
            using (timer.NewExecutionTimingBlock()) Thread.Sleep(50);
            Assert.False(timer.IsRunning);
            Assert.InRange(timer.TotalElapsedMilliseconds, 90, 2000);
        }

        [Fact]
        public void PluginsInitializeFromLoadedAssembliesAndFromDisk()
        {
            // Compiles a plugin into the bin folder under the base directory. Initialize must find
            // this assembly on disk, where it is not yet loaded.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin");
            Directory.CreateDirectory(folder);
            CompilerParameters parameters = new CompilerParameters();
            parameters.OutputAssembly = Path.Combine(folder, "DiskPlugin.dll");
            parameters.ReferencedAssemblies.Add(typeof(PluginAttribute).Assembly.Location);
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                "[Belveren.Util.Plugin] public class DiskPlugin { static DiskPlugin() { System.AppDomain.CurrentDomain.SetData(\"DiskPlugin\", \"ran\"); } }");
            Assert.False(results.Errors.HasErrors);

            RecordingListener listener = new RecordingListener();
            // The listener is attached only around Initialize and removed in the finally block, so
            // it never stays registered.
            Trace.Listeners.Add(listener);
            try
            {
                PluginAttribute.Initialize();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            Assert.True(LoadedPlugin.Ran);
            Assert.Equal("ran", AppDomain.CurrentDomain.GetData("DiskPlugin"));
            Assert.Contains(listener.Lines, line => line.Contains("PluginWithoutInitializer"));
        }

        [Fact]
        public void ScriptsRunAndCompileErrorsAreReported()
        {
            // The script sets AppDomain data that the test reads back, and 6 * 7 shows the
            // arithmetic ran.
            ScriptUtil.ExecuteScript("importNamespace('System').AppDomain.CurrentDomain.SetData('script', 'ran ' + (6 * 7));");
            Assert.Equal("ran 42", AppDomain.CurrentDomain.GetData("script"));
            // A script that does not compile surfaces as a plain Exception, the exact type
            // Assert.Throws checks for.
            Assert.Throws<Exception>(() => ScriptUtil.ExecuteScript("var = ;"));
        }

        [Fact]
        public void FactoryRegistersAndCreates()
        {
            // Registrations live in the static generic type, so "widget" stays registered for the
            // rest of the process.
            Factory<string, object>.Register("widget", typeof(Widget));
            Assert.True(Factory<string, object>.IsRegistered("widget"));
            Assert.IsType<Widget>(Factory<string, object>.Create("widget"));
            // Registering a key a second time is refused with this message, and creating from an
            // unknown key throws.
            Exception e = Assert.Throws<Exception>(() => Factory<string, object>.Register("widget", typeof(Widget)));
            Assert.Equal("A System.Object is already registered in the factory under the key 'widget'.", e.Message);
            Assert.Throws<Exception>(() => Factory<string, object>.Create("gadget"));
        }

        [Fact]
        public void StringTemplateFillsKeys()
        {
            Dictionary<string, object> values = new Dictionary<string, object> { { "name", "Ann" }, { "n", 2.5 } };
            // A lone "}" is copied literally. The text after a colon is used as a format, so 2.5
            // with "0.00" becomes "2.50".
            Assert.Equal("a}b Ann 2.50", StringTemplate.Format("a}b {name} {n:0.00}", values));
        }

        [Fact]
        public void EscapesAndHashes()
        {
            string text = "it's <a> & \"b\"";
            // Each encoder is paired with its decoder, and together they must restore quotes,
            // apostrophes, angle brackets and ampersands.
            Assert.Equal(text, EscapeUtil.HtmlAttributeDecode(EscapeUtil.HtmlAttributeEncode(text)));
            Assert.Equal(text, EscapeUtil.UnescapeXML(EscapeUtil.EscapeXml(text)));
            // Hashing is deterministic, and a one-letter change gives a different result.
            Assert.Equal(HashUtil.Hash("abc"), HashUtil.Hash("abc"));
            Assert.NotEqual(HashUtil.Hash("abc"), HashUtil.Hash("abd"));
        }

        [Fact]
        public void EnumUtilParsesNamesAndNumbers()
        {
            Signed value;
            // "Minus" matches by name. "one" matches only with ignore-case set to true. Parse also
            // accepts the number "-1". An unknown name makes TryParse return false.
            Assert.True(EnumUtil.TryParse("Minus", out value));
            Assert.Equal(Signed.Minus, value);
            Assert.True(EnumUtil.TryParse("one", true, out value));
            Assert.Equal(Signed.One, value);
            Assert.Equal(Signed.Minus, EnumUtil.Parse<Signed>("-1"));
            Assert.False(EnumUtil.TryParse("Two", out value));
        }

        [Fact]
        public void StreamUtilCopies()
        {
            MemoryStream destination = new MemoryStream();
            // Copy moves exactly the requested count: 3 of the 4 bytes.
            StreamUtil.Copy(new MemoryStream(new byte[] { 1, 2, 3, 4 }), destination, 3);
            Assert.Equal(new byte[] { 1, 2, 3 }, destination.ToArray());
            destination = new MemoryStream();
            // With one byte per read, the three bytes still arrive, so Copy keeps reading until it
            // has the count.
            StreamUtil.Copy(new TrickleStream(new byte[] { 1, 2, 3, 4 }), destination, 3);
            Assert.Equal(new byte[] { 1, 2, 3 }, destination.ToArray());
            // The source ends after one byte when two are asked for, which is reported as an
            // IOException.
            Assert.Throws<IOException>(() => StreamUtil.Copy(new TrickleStream(new byte[] { 1 }), new MemoryStream(), 2));
        }

        [Fact]
        public void WeakEventHandlerWrapsOneMethodForTwoEventArgsTypes()
        {
            Receiver receiver = new Receiver();
            // The same method, taking (object, EventArgs), serves as the handler for both
            // EventArgs and UnhandledExceptionEventArgs. Calling each wrapper once must reach the
            // receiver twice.
            EventHandler<EventArgs> plain = WeakEventHandler.Create<EventArgs>(receiver.OnEvent, h => { });
            EventHandler<UnhandledExceptionEventArgs> other = WeakEventHandler.Create<UnhandledExceptionEventArgs>(receiver.OnEvent, h => { });
            plain(this, EventArgs.Empty);
            other(this, new UnhandledExceptionEventArgs(new object(), false));
            Assert.Equal(2, receiver.Calls);
        }
    }
}
