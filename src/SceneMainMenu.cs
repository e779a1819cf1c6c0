/*
 * Runs the main menu as three states: FADE_IN waits for the opening fade to stop, SELECT reads
 * input and highlights the entry at Global.mMenu, and FADE_OUT waits while the transition started
 * by a choice takes over. The cursor lives in Global.mMenu, not in this scene, and is left
 * unchanged when an entry is chosen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    /// <summary>
    /// Main menu: Up and Down move Global.mMenu over the five entries, Enter fades into the entry's
    /// scene and Cancel fades back to the title. Scenes that return set Global.mMenu, so the
    /// cursor comes back where it was.
    /// </summary>
    public class SceneMainMenu : SceneBase
    {
        private enum State
        {
            FADE_IN,
            SELECT,
            FADE_OUT,
        }

        /// <summary>
        /// MenuName and MenuScene run parallel and are indexed by GameMenu cast to int, so both
        /// must follow GameMenu's order.
        /// </summary>
        private static readonly string[] MenuName = { "GAME", "RECORD", "REPLAY", "MANUAL", "SCREEN SAVER" };
        private static readonly SceneID[] MenuScene = { SceneID.GAME, SceneID.RECORD, SceneID.REPLAY, SceneID.MANUAL, SceneID.SCREEN_SAVER };

        private Texture2D mBgTex;
        private State mState;

        public SceneMainMenu(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            this.mBgTex = Game.Content.Load<Texture2D>("Image/MENU/menu_bg");
            Global.mTransition.SetFade(0f, 30);
            this.mState = State.FADE_IN;
        }

        public override void Update(GameTime gameTime)
        {
            // While the debug pause holds and no step is asked, the whole update is skipped,
            // base.Update included.
            if (Debug.mPause && !Debug.mStep) { return; }

            switch (this.mState)
            {
                case State.FADE_IN:
                    if (!Global.mTransition.IsMove) { this.mState = State.SELECT; }
                    break;

                case State.SELECT:
                    // The bounds stop the cursor at 0 and 4 with no wrap; Up and Down in the same
                    // update cancel out.
                    if (this.input.MenuUp && (int)Global.mMenu > 0)
                    {
                        Global.audioManager.PlaySE("se_cursor");
                        Global.mMenu--;
                        this.mTime = 0;
                    }
                    if (this.input.MenuDown && (int)Global.mMenu < MenuName.Length - 1)
                    {
                        Global.audioManager.PlaySE("se_cursor");
                        Global.mMenu++;
                        this.mTime = 0;
                    }
                    // Enter wins over Cancel in the same update; either one starts a fade to 1 and
                    // a scene change.
                    if (this.input.MenuEnter)
                    {
                        Global.audioManager.PlaySE("se_decide");
                        Global.mTransition.SetFade(1f, 30, MenuScene[(int)Global.mMenu]);
                        this.mState = State.FADE_OUT;
                    }
                    else if (this.input.MenuCancel)
                    {
                        Global.audioManager.PlaySE("se_cancel");
                        Global.mTransition.SetFade(1f, 30, SceneID.TITLE);
                        this.mState = State.FADE_OUT;
                    }
                    break;

                // Input is ignored here, so a second press cannot start another fade.
                case State.FADE_OUT:
                    break;
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
            this.spriteBatch.Draw(this.mBgTex, new Vector2(0f, 0f), Color.White);
            for (int i = 0; i < MenuName.Length; i++)
            {
                Vector2 size = Global.mFont.MeasureString(MenuName[i]);
                Color color = (i == (int)Global.mMenu) ? Color.Yellow : Color.White;
                // Each name is centred on x 960, in rows 80 apart from y 440: the fifth entry,
                // index 4, sits at y 760.
                this.spriteBatch.DrawString(Global.mFont, MenuName[i], new Vector2(960f - size.X / 2f, 440f + 80f * i), color);
            }
            this.spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
