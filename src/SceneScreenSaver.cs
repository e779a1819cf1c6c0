/*
 * Runs an attract screen. It shows a background component and one character image that fades in at
 * a random slot, holds, fades out and moves on to the next image, with a button hint at the bottom
 * left. LoadContent starts in LOADING, and Update waits for the background to finish loading
 * before entering CTRL. In CTRL, left and right cycle Global.mMode, rebuilding the background and
 * restarting the character, while up and down step the background colour. Cancel fades the screen
 * out and, once the transition stops, hands over to the main menu. The Chara struct keeps its own
 * frame counter and is advanced only from CTRL, and Draw reads its texture index, slot and alpha
 * every frame.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    public class SceneScreenSaver : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        Input input;
        Texture2D mButtonTex;
        List<Texture2D> mCharaTex;

        enum State
        {
            FADE_IN,
            LOADING,
            CTRL,
            FADE_OUT,
        };

        /// <summary>
        /// Times are counted in Move calls. A cycle from LotsPos back to LotsPos takes 541 calls: 1
        /// to pick a slot, then 60, 60, 300, 60 and 60 for the waits and fades.
        /// </summary>
        struct Chara
        {
            public enum State
            {
                Init,           // 初期化
                LotsPos,        // 位置の抽選
                StartWait,      // 開始待ち
                FadeIn,         // フェードイン
                ViewWait,       // 表示待ち
                FadeOut,        // フェードアウト
                NextWait,       // 次へ
            };
            public const int StartWait = 60;
            public const int FadeInSpeed = 60;
            public const int ViewWait = 300;
            public const int FadeOutSpeed = 60;
            public const int NextWait = 60;
            /// <summary>
            /// Must equal the number of textures loaded into mCharaTex in LoadContent, which is
            /// three. mTex wraps modulo this value, and Draw indexes the list with it.
            /// </summary>
            public const int CharaNum = 3;

            /// <summary>
            /// Null (-1) marks that no slot has been picked yet. Max (3) is the count passed to
            /// Random.Next, so a pick can only yield Left, Center or Right.
            /// </summary>
            public enum DrawPos
            {
                Null = -1,
                Left,
                Center,
                Right,
                Max,
            };

            public State mState;
            public int mTime;
            public int mTex;
            public DrawPos mPos;
            public float mAlpha;

            public void Move()
            {
                // mTime is incremented before the switch, so a state entered with mTime at 0 ends
                // on the call where the count reaches its limit. For StartWait, that is the 60th
                // call.
                mTime++;

                switch (mState)
                {
                    default:
                        break;
                    // Starts the first cycle from texture 0 with no slot. mTime is zeroed after
                    // the increment above.
                    case State.Init:
                        mTex = 0;
                        mPos = DrawPos.Null;
                        mAlpha = 0;
                        mTime = 0;
                        mState = State.LotsPos;
                        break;
                    case State.LotsPos:
                        // Redraws until the slot differs from the previous one. On the first cycle
                        // the old slot is Null, which the draw cannot return, so the first pick is
                        // always accepted.
                        DrawPos oldPos = mPos;
                        do
                        {
                            mPos = (DrawPos)(Global.mRand.Next((int)DrawPos.Max));
                        } while (mPos == oldPos);
                        mTime = 0;
                        mState = State.StartWait;
                        break;
                    case State.StartWait:
                        if (mTime >= StartWait)
                        {
                            mTime = 0;
                            mState = State.FadeIn;
                        }
                        break;
                    case State.FadeIn:
                        // Adds 1/60 per call, then snaps to exactly 1 on the 60th call so that
                        // float rounding cannot leave the image slightly transparent.
                        mAlpha += 1f / FadeInSpeed;
                        if (mTime >= FadeInSpeed)
                        {
                            mAlpha = 1;
                            mTime = 0;
                            mState = State.ViewWait;
                        }
                        break;
                    case State.ViewWait:
                        if (mTime >= ViewWait)
                        {
                            mTime = 0;
                            mState = State.FadeOut;
                        }
                        break;
                    case State.FadeOut:
                        // Mirrors FadeIn: it takes 1/60 off per call and snaps to exactly 0 at the
                        // end.
                        mAlpha -= 1f / FadeOutSpeed;
                        if (mTime >= FadeOutSpeed)
                        {
                            mAlpha = 0;
                            mTime = 0;
                            mState = State.NextWait;
                        }
                        break;
                    case State.NextWait:
                        if (mTime >= NextWait)
                        {
                            // Steps the texture 0, 1, 2, 0 and so on, and returns to LotsPos. The
                            // old slot is kept, so the next pick avoids it.
                            mTex = (mTex + 1) % CharaNum;
                            mTime = 0;
                            mState = State.LotsPos;
                        }
                        break;
                }
            }
        };

        State mState;
        BgBase bgComponent;

        /// <summary>
        /// Counts the frames left before the button hint starts to fade. It is reset to 180 on any
        /// gamepad change.
        /// </summary>
        int mMsgTime;
        Color mMsgAlpha;
        /// <summary>
        /// A struct stored in a field, so mChara.Move() and the direct assignments in Update change
        /// this stored value. Copying it into a local first would lose those changes.
        /// </summary>
        Chara mChara;

        public SceneScreenSaver(Game game)
            : base(game)
        {
            bgComponent = new BG_Normal( game );
            base.Game.Components.Add(bgComponent);
            mCharaTex = new List<Texture2D>();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            input = (Input)Game.Services.GetService(typeof(Input));
            spriteBatch = new SpriteBatch(GraphicsDevice);
            mButtonTex = Game.Content.Load<Texture2D>("Image/MENU/sv_arrow");

            mCharaTex.Add(base.Game.Content.Load<Texture2D>("Image/CHARACTER/nao/c02_00"));
            mCharaTex.Add(base.Game.Content.Load<Texture2D>("Image/CHARACTER/noz_2/c00_00"));
            mCharaTex.Add(base.Game.Content.Load<Texture2D>("Image/CHARACTER/noz_1/c01_00"));

            mMsgTime = 180;
            mMsgAlpha = Color.White;

            // Mode starts at NORMAL, which matches the BG_Normal created in the constructor.
            Global.mMode = GameMode.NORMAL;
            mState = State.LOADING;
            // The scene starts in LOADING rather than FADE_IN, so the first move to CTRL waits for
            // the background to load, not for this fade.
            Global.mTransition.SetFade(0, 30);

            mChara.mState = Chara.State.Init;
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // ポーズ中は更新しない
            // ステップ実行中ならデバッグ中でも更新する
            if (Debug.mPause && !Debug.mStep) return;

            // For the first 180 frames the hint stays at full alpha. After that the alpha byte
            // drops by 5 per frame and reaches exactly 0 after 51 more frames (255 / 5), so the
            // byte never wraps, because 255 is the only value assigned here.
            if (mMsgTime > 0)
            {
                mMsgTime--;
            }
            else
            {
                if (mMsgAlpha.A > 0)
                {
                    mMsgAlpha.A -= 5;
                }
            }

            switch (mState)
            {
                // フェードイン中
                case State.FADE_IN:
                    if (!Global.mTransition.IsMove)
                    {
                        mState = State.CTRL;
                    }
                    break;
                case State.LOADING:
                    // Stays here until the current background reports that loading is done. The
                    // character does not advance meanwhile, because Move is only called from CTRL.
                    if (!bgComponent.IsLoading)
                    {
                        mState = State.CTRL;
                    }
                    break;
                case State.CTRL:
                    {
                        bool bChange = false;
                        if (input.MenuCancel)
                        {
                            // メインメニューへ
                            Global.audioManager.PlaySE("se_cancel");
                            // Zeroing the timer makes the hint start fading out together with the
                            // screen.
                            mMsgTime = 0;
                            mState = State.FADE_OUT;
                            Global.mTransition.SetFade(1, 30);
                        }
                        else
                        {
                            // Any change in buttons, sticks, D-pad or triggers since the last
                            // frame brings the hint back to full alpha and restarts its 180-frame
                            // hold.
                            if (input.CurrentGamePadStates.Buttons != input.LastGamePadStates.Buttons ||
                                input.CurrentGamePadStates.ThumbSticks != input.LastGamePadStates.ThumbSticks ||
                                input.CurrentGamePadStates.DPad != input.LastGamePadStates.DPad ||
                                input.CurrentGamePadStates.Triggers != input.LastGamePadStates.Triggers)
                            {
                                mMsgTime = 180;
                                mMsgAlpha.A = 255;
                            }
                            if (input.MenuLeft)
                            {
                                // 難易度を下げる
                                Global.mMode--;
                                // Both directions wrap: stepping left below 0 gives ANOTHER, and
                                // stepping right past ANOTHER gives NORMAL. If left and right both
                                // fire in the same frame, both steps are applied.
                                if (Global.mMode < 0)
                                {
                                    Global.mMode = GameMode.ANOTHER;
                                }
                                bChange = true;
                            }
                            if (input.MenuRight)
                            {
                                // 難易度を上げる
                                Global.mMode++;
                                if (Global.mMode > GameMode.ANOTHER)
                                {
                                    Global.mMode = GameMode.NORMAL;
                                }
                                bChange = true;
                            }
                            if (bChange)
                            {
                                Global.audioManager.PlaySE("se_cursor");

                                // 背景を変更
                                bgComponent.Dispose();
                                // The old background is disposed and removed from Components
                                // before its replacement is added, so only one background stays
                                // registered after the swap.
                                base.Game.Components.Remove(bgComponent);
                                switch (Global.mMode)
                                {
                                    case GameMode.NORMAL:
                                        bgComponent = new BG_Normal(base.Game);
                                        break;
                                    case GameMode.HARD:
                                        bgComponent = new BG_Hard(base.Game);
                                        break;
                                    case GameMode.ANOTHER:
                                        bgComponent = new BG_Another(base.Game);
                                        break;
                                }
                                base.Game.Components.Add(bgComponent);

                                // Putting the character into NextWait with mTime and alpha at 0
                                // hides it at once. After 60 CTRL frames it moves to the next
                                // texture and picks a fresh slot.
                                mChara.mAlpha = 0;
                                mChara.mState = Chara.State.NextWait;
                                mChara.mTime = 0;

                                // Returns to LOADING, so input and the character pause until the
                                // new background has loaded.
                                mState = State.LOADING;
                            }
                            else
                            {
                                if (input.MenuUp)
                                {
                                    Global.audioManager.PlaySE("se_cursor");

                                    // 背景を変更
                                    if (bgComponent.mBgColor != BgBase.BgColor.NORMAL)
                                    {
                                        // Up steps the colour toward NORMAL and wraps from NORMAL
                                        // to SECRET. Down does the reverse, so every value from
                                        // NORMAL to SECRET can be reached in either direction.
                                        bgComponent.mBgColor--;
                                    }
                                    else
                                    {
                                        bgComponent.mBgColor = BgBase.BgColor.SECRET;
                                    }
                                }
                                if (input.MenuDown)
                                {
                                    Global.audioManager.PlaySE("se_cursor");

                                    // 背景を変更

                                    if (bgComponent.mBgColor < BgBase.BgColor.SECRET)
                                    {
                                        bgComponent.mBgColor++;
                                    }
                                    else
                                    {
                                        bgComponent.mBgColor = BgBase.BgColor.NORMAL;
                                    }
                                }
                                // The character advances only on frames with no mode change and no
                                // cancel.
                                mChara.Move();
                            }
                        }
                        break;
                    }
                // フェードアウト中
                case State.FADE_OUT:
                    if (!Global.mTransition.IsMove)
                    {
                        // Once the fade has stopped, the background is disposed, and the next
                        // scene and menu are requested through Global.
                        bgComponent.Dispose();

                        Global.mMenu = GameMenu.MAIN_SCREEN_SAVER;
                        Global.nextSceneID = SceneID.MAIN_MENU;
                    }
                    break;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            // Immediate sorting with AlphaBlend draws sprites in call order, so the hint is drawn
            // over the character. Global.mDispMatrix transforms every position given below.
            spriteBatch.Begin( SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix );

            // The image's bottom edge sits on VIEW_AREA.Bottom, and X is set by the slot below.
            // With the Null slot, X stays 0 while alpha is 0.
            Vector2 basePosition = new Vector2(0, Global.VIEW_AREA.Bottom - mCharaTex[mChara.mTex].Height);
            switch (mChara.mPos)
            {
                case Chara.DrawPos.Left:
                    basePosition.X = Global.VIEW_AREA.Left;
                    break;
                case Chara.DrawPos.Center:
                    // Computed as (Right - Width) / 2. For example, a 400-wide image with Right at
                    // 1280 gives X = 440.
                    basePosition.X = (Global.VIEW_AREA.Right - mCharaTex[mChara.mTex].Width) / 2;
                    break;
                case Chara.DrawPos.Right:
                    basePosition.X = Global.VIEW_AREA.Right - mCharaTex[mChara.mTex].Width;
                    break;
            }
            // The tint's alpha follows mChara.mAlpha, so the image is invisible in every state
            // except FadeIn, ViewWait and FadeOut.
            spriteBatch.Draw(mCharaTex[mChara.mTex], basePosition, new Color( Color.White, mChara.mAlpha ));

            // The hint is anchored to the bottom-left of SAFE_AREA and fades with the alpha byte
            // of mMsgAlpha.
            spriteBatch.Draw(mButtonTex, new Vector2(Global.SAFE_AREA.Left, Global.SAFE_AREA.Bottom - mButtonTex.Height), mMsgAlpha);

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
