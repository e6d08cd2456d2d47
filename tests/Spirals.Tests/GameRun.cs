using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Spirals.Tests
{
    /// <summary>
    /// Runs the real Game1 joined as Program.Main joins it (Game1 plus the controller stand-in),
    /// with a driver component that steps a script frame by frame: each number the script yields
    /// is how many frames to wait, and each script it yields (Press, Push, ToMainGame) runs in turn.
    /// The script starts once the game sees the controller stand-in connected. The game exits when
    /// the script ends, or after 3000 frames.
    /// Only one game can run in a process, so each test that runs one runs alone in a child process.
    /// </summary>
    class GameRun : DrawableGameComponent
    {
        const string ChildTest = "SPIRALS_CHILD_TEST";

        public readonly Game1 Game1;
        public readonly VirtualController Pad;
        public int Frame;
        public bool ScriptEnded;
        /// <summary>What the game wrote to standard output (the Guide stand-in's messages).</summary>
        public readonly StringWriter Output = new StringWriter();
        public Action OnDraw;
        readonly Stack<IEnumerator<object>> scripts = new Stack<IEnumerator<object>>();
        int wait;

        /// <summary>
        /// In the test run: runs the calling test alone in a child process, fails if it failed
        /// there, and returns true. In that child process: returns false, so the test goes on.
        /// </summary>
        public static bool RunsInChildProcess([CallerMemberName] string test = null)
        {
            if (Environment.GetEnvironmentVariable(ChildTest) == test)
                return false;
            ProcessStartInfo start = new ProcessStartInfo("dotnet",
                "test \"" + Assembly.GetExecutingAssembly().Location + "\" --filter \"FullyQualifiedName=Spirals.Tests.GameTests." + test + "\"");
            start.Environment[ChildTest] = test;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process child = Process.Start(start))
            {
                // Both streams are read at once, so neither can fill up and stall the child.
                System.Threading.Tasks.Task<string> errors = child.StandardError.ReadToEndAsync();
                string output = child.StandardOutput.ReadToEnd() + errors.Result;
                child.WaitForExit();
                Assert.True(child.ExitCode == 0 && output.Contains("Passed:     1"), output);
            }
            return true;
        }

        GameRun(Game1 game1, VirtualController pad) : base(game1)
        {
            Game1 = game1;
            Pad = pad;
        }

        /// <summary>Runs the game with the script and returns once the game has ended.</summary>
        public static GameRun Run(Func<GameRun, IEnumerable<object>> script)
        {
            Game1 game = new Game1();
            VirtualController pad = new VirtualController(game);
            game.Components.Add(pad);
            GameRun run = new GameRun(game, pad);
            game.Components.Add(run);
            run.scripts.Push(script(run).GetEnumerator());
            Console.SetOut(run.Output);
            using (game)
                game.Run();
            return run;
        }

        public override void Update(GameTime gameTime)
        {
            Frame++;
            if (Frame == 3000)
                Game.Exit();
            else if (!ScriptEnded && GamePad.GetState(PlayerIndex.One).IsConnected && --wait <= 0)
            {
                while (wait <= 0 && scripts.Count > 0)
                {
                    if (!scripts.Peek().MoveNext())
                        scripts.Pop();
                    else if (scripts.Peek().Current is IEnumerable<object> inner)
                        scripts.Push(inner.GetEnumerator());
                    else
                        wait = (int)scripts.Peek().Current;
                }
                if (scripts.Count == 0)
                {
                    ScriptEnded = true;
                    Game.Exit();
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            OnDraw?.Invoke();
        }

        /// <summary>
        /// Holds the buttons and left stick until the game has read them, and for the given frames
        /// more, then lets go until the game has read that. The game reads the pad once a frame,
        /// before the driver, so what the driver reads is what the game read.
        /// </summary>
        public IEnumerable<object> Press(Buttons buttons, Vector2 leftStick = default, int frames = 0)
        {
            Pad.Set(buttons, leftStick);
            do yield return 1; while (!PadReads(buttons, leftStick));
            for (int i = 0; i < frames; i++) yield return 1;
            Pad.Set(0, Vector2.Zero);
            do yield return 1; while (!PadReads(0, Vector2.Zero));
        }

        static bool PadReads(Buttons buttons, Vector2 leftStick)
        {
            GamePadState state = GamePad.GetState(PlayerIndex.One);
            foreach (Buttons button in new[] { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.Start })
                if (state.IsButtonDown(button) != ((buttons & button) != 0))
                    return false;
            return Vector2.Distance(state.ThumbSticks.Left, leftStick) < 0.2f;
        }

        public IEnumerable<object> Push(Vector2 leftStick, int times = 1)
        {
            for (int i = 0; i < times; i++)
                yield return Press(0, leftStick);
        }

        /// <summary>From the title screen through the tutorial to the main game.</summary>
        public IEnumerable<object> ToMainGame()
        {
            yield return 2;
            yield return Press(Buttons.A);
            yield return Press(Buttons.A);
            Assert.Equal(Game1.GameState.MainGame, State);
        }

        /// <summary>The colour drawn at this point of the frame just drawn (call it from OnDraw).</summary>
        public Color PixelAt(Point point)
        {
            Color[] pixel = new Color[1];
            Game1.GraphicsDevice.GetBackBufferData(new Rectangle(point.X, point.Y, 1, 1), pixel, 0, 1);
            return pixel[0];
        }

        public T Get<T>(string field)
        {
            return (T)typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public).GetValue(Game1);
        }

        public void Set(string field, object value)
        {
            typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).SetValue(Game1, value);
        }

        /// <summary>The intro video player's state (the stand-in's VideoPlayer shares its name with MonoGame's).</summary>
        public MediaState VideoState
        {
            get
            {
                object player = Get<object>("introVideoPlayer");
                return (MediaState)player.GetType().GetProperty("State").GetValue(player);
            }
        }

        public Game1.GameState State
        {
            get { return Get<Game1.GameState>("state"); }
        }
    }
}
