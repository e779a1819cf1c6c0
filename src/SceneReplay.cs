/*
 * Lists only the enabled replays, found once when content loads, and moves through them with a
 * cursor held in this scene. Choosing one copies its mode, rule and list index into Global, sets
 * the replay flag and fades into the game scene. The same FADE_IN, SELECT and FADE_OUT states as
 * the main menu keep input off until the fade ends and after a choice.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    /// <summary>
    /// Replay list: the enabled replays with mode, score, level (ALL for a clear) and date. Enter
    /// plays the chosen one in the game scene; Cancel fades back to the menu on REPLAY.
    /// </summary>
    public class SceneReplay : SceneBase
    {
        private enum State
        {
            FADE_IN,
            SELECT,
            FADE_OUT,
        }

        private Texture2D mBgTex;
        private State mState;
        // Indexes into SaveData.mReplayList of the enabled replays.
        private List<int> mReplayIdx = new List<int>();
        /// <summary>
        /// A position in mReplayIdx, not in SaveData.mReplayList; starts at 0.
        /// </summary>
        private int mCursor;

        public SceneReplay(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            this.mBgTex = Game.Content.Load<Texture2D>("Image/MENU/menu_bg");
            // With slots 0 and 3 enabled, mReplayIdx becomes {0, 3}, and cursor 1 means slot 3.
            for (int i = 0; i < SaveData.mReplayList.Count; i++)
            {
                if (SaveData.mReplayList[i].mEnable)
                {
                    this.mReplayIdx.Add(i);
                }
            }
            Global.mTransition.SetFade(0f, 30);
            this.mState = State.FADE_IN;
        }

        public override void Update(GameTime gameTime)
        {
            if (Debug.mPause && !Debug.mStep) { return; }

            switch (this.mState)
            {
                case State.FADE_IN:
                    if (!Global.mTransition.IsMove) { this.mState = State.SELECT; }
                    break;

                case State.SELECT:
                    if (this.input.MenuUp && this.mCursor > 0)
                    {
                        Global.audioManager.PlaySE("se_cursor");
                        this.mCursor--;
                    }
                    // With no replays Count - 1 is -1, so the cursor stays at 0.
                    if (this.input.MenuDown && this.mCursor < this.mReplayIdx.Count - 1)
                    {
                        Global.audioManager.PlaySE("se_cursor");
                        this.mCursor++;
                    }
                    // The Count check keeps Enter from indexing an empty list; Cancel still works
                    // then.
                    if (this.input.MenuEnter && this.mReplayIdx.Count > 0)
                    {
                        Global.audioManager.PlaySE("se_decide");
                        SaveData.Replay replay = SaveData.mReplayList[this.mReplayIdx[this.mCursor]];
                        // Stores the index into SaveData.mReplayList, not the cursor.
                        Global.mRecordIdx = this.mReplayIdx[this.mCursor];
                        Global.mMode = replay.mMode;
                        Global.mRule = replay.mRule;
                        Global.mGameParam.mReplay = true;
                        Global.mTransition.SetFade(1f, 30, SceneID.GAME);
                        this.mState = State.FADE_OUT;
                    }
                    else if (this.input.MenuCancel)
                    {
                        Global.audioManager.PlaySE("se_cancel");
                        Global.mMenu = GameMenu.MAIN_REPLAY;
                        Global.mTransition.SetFade(1f, 30, SceneID.MAIN_MENU);
                        this.mState = State.FADE_OUT;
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
            this.spriteBatch.DrawString(Global.mFont, "REPLAY", new Vector2(Global.SAFE_AREA.Left, Global.SAFE_AREA.Top), Color.White);
            // Shown alone when no replay is enabled; the loop below then draws nothing.
            if (this.mReplayIdx.Count == 0)
            {
                this.spriteBatch.DrawString(Global.mFont, "NO REPLAY DATA", new Vector2(Global.SAFE_AREA.Left, Global.SAFE_AREA.Top + 100), Color.White);
            }
            for (int i = 0; i < this.mReplayIdx.Count; i++)
            {
                SaveData.Replay replay = SaveData.mReplayList[this.mReplayIdx[i]];
                // A level of -1, stored for a cleared game, prints as ALL; any level of 0 or more
                // prints as a number.
                string level = (replay.mLevel >= 0) ? Localize.GetDecimalString(replay.mLevel) : "ALL";
                // The mode prints as its enum name, such as HARD; '/' and ':' in the date pattern
                // take the current culture's separators.
                string line = string.Format("{0}  {1}  {2}  {3:yyyy/MM/dd HH:mm}", replay.mMode, Localize.GetDecimalString(replay.mScore), level, replay.mTimeStamp);
                Color color = (i == this.mCursor) ? Color.Yellow : Color.White;
                // Rows are 64 apart from Top + 100 with no scrolling: ten replays reach Top + 676.
                this.spriteBatch.DrawString(Global.mFont, line, new Vector2(Global.SAFE_AREA.Left, Global.SAFE_AREA.Top + 100 + 64 * i), color);
            }
            this.spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
