/*
 * Runs a branching story shown as a character picture, a speech balloon and a text message, each
 * with its own cross-fade. ScenarioBranch compares the player's level and goodwill from
 * Global.mGameParam with the current mScenarioCtrl entry to set mHumor and the background color.
 * ChangeScenario then takes the Good, Normal or Bad variant of the next mScenarioData entry and
 * passes it to ChangeOrder, which marks all three display objects to change. Move must run each
 * frame to step their fades through MoveObj, and Draw renders what each object currently holds at
 * its alpha. Both list indices only move forward, so entries are used once and in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace JewelryMaster
{
    public abstract class ScenarioBase
    {
        //背景管理コンポーネント
        protected BgBase mBgComponent;

        protected Texture2D mBgTex;
        /// <summary>
        /// Character pictures; a scenario entry's character value is a boxed int index into this
        /// list.
        /// </summary>
        protected List<Texture2D> mCharTex;

        /// <summary>
        /// Balloon pictures, indexed by a boxed int from the scenario data; LoadContent adds three,
        /// and their positions line up with the three BalloonType values.
        /// </summary>
        protected List<Texture2D> mBalloonTex;
        protected enum BalloonType
        {
            NORMAL = 0,
            LOUD = 1,
            MIND = 2,
        }
        
        protected Texture2D mEndingBgTex;
        protected Texture2D mEndingFontTex;

        protected List<ScenarioData> mScenarioData;
        /// <summary>
        /// One story step with a Good, Normal and Bad variant, chosen by mHumor. Draw casts the
        /// message to string and the character and balloon values to int indices, and a null value
        /// leaves that object empty after its fade-out.
        /// </summary>
        protected struct ScenarioData
        {
            /// <summary>
            /// In this class it is read only by ChangeScenario, where the value 999 clears mMove.
            /// </summary>
            public int mLevel;

            public object mGoodMsg;
            public object mGoodChr;
            public object mGoodBln;

            public object mNormalMsg;
            public object mNormalChr;
            public object mNormalBln;

            public object mBadMsg;
            public object mBadChr;
            public object mBadBln;

            /// <summary>
            /// All three humors share the same message, character and balloon.
            /// </summary>
            public ScenarioData(int _level, object _Msg, object _Chr, object _Bln)
            {
                mLevel = _level;

                mGoodMsg = mNormalMsg = mBadMsg = _Msg;
                mGoodChr = mNormalChr = mBadChr = _Chr;
                mGoodBln = mNormalBln = mBadBln = _Bln;
            }

            /// <summary>
            /// Only Good differs; Bad reuses the Normal values.
            /// </summary>
            public ScenarioData(int _level, 
                object _gMsg, object _gChr, object _gBln,
                object _nMsg, object _nChr, object _nBln)
            {
                mLevel = _level;

                mGoodMsg = _gMsg;
                mGoodChr = _gChr;
                mGoodBln = _gBln;

                mNormalMsg = mBadMsg = _nMsg;
                mNormalChr = mBadChr = _nChr;
                mNormalBln = mBadBln = _nBln;
            }

            public ScenarioData(int _level,
                object _gMsg, object _gChr, object _gBln,
                object _nMsg, object _nChr, object _nBln,
                object _bMsg, object _bChr, object _bBln)
            {
                mLevel = _level;
                mGoodMsg = _gMsg;
                mGoodChr = _gChr;
                mGoodBln = _gBln;
                mNormalMsg = _nMsg;
                mNormalChr = _nChr;
                mNormalBln = _nBln;
                mBadMsg = _bMsg;
                mBadChr = _bChr;
                mBadBln = _bBln;
            }
        }
            

        protected List<ScenarioCtrl> mScenarioCtrl;
        /// <summary>
        /// A branch point that ScenarioBranch consumes once the player's level reaches mLevel.
        /// Example: level 3, good border 50 and bad border 20 give Good at goodwill 60, Normal at
        /// 30 and Bad at 10.
        /// </summary>
        protected struct ScenarioCtrl
        {
            public int mLevel;
            public int mGoodBorder;
            public int mBadBorder;

            /// <summary>
            /// Leaves mBadBorder at -1, which ScenarioBranch reads as having no Bad branch, so any
            /// goodwill below mGoodBorder gives Normal.
            /// </summary>
            public ScenarioCtrl(int _Level, int _GoodBorder)
            {
                mLevel = _Level;
                mGoodBorder = _GoodBorder;
                mBadBorder = -1;
            }

            public ScenarioCtrl(int _Level, int _GoodBorder, int _BadBorder)
            {
                mLevel = _Level;
                mGoodBorder = _GoodBorder;
                mBadBorder = _BadBorder;
            }

        }

        //******↓現シーケンスの状態を管理する************
        protected GoodWillCtrl.Humor mHumor;

        //******↓メッセージやキャラ表示状態を管理する************
        public enum ObjState
        {
            VIEW = 0,
            CHANGE_START = 1,
            FADE_OUT = 2,
            FADE_IN = 3,
            MESSAGE_FADE = 4
        }
        //画像やメッセージのパラメータ用構造体
        protected struct ObjParam
        {
            /// <summary>
            /// When true, MoveObj fades the object out again after it has stayed in VIEW for more
            /// than 900 frames.
            /// </summary>
            public bool mFade;
            public ObjState mState;        //現状態
            public int mTime;               //時間
            public object mNowObj;         //表示中オブジェクト
            public object mNextObj;        //次に表示するオブジェクト
            /// <summary>
            /// Runs from 0 to 255. Each fade frame moves it by 255 divided by the matching speed,
            /// so speed 30 gives 8.5 per frame and about 30 frames, while speed 0 gives an infinite
            /// float step and finishes the fade in one frame.
            /// </summary>
            public float mAlpha;           //透過値
            /// <summary>
            /// Frames counted by mTime after a fade phase begins, before alpha starts to change.
            /// </summary>
            public float mFadeInDelay;
            public float mFadeInSpeed;
            public float mFadeOutDelay;
            public float mFadeOutSpeed;

            /// <summary>
            /// Starts fully opaque with nothing shown; the bool only sets mFade.
            /// </summary>
            public ObjParam(bool _B)
            {
                mFade = _B;
                mState = ObjState.VIEW;
                mTime = 0;
                mNowObj = null;
                mNextObj = null;
                mAlpha = 255;
                mFadeInDelay = 0;
                mFadeOutDelay = 0;
                mFadeInSpeed = 1;
                mFadeOutSpeed = 1;
            }
        }

        //各状態パラメータ
        protected ObjParam mChara;
        protected ObjParam mBalloon;
        protected ObjParam mMessage;

        //物語移動状態
        //モードセレクト時は移動状態
        //ゲームスタート時は停止状態
        //シークレットチェック状態
        protected bool mMove;
        public enum SecretState
        {
            Judge = 0,
            Ready = 1,
            Disable = 2,
            Enable = 3,
        }
        public SecretState mSecretState;

        /// <summary>
        /// Next mScenarioData entry for ChangeScenario; only ever increased.
        /// </summary>
        protected int mScenarioDataIdx;         //物語の位置
        /// <summary>
        /// Next mScenarioCtrl entry to test; ScenarioBranch advances it only once that entry's
        /// level is reached.
        /// </summary>
        protected int mScenarioCtrlIdx;         //物語制御の位置

        //エンディング時有効
        protected bool mEnding;
        protected Vector2 mEndingCharPos = new Vector2(Global.VIEW_AREA.Left, Global.VIEW_AREA.Bottom - 984);
        protected Vector2 mEndingFontPos = new Vector2(Global.SAFE_AREA.Right - 843, 280);


        public ScenarioBase(BgBase _Bg)
        {
            mCharTex = new List<Texture2D>();
            mBalloonTex = new List<Texture2D>();
            mScenarioData = new List<ScenarioData>();
            mScenarioCtrl = new List<ScenarioCtrl>();

            mScenarioDataIdx = 0;
            mScenarioCtrlIdx = 0;

            // All three objects start with zero fade speeds, so a change completes within a single
            // Move call until GotoEnding or ChangeNextScenario give the character a speed.
            mChara = new ObjParam(false);
            mChara.mFadeInSpeed = mChara.mFadeOutSpeed = 0f;

            mBalloon = new ObjParam(false);
            mBalloon.mFadeInSpeed = mBalloon.mFadeOutSpeed = 0f;
            mBalloon.mFadeInDelay = 0f;

            mMessage = new ObjParam(false);
            mMessage.mFadeInSpeed = mMessage.mFadeOutSpeed = 0f;
            mMessage.mFadeInDelay = 0f;


            // May be null, and ChangeBgColor then leaves the background alone.
            mBgComponent = _Bg;
            mHumor = GoodWillCtrl.Humor.Normal;
            mMove = false;
        }

        //初期値から始める際、条件付け変更
        public void Start()
        {
            mMove = true;
            // Update here only returns, so without an override Start just sets mMove.
            Update();
        }
        

        /*** 物語の条件分岐 ***/
        //レベルとGW値により、物語の状態を分岐
        protected void ScenarioBranch()
        {
            // Once past the last entry nothing changes, and mHumor and the background keep their
            // last values.
            if(mScenarioCtrlIdx < mScenarioCtrl.Count)
            {
                // Entries are tested in list order, so a later entry cannot apply until the
                // current one's level is reached.
                if (Global.mGameParam.mLevel >= mScenarioCtrl[mScenarioCtrlIdx].mLevel)
                {
                    if (Global.mGameParam.mGoodWill >= mScenarioCtrl[mScenarioCtrlIdx].mGoodBorder)
                    {
                        mHumor = GoodWillCtrl.Humor.Good;
                    }
                    else if (mScenarioCtrl[mScenarioCtrlIdx].mBadBorder < 0)
                    {
                        mHumor = GoodWillCtrl.Humor.Normal;
                    }
                    else if (Global.mGameParam.mGoodWill >= mScenarioCtrl[mScenarioCtrlIdx].mBadBorder)
                    {
                        mHumor = GoodWillCtrl.Humor.Normal;
                    }
                    else
                    {
                        mHumor = GoodWillCtrl.Humor.Bad;
                    }
                    //Humor値に合わせて背景色を変える
                    ChangeBgColor();
                    // Each threshold applies once, and the chosen humor stays until the next
                    // entry's level is reached.
                    mScenarioCtrlIdx++;
                }
            }
        }

        /*** 背景色を変える ***/
        protected void ChangeBgColor()
        {
            if (mBgComponent == null) { return; }

            switch (mHumor)
            {
                case GoodWillCtrl.Humor.Good:
                    mBgComponent.mBgColor = BgBase.BgColor.GOOD;
                    break;
                case GoodWillCtrl.Humor.Normal:
                    mBgComponent.mBgColor = BgBase.BgColor.NORMAL;
                    break;
                case GoodWillCtrl.Humor.Bad:
                    mBgComponent.mBgColor = BgBase.BgColor.BAD;
                    break;
            }
        }

        /*** 物語展開を変える(ボタン操作) ***/
        protected void ChangeScenario()
        {
            // Uses the mHumor left by the latest ScenarioBranch call.
            switch (mHumor)
            {
                case GoodWillCtrl.Humor.Good:
                    ChangeOrder(mScenarioData[mScenarioDataIdx].mGoodMsg, mScenarioData[mScenarioDataIdx].mGoodChr, mScenarioData[mScenarioDataIdx].mGoodBln);
                    break;

                case GoodWillCtrl.Humor.Normal:
                    ChangeOrder(mScenarioData[mScenarioDataIdx].mNormalMsg, mScenarioData[mScenarioDataIdx].mNormalChr, mScenarioData[mScenarioDataIdx].mNormalBln);
                    break;

                case GoodWillCtrl.Humor.Bad:
                    ChangeOrder(mScenarioData[mScenarioDataIdx].mBadMsg, mScenarioData[mScenarioDataIdx].mBadChr, mScenarioData[mScenarioDataIdx].mBadBln);
                    break;

                default:
                    break;
            }

            //レベルにより物語移動をOFFにする
            if (mScenarioData[mScenarioDataIdx].mLevel == 999) { mMove = false; }

            // Advances even after mMove was cleared, so the next call reads the following entry.
            mScenarioDataIdx++;
        }

        /*** 画像等のロード ***/
        public virtual void LoadContent(Game game)
        {
            // Load order sets the indices that the balloon values in the scenario data refer to;
            // the first texture is index 0.
            mBalloonTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/huki01"));
            mBalloonTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/huki02"));
            mBalloonTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/huki03"));
            //エンディング
            mEndingBgTex = game.Content.Load<Texture2D>("Image/ending/ed_bg");
            mEndingFontTex = game.Content.Load<Texture2D>("Image/ending/ef_font");
        }

        /*** メッセージ及びキャラの表示シーケンス ***/
        protected void MoveObj(ref ObjParam _Obj)
        {
            // Steps one object by one frame. CHANGE_START turns into FADE_OUT in the same call,
            // FADE_OUT lowers alpha and at 0 swaps mNowObj for mNextObj, and FADE_IN raises alpha
            // to 255 and ends in VIEW. A phase that finishes falls through into the next one
            // within the same call, and MESSAGE_FADE only counts time.
            _Obj.mTime++;
            switch (_Obj.mState)
            {
                case ObjState.VIEW:
                case ObjState.FADE_OUT:
                case ObjState.FADE_IN:
                    break;
                case ObjState.CHANGE_START:
                    _Obj.mTime = 0;
                    _Obj.mState = ObjState.FADE_OUT;
                    break;
                default:
                    return;
            }

            if (_Obj.mState == ObjState.FADE_OUT)
            {
                // mTime was reset when the phase began, so this waits mFadeOutDelay frames.
                if (_Obj.mTime >= _Obj.mFadeOutDelay)
                {
                    _Obj.mAlpha -= 255 / _Obj.mFadeOutSpeed;
                }

                if (!(_Obj.mAlpha <= 0)) { return; }

                // Clamping keeps the (byte) alpha casts in Draw within 0..255.
                _Obj.mAlpha = 0;
                // The swap happens while the object is invisible, so the new content appears only
                // as it fades in.
                _Obj.mNowObj = _Obj.mNextObj;
                _Obj.mTime = 0;
                _Obj.mState = ObjState.FADE_IN;
            }

            if (_Obj.mState == ObjState.FADE_IN)
            {
                if (_Obj.mTime >= _Obj.mFadeInDelay)
                {
                    _Obj.mAlpha += 255 / _Obj.mFadeInSpeed;
                }

                if (!(_Obj.mAlpha >= 255)) { return; }

                _Obj.mAlpha = 255;
                _Obj.mTime = 0;
                _Obj.mState = ObjState.VIEW;
            }

            if (!_Obj.mFade) { return; }

            // mTime restarted at 0 on entering VIEW, so this fade begins after 900 frames of
            // display.
            if (_Obj.mAlpha > 0 && _Obj.mTime > 900)
            {
                _Obj.mAlpha -= 255 / _Obj.mFadeOutSpeed;
                if (_Obj.mAlpha <= 0) { _Obj.mAlpha = 0; }
            }
        }

        /*** 物語展開のための命令 ***/
        public virtual void Update()
        {
            return;
        }

        /*** 物語状態をひとつづつ進める */
        public virtual void Move()
        {
            // Each object fades at its own speeds, so the three can finish on different frames.
            MoveObj(ref mMessage);
            MoveObj(ref mChara);
            MoveObj(ref mBalloon);
        }

        /*** 物語の命令 ***/
        protected void ChangeOrder(object _NextMessage, object _NextChar, object _NextBalloon = null)
        {
            mMessage.mState = ObjState.CHANGE_START;
            mMessage.mNextObj = _NextMessage;

            // While the story is moving, the first entry (index still 0) keeps the current
            // character; otherwise the character changes along with the message and balloon.
            if (!mMove || mScenarioDataIdx > 0)
            {
                mChara.mState = ObjState.CHANGE_START;
                mChara.mNextObj = _NextChar;
            }

            mBalloon.mState = ObjState.CHANGE_START;
            // The null default empties the balloon after it fades out.
            mBalloon.mNextObj = _NextBalloon;
        }

        /*** エンディング移行の命令 ***/
        public virtual void GotoEnding()
        {
            // Speed 1 makes each character fade a single 255 step, so it takes one frame.
            mChara.mFadeInSpeed = mChara.mFadeOutSpeed = 1f;
            mEnding = true;
        }

        /*** シーン移行の命令 ***/
        public virtual void ChangeNextScenario(ScenarioID _NextScenario)
        {           
            // Speed 30 steps alpha by 8.5 per frame, so a character change takes about 30 frames
            // each way.
            mChara.mFadeInSpeed = mChara.mFadeOutSpeed = 30f;
        }



        /*** 画像等 ***/
        public void Draw(SpriteBatch spriteBatch)
        {
            Draw(spriteBatch, false);
        }

        /// <summary>
        /// Draws the background, then the character, balloon and message; with _CharaOnly only the
        /// character is drawn.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, bool _CharaOnly)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Global.mDispMatrix);
            if (!_CharaOnly)
            {
                if (mEnding)
                {
                    spriteBatch.Draw(mEndingBgTex, new Vector2(0, 272), Color.White);
                    spriteBatch.Draw(mEndingFontTex, mEndingFontPos, Color.White);
                }
                else
                {
                    spriteBatch.Draw(mBgTex, new Vector2(0, 464), Color.White);
                }
            }
            if (mChara.mNowObj != null)
            {
                if (mEnding)
                {
                    // This black copy, shifted 40 pixels right at half the alpha, is drawn first
                    // so it sits behind the character.
                    spriteBatch.Draw(mCharTex[(int)mChara.mNowObj], mEndingCharPos + new Vector2(40, 0), new Color(Color.Black, (byte)(mChara.mAlpha * 0.5f)));
                    spriteBatch.Draw(mCharTex[(int)mChara.mNowObj], mEndingCharPos, new Color(Color.White, (byte)mChara.mAlpha));
                }
                else
                {
                    // Places the picture's bottom edge on the view area's bottom, whatever its
                    // height.
                    spriteBatch.Draw(mCharTex[(int)mChara.mNowObj], new Vector2(Global.VIEW_AREA.Left, Global.VIEW_AREA.Bottom - mCharTex[(int)mChara.mNowObj].Height), new Color(Color.White, (byte)mChara.mAlpha));
                }
            }
            if (!_CharaOnly)
            {
                if (mBalloon.mNowObj != null)
                {
                    spriteBatch.Draw(mBalloonTex[(int)mBalloon.mNowObj], new Vector2(Global.VIEW_AREA.Left, Global.VIEW_AREA.Top), new Color(Color.White, (byte)mBalloon.mAlpha));
                }
                if (mMessage.mNowObj != null)
                {
                    Vector2 _Draw = new Vector2(Global.SAFE_AREA.Left, Global.SAFE_AREA.Top);
                    string _str = (string)mMessage.mNowObj;
                    int _lines = _str.Split('\n').Length;
                    // Centers shorter messages in a three-line box: one line moves down (3-1)*H/2,
                    // one full line height H; two lines move half a line; three lines do not move.
                    _Draw.Y += (3 - _lines) * Global.mFontSys.FONT_INFO.Height / 2;

                    if (Global.mJapanese)
                    {
                        // The font system draws through this batch, so it is set before
                        // DrawString.
                        Global.mFontSys.SetSpriteBatch(spriteBatch);
                        Global.mFontSys.DrawString((string)mMessage.mNowObj, _Draw, new Color(Color.Black, (byte)mMessage.mAlpha));
                    }
                    else
                    {
                        // Text drawn with the sprite font is raised 12 pixels compared with the
                        // font system path.
                        _Draw.Y -= 12;
                        spriteBatch.DrawString(Global.mFont, (string)mMessage.mNowObj, _Draw, new Color(Color.Black, (byte)mMessage.mAlpha));
                    }
                }
            }
            spriteBatch.End();
        }

    }
}
