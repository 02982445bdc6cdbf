/*
 * Hosts one shared Jint JavaScript engine and connects script code to the app's commands and
 * events. Initialize builds the engine once under a lock and exposes App.ApplicationManager as
 * "Application" plus a navigateTo function. It then registers command handlers and installs the
 * on* functions, which add script callbacks to the static Observers lists. Finally it runs boot.js
 * and latlong.js. DispatchCommand sends command args first to the ICommand<T> that
 * DependencyService returns, then to the observers stored for T in CommandObservers. ShowMenu and
 * ShowLogin place that dispatch between their "showing" and "showed" notifications.
 */
using DorteTia.Mobile.Geo;
using DorteTia.Mobile.Model;
using DorteTia.Mobile.Views;
using Jint;
using Jint.Native;
using Jint.Runtime.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Point = DorteTia.Mobile.Model.Point;

namespace DorteTia.Mobile
{
    /// <summary>
    /// RegisterCommands maps both generic command interfaces to this class, so DependencyService
    /// resolves ShowMenuCommandArgs and LoginCommandArgs dispatches to an ApplicationManager; the
    /// empty virtual Execute bodies leave the behaviour to overrides.
    /// </summary>
    public class ApplicationManager : ICommand<ShowMenuCommandArgs>, ICommand, ICommand<LoginCommandArgs>
    {
        /// <summary>
        /// Static and created only in Initialize, so Evaluate and GetEngine need Initialize to have
        /// run first; before that Evaluate fails on a null engine.
        /// </summary>
        private static Engine _engine;
        private static bool _isInitialized;
        /// <summary>
        /// Static lists that scripts fill through the on* functions; MapManager, ShowMenu and
        /// ShowLogin notify them.
        /// </summary>
        public static Observers MapPinAddedObservers = new Observers();
        public static Observers MapShapeAddedObservers = new Observers();
        public static Observers LoginShowingObservers = new Observers();
        public static Observers LoginShowedObservers = new Observers();
        public static Observers MenuShowingObservers = new Observers();
        public static Observers MenuShowedObservers = new Observers();
        public static Observers MapClickedObservers = new Observers();
        private delegate void NavigateToDelegate(string target, object[] args);
        /// <summary>
        /// Keyed by command-args type; Subscribe creates an entry on first use and Unsubscribe
        /// never removes one. Unlike _dictionary, it is not locked.
        /// </summary>
        public static Dictionary<Type, Observers> CommandObservers = new Dictionary<Type, Observers>();
        private const bool JINT_DEBUGMODE = false;

        /// <summary>
        /// Captures whatever App.Map holds when this instance is constructed.
        /// </summary>
        public MapManager Map = App.Map;
        public static string BaseUrl = string.Empty;
        /// <summary>
        /// Static, so Set and Get share one store across all instances, guarded by locking the
        /// dictionary itself.
        /// </summary>
        private static Dictionary<string, object> _dictionary = new Dictionary<string, object>();

        protected virtual void RegisterCommands()
        {
            DependencyService.Register<ICommand<ShowMenuCommandArgs>, ApplicationManager>();
            DependencyService.Register<ICommand<LoginCommandArgs>, ApplicationManager>();
        }

        public virtual void Execute(object sender, ShowMenuCommandArgs args)
        {
        }

        public virtual void Execute(object sender, LoginCommandArgs args)
        {
        }

        /// <summary>
        /// Each SetValue defines a global script function that takes a callback and registers it
        /// with one observer list; it must run after the engine exists.
        /// </summary>
        protected void InitializeJavascriptObservers()
        {
            _engine.SetValue("onMapPinAdded", new Action<Action>((a) =>
            {
                MapPinAddedObservers.Register(a);
            })
                );
            _engine.SetValue("onMapClicked", new Action<Action<double, double>>((a) =>
             {
                 // The script callback is wrapped in a typed two-double action, matching
                 // MapManager.OnMapClicked notifying with latitude then longitude.
                 MapClickedObservers.Register((Action<double, double>)((x, y) => a(x, y)));
             })
             );
            _engine.SetValue("onMapShapeAdded", new Action<Action<Shape>>((a) =>
            {
                MapShapeAddedObservers.Register((Action<Shape>)((shape) => a(shape)));
            })
               );
            _engine.SetValue("onMenuShowing", new Action<Action>((a) =>
            {
                MenuShowingObservers.Register(a);
            })
               );
            _engine.SetValue("onMenuShowed", new Action<Action>((a) =>
            {
                MenuShowedObservers.Register(a);
            })
               );
            _engine.SetValue("onLoginShowing", new Action<Action>((a) =>
            {
                LoginShowingObservers.Register(a);
            })
               );
            _engine.SetValue("onLoginShowed", new Action<Action>((a) =>
            {
                LoginShowedObservers.Register(a);
            })
               );

            _engine.SetValue("onUICommandExecute", new Action<UICommand, Delegate>((cmd, action) =>
            {
                // The script function is invoked with App.ApplicationManager as its this value and
                // two arguments, the sender and the event args, each converted to a JsValue.
                cmd.OnExecute = ((s, e) => { action.DynamicInvoke(JsValue.FromObject(_engine, App.ApplicationManager), new JsValue[] { JsValue.FromObject(_engine, s), JsValue.FromObject(_engine, e) }); });
            })
                );
        }

