using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

namespace Game.Tests
{
    /// <summary>
    /// One run of the game from its start (the example's Session), in a load context of its own, so
    /// that every run begins with a fresh engine and fresh game singletons, as a new process would.
    /// Runs that share a data folder see each other's saves, as restarts on one device do.
    /// </summary>
    public sealed class GameRun
    {
        private static readonly string[] OwnAssemblies = { "Example", "Game", "Stubs" };

        private readonly Context _context = new Context();
        private readonly object _session;

        public string Data { get; }
        public string Screen { get; private set; }

        public GameRun(string data = null, int seed = 1, bool editor = false)
        {
            Data = data ?? NewDataFolder();
            foreach (var assembly in OwnAssemblies)
            {
                _context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, assembly + ".dll"));
            }
            var session = Type("Session");
            _session = Activator.CreateInstance(session, Data, (int?)seed, editor);
            Screen = (string)session.GetMethod("Screen").Invoke(_session, null);
        }

        /// <summary>
        /// A first start signed in as a guest; pastTutorial then ends the tutorial through its last
        /// step, the add-gems button.
        /// </summary>
        public static GameRun Guest(bool pastTutorial = false)
        {
            var run = new GameRun();
            run.Do("tap LoginPopupController.OnClickGuestLogin", "tap LoginPopupController.OnClickOk");
            if (pastTutorial) run.Do("tap PlayerStatsController.OnClickAddMoney");
            return run;
        }

        /// <summary>A restart of a guest past the tutorial, whose profile on the server says so too.</summary>
        public static GameRun SavedPlayer()
        {
            var run = Guest();
            run.Model.GameController.IsTutor = false;
            run.Static("DataReader", "Instance").SavePlayerInfo(run.Model.PlayerInfo);
            return new GameRun(run.Data);
        }

        /// <summary>A private field of one of the run's objects.</summary>
        public static dynamic Field(object target, string name)
            => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        public static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        /// <summary>Typed commands, as at the start's prompt; returns the last screen.</summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                Screen = (string)_session.GetType().GetMethod("Execute").Invoke(_session, new object[] { command });
            }
            return Screen;
        }

        /// <summary>A type of this run, by its simple name.</summary>
        public Type Type(string name) => _context.Assemblies.Select(a => a.GetTypes().FirstOrDefault(t => t.Name == name)).First(t => t != null);

        /// <summary>A public static member of this run's code: a property or a field.</summary>
        public dynamic Static(string type, string member)
        {
            var t = Type(type);
            var property = t.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            return property != null ? property.GetValue(null) : t.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>Calls a static method of this run's code.</summary>
        public dynamic Call(string type, string method, params object[] args)
            => Type(type).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(null, args);

        /// <summary>The game's model: AppModel.Instance.</summary>
        public dynamic Model => Static("AppModel", "Instance");

        /// <summary>A value of this run's enum, for calls that take one.</summary>
        public object Enum(string type, string name) => System.Enum.Parse(Type(type), name);

        /// <summary>Engine exceptions caught during the run (an exception in a script is a fault).</summary>
        public System.Collections.IList Exceptions => Static("UnityHost", "Exceptions");

        private sealed class Context : AssemblyLoadContext
        {
            public Context() : base(isCollectible: true) { }

            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return OwnAssemblies.Contains(name.Name) && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
