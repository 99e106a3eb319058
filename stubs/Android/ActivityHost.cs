// Stand-in of the Android host: ActivityHost stands for the Android launcher and the app's process. It starts the
// launcher activity on the app's main (UI) thread, which runs one message queue as Android's does; lets the host
// (example/, tests) run code on that thread and wait for the UI; and keeps every line that the stand-in printed
// (alerts, started activities, opened URIs, analytics events, exceptions nothing caught on the main thread).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Xamarin.Forms;

namespace Android.App
{
    public static class ActivityHost
    {
        // The screen of the phone: 1080 x 1920 pixels at 3 pixels a unit of Xamarin.Forms.
        internal const int ScreenWidth = 1080;
        internal const int ScreenHeight = 1920;
        internal const double Density = 3;

        static readonly List<string> log = new List<string>();
        static readonly List<Intent> startedIntents = new List<Intent>();
        static BlockingCollection<Action> queue;
        static Thread mainThread;

        internal static PackageManager PackageManager { get; private set; }

        internal static Resources Resources { get; private set; }

        internal static bool IsMainThread => mainThread != null && Thread.CurrentThread == mainThread;

        /// <summary>
        /// The running activity, or null before Start and after Stop.
        /// </summary>
        public static Activity Activity { get; private set; }

        /// <summary>
        /// Every line printed since the last start, oldest first.
        /// </summary>
        public static IReadOnlyList<string> Log
        {
            get { lock (log) return log.ToArray(); }
        }

        /// <summary>
        /// Every intent handed to StartActivity since the last start, oldest first.
        /// </summary>
        public static IReadOnlyList<Intent> StartedIntents
        {
            get { lock (log) return startedIntents.ToArray(); }
        }

        /// <summary>
        /// The page the user sees now: the top modal page, else the main page, followed down through the current
        /// page of each navigation page. Null while no application is shown.
        /// </summary>
        public static Page CurrentPage => Run(Xamarin.Forms.Platform.Android.Platform.VisiblePage);

        public static TActivity Start<TActivity>() where TActivity : Activity, new()
        {
            return (TActivity)Start(typeof(TActivity));
        }

        /// <summary>
        /// Starts the app's launcher activity, the one marked [Activity(MainLauncher = true)], as the launcher does.
        /// </summary>
        public static Activity StartLauncher(Assembly app)
        {
            return Start(app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
        }

        static Activity Start(Type activityType)
        {
            Stop();
            lock (log)
            {
                log.Clear();
                startedIntents.Clear();
            }
            var app = activityType.Assembly;
            PackageManager = new PackageManager(Path.Combine(Path.GetDirectoryName(app.Location), "Properties", "AndroidManifest.xml"));
            Resources = new Resources(app);
            Application.Context = new Application();
            var messages = new BlockingCollection<Action>();
            queue = messages;
            mainThread = new Thread(() => Loop(messages)) { Name = "main", IsBackground = true };
            mainThread.Start();
            return Activity = Run(() =>
            {
                var activity = (Activity)System.Activator.CreateInstance(activityType);
                activity.Create();
                return activity;
            });
        }

        /// <summary>
        /// Destroys the activity and ends the main thread; what was still queued is dropped.
        /// </summary>
        public static void Stop()
        {
            var messages = queue;
            if (messages == null)
            {
                return;
            }
            var activity = Activity;
            Run(() => activity?.Destroy());
            messages.CompleteAdding();
            mainThread.Join();
            queue = null;
            mainThread = null;
            Activity = null;
        }

        /// <summary>
        /// Runs the action on the main thread and waits for it; its exception is thrown here.
        /// </summary>
        public static void Run(Action action)
        {
            Run<object>(() =>
            {
                action();
                return null;
            });
        }

        public static T Run<T>(Func<T> func)
        {
            if (IsMainThread)
            {
                return func();
            }
            var messages = queue ?? throw new InvalidOperationException("The app is not running.");
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            messages.Add(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Evaluates the condition on the main thread, again and again, until it holds; throws a TimeoutException
        /// when it still does not after the timeout.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (!Run(condition))
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("Still not so after " + timeout.TotalSeconds + " s; the screen shows "
                        + CurrentPage?.GetType().Name + ", the last line printed: " + Log.LastOrDefault());
                }
                Thread.Sleep(20);
            }
        }

        internal static void Post(Action action) => Post(queue, action);

        static void Post(BlockingCollection<Action> messages, Action action)
        {
            try
            {
                messages?.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The process has ended: its messages go nowhere.
            }
        }

        internal static void Print(string line)
        {
            lock (log)
            {
                log.Add(line);
            }
            Console.WriteLine(line);
        }

        internal static void Started(Intent intent)
        {
            lock (log)
            {
                startedIntents.Add(intent);
            }
            Print("START ACTIVITY: " + intent);
        }

        static void Loop(BlockingCollection<Action> messages)
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext(messages));
            foreach (var action in messages.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Print("UNHANDLED EXCEPTION: " + e);
                }
            }
        }

        /// <summary>
        /// Brings the continuations of awaits on the main thread back to it.
        /// </summary>
        sealed class MainThreadContext : SynchronizationContext
        {
            readonly BlockingCollection<Action> messages;

            public MainThreadContext(BlockingCollection<Action> messages)
            {
                this.messages = messages;
            }

            public override void Post(SendOrPostCallback d, object state) => ActivityHost.Post(messages, () => d(state));

            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