        /// <summary>
        /// Exposed to scripts as navigateTo. It wraps the target and parameters in
        /// NavigateCommandArgs and dispatches them with App.ApplicationManager as sender.
        /// </summary>
        private static void NavigateTo(String target, object[] parameters = null)
        {
            DispatchCommand(App.ApplicationManager, new NavigateCommandArgs(target, parameters));
        }

        /// <summary>
        /// Removes the action from the observers keyed by TCommandArgs.
        /// </summary>
        public static void Unsubscribe<TCommandArgs>(Action<object, TCommandArgs> action) where TCommandArgs : CommandArgs
        {
            Unsubscribe(typeof(TCommandArgs), (Delegate)action);
        }

        public static void Initialize()
        {
            // Locking the type object serialises concurrent callers, so only the first one does
            // the setup.
            lock (typeof(ApplicationManager))
            {
                if (_isInitialized)
                {
                    return;
                }
                // The flag is set before any setup runs, so if a later step throws, later calls
                // still return early and do not retry.
                _isInitialized = true;

                if (_engine == null)
                {
                    // AllowClr lets scripts reach CLR types in this app's assembly, the
                    // Xamarin.Forms core assembly and the Maps assembly.
                    _engine = new Jint.Engine(cfg => cfg
                        .AllowClr(typeof(ApplicationManager).GetTypeInfo().Assembly, typeof(VisualElement).GetTypeInfo().Assembly, typeof(Xamarin.Forms.Maps.Map).GetTypeInfo().Assembly)
                        .DebugMode(JINT_DEBUGMODE)

                    );
                    _engine.SetValue("Application", App.ApplicationManager);
                    _engine.SetValue("navigateTo", new NavigateToDelegate(NavigateTo));
                }

                // Commands and the on* functions must be in place before the scripts run, so
                // boot.js can subscribe and dispatch straight away.
                App.ApplicationManager.RegisterCommands();
                App.ApplicationManager.InitializeJavascriptObservers();

                _engine.Execute(App.GetResource("DorteTia.Mobile.Resources.boot.js"));
				_engine.Execute(App.GetResource("DorteTia.Mobile.Resources.latlong.js"));
            }
        }

        public Guid Id { get; set; }

        /// <summary>
        /// Does nothing when App.WebView is null.
        /// </summary>
        public void Navigate(string url)
        {
            if (App.WebView != null)
            {
                App.WebView.Source = new UrlWebViewSource()
                {
                    Url = url
                };
            }
        }

        /// <summary>
        /// TCommandArgs only constrains the call; the key is the Type value passed in.
        /// </summary>
        public static void Subscribe<TType, TCommandArgs>(TType type, Delegate subscriber) where TType : Type where TCommandArgs : CommandArgs
        {
            Observers commandObserver = null;
            if (!CommandObservers.ContainsKey(type))
            {
                CommandObservers.Add(type, commandObserver = new Observers());
            }
            else
            {
                commandObserver = CommandObservers[type];
            }
            commandObserver.Register(subscriber);
        }

