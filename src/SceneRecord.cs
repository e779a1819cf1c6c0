/*
 * Shows a record screen that lists the top five saved results for one game mode at a time. Update
 * runs a small state machine: in FADE_IN it waits until Global.mTransition stops, in SELECT left
 * and right cycle Global.mMode with wraparound, and cancel starts a fade-out that sets
 * Global.mMenu and Global.nextSceneID once it ends. Draw reads Global.mMode to pick the character
 * picture, the color of the mode name and the row of SaveData.mRecord to list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace JewelryMaster
{
    public class SceneRecord : DrawableGameComponent
    {
        Input input;
        SpriteBatch spriteBatch;
        Texture2D mBgTex;
        Texture2D mIndexFontTex;
        Texture2D mIndexPlateTex;
        Texture2D mNormalPlateTex;
        Texture2D mSelectPlateTex;
        Texture2D mButtonTex;
        List<Texture2D> mCharaTex;

        enum State
        {
            FADE_IN = 0,
            SELECT = 1,
            FADE_OUT = 2,
        }
        State mState;

        /// <summary>
        /// Blinking tint for the two button glyphs on either side of the mode name; only its alpha
        /// byte changes.
        /// </summary>
        Color mAlpha = Color.White;

        public SceneRecord(Game game)
            : base(game)
        {
            mCharaTex = new List<Texture2D>();
            // Each new screen opens on NORMAL, whatever mode was chosen before.
            Global.mMode = GameMode.NORMAL;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            input = (Input)Game.Services.GetService(typeof(Input));
            spriteBatch = new SpriteBatch(GraphicsDevice);

            //画像等のロード
            mBgTex = Game.Content.Load<Texture2D>("Image/MENU/menu_bg");
            mIndexFontTex = Game.Content.Load<Texture2D>("Image/MENU/index_font");
            mIndexPlateTex = Game.Content.Load<Texture2D>("Image/MENU/index_plate");
            mNormalPlateTex = Game.Content.Load<Texture2D>("Image/MENU/point_rank");
            mSelectPlateTex = Game.Content.Load<Texture2D>("Image/MENU/point_rank_select");
            mButtonTex = Game.Content.Load<Texture2D>("Image/MENU/button_graph");
            // Draw indexes this list with (int)Global.mMode, so the load order must follow the
            // GameMode numbering.
            mCharaTex.Add(Game.Content.Load<Texture2D>("Image/CHARACTER/nao/c02_00"));
            mCharaTex.Add(Game.Content.Load<Texture2D>("Image/CHARACTER/noz_2/c00_00"));
            mCharaTex.Add(Game.Content.Load<Texture2D>("Image/CHARACTER/noz_1/c01_00"));

            //フェードイン
            Global.mTransition.SetFade(0f, 30);
            // Input is not read until this transition stops.
            mState = State.FADE_IN;
        }

        protected override void UnloadContent()
        {
            
        }

        public override void Update(GameTime gameTime)
        {
            //デバッグによるポーズ処理
            if (Debug.mPause && !Debug.mStep) { return; }

            //点滅させる
            if (mAlpha.A < 5) { mAlpha.A = 255; }
            else { mAlpha.A -= 5; }

            switch (mState)
            {
                case State.FADE_IN:
                    if (!Global.mTransition.IsMove) { mState = State.SELECT; }
                    break;

                case State.SELECT:
                    if (input.MenuLeft)
                    {
                        Global.audioManager.PlaySE("se_cursor");
                        int val = (int)Global.mMode;
                        // Going below 0 wraps to ANOTHER, so 0 counts as the first mode.
                        val--;
                        Global.mMode = (GameMode)val;
                        if (val < 0) { Global.mMode = GameMode.ANOTHER; }
                    }

                    if (input.MenuRight)
                    {
                        Global.audioManager.PlaySE("se_cursor");
                        int val = (int)Global.mMode;
                        val++;
                        Global.mMode = (GameMode)val;
                        // Going past ANOTHER wraps back to NORMAL.
                        if (val > (int)(GameMode.ANOTHER)) { Global.mMode = GameMode.NORMAL; }
                    }

                    if (input.MenuCancel)
                    {
                        Global.audioManager.PlaySE("se_cancel");
                        Global.mTransition.SetFade(1f, 30);
                        // Left, right and cancel are no longer read in this state.
                        mState = State.FADE_OUT;
                    }
                    break;

                case State.FADE_OUT:
                    // Once the fade has stopped, both globals are set on every later Update call
                    // in this state.
                    if (!Global.mTransition.IsMove)
                    {
                        Global.mMenu = GameMenu.MAIN_RECORD;
                        Global.nextSceneID = SceneID.MAIN_MENU;
                    }
                    break;
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            string message = "";
            Vector2 strLength;
            Color col = Color.White;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
            spriteBatch.Draw(mBgTex, new Vector2(0, 0), Color.White);
            spriteBatch.Draw(mCharaTex[(int)Global.mMode],
                new Vector2(Global.VIEW_AREA.Left, Global.VIEW_AREA.Bottom - mCharaTex[(int)Global.mMode].Height), Color.White);
            spriteBatch.Draw(mIndexPlateTex,
                new Vector2(Global.SAFE_AREA.Left, Global.SAFE_AREA.Top), Color.White);
            spriteBatch.Draw(mIndexFontTex,
                new Vector2(Global.SAFE_AREA.Left + 46, Global.SAFE_AREA.Top + 24), new Rectangle(0, 0, 580, 80), Color.White);

            switch (Global.mMode)
            {
                case GameMode.NORMAL: col = Color.Lime; break;
                case GameMode.HARD: col = Color.Yellow; break;
                case GameMode.ANOTHER: col = Color.Red; break;
            }
            // The text is the enum name, centered on x 1195 by subtracting half its measured
            // width.
            message = Global.mMode.ToString();
            strLength = Global.mFont.MeasureString(message);
            spriteBatch.DrawString(Global.mFont, message, new Vector2(1195 - strLength.X / 2, 130), col);

            // The two glyphs are cells 11 and 12 of a strip of square DRAW_BUTTON_SIZE cells, and
            // both blink with mAlpha.
            spriteBatch.Draw(mButtonTex, new Vector2(945, 120),
                new Rectangle(Global.DRAW_BUTTON_SIZE * 11, 0, Global.DRAW_BUTTON_SIZE, Global.DRAW_BUTTON_SIZE), mAlpha);
            spriteBatch.Draw(mButtonTex, new Vector2(1355, 120),
                new Rectangle(Global.DRAW_BUTTON_SIZE * 12, 0, Global.DRAW_BUTTON_SIZE, Global.DRAW_BUTTON_SIZE), mAlpha);

            Vector2 offset = new Vector2(790, 320);
            spriteBatch.DrawString(Global.mFont, "RANK", offset + new Vector2(40, -70), Color.White);
            spriteBatch.DrawString(Global.mFont, "SCORE", offset + new Vector2(280, -70), Color.White);
            spriteBatch.DrawString(Global.mFont, "LEVEL", offset + new Vector2(580, -70), Color.White);

            // Five rows spaced 128 pixels apart; SaveData.mRecord is indexed by mode, then by
            // slot.
            for (int p = 0; p < 5; p++)
            {
                Vector2 pos = offset + new Vector2(0, 128) * p;
                spriteBatch.Draw(mNormalPlateTex, pos, Color.White);
                SaveData.Record record = SaveData.mRecord[(int)Global.mMode, p];

                message = string.Format("{0}", p + 1);
                strLength = Global.mFont.MeasureString(message);
                // Each column is right-aligned by subtracting the text width from its right edge,
                // at 130, 500 and 710 pixels into the row.
                spriteBatch.DrawString(Global.mFont, message, pos + new Vector2(130 - strLength.X, 20), Color.White);

                message = Localize.GetDecimalString(record.mScore);
                strLength = Global.mFont.MeasureString(message);
                spriteBatch.DrawString(Global.mFont, message, pos + new Vector2(500 - strLength.X, 20), Color.White);

                // A negative stored level is shown as ALL.
                if (record.mLevel >= 0) { message = Localize.GetDecimalString(record.mLevel); }
                else { message = string.Format("ALL"); }
                strLength = Global.mFont.MeasureString(message);
                spriteBatch.DrawString(Global.mFont, message, pos + new Vector2(710 - strLength.X, 20), Color.White);
            }
            
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
