/*
 * Shows the game manual as ten full-page images that the player flips through with left and right,
 * and returns to the main menu on cancel. Page changes are only taken in SELECT, which is reached
 * when the fade-in started in Initialize ends. On cancel the scene starts a fade-out toward the
 * main menu and waits in FADE_OUT while Transition hands over the next scene. Two arrow icons fade
 * out after 60 frames with no gamepad change and come back at full opacity when the gamepad state
 * changes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace JewelryMaster
{
    public class SceneManual : DrawableGameComponent
    {
        private enum State
        {
            FADE_IN,
            SELECT,
            FADE_OUT,
        };
        private Input input;
        private SpriteBatch spriteBatch;
        private Texture2D mBgTex;
        private Texture2D mShadowTex;
        private Texture2D mButtonTex;
        /// <summary>
        /// LoadContent fills this with pages 01 to 10 from the en or jp folder, and its Count is
        /// the modulus used when pages wrap.
        /// </summary>
        private List<Texture2D> mManualTex;
        private int mPage;
        private float mBaseAlpha = 0.7f;
        private State mState;
        private int mMsgTime;
        private Color mMsgAlpha;
        
        public SceneManual(Game game)
            : base(game)
        {
            this.mManualTex = new List<Texture2D>();
        }
        public override void Initialize()
        {
            this.mPage = 0;
            // Fades the overlay toward alpha 0 over 30 frames, starting from whatever alpha the
            // previous scene left.
            Global.mTransition.SetFade(0.0f, 30);
            base.Initialize();
        }

        protected override void LoadContent()
        {
            this.input = (Input)Game.Services.GetService(typeof(Input));
            this.spriteBatch = new SpriteBatch(this.GraphicsDevice);

            // Points the shared font system at this scene's batch, so the font system draws
            // through this batch from now on.
            Global.mFontSys.SetSpriteBatch(this.spriteBatch);
            // Load texture
            this.mBgTex = base.Game.Content.Load<Texture2D>("Image/MENU/menu_bg");
            this.mShadowTex = base.Game.Content.Load<Texture2D>("Image/GAME_PARTS/blank");
            this.mButtonTex = base.Game.Content.Load<Texture2D>("Image/MENU/button_graph");

            for (int i = 0; i < 10; ++i)
            {
                if(Global.mJapanese == false)
                {
                    this.mManualTex.Add(base.Game.Content.Load<Texture2D>(string.Format("Image/MANUAL/en/manual{0:d2}", i + 1)));
                }
                else
                {
                    this.mManualTex.Add(base.Game.Content.Load<Texture2D>(string.Format("Image/MANUAL/jp/manual{0:d2}", i + 1)));
                }
            }
            this.mMsgTime = 60;
            this.mMsgAlpha = Color.White;
        }
        protected override void UnloadContent()
        {
        }
        public override void Update(GameTime gameTime)
        {
            // While Debug.mPause is set the whole scene freezes, and it only advances on updates
            // where Debug.mStep is set.
            if(Debug.mPause && !Debug.mStep)
            {
                return;
            }
            // α値制御
            if(this.mMsgTime > 0)
            {
                this.mMsgTime--;
            }
            else
            {
                // After mMsgTime counts down from 60, the arrows lose 5 alpha per frame. Because
                // 255 is a multiple of 5, the alpha reaches exactly 0 after 51 frames and the byte
                // never wraps.
                if(this.mMsgAlpha.A > 0)
                {
                    this.mMsgAlpha.A -= 5;
                }
            }
            
            switch(this.mState)
            {
            case State.FADE_IN:
                if (Global.mTransition.IsMove == false)
                {
                    this.mState = State.SELECT;
                }
                break;

            case State.SELECT:
                // 入力判定
                if(this.input.MenuLeft == true)
                {
                    Global.audioManager.PlaySE("se_cursor");
                    // 左回転
                    this.mPage--;
                    // Adding Count before the modulus keeps the index from going negative: page 0
                    // goes to -1, then to 9, and stays 9.
                    this.mPage += this.mManualTex.Count;
                    this.mPage %= this.mManualTex.Count;
                }
                if (this.input.MenuRight == true)
                {
                    Global.audioManager.PlaySE("se_cursor");
                    // 右回転
                    this.mPage++;
                    this.mPage %= this.mManualTex.Count;
                }
                // キャンセル判定
                if(this.input.MenuCancel == true)
                {
                    Global.audioManager.PlaySE("se_cancel");
                    // Global.nextSceneID is set to MAIN_MENU only when this 30-frame fade
                    // finishes. Until then the scene sits in FADE_OUT and ignores input.
                    Global.mTransition.SetFade(1.0f, 30, SceneID.MAIN_MENU);
                    Global.mMenu = GameMenu.MAIN_MANUAL;
                    this.mState = State.FADE_OUT;
                }else if(this.input.CurrentGamePadStates.Buttons != this.input.LastGamePadStates.Buttons ||
                         this.input.CurrentGamePadStates.ThumbSticks != this.input.LastGamePadStates.ThumbSticks ||
                         this.input.CurrentGamePadStates.DPad != this.input.LastGamePadStates.DPad ||
                         this.input.CurrentGamePadStates.Triggers != this.input.LastGamePadStates.Triggers)
                {
                    // Any change in gamepad buttons, sticks, D-pad or triggers brings the arrows
                    // back for 60 frames. Keyboard presses do not, and the else skips this on the
                    // frame that cancels.
                    this.mMsgTime = 60;
                    this.mMsgAlpha.A = 255;
                }
                break;
            case State.FADE_OUT:
                break;
            }
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
            this.spriteBatch.Draw(this.mBgTex, new Vector2(0f, 0f), Color.White);
            // A 70% black layer over the safe area darkens the background behind the page.
            this.spriteBatch.Draw(this.mShadowTex, Global.SAFE_AREA, new Color(Color.Black, this.mBaseAlpha));
            this.spriteBatch.Draw(this.mManualTex[this.mPage], new Vector2(Global.SAFE_AREA.Left, Global.SAFE_AREA.Top), Color.White);
            // Cells 11 and 12 of the button sheet are drawn 88 pixels square and vertically
            // centred at y=(1080-88)/2=496. They sit at x=144 and x=1776-88=1688 and are tinted by
            // mMsgAlpha.
            this.spriteBatch.Draw(this.mButtonTex, new Vector2(Global.SAFE_AREA.Left, (Global.VIEW_AREA.Height - Global.DRAW_BUTTON_SIZE) / 2), new Rectangle(Global.DRAW_BUTTON_SIZE * 11, 0, Global.DRAW_BUTTON_SIZE, Global.DRAW_BUTTON_SIZE), this.mMsgAlpha);
            this.spriteBatch.Draw(this.mButtonTex, new Vector2(Global.SAFE_AREA.Right - Global.DRAW_BUTTON_SIZE, (Global.VIEW_AREA.Height - Global.DRAW_BUTTON_SIZE) / 2), new Rectangle(Global.DRAW_BUTTON_SIZE * 12, 0, Global.DRAW_BUTTON_SIZE, Global.DRAW_BUTTON_SIZE), this.mMsgAlpha);
            this.spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