        /// <summary>
        /// Keyed by typeof(TCommandArgs). DispatchCommand&lt;T&gt; looks up typeof(T) exactly, so
        /// subscribers to a base args type are not notified when a derived type is dispatched as
        /// itself.
        /// </summary>
        public static void Subscribe<TCommandArgs>(Action<object, TCommandArgs> subscriber) where TCommandArgs : CommandArgs
        {
            Observers commandObserver = null;
            if (!CommandObservers.ContainsKey(typeof(TCommandArgs)))
            {
                CommandObservers.Add(typeof(TCommandArgs), commandObserver = new Observers());
            }
            else
            {
                commandObserver = CommandObservers[typeof(TCommandArgs)];
            }
            commandObserver.Register(subscriber);
        }

        public static void Unsubscribe<TType, TCommandArgs>(TType type, Delegate subscriber) where TType : Type where TCommandArgs : CommandArgs
        {
            Unsubscribe(type, subscriber);
        }

        /// <summary>
        /// Registers a parameterless action under any type key.
        /// </summary>
        public static void Subscribe(Type type, Action subscriber)
        {
            Subscribe<Type, CommandArgs>(type, subscriber);
        }

        /// <summary>
        /// Does nothing when no entry exists for the type.
        /// </summary>
        public static void Unsubscribe(Type type, Delegate subscriber)
        {
            if (CommandObservers.ContainsKey(type))
            {
                CommandObservers[type].Unregister(subscriber);
            }
        }

        /// <exclude />
        public void Dump(JsValue value)
        {
        }

        /// <exclude />
        public void Set(string key, object value)
        {
            lock (_dictionary)
            {
                _dictionary[key] = value;
            }
        }

        public object Get(string key)
        {
            lock (_dictionary)
            {
                // A missing key and a stored null both return null.
                return _dictionary.ContainsKey(key) ? _dictionary[key] : null;
            }
        }

        public static object Evaluate(string source)
        {
            return Evaluate<object>(source);
        }

        public static Engine GetEngine()
        {
            return _engine;
        }

        public static T Evaluate<T>(string source)
        {
            // Takes the script's completion value.
            JsValue value = _engine.Execute(source).GetCompletionValue();
            if (typeof(T).Equals(typeof(JsValue)))
            {
                return (T)(object)value;
            }
            else
            {
                // Only wrapped CLR objects pass this cast to ObjectWrapper. Non-object values are
                // cast as the JsValue itself, so T must be object or JsValue; Evaluate("1+1")
                // returns the JsValue for 2, not a double.
                if (value.IsObject())
                {
                    return (T)((ObjectWrapper)value.AsObject()).Target;
                }
                else
                {
                    return (T)(object)value;
                }
            }
        }

        /// <exclude />
        public void Assert(bool condition, string message)
        {
        }

        /// <exclude />
        public void ShowMenu(List<UICommand> commands)
        {
            MenuShowingObservers.Notify(new object[] { });
            // This overload passes this as the command, so observers see the manager as sender.
            DispatchCommand<ShowMenuCommandArgs>(this, this, new ShowMenuCommandArgs()
            {
                Commands = commands
            });
            MenuShowedObservers.Notify(new object[] { });
        }

        public void ShowMenu(UICommand[] commands)
        {
            ShowMenu(commands.ToList());
        }

        public void ShowLogin()
        {
            LoginShowingObservers.Notify(new object[] { });
            // Login dispatches null args, so both the handler and the observers receive null.
            DispatchCommand<LoginCommandArgs>(this, this, null);
            LoginShowedObservers.Notify(new object[] { });
        }

        /// <summary>
        /// Both steps run: the DependencyService handler when one resolves, then the observers,
        /// which get the same sender and args.
        /// </summary>
        public static void DispatchCommand<T>(object sender, T command) where T : CommandArgs
        {
            ICommand<T> cmd = DependencyService.Get<ICommand<T>>();
            if (cmd != null)
            {
                cmd.Execute(sender, command);
            }
            if (CommandObservers.ContainsKey(typeof(T)))
            {
                CommandObservers[typeof(T)].Notify(sender, command);
            }
        }

        /// <summary>
        /// The passed ICommand is never executed. The resolved handler gets the sender, while the
        /// observers get command in place of sender; args defaults to null.
        /// </summary>
        public static void DispatchCommand<T>(object sender, ICommand<T> command, T args = null) where T : CommandArgs
        {
            ICommand<T> cmd = DependencyService.Get<ICommand<T>>();
            if (cmd != null)
            {
                cmd.Execute(sender, args);
            }
            if (CommandObservers.ContainsKey(typeof(T)))
            {
                CommandObservers[typeof(T)].Notify(command, args);
            }
        }
    }
}
