// Stand-in for Mono.Android (Android.App, Android.OS, Android.Content, Android.Views, Android.Widget,
// Android.Graphics, Android.Util, Android.Runtime, Java.*): the members the Droid code calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose() => Dispose(true);

        protected virtual void Dispose(bool disposing) { }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) { Name = name; }

        public string Name { get; }
    }
}

namespace Java.Util
{
    public sealed class Locale
    {
        readonly string _tag;

        Locale(string tag) { _tag = tag; }

        /// <summary>The device's locale, from the process culture.</summary>
        public static Locale Default => new Locale(CultureInfo.CurrentCulture.Name);

        public string ToLanguageTag() => _tag;

        /// <summary>Java's form: language_COUNTRY, and _#Script when there is one ("it_IT", "sr_RS_#Latn").</summary>
        public override string ToString()
        {
            var parts = _tag.Split('-');
            var script = Array.Find(parts, p => p.Length == 4);
            return script == null ? string.Join("_", parts) : parts[0] + "_" + Array.Find(parts, p => p != parts[0] && p != script) + "_#" + script;
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }
}

namespace Android.OS
{
    public sealed class Bundle
    {
    }

    public enum BuildVersionCodes { Kitkat = 19, Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;

        /// <summary>Ends the app: the launcher's main loop returns (the test host is not killed).</summary>
        public static void KillProcess(int pid)
        {
            if (pid == MyPid())
                Killed.Set();
        }

        public static ManualResetEventSlim Killed { get; } = new ManualResetEventSlim();
    }
}
