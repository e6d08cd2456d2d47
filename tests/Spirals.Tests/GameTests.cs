/*
 * Each test runs twice: in the test run, GameRun.RunsInChildProcess starts the same test alone in
 * a child process and returns true once that child has passed, and in the child it returns false
 * so the game really runs there. The local Script iterator is stepped by the driver inside the
 * game's Update, so its asserts run between frames while the game is live. Private game fields are
 * read through GameRun.Get and the reflection helpers here. Guide settings and sign-ins made
 * before Run are static, so the game in that same child process sees them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Spirals.Tests
{
    /// <summary>
    /// One test for each thing the game does, then the rules those rest on, each through the real
    /// game in a process of its own. Each script checks the game while it runs; the test then
    /// checks that the script ran to its end. Full-version tests turn the trial off themselves.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Unit stick directions with Y up, as VirtualController.Set takes them; Press and Push
        /// hold them at full deflection.
        /// </summary>
        static readonly Vector2 Left = new Vector2(-1, 0), Right = new Vector2(1, 0), Up = new Vector2(0, 1), Down = new Vector2(0, -1);

        static NumberWindow[] Windows(GameRun run)
        {
            // The array index matches the game's indexSelector: after one move right, window 1 is
            // the selected one.
            return run.Get<NumberWindow[]>("GUIWindows");
        }

        static string Digits(GameRun run)
        {
            // Concatenates the windows' digit strings in array order; with all six at 5 and window
            // 1 raised once, this reads "565555".
            return string.Concat(Windows(run).Select(w => w.controlValueString));
        }

        [Fact]
        public void Start_OpensTheTitleScreenFullScreenWithTheIntroPlaying()
        {
            // In the test run this returns true after the child's pass is checked; only the child
            // goes on to run the game.
            if (GameRun.RunsInChildProcess()) return;
            Assert.True(GameRun.Run(Script).ScriptEnded);
            // A lazy iterator: nothing in it runs until the driver steps it, which starts only
            // once the game sees the controller connected.
            IEnumerable<object> Script(GameRun run)
            {
                yield return 1;
                // Recorded one frame in, so that after 30 more frames the final assert can show
                // the start button's alpha has fallen.
                byte firstAlpha = run.Get<GameObject>("startButtonObj").alpha;
                yield return 30;
                Assert.Equal(Game1.GameState.GetPlayerInput, run.State);
                PresentationParameters screen = run.Game1.GraphicsDevice.PresentationParameters;
                Assert.True(screen.IsFullScreen);
                Assert.Equal(new Point(1280, 720), new Point(screen.BackBufferWidth, screen.BackBufferHeight));
                Assert.Equal(MediaState.Playing, run.VideoState);
                Assert.Equal(1280, run.Get<Texture2D>("introVideoTexture").Width);
                Assert.Equal("IntroLoop", run.Game1.currentCue.Name);
                Assert.True(run.Game1.currentCue.IsPlaying);
                Assert.True(run.Get<GameObject>("startButtonObj").alpha < firstAlpha);
            }
        }

        [Fact]
        public void ChooseController_StartMakesThePadPlayerOneAndShowsTheTutorial()
        {
            if (GameRun.RunsInChildProcess()) return;
            // Signs the machine's user in on PlayerIndex.One before the game starts, so the game
            // finds a gamer and takes that user's name as playerName.
            Guide.ShowSignIn(1, false);
            // Transparent until the draw hook samples, so a hook that never ran cannot match the
            // expected colour.
            Color boxCentre = Color.Transparent;
            Assert.True(GameRun.Run(Script).ScriptEnded);
            IEnumerable<object> Script(GameRun run)
            {
                yield return 2;
                yield return run.Press(Buttons.Start);
                Assert.Equal(Game1.GameState.TutorialMode, run.State);
                Assert.Equal(PlayerIndex.One, LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One));
                Assert.Equal(PlayerIndex.One, run.Get<PlayerIndex>("controllingPlayer"));
                Assert.Equal(Environment.UserName, run.Get<string>("playerName"));
                // Runs in the driver's Draw and reads the back buffer at the dialogue box's
                // centre; the two frames that follow give it at least one drawn frame to sample.
                run.OnDraw = () => boxCentre = run.PixelAt(run.Get<GameObject>("tutorialDialogue").rectangle.Center);
                yield return 2;
                Assert.Equal(new Color(40, 110, 160), boxCentre);
            }
        }

        [Fact]
        public void Tutorial_AFreshAOpensTheMainGameAndStopsTheIntro()
        {
            if (GameRun.RunsInChildProcess()) return;
            Assert.True(GameRun.Run(Script).ScriptEnded);
            IEnumerable<object> Script(GameRun run)
            {
                // A held ten frames past the read: the title moves to the tutorial once, and the
                // held A is not taken again, so a fresh press is needed to reach the main game.
                yield return run.Press(Buttons.A, frames: 10);
                Assert.Equal(Game1.GameState.TutorialMode, run.State);
                yield return run.Press(Buttons.A);
                Assert.Equal(Game1.GameState.MainGame, run.State);
                Assert.Equal(MediaState.Stopped, run.VideoState);
                Assert.False(run.Game1.currentCue.IsPlaying);
            }
        }

        [Fact]
        public void ControlPanel_MovesTheSelectionChangesDigitsAndGatesTheTrialWindows()
        {
            if (GameRun.RunsInChildProcess()) return;
            Assert.True(GameRun.Run(Script).ScriptEnded);
            IEnumerable<object> Script(GameRun run)
            {
                yield return run.ToMainGame();
                // The stick is held ten extra frames, yet the selection moves only once, from 0 to
                // 1.
                yield return run.Press(0, Right, frames: 10);
                Assert.Equal(1, run.Get<int>("indexSelector"));
                Assert.Equal(Color.Red, Windows(run)[1].color);
                Assert.Equal(Color.White, Windows(run)[0].color);
                // Each Push is one press and release: window 1 goes 5 to 6, then down twice to 4.
                yield return run.Push(Up);
                Assert.Equal("565555", Digits(run));
                yield return run.Push(Down, 2);
                Assert.Equal("545555", Digits(run));
                // From window 1, two moves right reach window 3; in trial mode raising it opens
                // the Upsell state and the digits stay as they were.
                yield return run.Push(Right, 2);
                yield return run.Push(Up);
                Assert.Equal(Game1.GameState.Upsell, run.State);
                Assert.Equal("545555", Digits(run));
                // Each move played a cue; the audio engine lets go of the cues once they have ended.
                yield return 60;
                AudioEngine audio = run.Get<AudioEngine>("audio");
                // ActiveCues is a non-public list inside AudioEngine, read by reflection.
                Assert.Empty((System.Collections.IList)typeof(AudioEngine).GetField("ActiveCues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(audio));
            }
        }

        [Fact]
        public void ControlPanel_SelectionStopsAtTheEndsAndDigitsStayWithin0To9()
        {
            if (GameRun.RunsInChildProcess()) return;
            // Static, so the game started next in this child process runs as the full version and
            // every window can be changed.
            Guide.SimulateTrialMode = false;
            Assert.True(GameRun.Run(Script).ScriptEnded);
            IEnumerable<object> Script(GameRun run)
            {
                yield return run.ToMainGame();
                // Left at window 0 stays at 0; seven moves right from 0 stop at 5, the last of six
                // windows.
                yield return run.Push(Left);
                Assert.Equal(0, run.Get<int>("indexSelector"));
                yield return run.Push(Right, 7);
                Assert.Equal(5, run.Get<int>("indexSelector"));
                // Window 5 goes 5 plus 6 but stops at 9, then 9 minus 11 stops at 0: the digits
                // clamp rather than wrap.
                yield return run.Push(Up, 6);
                Assert.Equal("555559", Digits(run));
                yield return run.Push(Down, 11);
                Assert.Equal("555550", Digits(run));
                Assert.Equal(Game1.GameState.MainGame, run.State);
            }
        }

        [Fact]
        public void Spiral_IsBuiltFromTheDigitsAndDrawnInItsBandColours()
        {
            if (GameRun.RunsInChildProcess()) return;
            Guide.SimulateTrialMode = false;
            int pixelsChecked = 0;
            Assert.True(GameRun.Run(Script).ScriptEnded);
            Assert.True(pixelsChecked > 10);
            IEnumerable<object> Script(GameRun run)
            {
                yield return run.ToMainGame();
                // Amplitude 9 and angle rate 7 make a spiral that leaves the screen in about 160 frames.
                yield return run.Push(Right, 2);
                yield return run.Push(Up, 4);
                yield return run.Push(Right);
                yield return run.Push(Up, 2);
                yield return run.Push(Right, 2);
                yield return run.Push(Down, 3);
                Assert.Equal("559752", Digits(run));
                // A starts drawing the spiral built from these digits.
                yield return run.Press(Buttons.A);

                SpiralData spiral = run.Get<SpiralData>("spiralObject");
                List<ParticlePositionOrientation> particles = run.Get<List<ParticlePositionOrientation>>("particleList");
                Assert.True(spiral.IsDrawing);
                Assert.Equal(6, spiral.ColorBands.Length);
                Assert.Equal(new[] { 0, 8, 16, 24, 32, 40 }, spiral.ColorBandDuration);
                // Assert.Equal on floats with precision 3 compares them rounded to three decimal
                // places.
                Assert.Equal(0.11f, spiral.AmplitudeX, 3);
                Assert.Equal(0.4f, spiral.AngleMultiplierY, 3);
                Assert.Equal(1.2f, spiral.Scaling, 3);
                Dictionary<string, object> lines = LoadedAssets(run.Get<Microsoft.Xna.Framework.Content.ContentManager>("loader"));
                // The spiral's texture must be the very object cached under an asset name ending
                // in "spiralSetD_2", not a second copy.
                Assert.Same(lines.Single(asset => asset.Key.EndsWith("spiralSetD_2")).Value, spiral.Texture);

                // Each drawn frame samples the newest particle's pixel, only inside a box clear of
                // the screen's edges and its top and bottom strips, allowing 2 per channel for
                // rounding.
                run.OnDraw = () =>
                {
                    // The list fetched once above; it shows each particle the game adds to it.
                    ParticlePositionOrientation last = particles[particles.Count - 1];
                    Point at = new Point((int)last.Position.X, (int)last.Position.Y);
                    if (at.X > 20 && at.X < 1260 && at.Y > 100 && at.Y < 500)
                    {
                        Color drawn = run.PixelAt(at);
                        Assert.True(Math.Abs(drawn.R - last.Color.R) <= 2 && Math.Abs(drawn.G - last.Color.G) <= 2
                            && Math.Abs(drawn.B - last.Color.B) <= 2, drawn + " drawn for " + last.Color);
                        pixelsChecked++;
                    }
                };
                // Waits up to 400 frames, rereading the field each frame, for the spiral to stop
                // drawing.
                for (int frame = 0; frame < 400 && run.Get<SpiralData>("spiralObject").IsDrawing; frame++)
                    yield return 1;
                // Cleared so later frames sample nothing.
                run.OnDraw = null;
                Assert.False(run.Get<SpiralData>("spiralObject").IsDrawing);
                // Past X 1380, beyond the 1280-wide screen: drawing ended because the spiral left
                // the screen.
                Assert.True(particles[particles.Count - 1].Position.X > 1380);
                Assert.All(particles, particle => Assert.Contains(particle.Color, spiral.ColorBands));
                Assert.True(particles.Select(particle => particle.Color).Distinct().Count() > 1);
                // Five more frames add no particle once drawing has stopped.
                int count = particles.Count;
                yield return 5;
                Assert.Equal(count, particles.Count);
            }
        }

        static Dictionary<string, object> LoadedAssets(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            // LoadedAssets is a non-public property of ContentManager, keyed by asset name and
            // holding each loaded object.
            return (Dictionary<string, object>)typeof(Microsoft.Xna.Framework.Content.ContentManager)
                .GetProperty("LoadedAssets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(content);
        }

        [Fact]
        public void Panel_StartHidesBothPanelsAndStartBringsThemBack()
        {
            if (GameRun.RunsInChildProcess()) return;
            Assert.True(GameRun.Run(Script).ScriptEnded);
            IEnumerable<object> Script(GameRun run)
            {
                yield return run.ToMainGame();
                // Fetched once; their rectangles are then read as the panels slide.
                GameObject bottom = run.Get<GameObject>("mainGUIBottomObj");
                GameObject top = run.Get<GameObject>("mainGUITopObj");
                // Start hides the panels; 20 frames give the slide time to finish, with the
                // windows carried along by the bottom panel.
                yield return run.Press(Buttons.Start);
                yield return 20;
                Assert.False(run.Get<bool>("GUIisUp"));
                Assert.True(bottom.rectangle.Y >= 720);
                Assert.True(top.rectangle.Bottom <= 0);
                Assert.True(Windows(run)[0].rectangle.Y >= 720);
                yield return run.Press(Buttons.Start);
                yield return 20;
                Assert.True(run.Get<bool>("GUIisUp"));
                Assert.Equal(bottom.yOrigin, bottom.rectangle.Y);
                Assert.Equal(0, top.rectangle.Y);
                // On return, each window's top edge sits at the bottom panel's vertical centre.
                Assert.Equal(bottom.rectangle.Center.Y, Windows(run)[0].rectangle.Y);
            }
        }

        [Fact]
        public void Share_SignsInFirstThenComposesTheMessageWithTheCode()
        {
            if (GameRun.RunsInChildProcess()) return;
            Assert.True(GameRun.Run(Script).ScriptEnded);
            IEnumerable<object> Script(GameRun run)
            {
                yield return run.ToMainGame();
                yield return run.Press(Buttons.B);
                Assert.Equal(Game1.GameState.NoMessagePowerInGame, run.State);
                yield return run.Press(Buttons.A);
                Assert.Equal(Game1.GameState.MainGame, run.State);
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                yield return run.Push(Up);
                yield return run.Press(Buttons.B);
                Assert.Equal(Game1.GameState.MainGame, run.State);
                Assert.Contains("message from " + Environment.UserName, run.Output.ToString());
                Assert.Contains("Use code [655555]", run.Output.ToString());
            }
        }

        [Fact]
        public void Buy_TheMarketplaceAnswersUnpaidAndTheGameStaysATrial()
        {
            if (GameRun.RunsInChildProcess()) return;
            Assert.True(GameRun.Run(Script).ScriptEnded);
            IEnumerable<object> Script(GameRun run)
            {
                yield return run.ToMainGame();
                yield return run.Press(Buttons.X);
                Assert.Equal(Game1.GameState.NoPurchasePowerInGame, run.State);
                yield return run.Press(Buttons.A);
                Assert.Equal(Game1.GameState.MainGame, run.State);
                yield return run.Press(Buttons.X);
                Assert.Contains("marketplace shown", run.Output.ToString());
                Assert.Equal(Game1.GameState.MainGame, run.State);
                yield return run.Press(Buttons.Y);
                Assert.Equal(Game1.GameState.Upsell, run.State);
                yield return run.Press(Buttons.A);
                Assert.Equal(Game1.GameState.MainGame, run.State);
                // Counts occurrences: the direct X and the A in the Upsell box each showed the
                // marketplace once, and neither bought anything.
                Assert.Equal(2, run.Output.ToString().Split("marketplace shown").Length - 1);
                Assert.True(Guide.IsTrialMode);
            }
        }

        [Fact]
        public void Dialogs_BReturnsWithoutSigningInAndTheNoPurchaseBoxLeavesOnceBought()
        {
            if (GameRun.RunsInChildProcess()) return;
            Assert.True(GameRun.Run(Script).ScriptEnded);
            IEnumerable<object> Script(GameRun run)
            {
                yield return run.ToMainGame();
                // The first B opens the no-message box, the second leaves it without signing in.
                yield return run.Press(Buttons.B);
                yield return run.Press(Buttons.B);
                Assert.Equal(Game1.GameState.MainGame, run.State);
                yield return run.Press(Buttons.Y);
                // With nobody signed in, A in the Upsell box leads to the no-purchase box instead
                // of the marketplace.
                yield return run.Press(Buttons.A);
                Assert.Equal(Game1.GameState.NoPurchasePowerInGame, run.State);
                yield return run.Press(Buttons.B);
                Assert.Equal(Game1.GameState.MainGame, run.State);
                Assert.Null(Gamer.SignedInGamers[PlayerIndex.One]);
                yield return run.Press(Buttons.X);
                Assert.Equal(Game1.GameState.NoPurchasePowerInGame, run.State);
                // Ending trial mode mid-run: within two frames the game leaves the no-purchase box
                // by itself.
                Guide.SimulateTrialMode = false;
                yield return 2;
                Assert.Equal(Game1.GameState.MainGame, run.State);
            }
        }

        [Fact]
        public void ScreenSaver_DrawsRandomSpiralsUntilTheStickIsPushed()
        {
            if (GameRun.RunsInChildProcess()) return;
            Guide.SimulateTrialMode = false;
            Assert.True(GameRun.Run(Script).ScriptEnded);
            IEnumerable<object> Script(GameRun run)
            {
                yield return run.ToMainGame();
                // A seed whose first digits give a spiral that leaves the screen in under 260 frames.
                int seed = Enumerable.Range(0, 1000).First(s =>
                {
                    Random random = new Random(s);
                    int[] digits = Enumerable.Range(0, 6).Select(i => random.Next(0, 10)).ToArray();
                    return digits[2] >= 6 && (digits[3] == 6 || digits[3] == 7);
                });
                // Replaces the game's random source; a second Random with the same seed yields the
                // same sequence, so firstDigits are the six digits the game draws first.
                run.Set("randomizer", new Random(seed));
                Random expected = new Random(seed);
                string firstDigits = string.Concat(Enumerable.Range(0, 6).Select(i => expected.Next(0, 10)));

                yield return run.Press(Buttons.Y);
                Assert.Equal(Game1.GameState.ScreenSaverMode, run.State);
                Assert.Equal(firstDigits, Digits(run));
                Assert.True(run.Get<SpiralData>("spiralObject").IsDrawing);
                ModeIndicator indicator = run.Get<ModeIndicator>("modeIndicator");
                // On entry the mode indicator is active and already below full alpha; it is off
                // again 180 frames later.
                Assert.True(indicator.IsActivated);
                Assert.NotEqual(255, indicator.alpha);
                yield return 20;
                Assert.False(run.Get<bool>("GUIisUp"));
                yield return 160;
                Assert.False(indicator.IsActivated);

                // A new random spiral gets a new BirthTime; up to 300 frames are allowed for one
                // to start.
                float firstBirth = run.Get<SpiralData>("spiralObject").BirthTime;
                for (int frame = 0; frame < 300 && run.Get<SpiralData>("spiralObject").BirthTime == firstBirth; frame++)
                    yield return 1;
                Assert.NotEqual(firstBirth, run.Get<SpiralData>("spiralObject").BirthTime);
                Assert.Equal(Game1.GameState.ScreenSaverMode, run.State);
                Assert.All(Windows(run), w => Assert.Equal(w.controlValueInt.ToString(), w.controlValueString));

                // A stick at 0.9, short of full deflection, is still enough to leave the
                // screensaver for the main game.
                yield return run.Push(new Vector2(0, 0.9f));
                Assert.Equal(Game1.GameState.MainGame, run.State);
                yield return 20;
                Assert.True(run.Get<bool>("GUIisUp"));
            }
        }

        [Fact]
        public void Exit_BackOpensTheExitBoxAndAEndsTheProgram()
        {
            if (GameRun.RunsInChildProcess()) return;
            GameRun ended = GameRun.Run(Script);
            // A in the exit box ends the game before the script finishes, so ScriptEnded stays
            // false, and a frame count under 3000 shows the frame limit did not end it.
            Assert.False(ended.ScriptEnded);
            Assert.True(ended.Frame < 3000);
            Assert.Equal(Game1.GameState.ExitGame, ended.State);
            IEnumerable<object> Script(GameRun run)
            {
                yield return run.ToMainGame();
                yield return run.Press(Buttons.Back);
                Assert.Equal(Game1.GameState.ExitGame, run.State);
                yield return run.Press(Buttons.B);
                Assert.Equal(Game1.GameState.MainGame, run.State);
                yield return run.Press(Buttons.Back);
                // X in the exit box opens the no-purchase box, since nobody is signed in; B
                // returns to the main game before the final Back and A.
                yield return run.Press(Buttons.X);
                Assert.Equal(Game1.GameState.NoPurchasePowerInGame, run.State);
                yield return run.Press(Buttons.B);
                yield return run.Press(Buttons.Back);
                yield return run.Press(Buttons.A);
            }
        }
    }
}
