/*
 * Maps a virtual 1920x1080 screen onto the display, registers the Input service, adds the audio
 * and transition components and creates the game parameters. Each Update reads input first and
 * then, when Global.nextSceneID differs from currentSceneID, disposes the old scene, records the
 * previous ID and adds the new scene that CreateScene builds. The switch happens before
 * base.Update, so the new scene takes part in the same frame. Starting with NONE as current and
 * TITLE as next makes the first Update open the title.
 */
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    /// <summary>
    /// The game: sets up the display, the shared services and objects, opens the title and
    /// switches scenes when Global.nextSceneID changes.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        Input input;
        GameComponent mScene;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            Global.mJapanese = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja";
        }

        protected override void Initialize()
        {
            // The virtual 1920x1080 screen is scaled by width and centred, as Transition computes it.
            int _ScreenWidth = GraphicsDevice.DisplayMode.Width;
            int _ScreenHeight = GraphicsDevice.DisplayMode.Height;
            // With a 1280x1024 display the scale is 0.667: the width fills the screen, the 720
            // pixel high image is centred with an offset of (720 - 1024) / -2 = 152, and the x
            // offset is 0.
            Global.mDispScale = (float)_ScreenWidth / 1920;
            Global.mDispOffset = new Vector3(
                (1920 * Global.mDispScale - _ScreenWidth) / -2f,
                (1080 * Global.mDispScale - _ScreenHeight) / -2f,
                0f);
            // Scale comes before translation, so the offset is in display pixels and is not scaled
            // again.
            Global.mDispMatrix = Matrix.CreateScale(Global.mDispScale) * Matrix.CreateTranslation(Global.mDispOffset);

            input = new Input();
            Services.AddService(typeof(Input), input);

            Global.audioManager = new AudioManager(this);
            Components.Add(Global.audioManager);
            Global.mTransition = new Transition(this);
            Components.Add(Global.mTransition);
            Global.mGameParam = new GameParameter();

            mScene = null;
            Global.currentSceneID = SceneID.NONE;
            Global.nextSceneID = SceneID.TITLE;
            base.Initialize();
        }

        protected override void LoadContent()
        {
            Global.mFont = Content.Load<SpriteFont>("Font/GameFont");
            Global.mFontSys = new FontSys(Content.Load<SpriteFont>("Font/SysFont"));
        }

        protected override void Update(GameTime gameTime)
        {
            // Input is read before the components update, so every scene sees this frame's state.
            input.Update();
            if (Global.nextSceneID != Global.currentSceneID)
            {
                if (mScene != null)
                {
                    mScene.Dispose();
                }
                // The scene being left is kept in preSceneID before the current ID moves on.
                Global.preSceneID = Global.currentSceneID;
                Global.currentSceneID = Global.nextSceneID;
                mScene = CreateScene(Global.currentSceneID);
                // The new scene loads its content here, after the title's preloads are done with it.
                lock (Content)
                {
                    Components.Add(mScene);
                }
            }
            base.Update(gameTime);
        }

        private GameComponent CreateScene(SceneID _SceneID)
        {
            switch (_SceneID)
            {
                case SceneID.MAIN_MENU: return new SceneMainMenu(this);
                case SceneID.GAME: return new SceneGame(this);
                case SceneID.REPLAY: return new SceneReplay(this);
                case SceneID.RECORD: return new SceneRecord(this);
                case SceneID.MANUAL: return new SceneManual(this);
                case SceneID.SCREEN_SAVER: return new SceneScreenSaver(this);
                // TITLE and any ID not listed, NONE included, open the title.
                default: return new SceneTitle(this);
            }
        }
    }
}
