/*
 * Runs a Poker Squares card game on the XNA Game loop. It has menus built from animated blades, a
 * player selection screen for up to four human or computer players, 5 by 5 card placement hands,
 * animated score resolution, high score tables and an algorithm benchmark. Update samples input
 * once per frame and calls the update method for the current GameState, Draw calls the matching
 * draw method, and setGameState runs each screen's entry actions before switching. Dialogs queue
 * in messagesToShow, and while one is queued it blocks screen updates and is drawn on top. Worker
 * threads load content, load and save data, and run the benchmark, sharing static fields and that
 * queue.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

using System.Xml.Serialization;
using System.IO;

using System.Threading;

using System.Collections.Generic;

namespace PokerSquares
{
    public class PokerSquaresGame : Game
    {
        /// <summary>
        /// Shown as the value of the last credits blade.
        /// </summary>
        private static string VERSION_STRING = "1.4";

        /// <summary>
        /// The layout grid is N_COLS columns by N_ROWS rows of COLUMN_WIDTH by ROW_HEIGHT cells,
        /// starting at the SAFE_X, SAFE_Y corner. getCentreX, getCentreY and the full-width panels
        /// are derived from it. With the values set in computeDisplayConstants the grid is 14 * 73
        /// = 1022 pixels wide and 6 * 91 = 546 pixels tall.
        /// </summary>
        private static int N_COLS = 14;
        private static int N_ROWS = 6;

        /// <summary>
        /// These starting values of SAFE_X, SAFE_Y, COLUMN_WIDTH, ROW_HEIGHT, CARD_WIDTH and
        /// CARD_HEIGHT are replaced by computeDisplayConstants at the start of LoadContent, so
        /// on-screen positions use the replaced values.
        /// </summary>
        private static int SAFE_X = 60;
        private static int SAFE_Y = 60;

        private static int COLUMN_WIDTH = 80;
        private static int ROW_HEIGHT = 100;

        /// <summary>
        /// A card is a little smaller than a cell, so cards placed one COLUMN_WIDTH or ROW_HEIGHT
        /// apart leave a gap. After computeDisplayConstants a card is 63 by 81 inside a 73 by 91
        /// cell.
        /// </summary>
        private static int CARD_WIDTH = 66;
        private static int CARD_HEIGHT = 86;

        /// <summary>
        /// drawGamerPic uses the width for both sides of the picture, which works because width and
        /// height are equal.
        /// </summary>
        private static int GAMER_PICTURE_WIDTH = 64;
        private static int GAMER_PICTURE_HEIGHT = 64;

        /// <summary>
        /// Evaluated once from the starting COLUMN_WIDTH of 80, so it is 80 / 3 = 26 pixels.
        /// computeDisplayConstants does not recompute it.
        /// </summary>
        private static int TIMER_BAR_WIDTH = (COLUMN_WIDTH / 3);

        /// <summary>
        /// Horizontal shift applied to a single player's grid, avatar and prompts.
        /// computeDisplayConstants sets it to (int)(73 * 3.5) = 255.
        /// </summary>
        private static int SOLO_OFFSET_X = 0;

        /// <summary>
        /// Minimum width of the gold score boxes, so short and long totals get boxes of the same
        /// width.
        /// </summary>
        private static int SCORE_WIDTH = 60;

        /// <summary>
        /// The chosen storage device is shared by the load and save paths. It is null until the
        /// device selector returns one, and once set it is reused while it stays connected.
        /// </summary>
        static StorageDevice storageDevice = null;
        /// <summary>
        /// Set only when a device is found connected. Update clears it when it reports a
        /// disconnection, so that warning appears once.
        /// </summary>
        static Boolean storageDeviceWasConnected = false;
        static String STORAGE_TITLE = "PokerSquares";
        /// <summary>
        /// Shared by the menus, the gameplay and the worker threads. A successful load replaces the
        /// whole object with the one read from disk.
        /// </summary>
        public static Settings settings = new Settings();
        static String SETTINGS_FILE_NAME = "settings.xml";
        /// <summary>
        /// Both save flags become true only inside loadSettingsAndHighScoresRun, after the read
        /// step for that file has passed. Until then the save methods return without writing
        /// anything.
        /// </summary>
        static Boolean saveSettingsToDisk = false;
        static String HIGH_SCORE_FILE_NAME = "highscorestables.xml";
        static Boolean saveHighScoresToDisk = false;

        /// <summary>
        /// Marks that Update has started the music in trial mode. The storage load path, which
        /// starts the music otherwise, is not taken in trial mode.
        /// </summary>
        static Boolean startedSound = false;




        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        SpriteFont spriteFont;

        /// <summary>
        /// A 1 by 1 white texture created in loadContentRun. Stretched and tinted, it draws the
        /// solid rectangles: panel fills, score boxes, timer bars and the grey overlay.
        /// </summary>
        static Texture2D t2dWhite;

        static Texture2D t2dSpades, t2dHearts, t2dDiamonds, t2dClubs;
        /// <summary>
        /// Indexed by card number minus one, so 0 is the ace and 12 is the king.
        /// </summary>
        static Texture2D[] t2dCardNumbers;
        static Texture2D t2dCardFace, t2dCardSpace, t2dCardGlow;

        /// <summary>
        /// Indexed by the integer value of ComputerLevel, from Easiest at 0 to Hardest at 4.
        /// </summary>
        static Texture2D[] t2dAIGamerPics;
        static Texture2D t2dUnknownGamerPic;

        /// <summary>
        /// Holds the 3, 2 and 1 textures in that order. getCountDownLight picks one according to
        /// which third of the count down has elapsed.
        /// </summary>
        static Texture2D[] t2dCountDownNumbers;

        /// <summary>
        /// The count down texture drawn in the previous frame. drawPlayingScreen beeps when the
        /// newly chosen texture differs. The field is static and never reset, so it carries over
        /// from one card to the next.
        /// </summary>
        static Texture2D t2dLastCountDownNumber;

        static Texture2D t2dPlayingArea;

        static Texture2D t2dTitle, t2dTitleBlade, t2dCommonBackground;

        static Texture2D t2dFlagUK, t2dFlagUSA;

        static Texture2D t2dButtonA, t2dButtonB, t2dButtonX, t2dButtonY;
        static Texture2D t2dLeftTrigger, t2dRightTrigger;
        static Texture2D t2dLeftButton, t2dRightButton;
        static Texture2D t2dDPad;
        static Texture2D t2dStart;

        static Texture2D t2dBorderBottom, t2dBorderBottomLeft, t2dBorderLeft;
        static Texture2D t2dBorderTopLeft, t2dBorderTop, t2dBorderTopRight;
        static Texture2D t2dBorderRight, t2dBorderBottomRight;

        /// <summary>
        /// Thirty-two floating suit symbols, eight per suit. They are updated and drawn behind
        /// every screen, including the loading screen.
        /// </summary>
        static MenuBackgroundItem[] menuBackgroundItems;

        /// <summary>
        /// Four player slots filled from index 0 with no gaps. Joining takes slot nPlayers() and
        /// undo clears the highest filled slot, so the player count is also the next free index.
        /// Slot 0 always holds a human, because a computer player can only be added once a player
        /// exists.
        /// </summary>
        static Player[] players;

        /// <summary>
        /// Fifty-two slots filled by initialiseDeck. A dealt card's slot is set to null so the card
        /// cannot be dealt again in the same hand.
        /// </summary>
        Card[] deck;
        Card currentCard;

        /// <summary>
        /// Trial games deal a fixed sequence. On each draw the step is raised by 3 and added to
        /// trialGameCardIndex modulo 52. initialiseDeck resets both values, so every trial hand
        /// repeats the same cards.
        /// </summary>
        int trialGameCardDelta = 7;
        int trialGameCardIndex;
        /// <summary>
        /// Makes the trial dealing notice appear once per run.
        /// </summary>
        bool toldUserOfTrialDealing = false;

        Random random;

        InputStates inputStates;

        /// <summary>
        /// The modal dialog queue. Index 0 is shown and, if it has a continue button, A removes it.
        /// Entries inserted at the front show at once; entries added at the end wait for the
        /// earlier ones. Update, the dialog drawing in Draw and the worker threads lock it.
        /// </summary>
        List<DialogMessage> messagesToShow = new List<DialogMessage>();

        /// <summary>
        /// Shared with the save thread, which serializes it, and replaced whole by the load thread.
        /// </summary>
        static HighScoreTables highScoreTables;

        /// <summary>
        /// Filters for the high scores screen: period, scoring system and speed. setGameState
        /// copies the current settings into them on entry, and the trigger and shoulder buttons
        /// cycle them.
        /// </summary>
        HighScoreTime highScoreTime;
        ScoringSystem highScoreSS;
        Int32 highScoreSpeed;


        /// <summary>
        /// Selects which update and draw methods run. Change it only through setGameState, so that
        /// the entry actions run.
        /// </summary>
        GameState gameState;

        /// <summary>
        /// The sub-state within PlayingScreen. It moves through CountDown and Playing for each
        /// card, then after the last card through ScoresMoving, ScoresResolving, DifferenceMoving
        /// and WaitingForA.
        /// </summary>
        PlayingScreenState playingScreenState;

        /// <summary>
        /// The selected main menu entry. Its integer value indexes mainBlades, and it stays set
        /// while a sub screen is open, so that blade is drawn as the sub screen's title.
        /// </summary>
        MainMenuOption mainMenuOption;

        /// <summary>
        /// Each blade array is built in loadContentRun, in the order of the integer values of its
        /// option enum, which are used as indices.
        /// </summary>
        MenuOptionBlade[] mainBlades;
        MenuOptionBlade[] optionBlades;
        MenuOptionBlade[] creditBlades;
        MenuOptionBlade[] exitBlades;

        OptionMenuOption optionMenuOption;

        /// <summary>
        /// Animation state of each menu. The update methods advance it by polling blade positions.
        /// </summary>
        MainMenuState mainMenuState;
        SubscreenMenuState optionMenuState;
        SubscreenMenuState creditMenuState;
        SubscreenMenuState exitMenuState;
        GameTypeMenuState gameTypeMenuState;

        /// <summary>
        /// Alpha of the player selection screen. It counts down from 255 by 4 per update while
        /// fading into a game.
        /// </summary>
        Int32 gameTypeFade;

        /// <summary>
        /// Milliseconds since the current count down or turn began. It is accumulated in
        /// updatePlayingScreen from game time, and paused frames return before adding to it.
        /// </summary>
        double elapsedTimeMS;

        /// <summary>
        /// Real-time milliseconds during which the loading splash is shown. In that time Update
        /// does only background and sound work.
        /// </summary>
        int splashtimeMS = 5000;
        /// <summary>
        /// The remaining-time fraction at which the next timer tick sounds. It steps through 0.5,
        /// 0.4, 0.3, 0.2 and 0.1, then to a value the bar never reaches.
        /// </summary>
        double nextTickPercentage = 0.5;

        /// <summary>
        /// The state to resume when B is pressed on the pause screen.
        /// </summary>
        GameState pauseReturnGameState;

        /// <summary>
        /// One moving score per player slot, null for empty slots. nextCard creates them at the end
        /// of a multiplayer hand.
        /// </summary>
        MovingScore[] movingScores;

        /// <summary>
        /// Set by LoadContent before the loader thread starts and cleared by that thread as its
        /// last step. Update and Draw skip every screen that needs the later assets while it is
        /// true. Being volatile, the loader's write is seen by the main thread.
        /// </summary>
        volatile Boolean isLoadingContent = false;

        /// <summary>
        /// Makes Update start the first settings and high score load only once.
        /// </summary>
        Boolean initialLoadAttempted = false;

        /// <summary>
        /// Pages on the how-to-play screen run from 1 to this count.
        /// </summary>
        Int32 HELP_PAGES_COUNT = 5;

        Int32 helpPage;

        /// <summary>
        /// The count of update steps between ticks of the moving-number sound. See
        /// playMovingNumbersSound.
        /// </summary>
        Int32 MOVING_NUMBERS_COUNT = 10;
        Int32 movingNumbers;

        /// <summary>
        /// The benchmark thread that setGameState starts on entering AlgorithmScreen. It loops
        /// until it is aborted.
        /// </summary>
        Thread algorithmThread;
        /// <summary>
        /// Written by the benchmark thread and read by drawAlgorithmScreen. It stays null until the
        /// benchmark has started.
        /// </summary>
        volatile AlgorithmScore[] algorithmScores;
        volatile Hand[] algorithmHands;

        /// <summary>
        /// Requests a 1280 by 720 back buffer. With the layout constants, getCentreX comes out at
        /// 640, the middle of this width.
        /// </summary>
        public PokerSquaresGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
        }

        /// <summary>
        /// Allocates the fixed-size arrays and sets the first screen before LoadContent runs. This
        /// covers four player and moving-score slots, a 52-card deck, 32 background items, and
        /// texture arrays for 13 card numbers, 5 computer avatars and 3 count down numbers.
        /// </summary>
        protected override void Initialize()
        {
            this.random = new Random();
            players = new Player[4];
            this.movingScores = new MovingScore[4];

            this.deck = new Card[52];

            // The menu opens on the main screen, with Play and the computer level option selected.
            gameState = GameState.MainMenuScreen;
            mainMenuOption = MainMenuOption.Play;
            optionMenuOption = OptionMenuOption.ComputerLevel;

            this.gameTypeFade = 255;

            menuBackgroundItems = new MenuBackgroundItem[32];

            highScoreTables = new HighScoreTables();

            t2dCardNumbers = new Texture2D[13];
            t2dAIGamerPics = new Texture2D[5];
            t2dCountDownNumbers = new Texture2D[3];

            this.inputStates = new InputStates();

            // The Guide and SignedInGamer calls used elsewhere rely on the gamer services
            // component registered here.
            Components.Add(new GamerServicesComponent(this));
            base.Initialize();
        }

        /// <summary>
        /// Loads synchronously only what the splash screen draws: the font, background, title and
        /// suit overlays. It also creates the background items, then hands the remaining assets to
        /// loadContentRun on a new thread so the first frames appear at once.
        /// </summary>
        protected override void LoadContent()
        {
            SoundManager.Initialize();

            // Sets the layout values before anything below reads them.
            this.computeDisplayConstants();

            spriteBatch = new SpriteBatch(GraphicsDevice);

            this.spriteFont = Content.Load<SpriteFont>("fonts\\SpriteFontLarge");

            t2dCommonBackground = Content.Load<Texture2D>("title\\titlebg");
            t2dTitle = Content.Load<Texture2D>("title\\titleblade");
            t2dSpades = Content.Load<Texture2D>("cards\\spadeoverlay");
            t2dHearts = Content.Load<Texture2D>("cards\\heartoverlay");
            t2dDiamonds = Content.Load<Texture2D>("cards\\diamondoverlay");
            t2dClubs = Content.Load<Texture2D>("cards\\cluboverlay");

            int width = GraphicsDevice.Viewport.Width;
            int height = GraphicsDevice.Viewport.Height;
            // Each pass fills slots i, i + 8, i + 16 and i + 24. For i = 3 the spade, heart,
            // diamond and club items land at 3, 11, 19 and 27. Hearts and diamonds are tinted red,
            // spades and clubs black.
            for (int i = 0; i < 8; i++)
            {
                menuBackgroundItems[i] = new MenuBackgroundItem(t2dSpades, width, height, Color.Black);
                menuBackgroundItems[i + 8] = new MenuBackgroundItem(t2dHearts, width, height, Color.Red);
                menuBackgroundItems[i + 16] = new MenuBackgroundItem(t2dDiamonds, width, height, Color.Red);
                menuBackgroundItems[i + 24] = new MenuBackgroundItem(t2dClubs, width, height, Color.Black);
            }

            // Raised before the thread starts, so the first Update and Draw already see loading in
            // progress.
            this.isLoadingContent = true;

            new Thread(loadContentRun).Start();
        }

        /// <summary>
        /// Runs on the loader thread. It creates the white texture, loads the remaining textures
        /// and builds all four blade arrays, then clears isLoadingContent. Until that flag is
        /// cleared, Update and Draw skip the screens that use these objects.
        /// </summary>
        private void loadContentRun()
        {
            t2dWhite = new Texture2D(GraphicsDevice, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
            t2dWhite.SetData(new Color[] {Color.White});

            // The array index is the card number minus one, matching the c.number - 1 lookup in
            // drawCardAtXY.
            t2dCardNumbers[0] = Content.Load<Texture2D>("cards\\cardnumbers\\A");
            t2dCardNumbers[1] = Content.Load<Texture2D>("cards\\cardnumbers\\2");
            t2dCardNumbers[2] = Content.Load<Texture2D>("cards\\cardnumbers\\3");
            t2dCardNumbers[3] = Content.Load<Texture2D>("cards\\cardnumbers\\4");
            t2dCardNumbers[4] = Content.Load<Texture2D>("cards\\cardnumbers\\5");
            t2dCardNumbers[5] = Content.Load<Texture2D>("cards\\cardnumbers\\6");
            t2dCardNumbers[6] = Content.Load<Texture2D>("cards\\cardnumbers\\7");
            t2dCardNumbers[7] = Content.Load<Texture2D>("cards\\cardnumbers\\8");
            t2dCardNumbers[8] = Content.Load<Texture2D>("cards\\cardnumbers\\9");
            t2dCardNumbers[9] = Content.Load<Texture2D>("cards\\cardnumbers\\10");
            t2dCardNumbers[10] = Content.Load<Texture2D>("cards\\cardnumbers\\J");
            t2dCardNumbers[11] = Content.Load<Texture2D>("cards\\cardnumbers\\Q");
            t2dCardNumbers[12] = Content.Load<Texture2D>("cards\\cardnumbers\\K");

            t2dCardFace = Content.Load<Texture2D>("cards\\cardblank");
            t2dCardSpace = Content.Load<Texture2D>("cards\\cardbase");
            t2dCardGlow = Content.Load<Texture2D>("game\\glow");

            t2dPlayingArea = Content.Load<Texture2D>("game\\playarea");

            // The order matches ComputerLevel from Easiest to Hardest.
            t2dAIGamerPics[0] = Content.Load<Texture2D>("avatars\\1veryeasy");
            t2dAIGamerPics[1] = Content.Load<Texture2D>("avatars\\2easy");
            t2dAIGamerPics[2] = Content.Load<Texture2D>("avatars\\3medium");
            t2dAIGamerPics[3] = Content.Load<Texture2D>("avatars\\4hard");
            t2dAIGamerPics[4] = Content.Load<Texture2D>("avatars\\5veryhard");

            t2dUnknownGamerPic = Content.Load<Texture2D>("avatars\\0unknown");

            // Index 0 is the 3, shown first, and index 2 is the 1, shown last. See
            // getCountDownLight.
            t2dCountDownNumbers[0] = Content.Load<Texture2D>("game\\3");
            t2dCountDownNumbers[1] = Content.Load<Texture2D>("game\\2");
            t2dCountDownNumbers[2] = Content.Load<Texture2D>("game\\1");

            t2dTitleBlade = Content.Load<Texture2D>("title\\blade");

            this.mainBlades = new MenuOptionBlade[6];
            // One blade per main menu option, with its text from mainMenuOption2Text. Each blade
            // starts its return animation, and the menu waits in OtherBladesReturning until the
            // animation finishes.
            for (int i = 0; i <= 5; i++)
            {
                this.mainBlades[i] = new MenuOptionBlade(this.bladePosition(i), null, this.mainMenuOption2Text((MainMenuOption)i), t2dTitleBlade, true);
                this.mainBlades[i].returnFromRetract();
            }
            // Blade 0 is Play, the starting mainMenuOption. The wrap logic in updateMainMenuScreen
            // treats option 0 as the first entry.
            this.mainBlades[0].select();
            this.mainMenuState = MainMenuState.OtherBladesReturning;

            this.optionBlades = new MenuOptionBlade[7];
            // The order must match the OptionMenuOption values, which index these blades.
            // setGameState replaces the placeholder text through setOptionBladesText before the
            // options screen is drawn.
            this.optionBlades[0] = new MenuOptionBlade(this.bladePosition(0), "A.I.", "TO SET", t2dTitleBlade, true);
            this.optionBlades[1] = new MenuOptionBlade(this.bladePosition(1), "Scoring System", "TO SET", t2dTitleBlade, true);
            this.optionBlades[2] = new MenuOptionBlade(this.bladePosition(2), "Speed Game", "TO SET", t2dTitleBlade, true);
            this.optionBlades[3] = new MenuOptionBlade(this.bladePosition(3), "Count Down", "TO SET", t2dTitleBlade, true);
            this.optionBlades[4] = new MenuOptionBlade(this.bladePosition(4), "Music Level", "TO SET", t2dTitleBlade, true);
            this.optionBlades[5] = new MenuOptionBlade(this.bladePosition(5), "Sound FX Level", "TO SET", t2dTitleBlade, true);
            this.optionBlades[6] = new MenuOptionBlade(this.bladePosition(6), "Win Score", "TO SET", t2dTitleBlade, true);
            this.optionBlades[0].select();

            this.creditBlades = new MenuOptionBlade[6];
            this.creditBlades[0] = new MenuOptionBlade(this.bladePosition(0), "Programming", "Alex R. Morgan", t2dTitleBlade, true);
            // Every credit blade is selected, and the credits screen has no up or down handling,
            // so the selection never changes.
            this.creditBlades[0].select();
            this.creditBlades[1] = new MenuOptionBlade(this.bladePosition(1), "Graphics", "Sam Morgan", t2dTitleBlade, true);
            this.creditBlades[1].select();
            this.creditBlades[2] = new MenuOptionBlade(this.bladePosition(2), "Music", "Grieg", t2dTitleBlade, true);
            this.creditBlades[2].select();
            this.creditBlades[3] = new MenuOptionBlade(this.bladePosition(3), "Played By", "Alex R. Morgan", t2dTitleBlade, true);
            this.creditBlades[3].select();

            this.creditBlades[4] = new MenuOptionBlade(this.bladePosition(4), "Email", "contact@studio.example", t2dTitleBlade, true);
            this.creditBlades[4].select();

            this.creditBlades[5] = new MenuOptionBlade(this.bladePosition(5), "Version", VERSION_STRING, t2dTitleBlade, true);
            this.creditBlades[5].select();

            this.exitBlades = new MenuOptionBlade[2];
            // Back is selected first, so pressing A straight away returns to the menu rather than
            // exiting.
            this.exitBlades[0] = new MenuOptionBlade(this.bladePosition(0), null, "Back", t2dTitleBlade, true);
            this.exitBlades[1] = new MenuOptionBlade(this.bladePosition(1), null, "Confirm Exit", t2dTitleBlade, true);
            this.exitBlades[0].select();

            t2dFlagUK = Content.Load<Texture2D>("flags\\ukflag");
            t2dFlagUSA = Content.Load<Texture2D>("flags\\usaflag");

            t2dButtonA = Content.Load<Texture2D>("controller\\xboxControllerButtonA");
            t2dButtonB = Content.Load<Texture2D>("controller\\xboxControllerButtonB");
            t2dButtonX = Content.Load<Texture2D>("controller\\xboxControllerButtonX");
            t2dButtonY = Content.Load<Texture2D>("controller\\xboxControllerButtonY");
            t2dLeftTrigger = Content.Load<Texture2D>("controller\\xboxControllerLeftTrigger");
            t2dRightTrigger = Content.Load<Texture2D>("controller\\xboxControllerRightTrigger");
            t2dLeftButton = Content.Load<Texture2D>("controller\\xboxControllerLeftShoulderMine");
            t2dRightButton = Content.Load<Texture2D>("controller\\xboxControllerRightShoulderMine");
            t2dDPad = Content.Load<Texture2D>("controller\\xboxControllerDPad");
            t2dStart = Content.Load<Texture2D>("controller\\xboxControllerStart");

            t2dBorderBottom = Content.Load<Texture2D>("borders\\bottom");
            t2dBorderBottomLeft = Content.Load<Texture2D>("borders\\bottomleft");
            t2dBorderLeft = Content.Load<Texture2D>("borders\\left");
            t2dBorderTopLeft = Content.Load<Texture2D>("borders\\topleft");
            t2dBorderTop = Content.Load<Texture2D>("borders\\top");
            t2dBorderTopRight = Content.Load<Texture2D>("borders\\topright");
            t2dBorderRight = Content.Load<Texture2D>("borders\\right");
            t2dBorderBottomRight = Content.Load<Texture2D>("borders\\bottomright");

            // Cleared last, so the main thread starts using these objects only after all of them
            // are built.
            isLoadingContent = false;
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Runs every frame. Background items and sound always update, but the screen logic waits
        /// until loading has finished and the splash time has passed. While a dialog is queued,
        /// only A on that dialog is handled; otherwise the update method for gameState runs.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Trial mode has no storage load, and that load is what starts the music in other
            // cases, so the music starts here once content has loaded.
            if (!isLoadingContent && Guide.IsTrialMode && !startedSound)
            {
                setSoundLevelsPlayMusic();
                startedSound = true;
            }

            // The load and save threads insert and remove messages too, so the frame's reads and
            // changes of the message list hold its lock.
            lock (this.messagesToShow)
            {
                // Detects a storage device that was connected and no longer is. It puts the
                // warning in front of any other dialog and clears the flag, so the disconnection
                // is reported once.
                if (storageDevice != null && storageDeviceWasConnected && !storageDevice.IsConnected)
                {
                    this.messagesToShow.Insert(0, new DialogMessage("Storage Device Disconnected!", " Game Saves are Disabled!", true, Sound.NotAllowed));
                    storageDeviceWasConnected = false;
                }

                if (!isLoadingContent)
                {
                    // Uses the same splash condition as Draw, so no input is read while the
                    // loading screen shows.
                    if (gameTime.TotalRealTime.TotalMilliseconds >= this.splashtimeMS)
                    {
                        // The first load may open the storage selector through the Guide, so it
                        // waits until the Guide is not on screen. It is not attempted in trial
                        // mode.
                        if (!initialLoadAttempted && !Guide.IsTrialMode && !Guide.IsVisible)
                        {
                            initialLoadAttempted = true;
                            loadSettingsAndHighScores();
                        }
               
                        // Input is sampled once per frame here, so the checks in the screen
                        // methods all see this frame's sample.
                        this.inputStates.updateStates();

                        // A queued dialog is modal: the screen update is skipped until the dialog
                        // is gone. Dialogs without a continue button, such as the saving notices,
                        // cannot be dismissed with A and stay until their thread removes them.
                        if (messagesToShow.Count > 0)
                        {
                            DialogMessage showing = this.messagesToShow[0];

                            if (inputStates.wasA() && showing.ShowContinueButton)
                            {
                                showing.stopSound();
                                SoundManager.playCue(Sound.SelectA);
                                this.messagesToShow.RemoveAt(0);
                            }
                        }
                        else
                        {
                            switch (this.gameState)
                            {
                                case GameState.MainMenuScreen:
                                    this.updateMainMenuScreen(gameTime);
                                    break;
                                case GameState.HighScoresScreen:
                                    this.updateHighScoresScreen(gameTime);
                                    break;
                                case GameState.HowToPlayScreen:
                                    this.updateHowToPlayScreen(gameTime);
                                    break;
                                case GameState.OptionsScreen:
                                    this.updateOptionsScreen(gameTime);
                                    break;
                                case GameState.CreditsScreen:
                                    this.updateCreditsScreen(gameTime);
                                    break;
                                case GameState.ExitConfirmScreen:
                                    this.updateExitConfirmScreen(gameTime);
                                    break;
                                case GameState.GameTypeScreen:
                                    this.updateGameTypeScreen(gameTime);
                                    break;
                                case GameState.PlayingScreen:
                                    this.updatePlayingScreen(gameTime);
                                    break;
                                case GameState.PauseScreen:
                                    this.updatePauseScreen(gameTime);
                                    break;
                                case GameState.BuyNowScreen:
                                    this.updateBuyNowScreen(gameTime);
                                    break;
                                case GameState.AlgorithmScreen:
                                    this.updateAlgorithmScreen(gameTime);
                                    break;
                                case GameState.DebugScreen:
                                    this.updateDebugScreen(gameTime);
                                    break;
                                default:
                                    throw new Exception("Unknown game state " + this.gameState);
                            }
                        }
                    }
                }
            }
            // These run outside the lock and also during loading, so the background keeps moving
            // on the splash screen.
            this.updateMenuBackgroundItems();

            SoundManager.update();

            base.Update(gameTime);
        }

        /// <summary>
        /// Animates the main menu. In Normal, A retracts the other blades (OtherBladesRetracting),
        /// then the chosen blade moves to the title (SelectedBladeToTitle) and the matching screen
        /// is entered. On the way back, setGameState sets SelectedBladeToPosition; once the blade
        /// is home the others return (OtherBladesReturning), and the menu is Normal again.
        /// </summary>
        private void updateMainMenuScreen(GameTime gameTime)
        {
            if (this.mainMenuState == MainMenuState.Normal)
            {
                if (inputStates.wasA())
                {
                    SoundManager.playCue(Sound.SelectBlade);

                    this.retractMainBlades();
                }
                else if (this.inputStates.wasUp(gameTime))
                {
                    SoundManager.playCue(Sound.MoveBetweenBlades);

                    this.mainBlades[(int)this.mainMenuOption].deselect();
                    // Up from the first option wraps to Exit, and down from Exit wraps to Play.
                    // The old blade is deselected before the new one is selected.
                    if (this.mainMenuOption == 0)
                    {
                        this.mainMenuOption = MainMenuOption.Exit;
                    }
                    else
                    {
                        this.mainMenuOption -= 1;
                    }
                    this.mainBlades[(int)this.mainMenuOption].select();
                }
                else if (this.inputStates.wasDown(gameTime))
                {
                    SoundManager.playCue(Sound.MoveBetweenBlades);

                    this.mainBlades[(int)this.mainMenuOption].deselect();
                    if (this.mainMenuOption == MainMenuOption.Exit)
                    {
                        this.mainMenuOption = MainMenuOption.Play;
                    }
                    else
                    {
                        this.mainMenuOption += 1;
                    }
                    this.mainBlades[(int)this.mainMenuOption].select();
                }
                else if (this.inputStates.wasY())
                {
                    this.showMarketPlace();
                }
                else if (this.inputStates.wasX())
                {
                    // X is not on any blade; it opens the algorithm benchmark screen. Coming back
                    // from there does not move any blade, because setGameState animates returns
                    // only from the sub screens it lists.
                    this.setGameState(GameState.AlgorithmScreen, gameTime);
                }
            }
            else if (this.mainMenuState == MainMenuState.OtherBladesRetracting)
            {
                //wait till the non-selected blades have retracted
                int otherBladeIndex = 0;
                // Only one unselected blade is polled, since all of them were started together.
                // That blade is 0, or 1 when blade 0 is the selected one.
                if (this.mainMenuOption == 0)
                {
                    otherBladeIndex = 1;
                }
                if (this.mainBlades[otherBladeIndex].isRetracted())
                {
                    this.mainMenuState = MainMenuState.SelectedBladeToTitle;
                    this.mainBlades[(int)this.mainMenuOption].moveToTitle();
                }
            }
            else if (this.mainMenuState == MainMenuState.SelectedBladeToTitle)
            {
                //wait till selected blade reaches the title
                if (this.mainBlades[(int)this.mainMenuOption].isAtTitle())
                {
                    if (this.mainMenuOption == MainMenuOption.Options)
                    {
                        this.setGameState(GameState.OptionsScreen, gameTime);
                    }
                    else if (this.mainMenuOption == MainMenuOption.Credits)
                    {
                        this.setGameState(GameState.CreditsScreen, gameTime);
                    }
                    else if (this.mainMenuOption == MainMenuOption.HighScores)
                    {
                        this.setGameState(GameState.HighScoresScreen, gameTime);
                    }
                    else if (this.mainMenuOption == MainMenuOption.Play)
                    {
                        this.setGameState(GameState.GameTypeScreen, gameTime);
                    }
                    else if (this.mainMenuOption == MainMenuOption.HowToPlay)
                    {
                        this.setGameState(GameState.HowToPlayScreen, gameTime);
                    }
                    else
                    {
                        this.setGameState(GameState.ExitConfirmScreen, gameTime);
                    }
                }
            }
            else if (this.mainMenuState == MainMenuState.SelectedBladeToPosition)
            {
                //wait till selected blade reaches the standard position
                if (this.mainBlades[(int)this.mainMenuOption].isNormal())
                {
                    // The other blades start returning only once the selected blade is home. The
                    // state changes first, so this branch runs once.
                    this.mainMenuState = MainMenuState.OtherBladesReturning;
                    for (int i = 0; i < this.mainBlades.Length; i++)
                    {
                        if (i != (int)this.mainMenuOption)
                        {
                            this.mainBlades[i].returnFromRetract();
                        }
                    }
                }
            }
            else if (this.mainMenuState == MainMenuState.OtherBladesReturning)
            {
                //wait till the non-selected blades have returned to their standard position
                int otherBladeIndex = 0;
                if (this.mainMenuOption == 0)
                {
                    otherBladeIndex = 1;
                }
                if (this.mainBlades[otherBladeIndex].isNormal())
                {
                    this.mainMenuState = MainMenuState.Normal;
                }
            }
            // Blades animate every frame whatever the state, which is what moves them to the
            // positions the states wait for.
            this.updateBlades(this.mainBlades);
        }

        /// <summary>
        /// The button checks are separate ifs, not an else-if chain, so every press seen in one
        /// frame takes effect, even after B has switched back to the main menu.
        /// </summary>
        private void updateHighScoresScreen(GameTime gameTime)
        {
            if (inputStates.wasB())
            {
                SoundManager.playCue(Sound.BackButton);

                this.setGameState(GameState.MainMenuScreen, gameTime);
            }
            if (inputStates.wasLeftTrigger())
            {
                SoundManager.playCue(Sound.MoveBetweenBlades);

                // The left trigger toggles between the two scoring systems.
                if (this.highScoreSS == ScoringSystem.UK)
                {
                    this.highScoreSS = ScoringSystem.USA;
                }
                else
                {
                    this.highScoreSS = ScoringSystem.UK;
                }
            }
            if (inputStates.wasRightTrigger())
            {
                SoundManager.playCue(Sound.MoveBetweenBlades);

                // The right trigger cycles the speed filter through -1 (no limit) and 1 to 5,
                // skipping 0. From 5 it becomes 6, which wraps to -1; from -1 it becomes 0, which
                // is raised to 1.
                this.highScoreSpeed++;
                if (this.highScoreSpeed > 5)
                {
                    this.highScoreSpeed = -1;
                }
                if (this.highScoreSpeed == 0)
                {
                    this.highScoreSpeed = 1;
                }
            }
            if (inputStates.wasLeftShoulder())
            {
                SoundManager.playCue(Sound.MoveBetweenBlades);

                // The left shoulder toggles between all time and the last 30 days.
                if (this.highScoreTime == HighScoreTime.ALL_TIME)
                {
                    this.highScoreTime = HighScoreTime.THIRTY_DAYS;
                }
                else
                {
                    this.highScoreTime = HighScoreTime.ALL_TIME;
                }
            }
            if (inputStates.wasY())
            {
                this.showMarketPlace();
            }
        }

        /// <summary>
        /// Pages through help pages 1 to HELP_PAGES_COUNT with the shoulder buttons. A press past
        /// either end plays BadA and leaves the page unchanged.
        /// </summary>
        private void updateHowToPlayScreen(GameTime gameTime)
        {
            if (inputStates.wasB())
            {
                SoundManager.playCue(Sound.BackButton);

                this.setGameState(GameState.MainMenuScreen, gameTime);
            }
            if (inputStates.wasLeftShoulder())
            {
                if (this.helpPage > 1)
                {
                    SoundManager.playCue(Sound.MoveBetweenBlades);

                    this.helpPage -= 1;
                }
                else
                {
                    SoundManager.playCue(Sound.BadA);
                }
            }
            if (inputStates.wasRightShoulder())
            {
                if (this.helpPage < HELP_PAGES_COUNT)
                {
                    SoundManager.playCue(Sound.MoveBetweenBlades);

                    this.helpPage += 1;
                }
                else
                {
                    SoundManager.playCue(Sound.BadA);
                }
            }
            if (inputStates.wasY())
            {
                this.showMarketPlace();
            }
        }

        /// <summary>
        /// Edits settings in place: left and right change the value of the selected option, up and
        /// down move between options. B saves the settings and retracts the blades, and once blade
        /// 0 reports retracted the game returns to the main menu.
        /// </summary>
        private void updateOptionsScreen(GameTime gameTime)
        {
            if (this.optionMenuState == SubscreenMenuState.Normal)
            {
                if (inputStates.wasB())
                {
                    SoundManager.playCue(Sound.BackButton);

                    // The save starts before the blades retract. The save itself runs on a worker
                    // thread, or after the storage selector closes.
                    this.saveSettings();

                    this.optionMenuState = SubscreenMenuState.BladesRetracting;
                    for (int i = 0; i < this.optionBlades.Length; i++)
                    {
                        this.optionBlades[i].retract();
                    }
                }
                // Value ranges and wrapping are handled inside the Settings methods. An option
                // value with no case throws.
                if (inputStates.wasLeft(gameTime))
                {
                    switch (this.optionMenuOption)
                    {
                        case OptionMenuOption.ComputerLevel:
                            settings.decrementComputerLevel();
                            break;
                        case OptionMenuOption.ScoringSystem:
                            settings.decrementScoringSystem();
                            break;
                        case OptionMenuOption.SpeedGame:
                            settings.decrementSpeedGameTime();
                            break;
                        case OptionMenuOption.CountDownTime:
                            settings.decrementCountDownTime();
                            break;
                        case OptionMenuOption.MusicLevel:
                            settings.decrementMusicLevel();
                            break;
                        case OptionMenuOption.SoundEffectsLevel:
                            settings.decrementSoundEffectsLevel();
                            break;
                        case OptionMenuOption.WinScore:
                            settings.decrementWinScore();
                            break;
                        default:
                            throw new Exception("Unknown option menu option: " + this.optionMenuOption);
                    }
                }
                if (inputStates.wasRight(gameTime))
                {
                    switch (this.optionMenuOption)
                    {
                        case OptionMenuOption.ComputerLevel:
                            settings.incrementComputerLevel();
                            break;
                        case OptionMenuOption.ScoringSystem:
                            settings.incrementScoringSystem();
                            break;
                        case OptionMenuOption.SpeedGame:
                            settings.incrementSpeedGameTime();
                            break;
                        case OptionMenuOption.CountDownTime:
                            settings.incrementCountDownTime();
                            break;
                        case OptionMenuOption.MusicLevel:
                            settings.incrementMusicLevel();
                            break;
                        case OptionMenuOption.SoundEffectsLevel:
                            settings.incrementSoundEffectsLevel();
                            break;
                        case OptionMenuOption.WinScore:
                            settings.incrementWinScore();
                            break;
                        default:
                            throw new Exception("Unknown option menu option: " + this.optionMenuOption);
                    }
                }
                if (inputStates.wasUp(gameTime))
                {
                    SoundManager.playCue(Sound.MoveBetweenBlades);

                    this.optionBlades[(int)this.optionMenuOption].deselect();
                    // Navigation skips the count down option when speedGameTime is -1, because
                    // selectRandomCardFromDeck uses the count down only in speed games.
                    // setOptionBladesText marks that blade not applicable in the same case. For
                    // example, moving down from Speed Game goes straight to Music Level.
                    if (this.optionMenuOption == 0)
                    {
                        this.optionMenuOption = OptionMenuOption.WinScore;
                    }
                    else
                    {
                        this.optionMenuOption -= 1;
                        if (this.optionMenuOption == OptionMenuOption.CountDownTime && settings.speedGameTime == -1)
                        {
                            this.optionMenuOption -= 1;
                        }
                    }
                    this.optionBlades[(int)this.optionMenuOption].select();
                }
                if (inputStates.wasDown(gameTime))
                {
                    SoundManager.playCue(Sound.MoveBetweenBlades);

                    this.optionBlades[(int)this.optionMenuOption].deselect();
                    if (this.optionMenuOption == OptionMenuOption.WinScore)
                    {
                        this.optionMenuOption = OptionMenuOption.ComputerLevel;
                    }
                    else
                    {
                        this.optionMenuOption += 1;
                        if (this.optionMenuOption == OptionMenuOption.CountDownTime && settings.speedGameTime == -1)
                        {
                            this.optionMenuOption += 1;
                        }
                    }
                    this.optionBlades[(int)this.optionMenuOption].select();
                }
                if (inputStates.wasY())
                {
                    this.showMarketPlace();
                }
            }
            else if (this.optionMenuState == SubscreenMenuState.BladesRetracting)
            {
                // Blade 0 is polled for the whole set, since all the blades were retracted
                // together.
                if (this.optionBlades[0].isRetracted())
                {
                    this.setGameState(GameState.MainMenuScreen, gameTime);
                }
            }
            else if (this.optionMenuState == SubscreenMenuState.BladesReturning)
            {
                if (this.optionBlades[0].isNormal())
                {
                    this.optionMenuState = SubscreenMenuState.Normal;
                }
            }
            updateBlades(this.optionBlades);
            // Blade texts are refreshed every update, so a changed value shows on the next frame.
            this.setOptionBladesText();
        }

        /// <summary>
        /// Only B and Y act here. Before retracting the blades, B also aborts the benchmark thread
        /// if one was ever created.
        /// </summary>
        private void updateCreditsScreen(GameTime gameTime)
        {
            if (this.creditMenuState == SubscreenMenuState.Normal)
            {
                if (inputStates.wasB())
                {
                    SoundManager.playCue(Sound.BackButton);

                    if (this.algorithmThread != null)
                    {
                        this.algorithmThread.Abort();
                    }

                    this.creditMenuState = SubscreenMenuState.BladesRetracting;
                    for (int i = 0; i < this.creditBlades.Length; i++)
                    {
                        this.creditBlades[i].retract();
                    }
                }
                else if (inputStates.wasY())
                {
                    this.showMarketPlace();
                }
            }
            else if (this.creditMenuState == SubscreenMenuState.BladesRetracting)
            {
                if (this.creditBlades[0].isRetracted())
                {
                    this.setGameState(GameState.MainMenuScreen, gameTime);
                }
            }
            else if (this.creditMenuState == SubscreenMenuState.BladesReturning)
            {
                if (this.creditBlades[0].isNormal())
                {
                    this.creditMenuState = SubscreenMenuState.Normal;
                }
            }
            updateBlades(this.creditBlades);
        }

        /// <summary>
        /// A on Back, or B at any time, retracts the blades and goes back. A on Confirm Exit quits,
        /// except in trial mode, where the buy screen is shown instead.
        /// </summary>
        private void updateExitConfirmScreen(GameTime gameTime)
        {
            if (this.exitMenuState == SubscreenMenuState.Normal)
            {
                if (inputStates.wasA() || inputStates.wasB())
                {
                    if (exitBlades[0].isSelected() || inputStates.wasB())
                    {
                        SoundManager.playCue(Sound.BackButton);

                        this.exitMenuState = SubscreenMenuState.BladesRetracting;
                        for (int i = 0; i < this.exitBlades.Length; i++)
                        {
                            this.exitBlades[i].retract();
                        }
                    }
                    else
                    {
                        if (Guide.IsTrialMode)
                        {
                            this.setGameState(GameState.BuyNowScreen, gameTime);
                        }
                        else
                        {
                            this.Exit();
                        }
                    }
                }

                // With only two blades, up and down both swap the selection.
                if (inputStates.wasUp(gameTime) || inputStates.wasDown(gameTime))
                {
                    SoundManager.playCue(Sound.MoveBetweenBlades);

                    if (exitBlades[0].isSelected())
                    {
                        exitBlades[0].deselect();
                        exitBlades[1].select();
                    }
                    else
                    {
                        exitBlades[1].deselect();
                        exitBlades[0].select();
                    }
                }
                if (inputStates.wasY())
                {
                    this.showMarketPlace();
                }
            }
            else if (this.exitMenuState == SubscreenMenuState.BladesRetracting)
            {
                if (this.exitBlades[0].isRetracted())
                {
                    this.setGameState(GameState.MainMenuScreen, gameTime);
                }
            }
            else if (this.exitMenuState == SubscreenMenuState.BladesReturning)
            {
                if (this.exitBlades[0].isNormal())
                {
                    this.exitMenuState = SubscreenMenuState.Normal;
                }
            }
            updateBlades(this.exitBlades);
        }

        /// <summary>
        /// Builds the player list. B removes the last player, or leaves when there are none; A adds
        /// a human for the pad that pressed it; X adds a computer player; the d-pad changes the
        /// last computer player's level; Start fades out and begins the game. The trial notice is
        /// queued on the first visit and blocks input from the next frame until it is dismissed.
        /// </summary>
        private void updateGameTypeScreen(GameTime gameTime)
        {
            if (Guide.IsTrialMode && !toldUserOfTrialDealing)
            {
                this.messagesToShow.Insert(0, new DialogMessage("Note! The Trial Game Always Deals the Same Cards!", "Please Buy the Full Game", true, Sound.NotAllowed));
                this.toldUserOfTrialDealing = true;
            }

            if (this.gameTypeMenuState == GameTypeMenuState.Normal)
            {
                int nPlayers = this.nPlayers();

                // Ends as true when the highest filled slot holds a computer player. Because slots
                // are filled without gaps, that is the most recently added player.
                Boolean lastPlayerIsAI = false;
                for (int i = 0; i < players.Length; i++)
                {
                    Player player = players[i];
                    if (player != null)
                    {
                        if (player.IsAI)
                        {
                            lastPlayerIsAI = true;
                        }
                        else
                        {
                            lastPlayerIsAI = false;
                        }
                    }
                }
                if (inputStates.wasB())
                {
                    SoundManager.playCue(Sound.BackButton);

                    if (nPlayers == 0)
                    {
                        this.setGameState(GameState.MainMenuScreen, gameTime);
                    }
                    else
                    {
                        // Undo clears the highest filled slot, which holds the last player added.
                        int lastPlayer = -1;
                        for (int i = 0; i < players.Length; i++)
                        {
                            if (players[i] != null)
                            {
                                lastPlayer = i;
                            }
                        }
                        if (lastPlayer != -1)
                        {
                            players[lastPlayer] = null;
                        }
                    }
                }
                else if (inputStates.wasA() && nPlayers < 4)
                {
                    // The new human takes the pad that pressed A, and a pad already in use is
                    // refused, so each pad controls one player. nPlayers is the next free slot.
                    int padIndex = inputStates.whoPressedButton(Buttons.A);
                    if (findPlayerByPadIndex(padIndex) != null)
                    {
                        SoundManager.playCue(Sound.NotAllowed);
                    }
                    else
                    {
                        SoundManager.playCue(Sound.SelectA);

                        players[nPlayers] = new Player(padIndex, t2dUnknownGamerPic);
                    }
                }
                else if (inputStates.wasX() && nPlayers > 0 && nPlayers < 4)
                {
                    // X needs a player already present, so slot 0 is always human. The new
                    // computer player starts at the level set in the options.
                    SoundManager.playCue(Sound.SelectA);

                    players[nPlayers] = new Player(settings.computerLevel, t2dAIGamerPics[(int)settings.computerLevel]);
                }
                else if (lastPlayerIsAI && (inputStates.wasLeft(gameTime) || inputStates.wasUp(gameTime)))
                {
                    Player lastPlayer = players[nPlayers - 1];
                    ComputerLevel computerLevel = lastPlayer.ComputerLevel;
                    // The level wraps from Easiest to Hardest and back. The arithmetic relies
                    // on ComputerLevel running Easiest to Hardest with no gaps, matching
                    // t2dAIGamerPics indices 0 to 4.
                    if (computerLevel == ComputerLevel.Easiest)
                    {
                        computerLevel = ComputerLevel.Hardest;
                    }
                    else
                    {
                        computerLevel = computerLevel - 1;
                    }
                    lastPlayer.ComputerLevel = computerLevel;
                    lastPlayer.GamerPic = t2dAIGamerPics[(int)computerLevel];
                }
                else if (lastPlayerIsAI && (inputStates.wasRight(gameTime) || inputStates.wasDown(gameTime)))
                {
                    Player lastPlayer = players[nPlayers - 1];
                    ComputerLevel computerLevel = lastPlayer.ComputerLevel;
                    if (computerLevel == ComputerLevel.Hardest)
                    {
                        computerLevel = ComputerLevel.Easiest;
                    }
                    else
                    {
                        computerLevel = computerLevel + 1;
                    }
                    lastPlayer.ComputerLevel = computerLevel;
                    lastPlayer.GamerPic = t2dAIGamerPics[(int)computerLevel];
                }
                else if (inputStates.wasStart() && nPlayers > 0)
                {
                    SoundManager.playCue(Sound.PlayGame);

                    // The fade starts from full opacity, and input is ignored until it finishes.
                    this.gameTypeMenuState = GameTypeMenuState.Fading;
                    this.gameTypeFade = 255;
                }
                else if (inputStates.wasY())
                {
                    this.showMarketPlace();
                }
            }
            else if (this.gameTypeMenuState == GameTypeMenuState.Fading)
            {
                // At 4 per update, 255 reaches 3 after 63 updates and is clamped to 0 on the 64th,
                // when the game starts. setGameState is called while gameState is still
                // GameTypeScreen, which makes it reset the totals and deal. The fade and menu
                // state are then reset for the next visit.
                this.gameTypeFade -= 4;
                if (this.gameTypeFade < 0)
                {
                    this.gameTypeFade = 0;
                }
                if (this.gameTypeFade == 0)
                {
                    this.setGameState(GameState.PlayingScreen, gameTime);
                    this.gameTypeFade = 255;
                    this.gameTypeMenuState = GameTypeMenuState.Normal;
                }
            }
        }

        /// <summary>
        /// Runs a hand card by card. CountDown waits; Playing handles cursor moves and placements
        /// for each human who has not yet placed the current card; after the last card, the score
        /// states animate the margins into the totals. nextCard deals the next card once every
        /// human has placed the current one, or when the speed timer runs out.
        /// </summary>
        private void updatePlayingScreen(GameTime gameTime)
        {
            // Losing window focus also pauses. The return skips the elapsed-time update, so paused
            // time is not counted.
            if (inputStates.wasKeyPressed(Keys.Escape) || inputStates.wasStart() || !IsActive)
            {
                SoundManager.playCue(Sound.Pause);

                this.setGameState(GameState.PauseScreen, gameTime);

                return;
            }

            this.elapsedTimeMS += gameTime.ElapsedGameTime.TotalMilliseconds;

            if (this.playingScreenState == PlayingScreenState.CountDown)
            {
                // countDownTime is in seconds, so 3 gives a 3000 ms count down. The turn timer
                // then starts from zero.
                if (this.elapsedTimeMS > 1000 * settings.countDownTime)
                {
                    this.playingScreenState = PlayingScreenState.Playing;
                    this.elapsedTimeMS = 0;
                    this.nextTickPercentage = 0.5;
                }
            }
            else if (this.playingScreenState == PlayingScreenState.Playing)
            {
                // In a speed game the limit is speedGameTime * 2 seconds, so with speedGameTime 3
                // the card is forced after 6000 ms. Humans who have not played get it in a free
                // space chosen by getAFreeSpace. Then the computer players place it and the next
                // card is dealt.
                if (settings.speedGameTime != -1 && this.currentCard != null)
                {
                    if (this.elapsedTimeMS > 1000 * settings.speedGameTime * 2)
                    {
                        SoundManager.playCue(Sound.NotAllowed);

                        //force human players to play if they have not
                        for (int i = 0; i < players.Length; i++)
                        {
                            Player player = players[i];
                            if (player != null && !player.Played && !player.IsAI)
                            {
                                Coordinate coord = player.Hand.getAFreeSpace();
                                player.Hand.placeCardAndScore(coord, this.currentCard);
                                player.Played = true;
                            }
                        }

                        this.playAllAIHands();
                        this.nextCard();
                        return;
                    }
                }
                // Each human moves their own cursor with their own pad; the arrow keys and Enter
                // are passed along too. Each player gets one action per update, since the checks
                // form an else-if chain. The cursor stays within 0 to 4 on both axes, and a move
                // at an edge is silent.
                for (int i = 0; i < players.Length; i++)
                {
                    Player player = players[i];
                    if (player != null && !player.IsAI && !player.Played)
                    {
                        if (inputStates.wasLeft(Keys.Left, gameTime, player.PadIndex))
                        {
                            if (player.Cursor.i != 0)
                            {
                                SoundManager.playCue(Sound.MoveCursor);
                                player.Cursor.i -= 1;
                            }
                        }
                        else if (inputStates.wasRight(Keys.Right, gameTime, player.PadIndex))
                        {
                            if (player.Cursor.i != 4)
                            {
                                SoundManager.playCue(Sound.MoveCursor);
                                player.Cursor.i += 1;
                            }
                        }
                        else if (inputStates.wasUp(Keys.Up, gameTime, player.PadIndex))
                        {
                            if (player.Cursor.j != 0)
                            {
                                SoundManager.playCue(Sound.MoveCursor);
                                player.Cursor.j -= 1;
                            }
                        }
                        else if (inputStates.wasDown(Keys.Down, gameTime, player.PadIndex))
                        {
                            if (player.Cursor.j != 4)
                            {
                                SoundManager.playCue(Sound.MoveCursor);
                                player.Cursor.j += 1;
                            }
                        }
                        else if (inputStates.wasA(Keys.Enter, player.PadIndex))
                        {
                            if (this.currentCard == null)
                            {
                                throw new Exception("currentCard is null in playing screen state Playing!");
                            }

                            // An occupied cell refuses the card, and the player keeps the turn.
                            if (player.Hand.getCard(player.Cursor) != null)
                            {
                                SoundManager.playCue(Sound.BadA);
                            }
                            else
                            {
                                SoundManager.playCue(Sound.SelectA);
                                player.Hand.placeCardAndScore(player.Cursor, this.currentCard);
                                player.Played = true;

                                // The computer players place the same card only after every human
                                // has placed it, and then the next card is dealt.
                                if (this.haveAllHumansPlayed())
                                {
                                    this.playAllAIHands();
                                    this.nextCard();
                                }
                            }
                        }
                    }
                }
            }
            else if (this.playingScreenState == PlayingScreenState.ScoresMoving)
            {
                // The scores step toward the targets set in nextCard until movingScores[0] reports
                // that it has arrived.
                this.playMovingNumbersSound(1);

                if (this.movingScores[0].haveArrived())
                {
                    this.playingScreenState = PlayingScreenState.ScoresResolving;
                }
                else
                {
                    this.moveScoresByOneStep();
                }
            }
            else if (this.playingScreenState == PlayingScreenState.ScoresResolving)
            {
                this.playMovingNumbersSound(4);

                // Counts every score down by 1 per update until one reaches zero, which leaves
                // each player's margin over the lowest hand. For example, hand scores 40, 25 and
                // 31 become 15, 0 and 6 after 25 updates. The margins then move to where
                // drawPlayer shows the running totals, at columns 6 and 7 and rows 1 and 4.
                Boolean haveZeroScore = false;
                for (int i = 0; i < movingScores.Length; i++)
                {
                    MovingScore ms = movingScores[i];
                    if (ms != null && ms.Score == 0)
                    {
                        haveZeroScore = true;
                    }
                }
                if (haveZeroScore)
                {
                    this.playingScreenState = PlayingScreenState.DifferenceMoving;
                    int targetX1 = convertI2X(6);
                    int targetY1 = convertJ2Y(1);
                    int targetX2 = convertI2X(7);
                    int targetY2 = convertJ2Y(4);
                    // Forty steps, the same step count nextCard uses for the first move.
                    int targetDuration = 40;
                    movingScores[0].moveScoreTo(targetX1, targetY1, targetDuration);
                    if (movingScores[1] != null)
                    {
                        movingScores[1].moveScoreTo(targetX2, targetY1, targetDuration);
                    }
                    if (movingScores[2] != null)
                    {
                        movingScores[2].moveScoreTo(targetX1, targetY2, targetDuration);
                    }
                    if (movingScores[3] != null)
                    {
                        movingScores[3].moveScoreTo(targetX2, targetY2, targetDuration);
                    }
                }
                else
                {
                    for (int i = 0; i < movingScores.Length; i++)
                    {
                        MovingScore ms = this.movingScores[i];
                        if (ms != null)
                        {
                            ms.Score -= 1;
                        }
                    }
                }
            }
            else if (this.playingScreenState == PlayingScreenState.DifferenceMoving)
            {
                this.playMovingNumbersSound(1);

                if (this.movingScores[0].haveArrived())
                {
                    SoundManager.playCue(Sound.Pause);

                    for (int i = 0; i < movingScores.Length; i++)
                    {
                        MovingScore ms = this.movingScores[i];
                        if (ms != null)
                        {
                            // Margins are added to running totals slot by slot, since
                            // movingScores[i] belongs to players[i].
                            players[i].Score += ms.Score;
                        }
                    }

                    // Winners are the players at or above the win score, but only the highest
                    // total among them wins, and equal highest totals all win. For example, a win
                    // score of 100 and totals of 104, 110 and 110 give two winners at 110.
                    int winScore = settings.getWinScore();
                    List<Player> winners = new List<Player>();
                    for (int i = 0; i < players.Length; i++)
                    {
                        Player player = players[i];
                        if (player != null && player.Score >= winScore)
                        {
                            winners.Add(player);
                        }
                    }

                    //highest score wins
                    int highestScoreSeen = 0;
                    for (int i = 0; i < winners.Count; i++)
                    {
                        Player player = winners[i];
                        if (player.Score > highestScoreSeen)
                        {
                            highestScoreSeen = player.Score;
                        }
                    }
                    List<Player> candidates = new List<Player>();
                    for (int i = 0; i < winners.Count; i++)
                    {
                        Player player = winners[i];
                        if (player.Score == highestScoreSeen)
                        {
                            candidates.Add(player);
                        }
                    }
                    winners = candidates;

                    if (winners.Count > 0)
                    {
                        // GameWin plays if any winner is human, LoseAI if all winners are computer
                        // players.
                        Sound gameOverSound = Sound.LoseAI;
                        for (int i = 0; i < winners.Count; i++)
                        {
                            Player winner = winners[i];
                            if (!winner.IsAI)
                            {
                                gameOverSound = Sound.GameWin;
                            }
                        }
                        this.messagesToShow.Add(new DialogMessage(winners, gameOverSound));
                    }

                    // High scores are judged on this hand's own score, not on the running total.
                    this.decideIfHighScores();

                    this.playingScreenState = PlayingScreenState.WaitingForA;
                }
                else
                {
                    this.moveScoresByOneStep();
                }
            }
            else if (this.playingScreenState == PlayingScreenState.WaitingForA)
            {
                if (inputStates.wasA())
                {
                    SoundManager.playCue(Sound.SelectA);
                    // A solo game, or a game with a winner, goes back to the menu. Otherwise a new
                    // hand is dealt and the totals carry over, since initialiseHand does not reset
                    // Score.
                    if (nPlayers() == 1 || this.hasAnyPlayerWon())
                    {
                        this.setGameState(GameState.MainMenuScreen, gameTime);
                    }
                    else
                    {
                        initialiseHand();
                    }
                    return;
                }
            }
            else
            {
                throw new Exception("Unknown playing screen state " + this.playingScreenState);
            }

        }

        /// <summary>
        /// B resumes the state the game was paused from; setGameState allows a return to
        /// PlayingScreen from pause without dealing again. X abandons the game and goes to the main
        /// menu.
        /// </summary>
        private void updatePauseScreen(GameTime gameTime)
        {
            if (inputStates.wasB())
            {
                SoundManager.playCue(Sound.BackButton);

                this.setGameState(this.pauseReturnGameState, gameTime);
            }
            if (inputStates.wasX())
            {
                SoundManager.playCue(Sound.Pause);

                this.setGameState(GameState.MainMenuScreen, gameTime);
            }
        }

        /// <summary>
        /// If the game stops being a trial while this screen is up, it moves to the exit
        /// confirmation. setGameState leaves the exit blades alone when coming from here.
        /// </summary>
        private void updateBuyNowScreen(GameTime gameTime)
        {
            if (!Guide.IsTrialMode)
            {
                this.setGameState(GameState.ExitConfirmScreen, gameTime);
            }
            else
            {
                if (inputStates.wasX())
                {
                    this.Exit();
                }
                else if (inputStates.wasY())
                {
                    this.showMarketPlace();
                }
            }
        }

        /// <summary>
        /// B aborts the benchmark thread and returns to the menu. The main menu state stays as it
        /// was when X was pressed, because setGameState starts a blade return only from the sub
        /// screens it lists.
        /// </summary>
        private void updateAlgorithmScreen(GameTime gameTime)
        {
            if (inputStates.wasB())
            {
                SoundManager.playCue(Sound.BackButton);

                if (this.algorithmThread != null)
                {
                    this.algorithmThread.Abort();
                }

                this.setGameState(GameState.MainMenuScreen, gameTime);
            }
        }

        private void updateDebugScreen(GameTime gameTime)
        {
            if (inputStates.wasB())
            {
                SoundManager.playCue(Sound.BackButton);

                this.setGameState(GameState.MainMenuScreen, gameTime);
            }
        }

        private void updateMenuBackgroundItems()
        {
            for (int i = 0; i < menuBackgroundItems.Length; i++)
            {
                menuBackgroundItems[i].update();
            }
        }

        private void updateBlades(MenuOptionBlade[] blades)
        {
            for (int i = 0; i < blades.Length; i++)
            {
                blades[i].update();
            }
        }

        /// <summary>
        /// Draws the common background and the floating items, then either the splash or the
        /// current screen, and last any queued dialog on top. The splash test matches the one in
        /// Update.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.White);

            spriteBatch.Begin();

            spriteBatch.Draw(t2dCommonBackground, new Vector2(0, 0), Color.White);

            this.drawMenuBackgroundItems();

            if (isLoadingContent || gameTime.TotalRealTime.TotalMilliseconds < splashtimeMS)
            {
                this.drawTitle();

                // Blinks LOADING in 600 ms slots, visible in two of every three, so it is on for
                // 1200 ms and off for 600 ms.
                if (((int)(gameTime.TotalRealTime.TotalMilliseconds / 600) % 3) != 0)
                {
                    this.drawStringCentreXY("*** LOADING ***", getCentreX(), getCentreY(), Color.White);
                }
            }
            else
            {
                switch (this.gameState)
                {
                    case GameState.MainMenuScreen:
                        this.drawMainMenuScreen(gameTime);
                        break;
                    case GameState.HighScoresScreen:
                        this.drawHighScoresScreen();
                        break;
                    case GameState.HowToPlayScreen:
                        this.drawHowToPlayScreen();
                        break;
                    case GameState.OptionsScreen:
                        this.drawOptionsScreen(gameTime);
                        break;
                    case GameState.CreditsScreen:
                        this.drawCreditsScreen();
                        break;
                    case GameState.ExitConfirmScreen:
                        this.drawExitConfirmScreen();
                        break;
                    case GameState.GameTypeScreen:
                        this.drawGameTypeScreen();
                        break;
                    case GameState.PlayingScreen:
                        this.drawPlayingScreen(gameTime);
                        break;
                    case GameState.PauseScreen:
                        this.drawPauseScreen();
                        break;
                    case GameState.BuyNowScreen:
                        this.drawBuyNowScreen();
                        break;
                    case GameState.AlgorithmScreen:
                        this.drawAlgorithmScreen();
                        break;
                    case GameState.DebugScreen:
                        this.drawDebugScreen();
                        break;
                    default:
                        throw new Exception("Unknown game state " + this.gameState);
                } 

                // now bring up the topmost message, if any
                lock (this.messagesToShow)
                {
                    // The dialog is drawn after the screen so it sits on top. The lock keeps the
                    // worker threads from changing the queue while the dialog is drawn.
                    this.drawNextMessage();
                }
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        private void drawMainMenuScreen(GameTime gameTime)
        {
            this.drawTitle();

            this.drawMainBlades();

            this.drawTrialMode();
        }

        private void drawPauseScreen()
        {
            this.drawStringAtRow("Pause Screen", 1, Color.White);

            int x = convertI2X(3);
            int y = convertJ2Y(2);
            spriteBatch.Draw(t2dButtonB, new Rectangle(x, y, 50, 50), Color.White);
            spriteBatch.DrawString(this.spriteFont, "to continue game", new Vector2(x + 60, y), Color.White);
            y += 70;
            spriteBatch.Draw(t2dButtonX, new Rectangle(x, y, 50, 50), Color.White);
            spriteBatch.DrawString(this.spriteFont, "to exit current game", new Vector2(x + 60, y), Color.White);

        }

        /// <summary>
        /// Explains the trial limits below the title. The panel starts 170 pixels under SAFE_Y to
        /// clear the title and spans the full layout width. Text lines are 38 pixels apart.
        /// </summary>
        private void drawBuyNowScreen()
        {
            this.drawTitle();

            int titleTotalRows = 170;

            int y = SAFE_Y + titleTotalRows;
            int x = SAFE_X + 11;

            this.drawBorderedArea(SAFE_X, y, COLUMN_WIDTH * N_COLS, ROW_HEIGHT * N_ROWS - titleTotalRows, 0.8f);

            int yIncr = 38;

            spriteBatch.DrawString(this.spriteFont, "You have been playing the Trial game.  You will have", new Vector2(x, y), Color.White);
            y += yIncr;
            spriteBatch.DrawString(this.spriteFont, "noticed that each hand consisted of the same cards dealt in", new Vector2(x, y), Color.White);
            y += yIncr;
            spriteBatch.DrawString(this.spriteFont, "the same order.  Also, high scores and settings have not ", new Vector2(x, y), Color.White);
            y += yIncr;
            spriteBatch.DrawString(this.spriteFont, "been saved.  The Full game deals cards randomly, saves", new Vector2(x, y), Color.White);
            y += yIncr;
            spriteBatch.DrawString(this.spriteFont, "high scores and settings, allowing unlimited play.", new Vector2(x, y), Color.White);
            y += yIncr;

            // The button hints are indented 320 pixels and stacked 54 pixels apart.
            int xIncr = 320;

            y += 50;
            spriteBatch.Draw(t2dButtonX, new Rectangle(x + xIncr, y, 50, 50), Color.White);
            spriteBatch.DrawString(this.spriteFont, "to exit", new Vector2(x + xIncr + 50 + 10, y), Color.White);
            y += 54;
            spriteBatch.Draw(t2dButtonY, new Rectangle(x + xIncr, y, 50, 50), Color.White);
            spriteBatch.DrawString(this.spriteFont, "to buy the full game", new Vector2(x + xIncr + 50 + 10, y), Color.White);
        }

        /// <summary>
        /// Draws the table chosen by the three filters, beside the controls that change them. The
        /// table panel is sized to its widest score and name and centred within a 600 pixel column.
        /// The labels form a column to its right, right-aligned on xLabel, with the values just
        /// after it.
        /// </summary>
        private void drawHighScoresScreen()
        {
            this.drawTitle();

            this.mainBlades[(int)this.mainMenuOption].draw(spriteBatch, spriteFont);

            this.drawTrialMode();

            int x = SAFE_X + 10;
            int y = 253;
            int w = 600;
            int h = 406;

            String label = "Scoring System:";
            Vector2 size = this.spriteFont.MeasureString(label);
            // xLabel comes from the unadjusted x and the full 600 pixels, so the label column
            // stays in place however wide the table is.
            int xLabel = (int)(x + w + size.X + 10);

            HighScoreEntry[] hs = highScoreTables.getHighScoreTable(this.highScoreTime, this.highScoreSS, this.highScoreSpeed);

            int maxScoreWidth = 0;
            int maxNameWidth = 0;
            Boolean tableIsEmpty = true;
            String emptyMessage = "** EMPTY TABLE **";

            for (int i = 0; i < hs.Length; i++)
            {
                HighScoreEntry entry = hs[i];
                // A null first entry seeds the width with the empty-table message, which is drawn
                // when no entry is present.
                if (i == 0 && entry == null)
                {
                    maxNameWidth = (int)this.spriteFont.MeasureString(emptyMessage).X;
                }
                if (entry != null)
                {
                    tableIsEmpty = false;
                    Vector2 scoreSize = this.spriteFont.MeasureString("" + entry.score);
                    if (scoreSize.X > maxScoreWidth)
                    {
                        maxScoreWidth = (int)scoreSize.X;
                    }
                    Vector2 nameSize = this.spriteFont.MeasureString(entry.name);
                    if (nameSize.X > maxNameWidth)
                    {
                        maxNameWidth = (int)nameSize.X;
                    }
                }
            }

            // An empty table gets the message width plus 40. Otherwise the panel is the score
            // column plus the name column plus 50 pixels of padding and gap.
            if (tableIsEmpty)
            {
                w = maxNameWidth + 40;
            }
            else
            {
                w = maxScoreWidth + maxNameWidth + 50;
            }
            // Centres the panel in the 600 pixel column, so a 300 pixel table moves right by 150.
            x += (600 - w) / 2;

            // draw lines
            for (int i = 0; i < hs.Length; i++)
            {
                // A separator is drawn above each row except the first, at the 40 pixel row
                // spacing. The translucent panel is drawn over them afterwards.
                if (i != 0)
                {
                    spriteBatch.Draw(t2dBorderTop, new Vector2(x, y + i * 40), new Rectangle(0, 0, w, 10), Color.White);
                }
            }

            drawBorderedArea(x, y, w, h, 0.3f);

            if (tableIsEmpty)
            {
                spriteBatch.DrawString(this.spriteFont, emptyMessage, new Vector2(x + 20, y), Color.White);
            }
            else
            {
                for (int i = 0; i < hs.Length; i++)
                {
                    HighScoreEntry entry = hs[i];
                    if (entry != null)
                    {
                        String scoreString = "" + entry.score;
                        Vector2 scoreStringSize = this.spriteFont.MeasureString(scoreString);
                        // Scores are right-aligned to the widest score, and names start 10 pixels
                        // after that column.
                        spriteBatch.DrawString(this.spriteFont, scoreString, new Vector2(x + 20 + maxScoreWidth - scoreStringSize.X, y + i * 40), Color.Gold);
                        spriteBatch.DrawString(this.spriteFont, entry.name, new Vector2(x + 30 + maxScoreWidth, y + i * 40), Color.White);
                    }
                }
            }
            spriteBatch.DrawString(this.spriteFont, label, new Vector2(xLabel - size.X, y), Color.White);

            Texture2D flag = t2dFlagUK;
            if (this.highScoreSS == ScoringSystem.USA)
            {
                flag = t2dFlagUSA;
            }
            this.spriteBatch.Draw(flag, new Rectangle(xLabel + 10, y + 10, 46, 30), Color.White);

            y += 40;
            // Controller icons are drawn at half their texture size, ending at xLabel.
            this.spriteBatch.Draw(t2dLeftTrigger, new Rectangle(xLabel - t2dLeftTrigger.Width / 2, y, t2dLeftTrigger.Width / 2, t2dLeftTrigger.Height / 2), Color.White);
            this.spriteBatch.DrawString(this.spriteFont, "to change", new Vector2(xLabel + 5, y), Color.White);

            // time for Speed

            y += 90;
            label = "Speed:";
            size = this.spriteFont.MeasureString(label);
            spriteBatch.DrawString(this.spriteFont, label, new Vector2(xLabel - size.X, y), Color.White);
            spriteBatch.DrawString(this.spriteFont, this.speedToText(this.highScoreSpeed), new Vector2(xLabel + 5, y), Color.White);

            y += 40;
            this.spriteBatch.Draw(t2dRightTrigger, new Rectangle(xLabel - t2dRightTrigger.Width / 2, y, t2dRightTrigger.Width / 2, t2dRightTrigger.Height / 2), Color.White);
            this.spriteBatch.DrawString(this.spriteFont, "to change", new Vector2(xLabel + 5, y), Color.White);

            // Period

            y += 90;
            label = "Period:";
            size = this.spriteFont.MeasureString(label);
            spriteBatch.DrawString(this.spriteFont, label, new Vector2(xLabel - size.X, y), Color.White);
            label = "All Time";
            if (this.highScoreTime == HighScoreTime.THIRTY_DAYS)
            {
                label = "Last 30 Days";
            }
            spriteBatch.DrawString(this.spriteFont, label, new Vector2(xLabel + 5, y), Color.White);

            y += 40;
            this.spriteBatch.Draw(t2dLeftButton, new Rectangle(xLabel - t2dLeftButton.Width / 2, y, t2dLeftButton.Width / 2, t2dLeftButton.Height / 2), Color.White);
            this.spriteBatch.DrawString(this.spriteFont, "to change", new Vector2(xLabel + 5, y), Color.White);

            y += 60;
            spriteBatch.Draw(t2dButtonB, new Rectangle(xLabel - 50, y, 50, 50), Color.White);
            spriteBatch.DrawString(this.spriteFont, "back", new Vector2(xLabel + 5, y), Color.White);
        }

        /// <summary>
        /// Draws one help page in a full-width panel, with previous, back and next hints along the
        /// bottom. A hint is greyed when it cannot be used on the current page.
        /// </summary>
        private void drawHowToPlayScreen()
        {
            this.drawTitle();

            this.mainBlades[(int)this.mainMenuOption].draw(spriteBatch, spriteFont);

            this.drawTrialMode();

            int titleTotalRows = 170;

            int y = SAFE_Y + titleTotalRows;
            int x = SAFE_X + 11;

            this.drawBorderedArea(SAFE_X, y, COLUMN_WIDTH * N_COLS, ROW_HEIGHT * N_ROWS - titleTotalRows, 0.8f);

            int yNavButtons = y + 320;

            Color pc = Color.White;
            if (this.helpPage == 1)
            {
                pc = Color.Gray;
            }
            spriteBatch.Draw(t2dLeftButton, new Rectangle(x, yNavButtons, t2dLeftButton.Width / 2, t2dLeftButton.Height / 2), pc);
            spriteBatch.DrawString(this.spriteFont, "Previous", new Vector2(x + t2dLeftButton.Width / 2 + 10, yNavButtons), pc);

            pc = Color.White;
            if (this.helpPage == HELP_PAGES_COUNT)
            {
                pc = Color.Gray;
            }
            spriteBatch.DrawString(this.spriteFont, "Next", new Vector2(x + 800, yNavButtons), pc);
            spriteBatch.Draw(t2dRightButton, new Rectangle(x + 890, yNavButtons, t2dRightButton.Width / 2, t2dRightButton.Height / 2), pc);
            
            spriteBatch.Draw(t2dButtonB, new Rectangle(x+450, yNavButtons, 50, 50), Color.White);
            spriteBatch.DrawString(this.spriteFont, "Back", new Vector2(x + 510, yNavButtons), Color.White);

            y += 7;
            int yIncr = 38;

            if (this.helpPage == 1)
            {
                spriteBatch.DrawString(this.spriteFont, "In Poker Squares 25 cards are randomly dealt, one at a time.", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "You place them in a 5 by 5 grid to create 10 poker hands;", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "5 across and 5 down. The better the poker hands the bigger", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "the score.", new Vector2(x, y), Color.White);
                y += yIncr;
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "There are two scoring systems. The USA scoring system is", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "based on the normal ranking of pokers hands. The UK", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "scoring system is based on probabilities.", new Vector2(x, y), Color.White);
            }

            // Page 2 puts USA scores on the left and UK scores on the right. drawStringAlignLeft
            // ends each number at x2 or x4, so the numbers line up on their right edges.
            if (this.helpPage == 2)
            {
                yIncr = 38;
                int x1 = x;
                int x2 = x + 300;
                int x3 = x2+396;
                int x4 = x3+300;

                drawStringCentreXY("Scoring System", getCentreX(), yNavButtons-100, Color.Gold);
                spriteBatch.DrawString(this.spriteFont, "Straight Flush", new Vector2(x1, y), Color.White);
                drawStringAlignLeft("75", x2, y, Color.White);
                spriteBatch.DrawString(this.spriteFont, "(Royal 100)", new Vector2(x2+16, y), Color.White);
                spriteBatch.DrawString(this.spriteFont, "Straight Flush", new Vector2(x3, y), Color.White);
                drawStringAlignLeft("30", x4, y, Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "4 of a Kind", new Vector2(x1, y), Color.White);
                drawStringAlignLeft("50", x2, y, Color.White);
                spriteBatch.DrawString(this.spriteFont, "4 of a Kind", new Vector2(x3, y), Color.White);
                drawStringAlignLeft("16", x4, y, Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "Full House", new Vector2(x1, y), Color.White);
                drawStringAlignLeft("25", x2, y, Color.White);
                spriteBatch.DrawString(this.spriteFont, "Straight", new Vector2(x3, y), Color.White);
                drawStringAlignLeft("12", x4, y, Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "Flush", new Vector2(x1, y), Color.White);
                drawStringAlignLeft("20", x2, y, Color.White);
                spriteBatch.DrawString(this.spriteFont, "Full House", new Vector2(x3, y), Color.White);
                drawStringAlignLeft("10", x4, y, Color.White);
                this.spriteBatch.Draw(t2dFlagUSA, new Rectangle(x2 + 20, y + 10, 92, 60), Color.White);
                this.spriteBatch.Draw(t2dFlagUK, new Rectangle(x3 - 20 - 92, y + 10, 92, 60), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "Straight", new Vector2(x1, y), Color.White);
                drawStringAlignLeft("15", x2, y, Color.White);
                spriteBatch.DrawString(this.spriteFont, "3 of a Kind", new Vector2(x3, y), Color.White);
                drawStringAlignLeft("6", x4, y, Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "3 of a Kind", new Vector2(x1, y), Color.White);
                drawStringAlignLeft("10", x2, y, Color.White);
                spriteBatch.DrawString(this.spriteFont, "Flush", new Vector2(x3, y), Color.White);
                drawStringAlignLeft("5", x4, y, Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "Two Pair", new Vector2(x1, y), Color.White);
                drawStringAlignLeft("5", x2, y, Color.White);
                spriteBatch.DrawString(this.spriteFont, "Two Pair", new Vector2(x3, y), Color.White);
                drawStringAlignLeft("3", x4, y, Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "Pair", new Vector2(x1, y), Color.White);
                drawStringAlignLeft("2", x2, y, Color.White);
                spriteBatch.DrawString(this.spriteFont, "Pair", new Vector2(x3, y), Color.White);
                drawStringAlignLeft("1", x4, y, Color.White);
            }

            if (this.helpPage == 3)
            {
                spriteBatch.DrawString(this.spriteFont, "You can play with different combinations of human and A.I.", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "players. The only restriction is that Player 1 must always be", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "a human. If you play solo then you are trying to get the best", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "high score. Otherwise each player scores the difference", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "between their own score and the lowest score. Rounds are", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "played until one player reaches the winning score, which is", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "configurable on the options screen.", new Vector2(x, y), Color.White);
            }
            if (this.helpPage == 4)
            {
                spriteBatch.DrawString(this.spriteFont, "A game can be played as a speed game.  Here a player", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "must play the card before the timer expires. There is an", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "optional count down before each card is playable.", new Vector2(x, y), Color.White);
                y += yIncr;
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "The game keeps a number of top 10 high score tables.", new Vector2(x, y), Color.White);
            }
            if (this.helpPage == 5)
            {
                spriteBatch.DrawString(this.spriteFont, "There are 5 A.I. levels to play against. The following table", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "shows the average scores for each A.I. for both scoring", new Vector2(x, y), Color.White);
                y += yIncr;
                spriteBatch.DrawString(this.spriteFont, "systems:", new Vector2(x, y), Color.White);
                y += yIncr;
                y += yIncr;
                y += yIncr;

                // Page 5 shows average scores per computer level in columns 140 pixels apart
                // around the centre, with the USA row above the UK row and the row labels one
                // column further left.
                int cx = getCentreX();
                int dx = 140;
                yIncr = 38;
                this.drawStringCentreXY("Easiest", cx - 2 * dx, y, Color.Gold);
                this.drawStringCentreXY("65", cx - 2 * dx, y + yIncr, Color.White);
                this.drawStringCentreXY("29", cx - 2 * dx, y + 2 * yIncr, Color.White);

                this.drawStringCentreXY("Easy", cx - 1 * dx, y, Color.Gold);
                this.drawStringCentreXY("80", cx - 1 * dx, y + yIncr, Color.White);
                this.drawStringCentreXY("36", cx - 1 * dx, y + 2 * yIncr, Color.White);

                this.drawStringCentreXY("Medium", cx + 0 * dx, y, Color.Gold);
                this.drawStringCentreXY("95", cx + 0 * dx, y + yIncr, Color.White);
                this.drawStringCentreXY("38", cx + 0 * dx, y + 2 * yIncr, Color.White);

                this.drawStringCentreXY("Hard", cx + 1 * dx, y, Color.Gold);
                this.drawStringCentreXY("105", cx + 1 * dx, y + yIncr, Color.White);
                this.drawStringCentreXY("40", cx + 1 * dx, y + 2 * yIncr, Color.White);

                this.drawStringCentreXY("Hardest", cx + 2 * dx, y, Color.Gold);
                this.drawStringCentreXY("113", cx + 2 * dx, y + yIncr, Color.White);
                this.drawStringCentreXY("49", cx + 2 * dx, y + 2 * yIncr, Color.White);

                this.drawStringCentreXY("USA", cx - 3 * dx, y + yIncr, Color.Gold);
                this.drawStringCentreXY("UK", cx - 3 * dx, y + 2 * yIncr, Color.Gold);
            }

        }

        /// <summary>
        /// Lists the layout constants, the grid's total size, the viewport and its title-safe area,
        /// one per layout row.
        /// </summary>
        private void drawDebugScreen()
        {
            drawStringAtRow("SAFE_X=" + SAFE_X + ", SAFE_Y=" + SAFE_Y, 0, Color.White);
            drawStringAtRow("COLUMN_WIDTH=" + COLUMN_WIDTH + ", ROW_HEIGHT=" + ROW_HEIGHT, 1, Color.White);
            drawStringAtRow(N_COLS + "*" + "COLUMN_WIDTH=" + (N_COLS * COLUMN_WIDTH) + ", " + N_ROWS + "*" + "ROW_HEIGHT=" + (N_ROWS * ROW_HEIGHT), 2, Color.White);  
            drawStringAtRow("CARD_WIDTH=" + CARD_WIDTH + ", CARD_HEIGHT=" + CARD_HEIGHT, 3, Color.White);
            drawStringAtRow("Viewport=" + GraphicsDevice.Viewport, 4, Color.White);
            drawStringAtRow("Viewport Safe Area=" + GraphicsDevice.Viewport.TitleSafeArea, 5, Color.White);
        }

        private void drawOptionsScreen(GameTime gameTime)
        {
            this.drawTitle();

            this.drawSubscreenBlades(this.optionBlades);

            this.drawTrialMode();
        }

        private void drawCreditsScreen()
        {
            this.drawTitle();

            this.drawSubscreenBlades(this.creditBlades);

            this.drawTrialMode();
        }

        /// <summary>
        /// Shows each algorithm's accumulated scores while the benchmark thread runs. UK lines
        /// start at y 60 in 40 pixel steps and USA lines sit eight rows further down, both at 0.8
        /// scale. Nothing shows until the thread publishes algorithmScores.
        /// </summary>
        private void drawAlgorithmScreen()
        {
            if (this.algorithmScores != null)
            {
                for (int i = 0; i < this.algorithmScores.Length; i++)
                {
                    spriteBatch.DrawString(this.spriteFont, this.algorithmScores[i].getScore(ScoringSystem.UK), new Vector2(20, 60 + i * 40), Color.White, 0.0f, new Vector2(0, 0), 0.8f, SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(this.spriteFont, this.algorithmScores[i].getScore(ScoringSystem.USA), new Vector2(20, 60 + ((i + 8) * 40)), Color.Gold, 0.0f, new Vector2(0, 0), 0.8f, SpriteEffects.None, 0.0f);
                }
            }
        }

        private void drawExitConfirmScreen()
        {
            this.drawTitle();

            this.drawSubscreenBlades(this.exitBlades);

            this.drawTrialMode();
        }

        /// <summary>
        /// Every element takes the same fade value, so the whole screen fades together once Start
        /// is pressed.
        /// </summary>
        private void drawGameTypeScreen()
        {
            Byte fade = (Byte)this.gameTypeFade;

            this.drawTitle(fade);

            this.mainBlades[(int)this.mainMenuOption].draw(spriteBatch, spriteFont, fade);

            this.drawTrialMode(fade);

            drawSelectingPlayers(fade);
        }

        /// <summary>
        /// The Start icon appears once at least one player has joined, since Start does nothing
        /// before that.
        /// </summary>
        private void drawSelectingPlayers(Byte fade)
        {
            int nPlayers = this.nPlayers();
            int nHumanPlayers = this.nHumanPlayers();
            int nControllers = inputStates.countAttachedControllers();

            Color fadeWhite = new Color(Color.White, fade);

            if (nPlayers > 0)
            {
                int xStart = convertI2X(11) - 10;
                int yStart = convertJ2Y(0) + (int)(0.5 * ROW_HEIGHT);
                this.spriteBatch.Draw(t2dStart, new Rectangle(xStart, yStart, 86, 78), fadeWhite);
            }
            for (int i = 0; i < players.Length; i++)
            {
                this.drawPlayerSelection(i, nPlayers, nHumanPlayers, nControllers, fade, fadeWhite);
            }
        }

        /// <summary>
        /// Draws one slot's panel centred on column 2, 5, 8 or 11 (2 + 3 * index). A filled slot
        /// shows the picture, tag, and controller or level. Only the last filled slot offers Undo,
        /// plus the d-pad hint when it holds a computer player. Among empty slots, only the next
        /// one to fill shows prompts.
        /// </summary>
        private void drawPlayerSelection(int playerIndex, int numberPlayers, int numberHumans, int numberControllers, Byte fade, Color fadeWhite)
        {
            int x = convertI2X(2 + (playerIndex * 3));

            int totalH = (int)(3.8 * ROW_HEIGHT);

            int totalY = convertJ2Y(1) + (int)(0.6 * ROW_HEIGHT) - 10;

            int panelW = (int)(2.7 * COLUMN_WIDTH);
            int buttonsLeftX = x - (int)(1.2 * COLUMN_WIDTH);

            this.drawBorderedArea(x - (panelW / 2), totalY, panelW, totalH, fade);

            totalY += 32;

            this.drawStringCentreXY("Player " + (playerIndex + 1), x, totalY, fadeWhite);

            totalY += 26;

            Player player = players[playerIndex];

            if (player != null)
            {
                Texture2D pic = player.GamerPic;
                drawGamerPic(pic, x - (pic.Width / 2), totalY, fade);

                totalY += pic.Height + 20;

                drawStringCentreXYWithinLimits(player.GamerTag, x, totalY, COLUMN_WIDTH * 2, 40, fadeWhite);

                totalY += 40;

                String controllerOrLevel = "Controller " + (player.PadIndex + 1);
                if (player.IsAI)
                {
                    controllerOrLevel = this.computerLevelToOpponentName(player.ComputerLevel);
                }
                drawStringCentreXYWithinLimits(controllerOrLevel, x, totalY, (int)(COLUMN_WIDTH * 1.8), 40, fadeWhite);

                totalY += 40;
                if (player.IsAI && playerIndex == numberPlayers - 1)
                {
                    // add AI level change option
                    spriteBatch.Draw(t2dDPad, new Rectangle(buttonsLeftX, totalY, 50, 50), fadeWhite);
                    spriteBatch.DrawString(this.spriteFont, "Change A.I.", new Vector2(buttonsLeftX + 50 + 5, totalY + 12), fadeWhite, 0.0f, new Vector2(0, 0), 0.6f, SpriteEffects.None, 1.0f);
                }

                totalY += 55;

                if (playerIndex == numberPlayers - 1)
                {
                    // undo last player
                    spriteBatch.Draw(t2dButtonB, new Rectangle(buttonsLeftX, totalY, 50, 50), fadeWhite);
                    spriteBatch.DrawString(this.spriteFont, "Undo", new Vector2(buttonsLeftX + 50 + 5, totalY), fadeWhite);
                }
            }
            else if (playerIndex == 0 || (playerIndex > 0 && players[playerIndex - 1] != null))
            {
                // Select is offered only while more controllers are attached than humans have
                // joined.
                if (numberHumans < numberControllers)
                {
                    // draw "A to select" button
                    spriteBatch.Draw(t2dButtonA, new Rectangle(buttonsLeftX, totalY, 50, 50), fadeWhite);
                    spriteBatch.DrawString(this.spriteFont, "Select", new Vector2(buttonsLeftX + 50 + 5, totalY), fadeWhite);

                    totalY += 55;
                }
                // Use A.I. is never offered on slot 0, matching the nPlayers > 0 rule for X.
                if (playerIndex != 0)
                {
                    // draw "X to use AI" button
                    spriteBatch.Draw(t2dButtonX, new Rectangle(buttonsLeftX, totalY, 50, 50), fadeWhite);
                    spriteBatch.DrawString(this.spriteFont, "Use A.I.", new Vector2(buttonsLeftX + 50 + 5, totalY), fadeWhite);
                }
            }
        }

        /// <summary>
        /// Lays out up to four grids: player 0 top-left, player 1 top-right (9 columns across),
        /// player 2 bottom-left (3 rows plus 20 pixels down) and player 3 bottom-right. With more
        /// than two players every grid is drawn at half height so two fit vertically. The centre
        /// shows the count down, the current card and timers, the moving scores, or the continue
        /// prompt, according to the sub-state.
        /// </summary>
        private void drawPlayingScreen(GameTime gameTime)
        {
            Boolean halfSize = false;
            if (nPlayers() > 2)
            {
                halfSize = true;
            }

            Boolean drawScore = true;  // solo player doesn't need score on screen

            int xCen = SAFE_X;
            int yCen = SAFE_Y;
            int xRight = SAFE_X + 9 * COLUMN_WIDTH;
            int yRight = yCen;
            int xBot = SAFE_X;
            int yBot = SAFE_Y + 3 * ROW_HEIGHT + 20;
            int xBotRight = xRight;
            int yBotRight = yBot;

            int soloOffset = 0;

            // A single player's grid shifts right by SOLO_OFFSET_X and the running total is
            // hidden, since there is no opponent.
            if (nPlayers() == 1)
            {
                xCen += SOLO_OFFSET_X;
                soloOffset = SOLO_OFFSET_X;
                drawScore = false;
            }

            int vScale = 1;
            if (halfSize)
            {
                vScale = 2;
            }

            drawPlayer(players[0], false, false, halfSize, drawScore, xCen, yCen);
            if (players[1] != null)
            {
                drawPlayer(players[1], true, false, halfSize, drawScore, xRight, yRight);
                if (players[2] != null)
                {
                    drawPlayer(players[2], false, true, halfSize, drawScore, xBot, yBot);
                    if (players[3] != null)
                    {
                        drawPlayer(players[3], true, true, halfSize, drawScore, xBotRight, yBotRight);
                    }
                }
            }

            // Multiplayer games show the win score in the centre.
            if (nPlayers() != 1)
            {
                int cx = getCentreX();
                int cy = convertJ2Y(3);
                String scoreString = "" + settings.getWinScore();
                drawStringCentreXYGoldBoxMinWidth(scoreString, cx, cy, SCORE_WIDTH);
            }

            int tx = getCentreX()+soloOffset;
            int ty = convertJ2Y(2);

            if (playingScreenState == PlayingScreenState.CountDown)
            {
                // Each count down number gets a third of countDownTime. countDownTimeMS becomes
                // the time within the current third, and in the first half of each third the
                // number grows from 50% to full size. Example: countDownTime 3 gives 1000 ms
                // thirds. At 1250 ms the time within is 250, half the 500 ms growth period, so the
                // number is lit 75% and drawn (int)(73 * 1.4 * 0.75) = 76 pixels wide.
                int countDownFullPeriod = 1000 * settings.countDownTime / 3;
                double countDownTimeMS = this.elapsedTimeMS;
                if (this.elapsedTimeMS > countDownFullPeriod * 2)
                {
                    countDownTimeMS = this.elapsedTimeMS - countDownFullPeriod * 2;
                }
                else if (this.elapsedTimeMS > countDownFullPeriod)
                {
                    countDownTimeMS = this.elapsedTimeMS - countDownFullPeriod;
                }

                int countDownLighted = 100;
                int countDownBrighteningPeriod = countDownFullPeriod / 2;
                if (countDownTimeMS < countDownBrighteningPeriod)
                {
                    // go from 50% to 100%
                    countDownLighted = 100 - (int)(50.0 * ((countDownBrighteningPeriod - countDownTimeMS) / countDownBrighteningPeriod));
                }

                int countDownWidth = (int)(COLUMN_WIDTH * 1.4 * (countDownLighted / 100.0));
                Texture2D t2dLight = this.getCountDownLight();
                // Beeps when the texture differs from the one drawn in the previous frame, so
                // there is one beep per change of number.
                if (t2dLastCountDownNumber != null && t2dLight != t2dLastCountDownNumber)
                {
                    SoundManager.playCue(Sound.CountDownBeep);
                }
                t2dLastCountDownNumber = t2dLight;

                this.spriteBatch.Draw(t2dLight, new Rectangle(tx - (countDownWidth / 2), ty - (countDownWidth / 2), countDownWidth, countDownWidth), Color.White);
            }
            else if (playingScreenState == PlayingScreenState.Playing)
            {
                if (currentCard != null)
                {
                    // The current card is centred on the centre point, at half height in the
                    // half-size layout.
                    drawCardAtXY(currentCard, tx - (CARD_WIDTH / 2), ty - (CARD_HEIGHT / (2*vScale)), halfSize);

                    if (settings.speedGameTime != -1)
                    {
                        int xLHS = tx - (CARD_WIDTH / 2) - 10 - TIMER_BAR_WIDTH;
                        int xRHS = tx + (CARD_WIDTH / 2) + 12;
                        int timerY = SAFE_Y + 2 * ROW_HEIGHT;
                        // The fraction of the time limit left: with a 6000 ms limit, 4500 ms
                        // elapsed gives 0.25. Each time it drops below nextTickPercentage the
                        // Timer sound plays and the threshold moves down one step. After 0.1 the
                        // threshold becomes -5, so no further ticks sound.
                        double percentage = 1.0 - this.elapsedTimeMS / (1000* settings.speedGameTime * 2);
                        if (percentage < this.nextTickPercentage)
                        {
                            SoundManager.playCue(Sound.Timer);

                            if (this.nextTickPercentage == 0.1)
                            {
                                this.nextTickPercentage = -5;
                            }
                            if (this.nextTickPercentage == 0.2)
                            {
                                this.nextTickPercentage = 0.1;
                            }
                            if (this.nextTickPercentage == 0.3)
                            {
                                this.nextTickPercentage = 0.2;
                            }
                            if (this.nextTickPercentage == 0.4)
                            {
                                this.nextTickPercentage = 0.3;
                            }
                            if (this.nextTickPercentage == 0.5)
                            {
                                this.nextTickPercentage = 0.4;
                            }
                        }
                        // The same bar is drawn on both sides of the card.
                        drawTimerBar(percentage, xLHS, timerY);
                        drawTimerBar(percentage, xRHS, timerY);
                    }
                }
            }
            else if (playingScreenState == PlayingScreenState.ScoresMoving || playingScreenState == PlayingScreenState.ScoresResolving || playingScreenState == PlayingScreenState.DifferenceMoving)
            {
                for (int i = 0; i < movingScores.Length; i++)
                {
                    MovingScore ms = this.movingScores[i];
                    if (ms != null)
                    {
                        drawStringCentreXYGoldBoxMinWidth("" + ms.Score, ms.X, ms.Y, SCORE_WIDTH);
                    }
                }
            }
            else if (playingScreenState == PlayingScreenState.WaitingForA)
            {
                // The continue prompt is hidden while a dialog is up, since the dialog has its own
                // prompt.
                if (messagesToShow.Count == 0)
                {
                    int sx = getCentreX() + soloOffset;
                    int sy = convertJ2Y(4);
                    if (nPlayers() > 2)
                    {
                        sy = convertJ2Y(2) - 36;
                    }

                    String label = "press ";
                    Vector2 size = this.spriteFont.MeasureString(label);
                    spriteBatch.DrawString(this.spriteFont, label, new Vector2(sx - 0.5f * size.X - 25.0f, sy - 25), Color.White);
                    spriteBatch.Draw(t2dButtonA, new Rectangle((int)(sx + 0.5f * size.X - 25.0f), sy - 25, 50, 50), Color.White);

                    drawStringCentreXYWithinLimits("to continue", sx, sy+52, 2 * COLUMN_WIDTH, 52, Color.White); 
                }
            }
            else
            {
                throw new Exception("unknown playscreenstate " + this.playingScreenState + " in draw playing screen");
            }


        }

        /// <summary>
        /// Draws the head of messagesToShow, centred on the layout, over a greyed screen. The box
        /// height allows 40 pixels per line, two extra lines for the continue button and 80 pixels
        /// for winner pictures; the width fits the longer text line plus 40. The caller holds the
        /// queue lock.
        /// </summary>
        private void drawNextMessage()
        {
            if (messagesToShow.Count > 0)
            {
                this.greyOutScreen();

                DialogMessage messageToShow = messagesToShow[0];

                messageToShow.playSound();

                String s1 = messageToShow.Line1;
                String s2 = messageToShow.Line2;
                Boolean showContinue = messageToShow.ShowContinueButton;
                List<Player> winners = messageToShow.Winners;

                int numberOfLines = 1;
                if (s2 != null)
                {
                    numberOfLines++;
                }
                if (showContinue)
                {
                    numberOfLines += 2;
                }

                // For example, two text lines and a continue button give 4 * 40 + 30 = 190 pixels.
                int height = numberOfLines * 40 + 30;

                int width = (int)this.spriteFont.MeasureString(s1).X;
                if (s2 != null)
                {
                    int l2 = (int)this.spriteFont.MeasureString(s2).X;
                    if (l2 > width)
                    {
                        width = l2;
                    }
                }
                width += 40;

                if (winners != null)
                {
                    height += 80;
                    if (winners.Count == 1)
                    {
                        width += 20;
                    }
                    else
                    {
                        // Several winners are laid out 2.2 columns apart, so the width is 2.2
                        // columns per winner plus 0.2. Three winners give 6.8 * 73 = 496 pixels.
                        width = (int)(((2.2 * winners.Count) + 0.2) * COLUMN_WIDTH);
                    }
                }

                int cx = getCentreX();
                int cy = getCentreY();
                this.drawBorderedArea(cx - width / 2, cy - height / 2, width, height, 1.0f);

                cy = cy - height / 2 + 10;

                Vector2 l1Size = this.spriteFont.MeasureString(s1);
                spriteBatch.DrawString(this.spriteFont, s1, new Vector2(cx - l1Size.X / 2, cy), Color.White);

                cy += 40;

                if (s2 != null)
                {
                    Vector2 l2Size = this.spriteFont.MeasureString(s2);
                    spriteBatch.DrawString(this.spriteFont, s2, new Vector2(cx - l2Size.X / 2, cy), Color.White);

                    cy += 40;
                }
                if (winners != null)
                {
                    cy += 16;
                    int wx = cx;
                    // The first winner is placed so the row of winners, 2.2 columns apart, is
                    // centred.
                    if (winners.Count == 2)
                    {
                        wx = cx - (int)(1.2 * COLUMN_WIDTH);
                    }
                    if (winners.Count == 3)
                    {
                        wx = cx - (int)(2.2 * COLUMN_WIDTH);
                    }
                    if (winners.Count == 4)
                    {
                        wx = cx - (int)(3.3 * COLUMN_WIDTH);
                    }
                    for (int i = 0; i < winners.Count; i++)
                    {
                        Player winner = winners[i];
                        this.drawGamerPic(winner.GamerPic, wx - 32, cy, 255);
                        this.drawStringCentreXYWithinLimits(winner.GamerTag, wx, cy + 84, COLUMN_WIDTH * 2, 40, Color.White);

                        wx += (int)(2.2 * COLUMN_WIDTH);
                    }
                    cy += 74;
                }
                if (showContinue)
                {
                    cy += 30;
                    String label = "to continue";
                    l1Size = this.spriteFont.MeasureString(label);
                    // The A icon and the label are centred together as one group, 50 pixels plus
                    // the label width.
                    spriteBatch.Draw(t2dButtonA, new Rectangle((int)(cx - ((50 + l1Size.X) / 2)), cy, 50, 50), Color.White);
                    spriteBatch.DrawString(this.spriteFont, label, new Vector2((int)(cx + 50 - ((50 + l1Size.X) / 2)), cy), Color.White);   
                }
            }
        }

        /// <summary>
        /// Dims the whole viewport with 30% black under the dialog.
        /// </summary>
        private void greyOutScreen()
        {
            this.spriteBatch.Draw(t2dWhite, new Rectangle(GraphicsDevice.Viewport.X, GraphicsDevice.Viewport.Y, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), new Color(Color.Black, 0.3f));
        }

        /// <summary>
        /// Draws one player's grid and its surroundings at x, y: panel, play area, cursor glow, 25
        /// cards or empty spaces, row and column scores, hand total, avatar, tag and, when
        /// drawScore is set, the running total. onRight mirrors the side items to the left of the
        /// grid, and onBottom moves the avatar and totals to the lower rows.
        /// </summary>
        private void drawPlayer(Player player, Boolean onRight, Boolean onBottom, Boolean halfSize, Boolean drawScore, int x, int y)
        {
            // vScale divides all vertical sizes. It is 2 for half-height grids, and all widths
            // stay full size.
            int vScale = 1;
            if (halfSize)
            {
                vScale = 2;
            }

            int bx = x - 12;
            int by = y - 12;
            int bw = 6 * COLUMN_WIDTH + 12;
            int bh = (6 * ROW_HEIGHT / vScale) + 12;
            // A right-hand grid has its row scores on the left, so its panel starts a full column
            // left of the grid.
            if (onRight)
            {
                bx = x - COLUMN_WIDTH;
                bw = bw - 8;
            }
            this.drawBorderedArea(bx, by, bw, bh, 0.5f);

            int ax = x - 18;
            int ay = y - (18 / vScale);
            if (halfSize)
            {
                ay -= 2;
            }
            spriteBatch.Draw(t2dPlayingArea, new Rectangle(ax, ay, 5 * COLUMN_WIDTH + 30, 5 * ROW_HEIGHT / vScale + 32 / vScale + (halfSize ? 4 : 0)), Color.White);

            // The glow marks the cursor cell only for a human who still has to place this card.
            // nextCard clears the cursors when the hand ends.
            if (player.Cursor != null && !player.Played && !player.IsAI)
            {
                // draw the glow
                int cx = x + (player.Cursor.i * COLUMN_WIDTH) - 6;
                int cy = y + (player.Cursor.j * ROW_HEIGHT / vScale) - (6 / vScale) - (halfSize ? 1 : 0);
                int cw = CARD_WIDTH + 12;
                int ch = CARD_HEIGHT / vScale + (13 / vScale) + (halfSize ? 2 : 0);
                spriteBatch.Draw(t2dCardGlow, new Rectangle(cx, cy, cw, ch), Color.Black);
            }

            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    Card card = player.Hand.getCard(i, j);
                    int dx = x + (i * COLUMN_WIDTH);
                    int dy = y + (j * ROW_HEIGHT / vScale);
                    if (card != null)
                    {
                        drawCardAtXY(card, dx, dy, halfSize);
                    }
                    else
                    {
                        spriteBatch.Draw(t2dCardSpace, new Rectangle(dx, dy, CARD_WIDTH, CARD_HEIGHT / vScale), Color.White);
                    }
                }
            }

            String s;
            int sx = 0;
            int sy = 0;

            //rows
            for (int j = 0; j < 5; j++)
            {
                // Row totals go in column 5.5 beside the grid, or half a column left of a
                // right-hand grid. Column totals go in row 5.5 below the grid, and the hand total
                // sits where these meet, in gold.
                s = "" + player.Hand.getRowScore(j, settings.scoringSystem);
                sy = y + (((int)(0.5 * ROW_HEIGHT) + j * ROW_HEIGHT) / vScale);
                if (onRight)
                {
                    sx = x - (int)(0.5 * COLUMN_WIDTH);
                }
                else
                {
                    sx = x + (int)(5.5 * COLUMN_WIDTH) - 6;
                }
                this.drawStringCentreXY(s, sx, sy, Color.White);
            }

            //columns
            for (int i = 0; i < 5; i++)
            {
                s = "" + player.Hand.getColScore(i, settings.scoringSystem);
                sx = x + (int)(0.5 * COLUMN_WIDTH) + i * COLUMN_WIDTH;
                sy = y + (int)(5.5 * ROW_HEIGHT) / vScale;
                this.drawStringCentreXY(s, sx, sy, Color.White);
            }

            //score
            s = "" + player.Hand.getScore(settings.scoringSystem);
            if (onRight)
            {
                sx = x - (int)(0.5 * COLUMN_WIDTH);
            }
            else
            {
                sx = x + (int)(5.5 * COLUMN_WIDTH) - 6;
            }
            sy = y + (int)(5.5 * ROW_HEIGHT) / vScale;
            this.drawStringCentreXY(s, sx, sy, Color.Gold);

            // the avatar
            int ix = convertI2X(6) - (GAMER_PICTURE_WIDTH / 2) + 2;
            // The avatar uses the absolute layout columns 6 and 7 and rows 0 and 5, not x and y.
            // In solo play it is centred and shifted by the solo offset.
            int iy = convertJ2Y(0) - (GAMER_PICTURE_HEIGHT / 2);
            if (nPlayers() == 1)
            {
                ix = getCentreX() - (GAMER_PICTURE_WIDTH / 2) + SOLO_OFFSET_X;
            }
            if (onRight)
            {
                ix = convertI2X(7) - (GAMER_PICTURE_WIDTH / 2);
            }
            if (onBottom)
            {
                iy = convertJ2Y(5) - (GAMER_PICTURE_HEIGHT / 2);
            }
            drawGamerPic(player.GamerPic, ix, iy, 255);
 
            // gamer tag
            sx = convertI2X(6)-(COLUMN_WIDTH / 2)+2;
            // The tag sits above the avatar on the left side and below it on the right. The flag
            // passed on makes the tag start at sx when true and end at sx when false, so left-side
            // tags run right from column 6 and right-side tags run left, ending at the right edge
            // of column 7.
            sy = convertJ2Y(0) - (GAMER_PICTURE_HEIGHT / 2) - 14;
            int tw = (int)(COLUMN_WIDTH * 1.6);
            Boolean alignRight = true;

            if (nPlayers() == 1)
            {
                sx = getCentreX() + SOLO_OFFSET_X;
                tw = COLUMN_WIDTH * 2;
            }
            if (onRight)
            {
                sx = convertI2X(7) + (COLUMN_WIDTH / 2) - 2;
                sy = convertJ2Y(0) + (GAMER_PICTURE_HEIGHT / 2) + 16;
                alignRight = false;
            }
            if (onBottom)
            {
                if (onRight)
                {
                    sy = convertJ2Y(5) + (GAMER_PICTURE_HEIGHT / 2) + 16;
                }
                else
                {
                    sy = convertJ2Y(5) - (GAMER_PICTURE_HEIGHT / 2) - 14;
                }
            }
            if (nPlayers() == 1)
            {
                this.drawStringCentreXYWithinLimits(player.GamerTag, sx, sy, tw, 28, Color.White);
            }
            else
            {
                this.drawStringAlignXCentreYWithinLimits(player.GamerTag, alignRight, sx, sy, tw, 28, Color.White);
            }

            // score
            if (drawScore)
            {
                // Running totals sit at column 6 or 7, row 1 or 4. ScoresResolving moves the
                // margins to these same points.
                sx = convertI2X(6);
                sy = convertJ2Y(1);
                if (onRight)
                {
                    sx = convertI2X(7);
                }
                if (onBottom)
                {
                    sy = convertJ2Y(4);
                }
                this.drawStringCentreXYGoldBoxMinWidth("" + player.Score, sx, sy, SCORE_WIDTH);
            }
        }

        private void drawTitle()
        {
            drawTitle(Color.White);
        }

        private void drawTitle(byte fade)
        {
            drawTitle(new Color(Color.White, fade));
        }

        private void drawTitle(Color c)
        {
            spriteBatch.Draw(t2dTitle, new Vector2(-23, 72), c);
        }

        /// <summary>
        /// Draws a card face with its number and a suit overlay, tinted red for hearts and diamonds
        /// and black otherwise. At full size the number is in the lower left and the suit in the
        /// upper right. At half size the number takes the left half and the suit the right half,
        /// the two overlapping by offset pixels.
        /// </summary>
        private void drawCardAtXY(Card c, int x, int y, Boolean halfSize)
        {
            int scale = 1;
            if (halfSize)
            {
                scale = 2;
            }

            Texture2D suitOverlay = null;
            Color textColour = Color.Black;
            if (c.suit == CardSuit.Spades)
            {
                suitOverlay = t2dSpades;
            }
            if (c.suit == CardSuit.Hearts)
            {
                suitOverlay = t2dHearts;
                textColour = Color.Red;
            }
            if (c.suit == CardSuit.Diamonds)
            {
                suitOverlay = t2dDiamonds;
                textColour = Color.Red;
            }
            if (c.suit == CardSuit.Clubs)
            {
                suitOverlay = t2dClubs;
            }

            Rectangle rect = new Rectangle(x, y, CARD_WIDTH, CARD_HEIGHT / scale);

            spriteBatch.Draw(t2dCardFace, rect, Color.White);

            if (halfSize)
            {
                int halfWidth = rect.Width / 2;
                int offset = 4;
                int border = 2;
                int cramp = 0;
                // The two-digit 10 is drawn 7 pixels narrower in the half-height layout.
                if (c.number == 10)
                {
                    cramp = 7;
                }
                // c.number runs from 1 to 13, so number - 1 indexes t2dCardNumbers.
                this.spriteBatch.Draw(t2dCardNumbers[c.number - 1], new Rectangle(rect.X + border, rect.Y + border, halfWidth + offset - cramp, rect.Height - 2 * border), textColour);
                this.spriteBatch.Draw(suitOverlay, new Rectangle(rect.X + halfWidth - offset, rect.Y + 2 * border, halfWidth + offset - border, rect.Height - 4 * border), textColour);
            }
            else
            {
                int halfWidth = rect.Width / 2;
                int halfHeight = rect.Height / 2;
                int offset = 4;
                int border = 2;
                this.spriteBatch.Draw(t2dCardNumbers[c.number - 1], new Rectangle(rect.X + border, rect.Y + halfHeight - offset, halfWidth + offset, halfHeight + offset - border), textColour);
                this.spriteBatch.Draw(suitOverlay, new Rectangle(rect.X + halfWidth - offset, rect.Y + border, halfWidth + offset - border, halfHeight + offset), textColour);
            }
        }

        private void drawStringAtIJ(String s, int i, int j, Color stringColour)
        {
            int x = convertI2X(i);
            int y = convertJ2Y(j);
            this.drawStringCentreXY(s, x, y, stringColour);
        }

        private void drawStringAtRow(String s, int row, Color stringColour)
        {
            this.drawStringAtRowOptBox(s, row, stringColour, false, Color.Black);
        }

        /// <summary>
        /// Centres the text horizontally on the layout and vertically on the centre line of the
        /// given row.
        /// </summary>
        private void drawStringAtRowOptBox(String s, int row, Color stringColour, Boolean drawBox, Color boxColour)
        {
            int cx = getCentreX();
            int cy = convertJ2Y(row);
            this.drawStringCentreXYOptBox(s, cx, cy, stringColour, drawBox, boxColour);
        }

        private void drawStringCentreXY(String s, int x, int y, Color stringColour)
        {
            this.drawStringCentreXYOptBox(s, x, y, stringColour, false, Color.Black);
        }

        /// <summary>
        /// Places s1 so it ends at the centre and s2 so it starts there, each centred on a point
        /// offset by half its own width.
        /// </summary>
        private void draw2StringsAtRowOptBox(String s1, String s2, int row, Color s1Colour, Color s2Colour, Boolean drawBox, Color boxColour)
        {
            int cx = getCentreX();
            int cy = convertJ2Y(row);
            Vector2 size1 = this.spriteFont.MeasureString(s1);
            Vector2 size2 = this.spriteFont.MeasureString(s2);

            this.drawStringCentreXYOptBox(s1, cx - (int)(size1.X / 2), cy, s1Colour, drawBox, boxColour);
            this.drawStringCentreXYOptBox(s2, cx + (int)(size2.X / 2), cy, s2Colour, drawBox, boxColour);
        }

        /// <summary>
        /// The optional box extends 3 pixels beyond the measured text on each side.
        /// </summary>
        private void drawStringCentreXYOptBox(String s, int x, int y, Color stringColour, Boolean drawBox, Color boxColour)
        {
            Vector2 size = this.spriteFont.MeasureString(s);
            Vector2 pos = new Vector2(x - size.X / 2, y - size.Y / 2);
            if (drawBox)
            {
                this.spriteBatch.Draw(t2dWhite, new Rectangle((int)pos.X - 3, (int)pos.Y - 3, (int)size.X + 6, (int)size.Y + 6), boxColour);
            }
            spriteBatch.DrawString(this.spriteFont, s, pos, stringColour);
        }

        /// <summary>
        /// Right-aligns the text so it ends at x, with y as its top edge.
        /// </summary>
        private void drawStringAlignLeft(String s, int x, int y, Color c)
        {
            Vector2 size = this.spriteFont.MeasureString(s);
            spriteBatch.DrawString(this.spriteFont, s, new Vector2(x - size.X, y), c);
        }

        /// <summary>
        /// Passes the measured text width as the minimum, so the box fits the text, and returns
        /// that width.
        /// </summary>
        private int drawStringCentreXYGoldBox(String s, int cx, int cy)
        {
            Vector2 size = this.spriteFont.MeasureString(s);

            int w = (int)size.X;
            this.drawStringCentreXYGoldBoxMinWidth(s, cx, cy, w);
            return w;
        }

        /// <summary>
        /// Draws a black box at least mw wide inside a 2 pixel gold frame, with the gold text
        /// centred on cx. For example, a 20 pixel wide "7" with mw 60 gets a 64 pixel black box and
        /// a 68 pixel frame, and the text starts 22 pixels inside the box.
        /// </summary>
        private void drawStringCentreXYGoldBoxMinWidth(String s, int cx, int cy, int mw)
        {
            Vector2 size = this.spriteFont.MeasureString(s);

            int w = (int)size.X;
            if (w < mw)
            {
                w = mw;
            }
            int h = (int)size.Y;
            int x = (cx - (w / 2));
            int y = (cy - (h / 2));

            spriteBatch.Draw(t2dWhite, new Rectangle(x - 4, y - 2, w + 8, h + 4), Color.Gold);
            spriteBatch.Draw(t2dWhite, new Rectangle(x - 2, y, w + 4, h), Color.Black);
            spriteBatch.DrawString(this.spriteFont, s, new Vector2(cx - size.X / 2, y), Color.Gold);
        }

        /// <summary>
        /// Shrinks the text to fit w by h, centred on x, y. When the width must shrink more, the
        /// height scale is halved but kept at no less than the width scale, so long text is
        /// narrowed more than it is flattened; the reverse holds for height. Example: text 300
        /// pixels wide with room for its height gives wScale 0.5 and hScale 1 then 0.5 in a 150
        /// limit, and wScale 0.1 with hScale 0.5 in a 30 limit.
        /// </summary>
        private void drawStringCentreXYWithinLimits(String s, int x, int y, int w, int h, Color stringColour)
        {
            Vector2 size = this.spriteFont.MeasureString(s);

            float wf = size.X;
            float hf = size.Y;
            float wScale = 1.0f;
            float hScale = 1.0f;

            if (wf > w)
            {
                wScale = w / wf;
            }
            if (hf > h)
            {
                hScale = h / hf;
            }
            if (wScale < hScale)
            {
                hScale = hScale / 2;
                if (hScale < wScale)
                {
                    hScale = wScale;
                }
            }
            else if (hScale < wScale)
            {
                wScale = wScale / 2;
                if (wScale < hScale)
                {
                    wScale = hScale;
                }
            }
            wf *= wScale;
            hf *= hScale;

            Vector2 pos = new Vector2(x - wf / 2, y - hf / 2);
            spriteBatch.DrawString(this.spriteFont, s, pos, stringColour, 0.0f, new Vector2(0, 0), new Vector2(wScale, hScale), SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Scales uniformly by the smaller of the width and height ratios, so the text fits w by h
        /// without distortion. The text is centred vertically on cy and starts at x when the flag
        /// is true, or ends at x when it is false.
        /// </summary>
        private void drawStringAlignXCentreYWithinLimits(String s, Boolean alignLeft, int x, int cy, int w, int h, Color stringColour)
        {
            Vector2 size = this.spriteFont.MeasureString(s);

            float wf = size.X;
            float hf = size.Y;
            float wScale = 1.0f;
            float hScale = 1.0f;

            if (wf > w)
            {
                wScale = w / wf;
            }
            if (hf > h)
            {
                hScale = h / hf;
            }
            if (wScale < hScale)
            {
                hScale = wScale;
            }
            else if (hScale < wScale)
            {
                wScale = hScale;
            }
            wf *= wScale;
            hf *= hScale;

            Vector2 pos;
            if (alignLeft)
            {
                pos = new Vector2(x, cy - hf / 2);
            }
            else
            {
                pos = new Vector2(x - (wf), cy - hf / 2);
            }

            spriteBatch.DrawString(this.spriteFont, s, pos, stringColour, 0.0f, new Vector2(0, 0), new Vector2(wScale, hScale), SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Draws a 2 pixel red frame around a 64 pixel square picture, both faded by the same
        /// alpha.
        /// </summary>
        private void drawGamerPic(Texture2D pic, int x, int y, Byte fade)
        {
            spriteBatch.Draw(t2dWhite, new Rectangle(x - 2, y - 2, PokerSquaresGame.GAMER_PICTURE_WIDTH + 4, PokerSquaresGame.GAMER_PICTURE_WIDTH + 4), new Color(Color.Red, fade));
            spriteBatch.Draw(pic, new Rectangle(x, y, PokerSquaresGame.GAMER_PICTURE_WIDTH, PokerSquaresGame.GAMER_PICTURE_WIDTH), new Color(Color.White, fade));
        }

        /// <summary>
        /// Draws a black bar one row tall with a red fill rising from the bottom in proportion to
        /// the time left. With ROW_HEIGHT 91 the inner height is 87, so at 0.25 left the top 65
        /// pixels are empty and 22 are red.
        /// </summary>
        private void drawTimerBar(double percentage, int x, int y)
        {
            spriteBatch.Draw(t2dWhite, new Rectangle(x, y, TIMER_BAR_WIDTH, ROW_HEIGHT), Color.Black);

            int height = ROW_HEIGHT - 4;

            int invertedBarHeight = (int)((1.0 - percentage) * height);
            spriteBatch.Draw(t2dWhite, new Rectangle(x + 2, y + 2 + invertedBarHeight, TIMER_BAR_WIDTH - 4, height - invertedBarHeight), Color.Red);
        }

        private void drawMenuBackgroundItems()
        {
            for (int i = 0; i < menuBackgroundItems.Length; i++)
            {
                menuBackgroundItems[i].draw(this.spriteBatch);
            }
        }

        private void drawMainBlades()
        {
            for (int i = 0; i < this.mainBlades.Length; i++)
            {
                this.mainBlades[i].draw(this.spriteBatch, this.spriteFont);
            }
        }

        private void drawSubscreenBlades(MenuOptionBlade[] blades)
        {
            drawSubscreenBlades(blades, 255);
        }

        /// <summary>
        /// The selected main blade is drawn as well, as the sub screen's title.
        /// </summary>
        private void drawSubscreenBlades(MenuOptionBlade[] blades, byte fade)
        {
            this.mainBlades[(int)this.mainMenuOption].draw(spriteBatch, spriteFont, fade);

            for (int i = 0; i < blades.Length; i++)
            {
                blades[i].draw(spriteBatch, spriteFont, fade);
            }
        }

        private void drawTrialMode()
        {
            drawTrialMode(Color.White);
        }

        private void drawTrialMode(byte fade)
        {
            drawTrialMode(new Color(Color.White, fade));
        }

        /// <summary>
        /// Shown only in trial mode, together with the Y button hint for buying.
        /// </summary>
        private void drawTrialMode(Color c)
        {
            if (Guide.IsTrialMode)
            {
                int x = convertI2X(0);
                int y = 84;

                this.spriteBatch.DrawString(this.spriteFont, "TRIAL MODE", new Vector2(x, y), c);
                this.spriteBatch.Draw(t2dButtonY, new Rectangle(x, y + 40, 50, 50), c);
                this.spriteBatch.DrawString(this.spriteFont, "Buy Now", new Vector2(x + 60, y + 40), c);
            }
        }

        /// <summary>
        /// Fills the area with black at alpha a, then frames it with 10 pixel corner pieces and
        /// edges. The edges take a source rectangle of the needed length from their textures, so
        /// they are cut to length rather than scaled.
        /// </summary>
        private void drawBorderedArea(int x, int y, int w, int h, float a)
        {
            spriteBatch.Draw(t2dWhite, new Rectangle(x, y, w, h), new Color(Color.Black, a));

            // the corners
            spriteBatch.Draw(t2dBorderTopLeft, new Vector2(x, y), Color.White);
            spriteBatch.Draw(t2dBorderTopRight, new Vector2(-10 + x + w, y), Color.White);
            spriteBatch.Draw(t2dBorderBottomRight, new Vector2(-10 + x + w, -10 + y + h), Color.White);
            spriteBatch.Draw(t2dBorderBottomLeft, new Vector2(x, -10 + y + h), Color.White);

            // Top Edge
            spriteBatch.Draw(t2dBorderTop, new Vector2(x + 10, y), new Rectangle(0, 0, w - 20, 10), Color.White);

            // Right Edge
            spriteBatch.Draw(t2dBorderRight, new Vector2(-10 + x + w, y + 10), new Rectangle(0, 0, 10, h - 20), Color.White);

            // Bot Edge
            spriteBatch.Draw(t2dBorderBottom, new Vector2(x + 10, -10 + y + h), new Rectangle(0, 0, w - 20, 10), Color.White);

            // Left Edge
            spriteBatch.Draw(t2dBorderLeft, new Vector2(x, y + 10), new Rectangle(0, 0, 10, h - 20), Color.White);
        }

        /// <summary>
        /// Runs entry actions that depend on the target state and on the state being left, then
        /// switches. Going to the main menu from a listed sub screen starts the selected blade back
        /// from the title. Entering play from player selection resets totals and deals; entering
        /// from pause simply resumes. Entering pause records where to return. Other entries reset
        /// filters, start blade returns or start the benchmark thread.
        /// </summary>
        private void setGameState(GameState gs, GameTime gameTime)
        {
            switch (gs)
            {
                case GameState.MainMenuScreen:
                    if (this.gameState == GameState.OptionsScreen ||
                        this.gameState == GameState.CreditsScreen ||
                        this.gameState == GameState.ExitConfirmScreen ||
                        this.gameState == GameState.HighScoresScreen ||
                        this.gameState == GameState.GameTypeScreen ||
                        this.gameState == GameState.PauseScreen ||
                        this.gameState == GameState.PlayingScreen ||
                        this.gameState == GameState.HowToPlayScreen)
                    {
                        this.mainMenuState = MainMenuState.SelectedBladeToPosition;
                        this.mainBlades[(int)this.mainMenuOption].moveBackFromTitle();
                    }
                    break;
                case GameState.PlayingScreen:
                    if (this.gameState == GameState.GameTypeScreen)
                    {
                        for (int i = 0; i < players.Length; i++)
                        {
                            Player player = players[i];
                            if (player != null)
                            {
                                player.Score = 0;
                            }
                        }
                        initialiseHand();
                    }
                    else if (this.gameState != GameState.PauseScreen)
                    {
                        // Any other route into play throws.
                        throw new Exception("setGameState: cannot go to PlayingScreen from " + this.gameState);
                    }
                    break;
                case GameState.PauseScreen:
                    this.pauseReturnGameState = this.gameState;
                    break;
                case GameState.HighScoresScreen:
                    // The high score view opens on the all-time table for the current scoring
                    // system and speed.
                    this.highScoreTime = HighScoreTime.ALL_TIME;
                    this.highScoreSS = settings.scoringSystem;
                    this.highScoreSpeed = settings.speedGameTime;
                    break;
                case GameState.OptionsScreen:
                    this.setOptionBladesText();
                    this.optionMenuState = SubscreenMenuState.BladesReturning;
                    this.returnBlades(this.optionBlades);
                    break;
                case GameState.HowToPlayScreen:
                    this.helpPage = 1;
                    break;
                case GameState.CreditsScreen:
                    this.creditMenuState = SubscreenMenuState.BladesReturning;
                    this.returnBlades(this.creditBlades);
                    break;
                case GameState.ExitConfirmScreen:
                    // Coming from the buy screen, the exit blades' return is not restarted.
                    if (this.gameState != GameState.BuyNowScreen)
                    {
                        this.exitMenuState = SubscreenMenuState.BladesReturning;
                        this.returnBlades(this.exitBlades);
                    }
                    break;
                case GameState.AlgorithmScreen:
                    // A new benchmark thread starts on each entry.
                    this.algorithmThread = new Thread(runAlgorithms);
                    this.algorithmThread.Start();
                    break;
                case GameState.GameTypeScreen:
                case GameState.BuyNowScreen:
                case GameState.DebugScreen:
                    break;
                default:
                    throw new Exception("setGameState: unknown game state " + gs);

            }
            // The switch happens after the entry actions, so those actions still see the old
            // state.
            this.gameState = gs;
        }

        /// <summary>
        /// Returns the centre x of layout column i: SAFE_X + COLUMN_WIDTH / 2 + i * COLUMN_WIDTH.
        /// With the display constants, column 6 is at 129 + 36 + 438 = 603.
        /// </summary>
        private static int convertI2X(int i)
        {
            return PokerSquaresGame.SAFE_X + (int)(0.5 * PokerSquaresGame.COLUMN_WIDTH) + (i * PokerSquaresGame.COLUMN_WIDTH);
        }

        /// <summary>
        /// Returns the centre y of layout row j. Row 1 is at 82 + 45 + 91 = 218.
        /// </summary>
        private static int convertJ2Y(int j)
        {
            return PokerSquaresGame.SAFE_Y + (int)(0.5 * PokerSquaresGame.ROW_HEIGHT) + (j * PokerSquaresGame.ROW_HEIGHT);
        }

        private static Rectangle convertCoord2ColRect(Coordinate coord)
        {
            return convertIJ2ColRect(coord.i, coord.j);
        }

        /// <summary>
        /// The whole cell i, j, from its top-left corner.
        /// </summary>
        private static Rectangle convertIJ2ColRect(int i, int j)
        {
            return new Rectangle(SAFE_X + i * COLUMN_WIDTH, SAFE_Y + j * ROW_HEIGHT, COLUMN_WIDTH, ROW_HEIGHT);
        }

        private static Rectangle convertCoord2CardRect(Coordinate coord)
        {
            return convertIJ2CardRect(coord.i, coord.j);
        }

        /// <summary>
        /// A card-sized rectangle centred in cell i, j.
        /// </summary>
        private static Rectangle convertIJ2CardRect(int i, int j)
        {
            return new Rectangle((convertI2X(i) - CARD_WIDTH / 2), (convertJ2Y(j) - CARD_HEIGHT / 2), CARD_WIDTH, CARD_HEIGHT);
        }

        /// <summary>
        /// With the display constants this is 129 + 1022 / 2 = 640, the middle of the 1280 pixel
        /// back buffer.
        /// </summary>
        private static int getCentreX()
        {
            return (PokerSquaresGame.SAFE_X + (N_COLS * COLUMN_WIDTH) / 2);
        }

        /// <summary>
        /// With the display constants this is 82 + 546 / 2 = 355.
        /// </summary>
        private static int getCentreY()
        {
            return (PokerSquaresGame.SAFE_Y + (N_ROWS * PokerSquaresGame.ROW_HEIGHT) / 2);
        }

        private int nPlayers()
        {
            int nPlayers = 0;
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null)
                {
                    nPlayers++;
                }
            }
            return nPlayers;
        }

        private int nHumanPlayers()
        {
            int nHumanPlayers = 0;
            for (int i = 0; i < players.Length; i++)
            {
                Player player = players[i];
                if (player != null && !player.IsAI)
                {
                    nHumanPlayers++;
                }
            }
            return nHumanPlayers;
        }

        /// <summary>
        /// True when no human is waiting to play, including when there are no humans at all.
        /// </summary>
        private Boolean haveAllHumansPlayed()
        {
            for (int i = 0; i < players.Length; i++)
            {
                Player player = players[i];
                if (player != null && !player.IsAI && !player.Played)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same test as the winner search in updatePlayingScreen: a total at or above the
        /// win score.
        /// </summary>
        private Boolean hasAnyPlayerWon()
        {
            int winScore = settings.getWinScore();
            for (int i = 0; i < players.Length; i++)
            {
                Player player = players[i];
                if (player != null && player.Score >= winScore)
                {
                    return true;
                }
            }
            return false;
        }

        private void moveScoresByOneStep()
        {
            for (int i = 0; i < movingScores.Length; i++)
            {
                MovingScore ms = movingScores[i];
                if (ms != null)
                {
                    ms.moveScoreOneStep();
                }
            }
        }

        private Player findPlayerByPadIndex(int padIndex)
        {
            for (int i = 0; i < players.Length; i++)
            {
                Player player = players[i];
                if (player != null && player.PadIndex == padIndex)
                {
                    return player;
                }
            }
            return null;
        }

        /// <summary>
        /// Deals one card and starts a new turn: it clears every player's Played flag and resets
        /// the sub-state and turn timer. The card comes from a random slot or, in trial mode, from
        /// the next slot of the fixed trial sequence. If that slot has already been dealt, the
        /// search moves forward, wrapping at 52, to the next undealt card.
        /// </summary>
        private Card selectRandomCardFromDeck()
        {
            int n = random.Next(0, deck.Length);
            if (Guide.IsTrialMode)
            {
                // After initialiseDeck the trial indices run 10, 23, 39, then 6 (58 mod 52), as
                // the step grows through 10, 13, 16 and 19.
                this.trialGameCardDelta += 3;
                this.trialGameCardIndex = (this.trialGameCardIndex + this.trialGameCardDelta) % 52;
                n = this.trialGameCardIndex;
            }

            Card c = deck[n];

            // A hand deals 25 of the 52 cards, so the forward search always finds an undealt card.
            while (c == null)
            {
                n++;
                if (n >= deck.Length)
                {
                    n = 0;
                }
                c = deck[n];
            }

            deck[n] = null;
            for (int i = 0; i < players.Length; i++)
            {
                Player player = players[i];
                if (player != null)
                {
                    player.Played = false;
                }
            }
            // Speed games start each card with a count down when one is set, otherwise straight
            // into play, and both reset the timer. Untimed games go straight into play.
            if (settings.speedGameTime != -1)
            {
                if (settings.countDownTime != -1)
                {
                    this.playingScreenState = PlayingScreenState.CountDown;
                }
                else
                {
                    this.playingScreenState = PlayingScreenState.Playing;
                }
                this.elapsedTimeMS = 0;
                this.nextTickPercentage = 0.5;
            }
            else
            {
                this.playingScreenState = PlayingScreenState.Playing;
            }
            return c;
        }

        /// <summary>
        /// Fills the deck in suit blocks of 13: spades 0 to 12, hearts 13 to 25, diamonds 26 to 38,
        /// clubs 39 to 51. The queen of hearts (12) lands at 12 + 12 = 24. Resetting the trial
        /// values makes every trial hand deal the same sequence.
        /// </summary>
        private void initialiseDeck()
        {
            for (int i = 1; i <= 13; i++)
            {
                this.deck[i - 1] = new Card(i, CardSuit.Spades);
                this.deck[i + 12] = new Card(i, CardSuit.Hearts);
                this.deck[i + 25] = new Card(i, CardSuit.Diamonds);
                this.deck[i + 38] = new Card(i, CardSuit.Clubs);
            }

            this.trialGameCardIndex = 0;
            this.trialGameCardDelta = 7;
        }

        /// <summary>
        /// Starts a hand with a full deck, empty grids, cursors at 0, 0 and the first card dealt.
        /// Running totals are left unchanged.
        /// </summary>
        private void initialiseHand()
        {
            this.initialiseDeck();

            for (int i = 0; i < players.Length; i++)
            {
                Player player = players[i];
                if (player != null)
                {
                    player.Hand.emptyHand();
                    player.Cursor = new Coordinate(0, 0);
                }
            }

            this.currentCard = this.selectRandomCardFromDeck();
        }

        /// <summary>
        /// Each computer player places the current card with the algorithm for its level under the
        /// current scoring system.
        /// </summary>
        private void playAllAIHands()
        {
            for (int i = 0; i < players.Length; i++)
            {
                Player player = players[i];
                if (player != null && player.IsAI)
                {
                    player.Hand.placeCardByAlgorithm(currentCard, computerLevelToAlgorithm(player.ComputerLevel));
                }
            }
        }

        /// <summary>
        /// Deals the next card while player 0 has a free space. Every grid receives one card per
        /// turn, so a full grid for player 0 means the hand is over. At the end the cursors are
        /// cleared. A solo game then checks high scores and waits for A; a multiplayer game sets
        /// each hand total moving.
        /// </summary>
        private void nextCard()
        {
            if (players[0].Hand.hasFreeSpace())
            {
                this.currentCard = this.selectRandomCardFromDeck();
            }
            else
            {
                //no more cards
                this.currentCard = null;
                for (int i = 0; i < players.Length; i++)
                {
                    Player eachPlayer = players[i];
                    if (eachPlayer != null)
                    {
                        eachPlayer.Cursor = null;
                    }
                }

                if (this.nPlayers() == 1)
                {
                    this.decideIfHighScores();
                    this.playingScreenState = PlayingScreenState.WaitingForA;
                    return;
                }

                this.playingScreenState = PlayingScreenState.ScoresMoving;

                int vScale = 1;
                if (nPlayers() > 2)
                {
                    vScale = 2;
                }

                // The start points are where drawPlayer writes each hand total: 5.5 columns right
                // of the left-hand grids, or half a column left of the right-hand grids at column
                // 9, and 5.5 rows down, halved in the half-height layout.
                int s0x = SAFE_X + (int)(5.5 * COLUMN_WIDTH) - 6;
                int s0y = SAFE_Y + (int)(5.5 * ROW_HEIGHT) / vScale;
                int s1x = SAFE_X + 9 * COLUMN_WIDTH - (int)(0.5 * COLUMN_WIDTH);
                int s1y = s0y;
                int s2x = s0x;
                int s2y = SAFE_Y + 3 * ROW_HEIGHT + 20 + (int)(5.5 * ROW_HEIGHT) / vScale;
                int s3x = s1x;
                int s3y = s2y;

                int targetDuration = 40;
                // Each score rises by three rows (scaled) plus 4 pixels, and moves three columns
                // sideways: left for left-hand grids, right for right-hand grids.
                int scoreMoveTargetY = 3 * ROW_HEIGHT / vScale + 4;

                this.movingScores[0] = new MovingScore(players[0].Hand.getScore(settings.scoringSystem), s0x, s0y);
                // targetDuration is the MovingScore step count. All scores use the same count,
                // so they arrive together, and callers test only movingScores[0].haveArrived().
                this.movingScores[0].moveScoreTo(s0x - 3 * COLUMN_WIDTH + 2, s0y - scoreMoveTargetY, targetDuration);

                // Slots for absent players are cleared, so the score loops skip them.
                this.movingScores[1] = null;
                this.movingScores[2] = null;
                this.movingScores[3] = null;

                Player player = players[1];
                if (player != null)
                {
                    this.movingScores[1] = new MovingScore(player.Hand.getScore(settings.scoringSystem), s1x, s1y);
                    this.movingScores[1].moveScoreTo(s1x + 3 * COLUMN_WIDTH - 4, s1y - scoreMoveTargetY, targetDuration);

                    player = players[2];
                    if (player != null)
                    {
                        this.movingScores[2] = new MovingScore(player.Hand.getScore(settings.scoringSystem), s2x, s2y);
                        this.movingScores[2].moveScoreTo(s2x - 3 * COLUMN_WIDTH + 2, s2y - scoreMoveTargetY, targetDuration);

                        player = players[3];
                        if (player != null)
                        {
                            this.movingScores[3] = new MovingScore(player.Hand.getScore(settings.scoringSystem), s3x, s3y);
                            this.movingScores[3].moveScoreTo(s3x + 3 * COLUMN_WIDTH - 4, s3y - scoreMoveTargetY, targetDuration);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Offers each human's hand score, under the current scoring system, to the high score
        /// tables. Each message returned is queued after the existing dialogs, and the tables are
        /// saved once if any entry was made.
        /// </summary>
        private void decideIfHighScores()
        {
            Boolean storeTables = false;
            for (int i = 0; i < players.Length; i++)
            {
                Player player = players[i];
                if (player != null && !player.IsAI)
                {
                    int score = player.Hand.getScore(settings.scoringSystem);
                    DialogMessage message = highScoreTables.considerScore(score, player.GamerTag, settings);
                    if (message != null)
                    {
                        storeTables = true;
                        this.messagesToShow.Add(message);
                    }
                }
            }
            if (storeTables)
            {
                saveHighScoreTables();
            }
        }

        /// <summary>
        /// speedGameTime counts in units of 2 seconds, as in the limit checks, so 3 reads "6
        /// seconds". -1 means no limit.
        /// </summary>
        private String speedToText(int speed)
        {
            if (speed == -1)
            {
                return "No Limit";
            }
            return "" + (speed * 2) + " seconds";
        }

        /// <summary>
        /// Any level not matched by an earlier test reads Hardest.
        /// </summary>
        private String computerLevelToOpponentName(ComputerLevel cl)
        {
            if (cl == ComputerLevel.Easiest)
            {
                return "Easiest";
            }
            else if (cl == ComputerLevel.Easy)
            {
                return "Easy";
            }
            else if (cl == ComputerLevel.Medium)
            {
                return "Medium";
            }
            else if (cl == ComputerLevel.Hard)
            {
                return "Hard";
            }
            return "Hardest";
        }

        /// <summary>
        /// Overrides the layout statics with the values used for everything on screen.
        /// TIMER_BAR_WIDTH is not recomputed here.
        /// </summary>
        private void computeDisplayConstants()
        {
            COLUMN_WIDTH = 73;
            ROW_HEIGHT = 91;
            SAFE_X = 129;
            SAFE_Y = 82;
            CARD_WIDTH = 63;
            CARD_HEIGHT = 81;
            SOLO_OFFSET_X = (int)(COLUMN_WIDTH * 3.5);
        }

        /// <summary>
        /// Picks the number by the elapsed third of the count down. With countDownTime 3, up to
        /// 1000 ms shows 3, up to 2000 ms shows 2, and after that 1.
        /// </summary>
        private Texture2D getCountDownLight()
        {
            int msDiff = settings.countDownTime * 1000;
            if (this.elapsedTimeMS > msDiff * 2 / 3)
            {
                return t2dCountDownNumbers[2];
            }
            if (this.elapsedTimeMS > msDiff / 3)
            {
                return t2dCountDownNumbers[1];
            }
            return t2dCountDownNumbers[0];
        }

        private String mainMenuOption2Text(MainMenuOption mmo)
        {
            if (mmo == MainMenuOption.Play)
            {
                return "Play";
            }
            if (mmo == MainMenuOption.HighScores)
            {
                return "High Scores";
            }
            if (mmo == MainMenuOption.Options)
            {
                return "Options";
            }
            if (mmo == MainMenuOption.HowToPlay)
            {
                return "How to Play";
            }
            if (mmo == MainMenuOption.Credits)
            {
                return "Credits";
            }
            if (mmo == MainMenuOption.Exit)
            {
                return "Exit";
            }
            return "UNKNOWN MENU OPTION " + mmo;
        }

        /// <summary>
        /// Opens the marketplace for the pad that pressed Y, but only in trial mode and when the
        /// Guide is not already up. A profile not signed in, not signed in to Live or without
        /// purchase rights, or an exception from the Guide, each produce a dialog at the front of
        /// the queue instead.
        /// </summary>
        private void showMarketPlace()
        {
            if (!Guide.IsTrialMode)
            {
                return;
            }

            if (Guide.IsVisible)
            {
                return;
            }

            int padIndex = inputStates.whoPressedButton(Buttons.Y);

            SignedInGamer gamer = PokerSquaresGame.findSignedInGamer(padIndex);
            if (gamer == null)
            {
                this.messagesToShow.Insert(0, new DialogMessage("Profile must be signed in to Buy the Game", null, true));
                return;
            }

            if (!gamer.IsSignedInToLive)
            {
                this.messagesToShow.Insert(0, new DialogMessage("Profile must be XBox LIVE-enabled to Buy the Game", null, true));
                return;
            }

            if (!gamer.Privileges.AllowPurchaseContent)
            {
                this.messagesToShow.Insert(0, new DialogMessage("You are not allowed to Purchase Content", null, true));
                return;
            }

            try
            {
                Guide.ShowMarketplace((PlayerIndex)padIndex);
            }
            catch (Exception)
            {
                this.messagesToShow.Insert(0, new DialogMessage("Marketplace had an unexpected problem", "Perhaps this profile cannot buy games?", true));
            }
        }

        /// <summary>
        /// Writes the current settings into the option blades by index: level name, a flag image
        /// for the scoring system, speed text, count down text (marked not applicable outside speed
        /// games), the two volume levels and the win score. Count down values of 0 or less read "No
        /// Count Down".
        /// </summary>
        private void setOptionBladesText()
        {
            this.optionBlades[0].setText(this.computerLevelToOpponentName(settings.computerLevel));
            if (settings.scoringSystem == ScoringSystem.UK)
            {
                this.optionBlades[1].setImage(t2dFlagUK);
            }
            else
            {
                this.optionBlades[1].setImage(t2dFlagUSA);
            }
            this.optionBlades[2].setText(this.speedToText(settings.speedGameTime));
            String countDown = "No Count Down";
            if (settings.countDownTime > 0)
            {
                countDown = "" + settings.countDownTime + " seconds";
            }
            this.optionBlades[3].setText(countDown);
            this.optionBlades[3].setApplicable(settings.speedGameTime != -1);
            this.optionBlades[4].setText("" + settings.musicLevel);
            this.optionBlades[5].setText("" + settings.soundEffectsLevel);
            this.optionBlades[6].setText("" + settings.getWinScore());
        }

        /// <summary>
        /// Blade i sits 50 pixels below the one before and 23 pixels further left, giving a slanted
        /// stack. Blade 2, for example, is at (-46, 403).
        /// </summary>
        private Vector2 bladePosition(int i)
        {
            return new Vector2(-23 * i, 303 + 50 * i);
        }

        /// <summary>
        /// Every blade except the selected one starts retracting, and the menu moves to
        /// OtherBladesRetracting.
        /// </summary>
        private void retractMainBlades()
        {
            this.mainMenuState = MainMenuState.OtherBladesRetracting;
            for (int i = 0; i < this.mainBlades.Length; i++)
            {
                if (i != (int)this.mainMenuOption)
                {
                    this.mainBlades[i].retract();
                }
            }
        }

        private void returnBlades(MenuOptionBlade[] blades)
        {
            for (int i = 0; i < blades.Length; i++)
            {
                blades[i].returnFromRetract();
            }
        }

        /// <summary>
        /// Matches a pad index against each signed-in gamer's PlayerIndex. Returns null when no
        /// gamer is signed in on that pad.
        /// </summary>
        public static SignedInGamer findSignedInGamer(int padIndex)
        {
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                if (((int)gamer.PlayerIndex) == padIndex)
                {
                    return gamer;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds incr each update and plays a tick once the count passes MOVING_NUMBERS_COUNT, then
        /// restarts from 0. With incr 1 that is every 11 updates. With incr 4 the count goes 4, 8,
        /// 12, ticking every third update, so resolving scores tick faster than moving ones.
        /// </summary>
        public void playMovingNumbersSound(int incr)
        {
            this.movingNumbers += incr;
            if (this.movingNumbers > MOVING_NUMBERS_COUNT)
            {
                this.movingNumbers = 0;
                SoundManager.playCue(Sound.MoveCursor);
            }
        }

        /// <summary>
        /// Applies the sound effects and music volumes from settings before starting the music, so
        /// loaded settings set the level the music starts at.
        /// </summary>
        public void setSoundLevelsPlayMusic()
        {
            this.setSoundLevels();

            SoundManager.playMusic(Sound.GameMusic);
        }

        private void setSoundLevels()
        {
            this.setSoundLevels(settings.soundEffectsLevel, settings.musicLevel);
        }

        private void setSoundLevels(int sfxLevel, int musicLevel)
        {
            SoundManager.setSoundFXVolume(sfxLevel);
            SoundManager.setMusicVolume(musicLevel);
        }

        /// <summary>
        /// Chooses the placement algorithm for a level. Each scoring system has its own mapping,
        /// since the two systems value hands differently, as the help page shows. A level with no
        /// case throws.
        /// </summary>
        public Algorithm computerLevelToAlgorithm(ComputerLevel cl)
        {
            if (settings.scoringSystem == ScoringSystem.UK)
            {
                switch (cl)
                {
                    case ComputerLevel.Easiest:
                        return Algorithm.FullHousesThenPairs;
                    case ComputerLevel.Easy:
                        return Algorithm.FullHousesThenFlushes;
                    case ComputerLevel.Medium:
                        return Algorithm.FlushesThenVerticalNumbers;
                    case ComputerLevel.Hard:
                        return Algorithm.LastRowVerticalThenFlushesThenVerticalNumbers;
                    case ComputerLevel.Hardest:
                        return Algorithm.StraightsThenPairs;
                    default:
                        throw new Exception("UNKNOWN COMPUTER LEVEL " + cl);
                }
            }
            else
            {
                switch (cl)
                {
                    case ComputerLevel.Easiest:
                        return Algorithm.StraightsThenFlushes;
                    case ComputerLevel.Easy:
                        return Algorithm.StraightsThenPairs;
                    case ComputerLevel.Medium:
                        return Algorithm.FullHousesThenFlushes;
                    case ComputerLevel.Hard:
                        return Algorithm.FlushesThenVerticalNumbersSquash;
                    case ComputerLevel.Hardest:
                        return Algorithm.LastRowVerticalThenFlushesThenVerticalNumbers;
                    default:
                        throw new Exception("UNKNOWN COMPUTER LEVEL " + cl);
                }
            } 
        }

        /// <summary>
        /// Uses the known device if it is still connected. Otherwise it asks the Guide to show the
        /// storage device selector, which calls the callback with its result later.
        /// </summary>
        private void loadSettingsAndHighScores()
        {
            if (storageDevice != null && storageDevice.IsConnected)
            {
                this.loadSettingsAndHighScoresCallback(null);
            }
            else
            {
                Guide.BeginShowStorageDeviceSelector(new AsyncCallback(this.loadSettingsAndHighScoresCallback), null);
            }
        }

        /// <summary>
        /// Called directly with null, or by the selector. A completed selector result replaces
        /// storageDevice. With a connected device the files are read on a new thread; without one,
        /// a dialog warns that nothing will be saved and the music starts on the default settings.
        /// </summary>
        private void loadSettingsAndHighScoresCallback(IAsyncResult result)
        {
            if (result != null && result.IsCompleted)
            {
                storageDevice = Guide.EndShowStorageDeviceSelector(result);
            }
            if (storageDevice != null && storageDevice.IsConnected)
            {
                storageDeviceWasConnected = true;
                new Thread(loadSettingsAndHighScoresRun).Start();
            }
            else
            {
                this.messagesToShow.Insert(0, new DialogMessage("No Storage Device Selected", "Game Data will NOT be Saved!", true, Sound.NotAllowed));
                this.setSoundLevelsPlayMusic();
            }
        }

        /// <summary>
        /// Reads the settings, then the high scores, from the storage container; a missing file
        /// leaves the defaults in place. Saving of each kind is enabled once its read step passes.
        /// The music starts right after the settings step, so it uses the loaded volumes.
        /// flushOldEntries trims the loaded tables.
        /// </summary>
        private void loadSettingsAndHighScoresRun()
        {
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });

            try
            {
                // The using block disposes the container after both reads.
                using (StorageContainer container = storageDevice.OpenContainer(STORAGE_TITLE))
                {
                    string filePath = Path.Combine(container.Path, SETTINGS_FILE_NAME);
                    if (File.Exists(filePath))
                    {
                        using (FileStream stream = File.Open(filePath, FileMode.Open))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                            settings = (Settings)serializer.Deserialize(stream);
                        }
                    }
                    saveSettingsToDisk = true;
                    this.setSoundLevelsPlayMusic();

                    filePath = Path.Combine(container.Path, HIGH_SCORE_FILE_NAME);
                    if (File.Exists(filePath))
                    {
                        using (FileStream stream = File.Open(filePath, FileMode.Open))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(HighScoreTables));
                            highScoreTables = (HighScoreTables)serializer.Deserialize(stream);
                            highScoreTables.flushOldEntries();
                        }
                    }
                    saveHighScoresToDisk = true;
                }
            }
            catch (Exception)
            {
                // Any exception ends the load, and its dialog goes in front of any other.
                lock (this.messagesToShow)
                {
                    this.messagesToShow.Insert(0, new DialogMessage("Load of Game Data Failed", "Exception while trying to read the files", true, Sound.NotAllowed));
                }
                // Saving is switched on just before the music starts, so while it is off the
                // music has not started yet.
                if (!saveSettingsToDisk)
                {
                    this.setSoundLevelsPlayMusic();
                }
            }
        }

        /// <summary>
        /// Trial mode refuses with a dialog, and nothing is written until the load has enabled
        /// saving. With a connected device the save starts at once; a disconnected device gives a
        /// dialog; with no device, the selector is shown and its callback saves.
        /// </summary>
        private void saveSettings()
        {
            if (Guide.IsTrialMode)
            {
                this.messagesToShow.Insert(0, new DialogMessage("Settings not saved in Trial Mode", "Please Buy the Full Game", true, Sound.NotAllowed));
                return;
            }

            if (!saveSettingsToDisk)
            {
                return;
            }
            if (storageDevice != null)
            {
                if (storageDevice.IsConnected)
                {
                    this.saveSettingsCallback(null);
                }
                else
                {
                    this.messagesToShow.Insert(0, new DialogMessage("Settings Not Saved!", "Storage Device is No Longer Connected", true, Sound.NotAllowed));
                    return;
                }
            }
            else
            {
                Guide.BeginShowStorageDeviceSelector(new AsyncCallback(this.saveSettingsCallback), null);
            }
        }

        /// <summary>
        /// A completed selector result replaces storageDevice. A connected device gets a writer
        /// thread; otherwise a failure dialog is shown.
        /// </summary>
        private void saveSettingsCallback(IAsyncResult result)
        {
            if (result != null && result.IsCompleted)
            {
                storageDevice = Guide.EndShowStorageDeviceSelector(result);
            }
            if (storageDevice != null && storageDevice.IsConnected)
            {
                new Thread(saveSettingsRun).Start();
            }
            else
            {
                this.messagesToShow.Insert(0, new DialogMessage("Save of Settings Failed", "No storage device available", true, Sound.NotAllowed));
            }
        }

        /// <summary>
        /// While the file is written, a dialog without a continue button sits at the front of the
        /// queue and blocks screen input. It is removed afterwards whether or not the write failed,
        /// which leaves any failure dialog in place. File.Create replaces the previous file.
        /// </summary>
        private void saveSettingsRun()
        {
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });

            DialogMessage saveMessage = new DialogMessage("Saving Settings: Do not switch off", null, false);
            lock (this.messagesToShow)
            {
                this.messagesToShow.Insert(0, saveMessage);
            }
            try
            {
                using (StorageContainer container = storageDevice.OpenContainer(STORAGE_TITLE))
                {
                    String filePath = Path.Combine(container.Path, SETTINGS_FILE_NAME);
                    using (FileStream stream = File.Create(filePath))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                        serializer.Serialize(stream, settings);
                    }
                }
            }
            catch (Exception)
            {
                lock (this.messagesToShow)
                {
                    this.messagesToShow.Insert(0, new DialogMessage("Save of Settings Failed", "Exception while trying to save", true, Sound.NotAllowed));
                }
            }
            lock (this.messagesToShow)
            {
                this.messagesToShow.Remove(saveMessage);
            }
        }

        /// <summary>
        /// Applies the same guards and routing as saveSettings, for the high score file.
        /// </summary>
        private void saveHighScoreTables()
        {
            if (Guide.IsTrialMode)
            {
                this.messagesToShow.Insert(0, new DialogMessage("High Scores not saved in Trial Mode", "Please Buy the Full Game", true, Sound.NotAllowed));
                return;
            }

            if (!saveHighScoresToDisk)
            {
                return;
            }
            if (storageDevice != null)
            {
                if (storageDevice.IsConnected)
                {
                    this.saveHighScoresCallback(null);
                }
                else
                {
                    this.messagesToShow.Insert(0, new DialogMessage("High Scores Not Saved!", "Storage Device is No Longer Connected", true, Sound.NotAllowed));
                    return;
                }
            }
            else
            {
                Guide.BeginShowStorageDeviceSelector(new AsyncCallback(this.saveHighScoresCallback), null);
            }
        }

        private void saveHighScoresCallback(IAsyncResult result)
        {
            if (result != null && result.IsCompleted)
            {
                storageDevice = Guide.EndShowStorageDeviceSelector(result);
            }
            if (storageDevice != null && storageDevice.IsConnected)
            {
                new Thread(saveHighScoresRun).Start();
            }
            else
            {
                this.messagesToShow.Insert(0, new DialogMessage("Save of High Scores Failed", "No storage device available", true, Sound.NotAllowed));
            }
        }

        /// <summary>
        /// Follows the same pattern as saveSettingsRun: a blocking notice is shown while
        /// HighScoreTables is serialized, and is removed afterwards.
        /// </summary>
        private void saveHighScoresRun()
        {
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });

            DialogMessage saveMessage = new DialogMessage("Saving High Scores: Do not switch off", null, false);
            lock (this.messagesToShow)
            {
                this.messagesToShow.Insert(0, saveMessage);
            }

            try
            {
                using (StorageContainer container = storageDevice.OpenContainer(STORAGE_TITLE))
                {
                    String filePath = Path.Combine(container.Path, HIGH_SCORE_FILE_NAME);
                    using (FileStream stream = File.Create(filePath))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(HighScoreTables));
                        serializer.Serialize(stream, highScoreTables);
                    }
                }
            }
            catch (Exception)
            {
                lock (this.messagesToShow)
                {
                    this.messagesToShow.Insert(0, new DialogMessage("Save of High Scores Failed", "Exception while trying to save", true, Sound.NotAllowed));
                }
            }
            lock (this.messagesToShow)
            {
                this.messagesToShow.Remove(saveMessage);
            }
        }

        /// <summary>
        /// Benchmarks the eight placement algorithms until the thread is aborted. Each round resets
        /// the deck, deals 25 cards and gives each card to all eight hands, one per algorithm, then
        /// adds each hand's UK and USA scores to that algorithm's totals. Array slots are indexed
        /// by Algorithm value, and hand j uses (Algorithm)j. In trial mode the fixed trial sequence
        /// makes every round deal the same cards.
        /// </summary>
        private void runAlgorithms()
        {
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });

            AlgorithmScore[] algorithmScores = new AlgorithmScore[8];
            algorithmScores[(int)Algorithm.FullHousesThenPairs] = new AlgorithmScore("FullHousesThenPairs");
            algorithmScores[(int)Algorithm.FullHousesThenFlushes] = new AlgorithmScore("FullHousesThenFlushes");
            algorithmScores[(int)Algorithm.FlushesThenVerticalNumbers] = new AlgorithmScore("FlushVertNums");
            algorithmScores[(int)Algorithm.LastRowVerticalThenFlushesThenVerticalNumbers] = new AlgorithmScore("LastRowFlushVertNums");
            algorithmScores[(int)Algorithm.StraightsThenPairs] = new AlgorithmScore("StraightsThenPairs");
            algorithmScores[(int)Algorithm.FlushesThenVerticalNumbersSquash] = new AlgorithmScore("FlushVertNumsSquash");
            algorithmScores[(int)Algorithm.LastRowVerticalThenFlushesThenVerticalNumbersSquash] = new AlgorithmScore("LastRowFlushVertNumsSquash");
            algorithmScores[(int)Algorithm.StraightsThenFlushes] = new AlgorithmScore("StraightsThenFlushes");
            // Published only once filled, so the draw on the main thread never meets an empty slot.
            this.algorithmScores = algorithmScores;

            // One hand per algorithm, created once and emptied at the start of each round.
            this.algorithmHands = new Hand[8];
            for (int i = 0; i < algorithmHands.Length; i++)
            {
                algorithmHands[i] = new Hand();
            }

            Card c = null;

            while (true)
            {
                this.initialiseDeck();

                for (int i = 0; i < this.algorithmHands.Length; i++)
                {
                    this.algorithmHands[i].emptyHand();
                }
                // Deals 25 cards, one for each cell of a 5 by 5 grid.
                for (int i = 0; i < 25; i++)
                {
                    c = this.selectRandomCardFromDeck();
                    for (int j = 0; j < this.algorithmHands.Length; j++)
                    {
                        this.algorithmHands[j].placeCardByAlgorithm(c, (Algorithm)j);
                    }
                }

                for (int i = 0; i < this.algorithmScores.Length; i++)
                {
                    this.algorithmScores[i].addScore(this.algorithmHands[i].getScore(ScoringSystem.UK), this.algorithmHands[i].getScore(ScoringSystem.USA));
                }
            }
        }
    }
}
