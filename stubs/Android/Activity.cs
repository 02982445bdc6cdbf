// Stand-in for Mono.Android's Android.App: activities, their attribute and the lifecycle Android
// drives on the main thread, and the launcher (Android's part: start the MainLauncher activity).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : Android.Content.Context
    {
    }

    public class Activity : Android.Content.Context
    {
        static readonly List<Activity> s_running = new List<Activity>();

        public Android.Views.Window Window { get; } = new Android.Views.Window();

        public bool IsFinishing { get; private set; }

        /// <summary>The activity in front, resumed.</summary>
        public static Activity Current { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        /// <summary>The back key: with nothing else to take it, the activity finishes.</summary>
        public virtual void OnBackPressed() => Finish();

        /// <summary>Android creates, starts and resumes the activity after the caller's work.</summary>
        public void StartActivity(Type type) => Launch(type);

        public virtual void Finish()
        {
            IsFinishing = true;
            MainThread.Post(() =>
            {
                if (Current == this)
                {
                    Current = null;
                    OnPause();
                }
                OnStop();
                s_running.Remove(this);
                OnDestroy();
            });
        }

        internal static void Launch(Type type)
        {
            MainThread.Post(() =>
            {
                var previous = Current;
                if (previous != null)
                {
                    Current = null;
                    previous.OnPause();
                }
                var activity = (Activity)Activator.CreateInstance(type);
                s_running.Add(activity);
                activity.OnCreate(null);
                activity.OnStart();
                Current = activity;
                activity.OnResume();
                if (previous != null && previous.ActivityFlags().NoHistory && !previous.IsFinishing)
                    previous.Finish();
            });
        }

        ActivityAttribute ActivityFlags() => GetType().GetCustomAttribute<ActivityAttribute>() ?? new ActivityAttribute();
    }

    /// <summary>
    /// Android's part of starting an app: the activity marked MainLauncher in the app's assemblies (those
    /// beside the launcher that build against Mono.Android) is started on the main thread.
    /// </summary>
    public static class Launcher
    {
        /// <summary>Starts the app and returns the launcher activity's type.</summary>
        public static Type Start(string folder = null)
        {
            Xamarin.Forms.Forms.Init(null, null);
            Android.OS.Process.Killed.Reset();
            var type = AppAssemblies(folder ?? AppContext.BaseDirectory)
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No activity is marked MainLauncher = true.");
            Activity.Launch(type);
            return type;
        }

        /// <summary>Starts the app and runs until its process is killed.</summary>
        public static void Run(string folder = null)
        {
            Start(folder);
            Android.OS.Process.Killed.Wait();
        }

        static IEnumerable<Assembly> AppAssemblies(string folder)
        {
            foreach (var file in Directory.GetFiles(folder, "*.dll"))
            {
                bool usesAndroid;
                string name = null;
                try
                {
                    using (var pe = new PEReader(File.OpenRead(file)))
                    {
                        if (!pe.HasMetadata)
                            continue;
                        var md = pe.GetMetadataReader();
                        usesAndroid = md.IsAssembly && md.AssemblyReferences.Any(r => md.GetString(md.GetAssemblyReference(r).Name) == "Mono.Android");
                        name = usesAndroid ? md.GetString(md.GetAssemblyDefinition().Name) : null;
                    }
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                if (usesAndroid)
                    yield return Assembly.Load(new AssemblyName(name));
            }
        }
    }
}
