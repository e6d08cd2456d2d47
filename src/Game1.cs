using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Spirals
{
    public class Game1 : Game
    {
        /// <summary>
        /// A second ContentManager that holds only the line textures. Calling Unload on it before
        /// each new spiral frees the previous line texture and leaves everything loaded through
        /// Content untouched.
        /// </summary>
        ContentManager loader;
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        Texture2D startBackground;
        Rectangle backgroundRectangle;

        GameState state;
        /// <summary>
        /// Row 0 holds this frame's pad states and row 1 holds last frame's, indexed by PlayerIndex
        /// 0 to 3. A button counts as a fresh press only when row 0 reads Pressed and row 1 reads
        /// Released, so holding a button never repeats its action.
        /// </summary>
        GamePadState[,] myGamePadStates;

        // User interface elements.
        // Media player types.
        VideoPlayer introVideoPlayer = new VideoPlayer();
        Video introVideo;
        Rectangle introVideoRect;
        Texture2D introVideoTexture;
        Texture2D startButton;
        GameObject startButtonObj;

        // DIALOG BOX TYPES
        Texture2D tutorialDialogueTexture;
        GameObject tutorialDialogue;

        Texture2D mainGUIBottom;
        Texture2D mainGUIBottomTrial;
        GameObject mainGUIBottomObj;

        Texture2D mainGUITop;
        Texture2D mainGUITopTrial;
        GameObject mainGUITopObj;

        NumberWindow[] GUIWindows;
        Texture2D numberGUIBackground;
        Texture2D selectedNumberGUIBackground;
        SpriteFont gameFont;

        int indexSelector = 0;
        bool GUIisUp;
        bool GUIdismissed;

        bool triedToSendMessage;

        Texture2D exitBox;
        Texture2D exitBoxTrial;

        Texture2D noPuchasePowerSigninBox;
        Texture2D noMessagePowerSigninBox;

        Texture2D upsellScreen;

        // Player and gamer vairaibles.
        PlayerIndex controllingPlayer;
        SignedInGamer gamer;
        SignedInGamer purchasingGamer;
        string playerName;
        bool intentToBuyGame;

        // Screen saver mode test types.
        Texture2D modeIndicatorTexture;
        ModeIndicator modeIndicator;
        int modeIndicatorPulseCounter = 0;

        // Music and sound design types.
        static AudioEngine audio;
        static WaveBank SpiralsWaveBank;
        static SoundBank SpiralsSoundBank;
        public SoundEffect spiralSoundEffect;
        public Cue currentCue;		// this is the cue object - an instance of a sound

        string gameLoadedSound = @"IntroLoop";
        string controlShiftSound = @"Interface";
        string upSellSound = @"Alert";
        string spiralSound = @"Arcade Beep 04";
        string controlUpDownSound = @"Switch_UpDown";
        string controlLeftRightSound = @"Switch_LeftRight";

        // Memory load damping variables.
        Random randomizer;
        int colorDurationCounter;

        public enum GameState
        {
            GetPlayerInput = 0,
            TutorialMode = 1,
            MainGame = 2,
            ScreenSaverMode = 3,
            Help = 4,
            NoPurchasePowerInGame = 5,
            NoMessagePowerInGame = 6,
            Upsell = 7,
            ExitGame = 8,
        }

        /// <summary>
        /// Each table maps a control digit 0 to 9 to a spiral parameter. The capacity of 9 is only
        /// a starting size, and Initialize adds ten keys. Every lookup key comes from a
        /// NumberWindow value kept in 0 to 9, so lookups always find a key.
        /// </summary>
        Dictionary<int, int> myNumberOfColors = new Dictionary<int, int>(9);
        Dictionary<int, int> myBandDuration = new Dictionary<int, int>(9);
        Dictionary<int, float> myAmplitude = new Dictionary<int, float>(9);
        Dictionary<int, float> myAngleTime = new Dictionary<int, float>(9);
        Dictionary<int, float> myParticleScale = new Dictionary<int, float>(9);

        // Spriral data types.
        SpiralData spiralObject = new SpiralData();

        // Particle textures and drawn line textures.
        Texture2D[] lineTexture = new Texture2D[10];
        ParticlePositionOrientation particle = new ParticlePositionOrientation();
        List<ParticlePositionOrientation> particleList = new List<ParticlePositionOrientation>(150000);
        Color colorBandColor = Color.White;


        /// <summary>
        /// The game requests a 1280 by 720 full-screen back buffer. The spiral's end test and spawn
        /// centre are computed from these preferred sizes, not from the viewport.
        /// </summary>
        public Game1()
            : base()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            loader = new ContentManager(this.Services, @"Content");

            // Add Gamer Service Components Here!
            Components.Add(new GamerServicesComponent(this));

            // Setup Graphics and Output Window
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.IsFullScreen = true;
        }

        protected override void Initialize()
        {
            // Initialize the starting state and the gamepad array.
            state = GameState.GetPlayerInput;
            // Both rows start as default states with nothing pressed, so a button already held at
            // launch counts as a fresh press on the first frame.
            myGamePadStates = new GamePadState[2, 4];
            GUIisUp = true;
            GUIdismissed = false;

            // Initialize the Dictionary tables.
            int currentNumberOfColors = 0;
            int currentBandDuration = 3;
            float amplitudeOffSet = 0.02f;
            float angleTimeOffSet = 0.05f;
            float particleScaleOffSet = 0.2f;

            // The loop runs ten times, i = 0 to 9. Key i maps to i colour bands, a band duration
            // of 3 + i, amplitude 0.02 + 0.01i, angle rate 0.05 + 0.05i and particle scale 0.2 +
            // 0.2i. For digit 9 that gives 9 bands, a duration of 12, about 0.11, 0.5 and 2.0; the
            // float sums are accumulated, so the last three are approximate.
            for (int i = 0; i <= 9; i++)
            {
                myNumberOfColors.Add(i, currentNumberOfColors);
                currentNumberOfColors++;
                myBandDuration.Add(i, currentBandDuration);
                currentBandDuration++;
                myAmplitude.Add(i, amplitudeOffSet);
                amplitudeOffSet += 0.01f;
                myAngleTime.Add(i, angleTimeOffSet);
                angleTimeOffSet += 0.05f;
                myParticleScale.Add(i, particleScaleOffSet);
                particleScaleOffSet += 0.2f;
            }

            // Initialize randomizer.
            randomizer = new Random();

            base.Initialize();
        }

        protected override void LoadContent()
        {

            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Load Content for the safety screen.
            spriteBatch.Dispose();
            spriteBatch = new SpriteBatch(GraphicsDevice);
            startBackground = Content.Load<Texture2D>(@"Background\TitleScreen_SafetyScreen");
            introVideo = Content.Load<Video>(@"Background\TestTubeIntroLoop");
            introVideoRect = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);


            // Set looping mode to true.
            introVideoPlayer.IsLooped = true;
            introVideoPlayer.Play(introVideo);

            // Setup Background Rectangle
            backgroundRectangle = new Rectangle(0, 0, startBackground.Width, startBackground.Height);

            // Load dialog box textures,
            noPuchasePowerSigninBox = Content.Load<Texture2D>(
                @"DialogBoxes\guiAlertSignIn");
            noMessagePowerSigninBox = Content.Load<Texture2D>(
                @"DialogBoxes\guiAlertSignIn2");
            exitBox = Content.Load<Texture2D>(
                @"DialogBoxes\guiAlertShutdown");
            exitBoxTrial = Content.Load<Texture2D>(
                @"DialogBoxes\guiAlertShutdown");
            upsellScreen = Content.Load<Texture2D>(
                @"DialogBoxes\guiAlertTrial");


            // Load the tutorial Dialog box texture and background system alert object.
            tutorialDialogueTexture = Content.Load<Texture2D>(
                @"Background\guiSystemAlert");
            tutorialDialogue = new SystemAlert(tutorialDialogueTexture, startBackground, backgroundRectangle);


            // Load the main GUI box texture and game objects.
            mainGUIBottom = Content.Load<Texture2D>(
                @"Background\guiControlsBottom");
            mainGUIBottomTrial = Content.Load<Texture2D>(
                @"Background\guiControlsBottomTrial");
            bool isBottom = true;
            mainGUIBottomObj = new GameObject(mainGUIBottom, startBackground, backgroundRectangle, isBottom);

            mainGUITop = Content.Load<Texture2D>(
                @"Background\guiControlsTop");
            mainGUITopTrial = Content.Load<Texture2D>(
                @"Background\guiControlsTopTrial");
            isBottom = false;
            mainGUITopObj = new GameObject(mainGUITop, startBackground, backgroundRectangle, isBottom);

            // Load the number window types.
            GUIWindows = new NumberWindow[6];
            numberGUIBackground = Content.Load<Texture2D>(
                @"Background\NumberBackground");
            selectedNumberGUIBackground = Content.Load<Texture2D>(
                @"Background\SelectedNumberBackground");
            gameFont = Content.Load<SpriteFont>(
                @"Font\Gamefont");

            // Load the mode indicator assets.
            modeIndicatorTexture = Content.Load<Texture2D>(@"Background\guiScreenSaverMode");
            modeIndicator = new ModeIndicator(modeIndicatorTexture, startBackground, backgroundRectangle);
            
            // Create the Number Windows for the Control Interface.
            float offSetStart = 0.07f * mainGUIBottomObj.rectangle.Width;
            float offSetBetweenWindows = 0.02f * mainGUIBottomObj.rectangle.Width;
            int displayValue = 5;

            for (int i = 0; i < GUIWindows.Length; i++)
            {
                GUIWindows[i] = new NumberWindow(numberGUIBackground, mainGUIBottomObj.rectangle, GUIWindows.Length, 
                    offSetBetweenWindows, offSetStart, displayValue);

                if (i == 0)
                {
                    GUIWindows[0].rectangle.X = mainGUIBottomObj.rectangle.X + (int)offSetStart;
                }
                else
                {
                    GUIWindows[i].rectangle.X = GUIWindows[i - 1].rectangle.X + GUIWindows[i - 1].rectangle.Width +
                        (int)offSetBetweenWindows;
                }

                GUIWindows[i].rectangle.Y = mainGUIBottomObj.rectangle.Center.Y;
            }

            // Window 0 starts selected, matching indexSelector = 0. The two must stay in step,
            // because left and right moves start from indexSelector.
            GUIWindows[0].isSelected = true;
            GUIWindows[0].texture = selectedNumberGUIBackground;
            GUIWindows[0].color = Color.Red;



            // Load Touch to Start Prompt.
            startButton = Content.Load<Texture2D>(@"Background\TitleScreen_PressStart");
            startButtonObj = new GameObject(startButton, startBackground, backgroundRectangle);
        
            // Load Sound and Audio Setup.
            audio = new AudioEngine(@"Content\Sounds\SpiralSounds.xgs");
            SpiralsWaveBank = new WaveBank(audio, @"Content\Sounds\SpiralsWaveBank.xwb");
            SpiralsSoundBank = new SoundBank(audio, @"Content\Sounds\SpiralsSoundBank.xsb");

            // Initially play the intro loop.
            currentCue = SpiralsSoundBank.GetCue(gameLoadedSound);

            // The purpose is to initialize this sound.
            currentCue.Play();

			spiralSoundEffect = Content.Load<SoundEffect>(@"Sounds\Arcade Beep 04");
        }

        protected override void UnloadContent()
        {

        }

        /// <summary>
        /// Each frame does three things in order: it snapshots all four pads, advances the active
        /// spiral, runs the handler for the current state, and then stores the snapshot as the
        /// previous frame. The state handlers loop over every pad, so any acceptable controller can
        /// drive the menus.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Capture the gamepad state at the beginning of the Update cycle.
            for (int i = 0; i < 4; i++)
            {

                myGamePadStates[0, i] = GamePad.GetState((PlayerIndex)i);

            }

            if (spiralObject.IsDrawing)
            {
                // Draw a Line if the spiral object is drawing.
                UpdateSpiralLine(gameTime);
            }

            // Implement the update cycle based on the enum state.
            switch (state)
            {
                case GameState.GetPlayerInput:
                    // Allow the user to select their primary controller.
                    startButtonObj.Pulse();

                    // Start and A are read live, not as edges, on this screen. The tutorial screen
                    // waits for a fresh A press, so an A held from here does not skip the
                    // tutorial. The first acceptable pad in the loop becomes logical player One,
                    // and a later pad pressing in the same frame overrides it.
                    for (int i = 0; i < 4; i++)
                    {
                        if (IsAcceptablePad(i) &&
                            GamePad.GetState((PlayerIndex)i).Buttons.Start == ButtonState.Pressed)
                        {
                            // Assign the logical gamer to the physical player.
                            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, (PlayerIndex)i);

                            // Get the controlling player.
                            controllingPlayer = LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One);

                            // Assign the gamer object.
                            gamer = Gamer.SignedInGamers[controllingPlayer];
                            // No signed-in profile may be on that pad. The game still proceeds,
                            // and playerName keeps its previous value.
                            if (gamer != null)
                            {
                                playerName = gamer.Gamertag;
                            }

                            // Play the alert sound.
                            SpiralsSoundBank.PlayCue(upSellSound);

                            // Set the state to Tutorial Mode.
                            state = GameState.TutorialMode;
                        }
                        else if (IsAcceptablePad(i) &&
                            GamePad.GetState((PlayerIndex)i).Buttons.A == ButtonState.Pressed)
                        {

                            // Assign the logical gamer to the physical player.
                            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, (PlayerIndex)i);

                            // Get the controlling player.
                            controllingPlayer = LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One);

                            // Assign the gamer object.
                            gamer = Gamer.SignedInGamers[controllingPlayer];
                            if (gamer != null)
                            {
                                playerName = gamer.Gamertag;
                            }

                            // Play the alert sound.
                            SpiralsSoundBank.PlayCue(upSellSound);

                            // Set the state to Tutorial Mode.
                            state = GameState.TutorialMode;
                        }
                    }
                    break;

                case GameState.TutorialMode:
                    // Read Player Input and Move to Main Game.
                    for (int i = 0; i < 4; i++)
                    {

                        if (IsAcceptablePad(i) && myGamePadStates[0, i].Buttons.A == ButtonState.Pressed
                            && myGamePadStates[1, i].Buttons.A == ButtonState.Released)
                        {
                            // Set the state to Main Game and stop the intro video.
                            introVideoPlayer.Stop();
                            currentCue.Stop(AudioStopOptions.AsAuthored);
                            state = GameState.MainGame;
                        }
                    }
                    break;

                case GameState.MainGame:

                    // Read the main layout input from the player.
                    for (int i = 0; i < 4; i++)
                    {
                        // Shift layout up or down depending on the current boolean display value.
                        if (IsAcceptablePad(i) && GUIisUp)
                        {
                            if (myGamePadStates[0, i].Buttons.Start == ButtonState.Pressed
                                && myGamePadStates[1, i].Buttons.Start == ButtonState.Released)
                            {
                                GUIdismissed = true;
                                SpiralsSoundBank.PlayCue(controlShiftSound);
                            }
                        }

                        if (IsAcceptablePad(i) && GUIisUp == false)
                        {
                            // If the player presses start while the GUI is moved up and they are controlling with a 360 controller, 
                            // the GUI menu comes back into focus.

                            if (myGamePadStates[0, i].Buttons.Start == ButtonState.Pressed
                                && myGamePadStates[1, i].Buttons.Start == ButtonState.Released)
                            {
                                GUIdismissed = false;
                                SpiralsSoundBank.PlayCue(controlShiftSound);
                            }
                        }

                        // Always allow access to back button to exit game.
                        if (IsAcceptablePad(i) && myGamePadStates[0, i].Buttons.Back == ButtonState.Pressed)
                        {
                            if (myGamePadStates[1, i].Buttons.Back == ButtonState.Released)
                            {
                                // Move to exit game state interface.
                                SpiralsSoundBank.PlayCue(upSellSound);
                                state = GameState.ExitGame;
                            }
                        }

                        // Allow access to control interface.
                        if (IsAcceptablePad(i) && GUIisUp == true)
                        {

                            // Handle left / right movements.
                            if (myGamePadStates[0, i].ThumbSticks.Left.X > 0.6f)
                            {
                                if (myGamePadStates[1, i].ThumbSticks.Left.X < 0.6f && indexSelector <
                                    GUIWindows.Length - 1)
                                {
                                    indexSelector++;
                                    SpiralsSoundBank.PlayCue(controlLeftRightSound);
                                    SwapSelected(indexSelector);
                                }
                            }
                        }

                        if (IsAcceptablePad(i) && GUIisUp == true)
                        {
                            if (myGamePadStates[0, i].ThumbSticks.Left.X < -0.6f)
                            {
                                if (myGamePadStates[1, i].ThumbSticks.Left.X > -0.6f && indexSelector > 0)
                                {
                                    indexSelector--;
                                    SpiralsSoundBank.PlayCue(controlLeftRightSound);
                                    SwapSelected(indexSelector);
                                }
                            }
                        }

                        // Check if the player is in trial mode.
                        if (Guide.IsTrialMode && indexSelector > 2)
                        {
                            // Allow for scrolling on the groovy window only.
                            if (IsAcceptablePad(i) && GUIisUp == true)
                            {
                                // Handle the up and down menu movements.
                                if (myGamePadStates[0, i].ThumbSticks.Left.Y > 0.6f)
                                {
                                    if (myGamePadStates[1, i].ThumbSticks.Left.Y < 0.6f)
                                    {
                                        SpiralsSoundBank.PlayCue(upSellSound);
                                        state = GameState.Upsell;
                                    }
                                }
                            }

                            if (IsAcceptablePad(i) && GUIisUp == true)
                            {
                                // Handle the up and down menu movements.
                                if (myGamePadStates[0, i].ThumbSticks.Left.Y < -0.6f)
                                {
                                    if (myGamePadStates[1, i].ThumbSticks.Left.Y > -0.6f)
                                    {
                                        SpiralsSoundBank.PlayCue(upSellSound);
                                        state = GameState.Upsell;
                                    }
                                }
                            }
                        }
                        else // Allow full access for non trial mode users.
                        {
                            if (IsAcceptablePad(i) && GUIisUp == true)
                            {
                                // Handle the up and down menu movements.
                                if (myGamePadStates[0, i].ThumbSticks.Left.Y > 0.6f)
                                {
                                    if (myGamePadStates[1, i].ThumbSticks.Left.Y < 0.6f)
                                    {
                                        SpiralsSoundBank.PlayCue(controlUpDownSound);
                                        UpdateControlValueUp();
                                    }
                                }
                            }

                            if (IsAcceptablePad(i) && GUIisUp == true)
                            {
                                // Handle the up and down menu movements.
                                if (myGamePadStates[0, i].ThumbSticks.Left.Y < -0.6f)
                                {
                                    if (myGamePadStates[1, i].ThumbSticks.Left.Y > -0.6f)
                                    {
                                        SpiralsSoundBank.PlayCue(controlUpDownSound);
                                        UpdateControlValueDown();
                                    }
                                }
                            }
                        }

                        // Display the spiral.
                        if (!Guide.IsVisible && IsAcceptablePad(i))
                        {
                            if (myGamePadStates[0, i].Buttons.A == ButtonState.Pressed)
                            {
                                if (myGamePadStates[1, i].Buttons.A == ButtonState.Released)
                                {
                                    // Unload any existing textures.
                                    loader.Unload();

                                    // Setup spiral data to draw a new spiral.
                                    Vector2 spawnPos = new Vector2(graphics.PreferredBackBufferWidth / 2,
                                        graphics.PreferredBackBufferHeight / 2);
                                    // Windows 0 to 5 map to colour count, band duration,
                                    // amplitude, angle rate, particle scale and line texture.
                                    // Amplitude and angle rate each drive both axes from a single
                                    // window.
                                    int colorBands = myNumberOfColors[GUIWindows[0].controlValueInt];
                                    int colorInterval = myBandDuration[GUIWindows[1].controlValueInt];
                                    float amplitudeX = myAmplitude[GUIWindows[2].controlValueInt];
                                    float amplitudeY = myAmplitude[GUIWindows[2].controlValueInt];
                                    float angleMultiplierX = myAngleTime[GUIWindows[3].controlValueInt];
                                    float angleMultiplierY = myAngleTime[GUIWindows[3].controlValueInt];
                                    float particleScale = myParticleScale[GUIWindows[4].controlValueInt];
                                    bool randomness = false;
                                    // The texture name is the digit 0 to 9 appended to
                                    // spiralSetD_, for example spiralSetD_5 for a setting of 5.
                                    string textureID = GUIWindows[5].controlValueInt.ToString();
                                    Texture2D loadedTexture = loader.Load<Texture2D>(@"LineTextures//spiralSetD_" + textureID);

                                    // Clear the particle list.
                                    particleList.Clear();

                                    // Play a sound.
                                    SpiralsSoundBank.PlayCue(spiralSound);

                                    // Add a new spiral to the screen.
                                    AddNewSpiral(spawnPos, colorBands, colorInterval, amplitudeX, amplitudeY, angleMultiplierX, angleMultiplierY, 
                                        particleScale, randomness, loadedTexture, gameTime);
                                }
                            }
                        }

                        // Send a message to a contact for this game control.
                        if (IsAcceptablePad(i))
                        {
                            if (myGamePadStates[0, i].Buttons.B == ButtonState.Pressed)
                            {
                                if (myGamePadStates[1, i].Buttons.B == ButtonState.Released)
                                {
                                    // Attempt to retrieve a valid signed in gamer.
                                    SignedInGamer currentGamer = Gamer.SignedInGamers[(PlayerIndex)i];

                                    // Copy the attributes needed for this spiral into an array.
                                    int[] spiralAttributeArray = new int[GUIWindows.Length];

                                    // Each value is a single digit, so the code is always six
                                    // characters. All windows at 5 gives "555555", and the digits
                                    // read in window order.
                                    for (int j = 0; j < GUIWindows.Length; j++)
                                    {
                                        spiralAttributeArray[j] = GUIWindows[j].controlValueInt;
                                    }

                                    // Create the spiral code for this message.
                                    string spiralCode = String.Format("{0}{1}{2}{3}{4}{5}",
                                        spiralAttributeArray[0], spiralAttributeArray[1], spiralAttributeArray[2],
                                        spiralAttributeArray[3], spiralAttributeArray[4], spiralAttributeArray[5]);


                                    string miscText = "A new species of spiral has \nbeen discovered!\n\nUse code [" + spiralCode +
                                        "] to view it!\n\nTo use this code:\nGet the game [Autospira] from Games Marketplace - Indie Games";

                                    // A missing profile or blocked communication privilege leads
                                    // to the sign-in dialog state. The dialog is also chosen when
                                    // the Guide is already visible.
                                    if (currentGamer != null && currentGamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked
                                        && !Guide.IsVisible)
                                    {
                                        // Attempt to send a message.
                                        if (!Guide.IsVisible)
                                        {
                                            Guide.ShowComposeMessage(currentGamer.PlayerIndex, miscText, null);
                                        }
                                    }
                                    else
                                    {
                                        state = GameState.NoMessagePowerInGame;
                                    }

                                }
                            }
                        }

                        // Allow the trial mode player to buy the game.
                        if (Guide.IsTrialMode == true)
                        {
                            // Buy the game option.
                            if (IsAcceptablePad(i))
                            {
                                if (myGamePadStates[0, i].Buttons.X == ButtonState.Pressed)
                                {
                                    if (myGamePadStates[1, i].Buttons.X == ButtonState.Released)
                                    {
                                        // Hide the GUI.
                                        GUIdismissed = false;

                                        // Attempt to purchase the game for this player.
                                        SignedInGamer currentSignedGamer = Gamer.SignedInGamers[(PlayerIndex)i];

                                        // Check to see if the player has a valid signed in account and 
                                        // has purchase privileges.
                                        if (currentSignedGamer != null && currentSignedGamer.Privileges.AllowPurchaseContent == true)
                                        {
                                            // If this message is not showing, launch the marketplace
                                            // to allow this player to buy the game.
                                            if (!Guide.IsVisible)
                                            {
                                                // Launch the marketplace.
                                                Guide.ShowMarketplace(currentSignedGamer.PlayerIndex);
                                            }
                                        }
                                        else // Else load a dialog box explaining why the player cannot buy the game.
                                        {
                                            state = GameState.NoPurchasePowerInGame;
                                        }
                                    }
                                }
                            }

                            if (IsAcceptablePad(i))
                            {
                                if (myGamePadStates[0, i].Buttons.Y == ButtonState.Pressed)
                                {
                                    if (myGamePadStates[1, i].Buttons.Y == ButtonState.Released)
                                    {
                                        // Play an upsell sound.
                                        SpiralsSoundBank.PlayCue(upSellSound);
                                        // Move to the upsell splash.
                                        state = GameState.Upsell;
                                    }
                                }
                            }
                        }
                        else if (Guide.IsTrialMode == false &&
                            IsAcceptablePad(i))
                        {
                            if (myGamePadStates[0, i].Buttons.Y == ButtonState.Pressed)
                            {
                                if (myGamePadStates[1, i].Buttons.Y == ButtonState.Released)
                                {
                                    // Dismiss the GUI.
                                    GUIdismissed = true;

                                    // Turn on the mode indicator visual, for a full 170 updates.
                                    modeIndicator.IsActivated = true;
                                    modeIndicatorPulseCounter = 0;

                                    // Play the control shift sound.
                                    SpiralsSoundBank.PlayCue(controlShiftSound);

                                    // Set the state to screen saver.
                                    state = GameState.ScreenSaverMode;
                                }
                            }
                        }
                    }
                    // Check to see if the GUI should be closed.
                    if (GUIisUp == true && GUIdismissed == true)
                    {
                        // Move the GUI up in the Y direction.
                        mainGUITopObj.TopMoveUp();
                        mainGUIBottomObj.BottomDropDown(ref GUIisUp, ref GUIdismissed);

                        // Drop down all the numbers as well.
                        for (int i = 0; i < GUIWindows.Length; i++)
                        {
                            GUIWindows[i].DropDown(mainGUIBottomObj.rectangle);
                        }
                    }

                    // Check to see if the GUI should be open.
                    if (GUIisUp == false && GUIdismissed == false)
                    {
                        // Move the GUI down in the Y direction.
                        mainGUITopObj.TopDropDown();
                        mainGUIBottomObj.BottomMoveUp(ref GUIisUp, ref GUIdismissed);

                        // Drop down all the numbers as well.
                        for (int i = 0; i < GUIWindows.Length; i++)
                        {
                            GUIWindows[i].MoveUp(mainGUIBottomObj.rectangle);
                        }
                    }

                    break;

                case GameState.ScreenSaverMode:

                    // If the mode indicator is activated, pulse it.
                    if (modeIndicator.IsActivated)
                    {
                        // The indicator pulses for 170 Update calls after entering screen-saver
                        // mode and is then hidden. At the default fixed 60 updates per second that
                        // is about 2.8 seconds.
                        modeIndicatorPulseCounter++;
                        modeIndicator.PulseFast();

                        if (modeIndicatorPulseCounter == 170)
                        {
                            modeIndicatorPulseCounter = 0;
                            modeIndicator.IsActivated = false;
                        }
                    }

                    // Check to see if any lines are currently drawn, if not draw new line.
                    if (spiralObject.IsDrawing == false)
                    {
                        // Unload any existing textures.
                        loader.Unload();

                        // Setup spiral data to draw a new spiral.
                        Vector2 spawnPos = new Vector2(graphics.PreferredBackBufferWidth / 2,
                            graphics.PreferredBackBufferHeight / 2);

                        // Draw new numbers between 0 and 9 on the groovy window.
                        for (int i = 0; i < GUIWindows.Length; i++)
                        {
                            // Next(0, 10) returns 0 to 9, so the random settings stay within the
                            // dictionary keys. The windows show the values that were used.
                            int randomNumberUpdate = randomizer.Next(0, 10);
                            GUIWindows[i].controlValueInt = randomNumberUpdate;
                            GUIWindows[i].controlValueString = String.Format("{0}", randomNumberUpdate);
                        }

                        int colorBands = myNumberOfColors[GUIWindows[0].controlValueInt];
                        int colorInterval = myBandDuration[GUIWindows[1].controlValueInt];
                        float amplitudeX = myAmplitude[GUIWindows[2].controlValueInt];
                        float amplitudeY = myAmplitude[GUIWindows[2].controlValueInt];
                        float angleMultiplierX = myAngleTime[GUIWindows[3].controlValueInt];
                        float angleMultiplierY = myAngleTime[GUIWindows[3].controlValueInt];
                        float particleScale = myParticleScale[GUIWindows[4].controlValueInt];
                        bool randomness = false;
                        string textureID = GUIWindows[5].controlValueInt.ToString();
                        Texture2D loadedTexture = loader.Load<Texture2D>(@"LineTextures//spiralSetD_" + textureID);

                        // Clear the particle list.
                        particleList.Clear();

                        AddNewSpiral(spawnPos, colorBands, colorInterval, amplitudeX, amplitudeY, angleMultiplierX,
                            angleMultiplierY, particleScale, randomness, loadedTexture, gameTime);
                    }

                    // Check to see if the player has touched any buttons.
                    for (int i = 0; i < 4; i++)
                    {
                        if (IsAcceptablePad(i))
                        {
                            if (myGamePadStates[0, i].Buttons.A == ButtonState.Pressed)
                            {
                                if (myGamePadStates[1, i].Buttons.A == ButtonState.Released)
                                {
                                    // Dismiss the GUI.
                                    GUIdismissed = false;

                                    // Play the control shift sound.
                                    SpiralsSoundBank.PlayCue(controlShiftSound);

                                    state = GameState.MainGame;
                                }
                            }

                            if (myGamePadStates[0, i].Buttons.B == ButtonState.Pressed)
                            {
                                if (myGamePadStates[1, i].Buttons.B == ButtonState.Released)
                                {
                                    // Dismiss the GUI.
                                    GUIdismissed = false;

                                    // Play the control shift sound.
                                    SpiralsSoundBank.PlayCue(controlShiftSound);

                                    state = GameState.MainGame;
                                }
                            }

                            if (myGamePadStates[0, i].Buttons.X == ButtonState.Pressed)
                            {
                                if (myGamePadStates[1, i].Buttons.X == ButtonState.Released)
                                {
                                    // Dismiss the GUI.
                                    GUIdismissed = false;

                                    // Play the control shift sound.
                                    SpiralsSoundBank.PlayCue(controlShiftSound);

                                    state = GameState.MainGame;
                                }
                            }

                            if (myGamePadStates[0, i].Buttons.Y == ButtonState.Pressed)
                            {
                                if (myGamePadStates[1, i].Buttons.Y == ButtonState.Released)
                                {
                                    // Dismiss the GUI.
                                    GUIdismissed = false;

                                    // Play the control shift sound.
                                    SpiralsSoundBank.PlayCue(controlShiftSound);

                                    state = GameState.MainGame;
                                }
                            }

                            if (myGamePadStates[0, i].Buttons.Start == ButtonState.Pressed)
                            {
                                if (myGamePadStates[1, i].Buttons.Start == ButtonState.Released)
                                {
                                    // Dismiss the GUI.
                                    GUIdismissed = false;

                                    // Play the control shift sound.
                                    SpiralsSoundBank.PlayCue(controlShiftSound);

                                    state = GameState.MainGame;
                                }
                            }

                            if (myGamePadStates[0, i].Buttons.Back == ButtonState.Pressed)
                            {
                                if (myGamePadStates[1, i].Buttons.Back == ButtonState.Released)
                                {
                                    // Dismiss the GUI.
                                    GUIdismissed = false;

                                    // Play the control shift sound.
                                    SpiralsSoundBank.PlayCue(controlShiftSound);

                                    state = GameState.MainGame;
                                }
                            }

                            // The higher 0.8 threshold, against 0.6 for menu moves, keeps small
                            // stick drift from ending screen-saver mode.
                            if (myGamePadStates[0, i].ThumbSticks.Left.X > 0.8f ||
                                myGamePadStates[0, i].ThumbSticks.Left.X < -0.8f ||
                                myGamePadStates[0, i].ThumbSticks.Left.Y > 0.8f ||
                                myGamePadStates[0, i].ThumbSticks.Left.Y < -0.8f ||
                                myGamePadStates[0, i].ThumbSticks.Right.X > 0.8f ||
                                myGamePadStates[0, i].ThumbSticks.Right.X < -0.8f ||
                                myGamePadStates[0, i].ThumbSticks.Right.Y > 0.8f ||
                                myGamePadStates[0, i].ThumbSticks.Right.Y < -0.8f)
                            {
                                // Dismiss the GUI.
                                GUIdismissed = false;

                                // Play the control shift sound.
                                SpiralsSoundBank.PlayCue(controlShiftSound);

                                state = GameState.MainGame;
                            }
                        }
                    }

                    // Check to see if the GUI should be closed.
                    if (GUIisUp == true && GUIdismissed == true)
                    {
                        // Move the GUI up in the Y direction.
                        mainGUITopObj.TopMoveUp();
                        mainGUIBottomObj.BottomDropDown(ref GUIisUp, ref GUIdismissed);

                        // Drop down all the numbers as well.
                        foreach (NumberWindow GUIWindow in GUIWindows)
                        {
                            GUIWindow.DropDown(mainGUIBottomObj.rectangle);
                        }
                    }

                    // Check to see if the GUI should be open.
                    if (GUIisUp == false && GUIdismissed == false)
                    {
                        // Move the GUI down in the Y direction.
                        mainGUITopObj.TopDropDown();
                        mainGUIBottomObj.BottomMoveUp(ref GUIisUp, ref GUIdismissed);

                        // Drop down all the numbers as well.
                        foreach (NumberWindow GUIWindow in GUIWindows)
                        {
                            GUIWindow.MoveUp(mainGUIBottomObj.rectangle);
                        }
                    }
                    break;

                case GameState.NoPurchasePowerInGame:
                    // Check to see if the gamer has been upgraded to paying status first without
                    // going through the marketplace -- this would be considered an issue with XBox.

                    if (Guide.IsTrialMode == false)
                    {
                        // Move to the main game state.
                        state = GameState.MainGame;
                    }

                    // Read Player Input and Move to Main Game.
                    if (purchasingGamer != null)
                    {
                        // The intentToBuyGame flag makes this a two-step sequence. The first frame
                        // with the Guide closed opens the marketplace. The next frame where the
                        // Guide is closed again and the player can still buy returns to the main
                        // game. purchasingGamer is never assigned in this file, so both blocks act
                        // only if it is set.
                        if (CanPlayerBuyGame(purchasingGamer.PlayerIndex) && Guide.IsVisible == false
                        && intentToBuyGame == false)
                        {
                            BuyGame(purchasingGamer.PlayerIndex);
                            intentToBuyGame = true;
                        }
                    }

                    if (purchasingGamer != null)
                    {
                        if (CanPlayerBuyGame(purchasingGamer.PlayerIndex) && Guide.IsVisible == false
                        && intentToBuyGame == true)
                        {
                            intentToBuyGame = false;
                            state = GameState.MainGame;
                        }
                    }

                    for (int i = 0; i < 4; i++)
                    {
                        // Check to make sure the guide is not visible and the controller is a 360 
                        // controller before sign in.
                        if (Guide.IsVisible == false && IsAcceptablePad(i))
                        {
                            if (myGamePadStates[0, i].Buttons.A == ButtonState.Pressed
                                && myGamePadStates[1, i].Buttons.A == ButtonState.Released)
                            {
                                // Allow the player to sign in and make purchases.
                                GUIdismissed = false;
                                // Opens one sign-in pane limited to online profiles, then returns
                                // to the main game. The player has to press buy again after
                                // signing in.
                                Guide.ShowSignIn(1, true);
                                state = GameState.MainGame;
                            }
                        }

                        // Here IsAcceptablePad is tested last, so the button fields are read for
                        // any pad, connected or not, before the check. The result is the same as
                        // testing the pad first.
                        if (myGamePadStates[0, i].Buttons.B == ButtonState.Pressed
                               && myGamePadStates[1, i].Buttons.B == ButtonState.Released && IsAcceptablePad(i))
                        {
                            // Dismiss the GUI so the main game can be seen.
                            GUIdismissed = false;

                            // Play the control shift sound.
                            SpiralsSoundBank.PlayCue(controlShiftSound);

                            state = GameState.MainGame;
                        }
                    }
                    break;

                case GameState.NoMessagePowerInGame:

                    // Read Player Input and Move to Main Game.
                    for (int i = 0; i < 4; i++)
                    {
                        if (IsAcceptablePad(i))
                        {
                            if (myGamePadStates[0, i].Buttons.A == ButtonState.Pressed
                           && myGamePadStates[1, i].Buttons.A == ButtonState.Released)
                            {
                                if (Guide.IsVisible == false)
                                {
                                    // Dismiss the GUI so the main game can be seen.
                                    GUIdismissed = false;

                                    // Show a dialog box to sign in.
                                    Guide.ShowSignIn(1, true);
                                    state = GameState.MainGame;
                                }
                            }
                        }

                        if (IsAcceptablePad(i))
                        {
                            if (myGamePadStates[0, i].Buttons.B == ButtonState.Pressed
                            && myGamePadStates[1, i].Buttons.B == ButtonState.Released)
                            {
                                // Dismiss the GUI so the main game can be seen.
                                GUIdismissed = false;

                                // Play the control shift sound.
                                SpiralsSoundBank.PlayCue(controlShiftSound);

                                state = GameState.MainGame;
                            }
                        }
                    }
                    break;

                case GameState.Upsell:
                    // Read Player Input and Move to Main Game.

                    for (int i = 0; i < 4; i++)
                    {
                        if (IsAcceptablePad(i))
                        {
                            if (myGamePadStates[0, i].Buttons.A == ButtonState.Pressed
                                && myGamePadStates[1, i].Buttons.A == ButtonState.Released)
                            {
                                // Buy the product by verifying the gamer privileges first.
                                SignedInGamer currentGamer = Gamer.SignedInGamers[(PlayerIndex)i];

                                // Check to see that the controller is the active player.
                                if (currentGamer != null && currentGamer.Privileges.AllowPurchaseContent == true)
                                {
                                    // Check the guide is visible and the player has privileges
                                    // to purchase content.
                                    if (!Guide.IsVisible)
                                    {
                                        // Launch the marketplace.
                                        Guide.ShowMarketplace(currentGamer.PlayerIndex);
                                    }
                                    // This runs only when a purchasing profile exists. The failure
                                    // branch below leads to the sign-in dialog.
                                    state = GameState.MainGame;
                                }
                                else
                                {
                                    // Dismiss the GUI.
                                    GUIdismissed = false;

                                    // Play the control shift sound.
                                    SpiralsSoundBank.PlayCue(controlShiftSound);

                                    state = GameState.NoPurchasePowerInGame;
                                }
                            }
                        }

                        if (IsAcceptablePad(i))
                        {

                            if (myGamePadStates[0, i].Buttons.B == ButtonState.Pressed
                                && myGamePadStates[1, i].Buttons.B == ButtonState.Released)
                            {
                                // Dismiss the GUI.
                                GUIdismissed = false;

                                // Play the control shift sound.
                                SpiralsSoundBank.PlayCue(controlShiftSound);

                                state = GameState.MainGame;
                            }
                        }
                    }

                    break;

                case GameState.ExitGame:

                    for (int i = 0; i < 4; i++)
                    {
                        // Allow access to control interface.
                        if (IsAcceptablePad(i))
                        {
                            if (myGamePadStates[0, i].Buttons.A == ButtonState.Pressed)
                            {
                                if (myGamePadStates[1, i].Buttons.A == ButtonState.Released)
                                {
                                    // A fresh A press is required here, so the Back press that
                                    // opened this box cannot also confirm it.
                                    Exit();
                                }
                            }
                        }

                        if (IsAcceptablePad(i))
                        {
                            if (myGamePadStates[0, i].Buttons.B == ButtonState.Pressed)
                            {
                                if (myGamePadStates[1, i].Buttons.B == ButtonState.Released)
                                {
                                    GUIdismissed = false;
                                    state = GameState.MainGame;
                                }
                            }
                        }

                        // Check to see if this game is a trial, prompt the message
                        if (Guide.IsTrialMode == true && IsAcceptablePad(i))
                        {
                            // Buying from the exit box leaves the state at ExitGame when the
                            // marketplace opens, so the confirmation is still showing when the
                            // Guide closes.
                            if (myGamePadStates[0, i].Buttons.X == ButtonState.Pressed)
                            {
                                if (myGamePadStates[1, i].Buttons.X == ButtonState.Released)
                                {
                                    // Attempt to purchase the game for this player.
                                    SignedInGamer currentSignedGamer = Gamer.SignedInGamers[(PlayerIndex)i];

                                    // Check to see if the player has a valid signed in account and 
                                    // has purchase privileges.
                                    if (currentSignedGamer != null && currentSignedGamer.Privileges.AllowPurchaseContent == true)
                                    {
                                        // If this message is not showing, launch the marketplace
                                        // to allow this player to buy the game.
                                        if (!Guide.IsVisible)
                                        {
                                            // Launch the marketplace.
                                            Guide.ShowMarketplace(currentSignedGamer.PlayerIndex);
                                        }
                                    }
                                    else // Else load a dialog box explaining why the player cannot buy the game.
                                    {
                                        // Dismiss the GUI.
                                        GUIdismissed = false;

                                        state = GameState.NoPurchasePowerInGame;
                                    }
                                }
                            }
                        }
                    }
                    break;
            }

            // Copying the current row into the previous row has to be the last input step of
            // Update. Every edge check above compares the two rows, so doing it earlier would make
            // every press look like it was already held.
            for (int i = 0; i < 4; i++)
                myGamePadStates[1, i] = myGamePadStates[0, i];

            // The audio engine advances its cues and lets go of those that have ended.
            audio.Update();

            base.Update(gameTime);
        }

        /// <summary>
        /// Exactly one state block draws each frame, inside a single Begin/End pair. The spiral is
        /// drawn before the panels and dialogs so they sit on top of it.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // Draw your textures here!
            spriteBatch.Begin();

            if (state == GameState.GetPlayerInput)
            {
                // Draw the start background and touch to start button first.
                spriteBatch.Draw(startBackground, backgroundRectangle, Color.White);

                // Draw the intro video.
                if (introVideoPlayer.State != MediaState.Stopped)
                {
                    introVideoTexture = introVideoPlayer.GetTexture();                   
                }

                if (introVideoTexture != null)
                {
                    spriteBatch.Draw(introVideoTexture, introVideoRect, Color.White);
                }
                
                // Draw the startButtonObj.
                spriteBatch.Draw(startButtonObj.texture, startButtonObj.rectangle,
                    new Color(startButtonObj.color, startButtonObj.alpha));
            }

            if (state == GameState.TutorialMode)
            {
                // Draw the tutorial dialog box first.
                if (introVideoPlayer.State != MediaState.Stopped)
                {
                    introVideoTexture = introVideoPlayer.GetTexture();
                }

                if (introVideoTexture != null)
                {
                    spriteBatch.Draw(introVideoTexture, introVideoRect, Color.White);
                }
                spriteBatch.Draw(tutorialDialogueTexture, tutorialDialogue.rectangle, Color.White);
                
            }

            if (state == GameState.MainGame)
            {
                // Draw the graphics for the spirals.
                DrawLine();

                // Draw the graphics for the number windows.
                if (Guide.IsTrialMode)
                {
                    spriteBatch.Draw(mainGUIBottomTrial, mainGUIBottomObj.rectangle, Color.White);
                    spriteBatch.Draw(mainGUITopTrial, mainGUITopObj.rectangle, Color.White);
                    DrawNumberWindows();
                }
                else
                {
                    // Draw the left bottom GUI menu bar.
                    spriteBatch.Draw(mainGUIBottomObj.texture, mainGUIBottomObj.rectangle, Color.White);

                    // Draw the right top GUI menu bar.
                    spriteBatch.Draw(mainGUITop, mainGUITopObj.rectangle, Color.White);

                    // Draw the control numbers.
                    DrawNumberWindows();
                }
                
            }

            if (state == GameState.ScreenSaverMode)
            {
                // Draw the graphics for the spirals.
                DrawLine();

                // Draw the left bottom GUI menu bar.
                spriteBatch.Draw(mainGUIBottomObj.texture, mainGUIBottomObj.rectangle, Color.White);

                // Draw the right top GUI menu bar.
                spriteBatch.Draw(mainGUITopObj.texture, mainGUITopObj.rectangle, Color.White);

                // Draw the control numbers.
                DrawNumberWindows();

                // Draw the screen saver mode indicator.
                if (modeIndicator.IsActivated == true)
                {
                    spriteBatch.Draw(modeIndicatorTexture, modeIndicator.rectangle,
                        new Color(Color.White, modeIndicator.alpha));
                }
            }

            if (state == GameState.NoPurchasePowerInGame)
            {
                // Draw the graphics for the spirals.
                DrawLine();

                // Create the Rectangle for the dialog box.
                int offsetX = (int)(backgroundRectangle.Center.X - 0.5f * noPuchasePowerSigninBox.Width);
                int offsetY = (int)(backgroundRectangle.Center.Y - 0.5f * noPuchasePowerSigninBox.Height);
                Rectangle signInRectangle = new Rectangle(offsetX, offsetY,
                    noPuchasePowerSigninBox.Width, noPuchasePowerSigninBox.Height);

                // Draw the background assuming this is trial mode.
                spriteBatch.Draw(mainGUIBottomTrial, mainGUIBottomObj.rectangle, Color.Gray);
                spriteBatch.Draw(mainGUITopTrial, mainGUITopObj.rectangle, Color.Gray);
                DrawNumberWindows(Color.Gray);

                // Draw the dialog box on top.
                spriteBatch.Draw(noPuchasePowerSigninBox, signInRectangle, Color.White);

            }

            if (state == GameState.NoMessagePowerInGame)
            {
                // Draw the graphics for the spirals.
                DrawLine();

                // Create the Rectangle for the dialog box.
                int offsetX = (int)(backgroundRectangle.Center.X - 0.5f * noMessagePowerSigninBox.Width);
                int offsetY = (int)(backgroundRectangle.Center.Y - 0.5f * noMessagePowerSigninBox.Height);
                Rectangle signInRectangle = new Rectangle(offsetX, offsetY,
                    noMessagePowerSigninBox.Width, noMessagePowerSigninBox.Height);

                // Draw the background of the trial or of the full game.
                spriteBatch.Draw(Guide.IsTrialMode ? mainGUIBottomTrial : mainGUIBottom, mainGUIBottomObj.rectangle, Color.Gray);
                spriteBatch.Draw(Guide.IsTrialMode ? mainGUITopTrial : mainGUITop, mainGUITopObj.rectangle, Color.Gray);
                DrawNumberWindows(Color.Gray);

                // Draw the dialog box on top.
                spriteBatch.Draw(noMessagePowerSigninBox, signInRectangle, Color.White);
            }

            if (state == GameState.Upsell)
            {
                // Draw the graphics for the spirals.
                DrawLine();

                // Create the Rectangle for the dialog box.
                int offsetX = (int)(backgroundRectangle.Center.X - 0.5f * upsellScreen.Width);
                int offsetY = (int)(backgroundRectangle.Center.Y - 0.5f * upsellScreen.Height);
                Rectangle upsellRectangle = new Rectangle(offsetX, offsetY,
                    upsellScreen.Width, upsellScreen.Height);

                // Draw the background assuming this is trial mode.
                spriteBatch.Draw(mainGUIBottomTrial, mainGUIBottomObj.rectangle, Color.Gray);
                spriteBatch.Draw(mainGUITopTrial, mainGUITopObj.rectangle, Color.Gray);
                DrawNumberWindows(Color.Gray);

                // Draw the dialog box on top.
                spriteBatch.Draw(upsellScreen, upsellRectangle, Color.White);
            }

            if (state == GameState.ExitGame)
            {
                // Draw the graphics for the spirals.
                DrawLine();

                // Create the Rectangle for the dialog box.
                int offsetX = (int)(backgroundRectangle.Center.X - 0.5f * exitBox.Width);
                int offsetY = (int)(backgroundRectangle.Center.Y - 0.5f * exitBox.Height);
                Rectangle exitBoxRectangle = new Rectangle(offsetX, offsetY,
                    exitBox.Width, exitBox.Height);

                if (Guide.IsTrialMode)
                {
                    // Draw the background assuming this is trial mode.
                    spriteBatch.Draw(mainGUIBottomTrial, mainGUIBottomObj.rectangle, Color.Gray);
                    spriteBatch.Draw(mainGUITopTrial, mainGUITopObj.rectangle, Color.Gray);
                    DrawNumberWindows(Color.Gray);

                    // Draw the dialog box on top.
                    spriteBatch.Draw(exitBoxTrial, exitBoxRectangle, Color.White);
                }
                else
                {
                    // Draw the background for the full game.
                    spriteBatch.Draw(mainGUIBottomObj.texture, mainGUIBottomObj.rectangle, Color.Gray);
                    spriteBatch.Draw(mainGUITop, mainGUITopObj.rectangle, Color.Gray);
                    DrawNumberWindows(Color.Gray);

                    // Draw the dialog box on top.
                    spriteBatch.Draw(exitBox, exitBoxRectangle, Color.White);
                }
            }

            // Finish drawing.
            spriteBatch.End();

            // Always end with the base draw function.
            base.Draw(gameTime);
        }
        /// <summary>
        /// Centres each value string on its window by subtracting half the measured text size. The
        /// selected window is drawn in its own colour, red when selected.
        /// </summary>
        private void DrawNumberWindows()
        {
            for (int i = 0; i < GUIWindows.Length; i++)
            {
                spriteBatch.DrawString(gameFont, GUIWindows[i].controlValueString, new Vector2(
                    GUIWindows[i].rectangle.Center.X - gameFont.MeasureString(GUIWindows[i].controlValueString).X / 2,
                    GUIWindows[i].rectangle.Center.Y - gameFont.MeasureString(GUIWindows[i].controlValueString).Y / 2), GUIWindows[i].color);
            }
        }

        // Used at the start of the game to see if the player can actually buy the game.
        // If the player cannot buy the game, show a dialog box with an option to upgrade
        // and the player will be kicked back to the start splash.
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            // Make sure this player is signed in currently.
            SignedInGamer signedInGamer = Gamer.SignedInGamers[player];

            // If the gamer is no logger singed in return false.
            if (signedInGamer == null)
            {
                return false;
            }

            // Check to see if the player has login privileges.
            if (!signedInGamer.IsSignedInToLive)
            {
                return false;
            }

            return signedInGamer.Privileges.AllowPurchaseContent;
        }

        // This function is used to launch the marketplace window.
        private void BuyGame(PlayerIndex player)
        {
            // Check to see if the player has bought the game.
            if (!Guide.IsTrialMode)
            {
                // Dismiss the GUI.
                GUIdismissed = false;

                // Move the player to the main game.
                state = GameState.MainGame;
            }
            // If the Guide is not showing, allow the gamer to launch the marketplace window 
            // Launch the game buying window by passing in a valid PlayerIndex variable.
            if (CanPlayerBuyGame(player) && !Guide.IsVisible)
            {
                Guide.ShowMarketplace(player);
            }
            else if (!CanPlayerBuyGame(player))
            {
                intentToBuyGame = false;

                // Move the game state to no purchase in game power.
                state = GameState.NoPurchasePowerInGame;
            }
        }

        /// <summary>
        /// Draws the same centred values in one shared colour, used to dim the windows behind a
        /// dialog.
        /// </summary>
        private void DrawNumberWindows(Color windowColor)
        {
            for (int i = 0; i < GUIWindows.Length; i++)
            {
                spriteBatch.DrawString(gameFont, GUIWindows[i].controlValueString, new Vector2(
                    GUIWindows[i].rectangle.Center.X - gameFont.MeasureString(GUIWindows[i].controlValueString).X / 2,
                    GUIWindows[i].rectangle.Center.Y - gameFont.MeasureString(GUIWindows[i].controlValueString).Y / 2), 
                    windowColor);
            }
        }

        /// <summary>
        /// Raises the selected window by one, stopping at 9, and refreshes the shown string. Only
        /// one window is ever selected, so one value changes.
        /// </summary>
        private void UpdateControlValueUp()
        {
            for (int i = 0; i < GUIWindows.Length; i++)
            {
                if (GUIWindows[i].isSelected)
                {
                    GUIWindows[i].controlValueInt = MathHelper.Clamp(GUIWindows[i].controlValueInt + 1, 0, 9);
                    GUIWindows[i].controlValueString = String.Format("{0}", GUIWindows[i].controlValueInt);
                }
            }
        }

        /// <summary>
        /// Lowers the selected window by one, stopping at 0, and refreshes the shown string.
        /// </summary>
        private void UpdateControlValueDown()
        {
            for (int i = 0; i < GUIWindows.Length; i++)
            {
                if (GUIWindows[i].isSelected)
                {
                    GUIWindows[i].controlValueInt = MathHelper.Clamp(GUIWindows[i].controlValueInt - 1, 0, 9);
                    GUIWindows[i].controlValueString = String.Format("{0}", GUIWindows[i].controlValueInt);
                }
            }
        }

        // SwapSelected replaces the boolean indicator from one control variable to the next on the MainGame screen.
        private void SwapSelected(int selectorValue)
        {
            for (int i = 0; i < GUIWindows.Length; i++)
            {
                if (i == selectorValue)
                {
                    GUIWindows[i].color = Color.Red;
                    GUIWindows[i].isSelected = true;
                }
                else
                {
                    GUIWindows[i].color = Color.White;
                    GUIWindows[i].isSelected = false;
                }
            }
        }

        /// <summary>
        /// Builds a fresh SpiralData from the chosen parameters and makes it the only active
        /// spiral. From the next Update on, UpdateSpiralLine adds one particle per frame until the
        /// spiral leaves the right edge.
        /// </summary>
        private void AddNewSpiral(Vector2 spawnPos, int colorBands, int colorInterval, float amplitudeX, float amplitudeY, 
            float angleMultiplierX, float angleMultiplierY, float particleScale, bool randomness, Texture2D loadedTexture, GameTime gameTime)
        {
            // Create a spiral object to pass along to UpdateLine.
            SpiralData spiral = new SpiralData();

            // Overload a structure with a supplied value.
            spiral.Texture = loadedTexture;
            // One more colour than colorBands. A setting of 0 gives a single colour, and
            // UpdateSpiralLine then gives every particle its own random colour instead of banding.
            spiral.ColorBands = new Color[colorBands + 1];
            for (int i = 0; i < spiral.ColorBands.Length; i++)
            {
                spiral.ColorBands[i] = GetRandomColor();
            }
            spiral.IsDrawing = true;
            spiral.IsComplete = false;
            spiral.OrginalPosition = spawnPos;
            spiral.Position = spiral.OrginalPosition;
            spiral.BirthTime = (float)gameTime.TotalGameTime.TotalMilliseconds;
            spiral.Scaling = particleScale;


            // Band i starts at frame count i * colorInterval. With colorBands 3 and colorInterval
            // 4, the starts are [0, 4, 8, 12].
            spiral.ColorBandDuration = new int[spiral.ColorBands.Length];
            for (int i = 0; i < spiral.ColorBandDuration.Length; i++)
            {
                spiral.ColorBandDuration[i] = (i * colorInterval);
            }

            // The counter starts one frame before the second band's start, so the first
            // GetBandedColor call lands exactly on it. In the [0, 4, 8, 12] example it starts at
            // 3, and the first particle takes colour 1.
            if (spiral.ColorBands.Length > 1)
            {
                colorDurationCounter = spiral.ColorBandDuration[1] - 1;
            }
            else
            {
                colorDurationCounter = 0;
            }

            spiral.AmplitudeX = amplitudeX;
            spiral.AmplitudeY = amplitudeY;
            spiral.AngleMultiplierX = angleMultiplierX;
            spiral.AngleMultiplierY = angleMultiplierY;
            spiral.ParticleIsRandom = randomness;

            // Set the current spiral to an empty state before giving it a new value.
            spiralObject = new SpiralData();
            // Replacing the reference switches UpdateSpiralLine and DrawLine to the new spiral in
            // one step. The earlier assignment is overwritten at once.
            spiralObject = spiral;
        }

        /// <summary>
        /// Runs before the state switch on every Update while a spiral is drawing, so the spiral
        /// keeps growing behind the dialog states and in screen-saver mode.
        /// </summary>
        private void UpdateSpiralLine(GameTime gameTime)
        {
        
            float currentTime = (float)gameTime.TotalGameTime.TotalMilliseconds;

            // Calculate parameterization.
            float particleAge = currentTime - spiralObject.BirthTime;


            // Update spiral position.
            spiralObject.Position.Y += spiralObject.AmplitudeX * particleAge * (float)
                Math.Cos(spiralObject.AngleMultiplierX * particleAge);
            spiralObject.Position.X += spiralObject.AmplitudeY * particleAge * (float)
                Math.Sin(spiralObject.AngleMultiplierY * particleAge);

            // Reached the end of the spiral?
            if (spiralObject.Position.X > graphics.PreferredBackBufferWidth + 100)
            {
                spiralObject.IsDrawing = false;
            }

            particle.Position = new Vector2(spiralObject.Position.X, spiralObject.Position.Y);

            // Update the color banding depending on the input size.
            if (spiralObject.ColorBands.Length == 1)
            {
                particle.Color = GetRandomColor();
            }
            else
            {
                particle.Color = GetBandedColor(spiralObject.ColorBandDuration, spiralObject.ColorBands);
            }

            // Particles laid down later are drawn larger. After 10 seconds the added scale is
            // 10000 * 0.000005 = 0.05.
            particle.Scaling = spiralObject.Scaling + (particleAge * 0.000005f);

            // Offset particle if the object designates it as a random movement object.
            if (spiralObject.ParticleIsRandom)
            {
                // Next(10) returns 0 to 9, so the jitter is -5 to +4 pixels on each axis. Both
                // callers pass randomness as false.
                particle.Position.X += (randomizer.Next(10) - 5);
                particle.Position.Y += (randomizer.Next(10) - 5);
            }

            // Calculate rotation relative to the background rectangle center which is
            // fixed for this program.
            particle.Rotation = Math.Atan2(particle.Position.Y - backgroundRectangle.Center.Y,
                particle.Position.X - backgroundRectangle.Center.X);

            // Add new particle object to a vectex buffer.
            particleList.Add(particle);
        }

        // Simple function to play the spirals sound.
        private void PlaySpiralSound()
        {
            // Create a random function to modify the spiral sound pitch with each 
            // execution.
            Random randomizer = new Random();
            float spiralPitch = randomizer.Next(-10, 10) * 0.1f;
            Random randomizer2 = new Random();
            float spiralPan = randomizer2.Next(-10, 10) * 0.1f;
            spiralSoundEffect.Play(1.0f, spiralPitch, spiralPan);
        }

        // Method for generating random colors from three random channel values.
        private Color GetRandomColor()
        {
            // Randomize the entire vector.
            Vector3 randomColorVector = new Vector3((float)randomizer.NextDouble(),
                (float)randomizer.NextDouble(), (float)randomizer.NextDouble());

            // Build the color from the randomized vector.
            return new Color(randomColorVector);
        }

        // Method for setting a color band with input values.
        // Inputs are a time duration in the form of an int array and an
        // array of colors specified as params.
        private Color GetBandedColor(int[] colorDuration, params Color[] color)
        {
            colorDurationCounter++;

            int maxDuration = color.Length - 1;
            // The wrap compares for equality only. This holds while each call raises the counter
            // by one and the counter starts below the last start value, as AddNewSpiral arranges.
            if (colorDurationCounter == colorDuration[maxDuration])
            {
                colorDurationCounter = colorDuration[0];
            }

            for (int i = 0; i < color.Length; i++)
            {
                if (colorDurationCounter == colorDuration[i])
                {
                    colorBandColor = color[i];
                }
            }

            return colorBandColor;
        }

        // Reference the spiral data object to draw a line that is uniquely identified very
        // the attributes for the spiral.
        private void DrawLine()
        {
            // Every stored particle is redrawn each frame with the current spiral's texture. The
            // list has to be cleared whenever the texture is replaced, as both spawn paths do.
            for (int i = 0; i < particleList.Count; i++)
            {
                // Origin (40, 35) is the pivot inside the line texture that is placed on the
                // particle position. The last argument is the layer depth.
                spriteBatch.Draw(spiralObject.Texture, particleList[i].Position, null, particleList[i].Color,
                    (float)particleList[i].Rotation, new Vector2(40, 35), particleList[i].Scaling, SpriteEffects.None, 1);
            }

        }

        /// <summary>
        /// A pad counts only if it is connected in this frame's snapshot and is not a guitar or
        /// alternate guitar. This keeps guitar controllers out of every menu and control.
        /// </summary>
        private bool IsAcceptablePad(int index)
        {
            if (myGamePadStates[0, index].IsConnected)
            {
                // Capabilities are read live from the pad, while the connection flag comes from
                // the snapshot taken at the top of Update.
                GamePadCapabilities thisGamePad = GamePad.GetCapabilities((PlayerIndex)index);
                if (thisGamePad.GamePadType != GamePadType.Guitar &&
                    GamePad.GetCapabilities((PlayerIndex)index).GamePadType != GamePadType.AlternateGuitar)
                {
                    return true;
                }

            }
            return false;
        }
    }
}
