/*
 * Holds a capped on-screen debug log, the title scene, number formatting, level-indexed jewel
 * tables, per-run game parameters and an audio wrapper. SceneTitle is a frame-driven state
 * machine: Update moves through logo fade, title screen, sign-in and storage selection, and Draw
 * picks the picture from the same state. Meanwhile three background threads preload stage
 * textures, taking turns on the shared ContentManager through a lock. GameParameter owns a
 * PartsParamTable and a SpeedParamTable: Init resets all three together, and Move advances the
 * tables by the current level before it increments the level. AudioManager owns the XACT engine
 * and its banks, and its Update pumps the engine every frame.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace JewelryMaster
{
	public class DebugMsg
	{
		/// <summary>
		/// Messages in arrival order, oldest first; AddMsg keeps the count at 25 or fewer.
		/// </summary>
		public List<DebugMsg.Msg> mMsgList;

		public DebugMsg()
		{
			this.mMsgList = new List<DebugMsg.Msg>();
		}

		public void Init()
		{
			this.mMsgList.Clear();
		}

		public void AddMsg(string _Str)
		{
			this.AddMsg(_Str, Color.White);
		}

		public void AddMsg(string _Str, Color _Color)
		{
			DebugMsg.Msg msg = new DebugMsg.Msg
			{
				mStr = _Str,
				mColor = _Color
			};
			this.mMsgList.Add(msg);
			// The 26th add drops index 0, so the list scrolls and keeps only the newest 25 lines.
			if (this.mMsgList.Count > 25)
			{
				this.mMsgList.RemoveAt(0);
			}
		}

		public void Draw(SpriteBatch spriteBatch)
		{
			// The shared font system is handed this batch first, so its DrawString calls go
			// through the Begin/End pair below.
			Global.mFontSys.SetSpriteBatch(spriteBatch);
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
			// Lines start at x=100 and step down 42 units each, so with 25 messages the last
			// line's top sits at 24*42 = 1008 in display-matrix space.
			Vector2 pos = new Vector2(100f, 0f);
			for (int i = 0; i < this.mMsgList.Count; i++)
			{
				DebugMsg.Msg msg = this.mMsgList[i];
				Global.mFontSys.DrawString(msg.mStr, pos, msg.mColor, new Vector2(0.75f, 0.75f));
				pos.Y += 42f;
			}
			spriteBatch.End();
		}

		public struct Msg
		{
			public string mStr;

			public Color mColor;
		}
	}

	public class SceneTitle : DrawableGameComponent
	{
		public SceneTitle(Game game)
			: base(game)
		{
			Guide.NotificationPosition = NotificationPosition.BottomLeft;
			// The threads are only created here; LoadContent starts them.
			this._thread1 = new Thread(new ThreadStart(this.PreLoad1));
			this._thread2 = new Thread(new ThreadStart(this.PreLoad2));
			this._thread3 = new Thread(new ThreadStart(this.PreLoad3));
			// Reacts only when the gamer who signed out is the one the game adopted: music stops,
			// the storage device and gamer are dropped, and the next scene is set to the title.
			SignedInGamer.SignedOut += delegate(object sender, SignedOutEventArgs e)
			{
				if (Global.mGamer == e.Gamer)
				{
					Global.audioManager.StopBGM();
					StorageManager.mStorageDevice = null;
					Global.mGamer = null;
					Global.nextSceneID = SceneID.TITLE;
				}
			};
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		protected override void LoadContent()
		{
			this.input = (Input)base.Game.Services.GetService(typeof(Input));
			this.spriteBatch = new SpriteBatch(base.GraphicsDevice);
			this.mLogoTex = base.Game.Content.Load<Texture2D>("Image/TITLE/arikalogo");
			this.mTitleTex = base.Game.Content.Load<Texture2D>("Image/TITLE/title");
			// Snaps to fully faded in 0 frames, then clears over 60 frames, so the logo fades in.
			Global.mTransition.SetFade(1f, 0);
			Global.mTransition.SetFade(0f, 60);
			this.mState = SceneTitle.State.LOGO_FADE_IN;
			// A Thread can be started only once, so LoadContent runs its loads a single time per
			// SceneTitle instance.
			this._thread1.Start();
			this._thread2.Start();
			this._thread3.Start();
			this.mTime = 0;
		}

		protected override void UnloadContent()
		{
		}

		public override void Update(GameTime gameTime)
		{
			// While the debug pause is on, a frame runs only when single-step is set, and mTime
			// does not advance.
			if (Debug.mPause)
			{
				if (!Debug.mStep)
				{
					return;
				}
			}
			// Counts Update frames; several states zero it on entry so it measures time spent in
			// that state.
			this.mTime++;
			switch (this.mState)
			{
			case SceneTitle.State.LOGO_FADE_IN:
				// The LOGO_VIEW assignment is overwritten at once, so the path is LOGO_FADE_IN,
				// then PRE_LOAD for one frame, then LOGO_VIEW. Because mTime is zeroed here,
				// PRE_LOAD brings it to 1 and LOGO_VIEW leaves at 181.
				if (!Global.mTransition.IsMove)
				{
					this.mTime = 0;
					this.mState = SceneTitle.State.LOGO_VIEW;
					this.mState = SceneTitle.State.PRE_LOAD;
					break;
				}
				break;
			case SceneTitle.State.PRE_LOAD:
				this.mState = SceneTitle.State.LOGO_VIEW;
				break;
			case SceneTitle.State.LOGO_VIEW:
				if (this.mTime > 180)
				{
					// After the logo has shown for more than 180 frames it fades out over 60
					// frames.
					Global.mTransition.SetFade(1f, 60);
					this.mState = SceneTitle.State.LOGO_FADE_OUT;
					break;
				}
				break;
			case SceneTitle.State.LOGO_FADE_OUT:
				if (!Global.mTransition.IsMove)
				{
					// Once the logo is fully faded, the title fades in over 60 frames; Draw's
					// default branch already shows the title in TITLE_FADE_IN.
					Global.mTransition.SetFade(0f, 60);
					this.mState = SceneTitle.State.TITLE_FADE_IN;
					break;
				}
				break;
			case SceneTitle.State.TITLE_FADE_IN:
				if (!Global.mTransition.IsMove)
				{
					this.mTime = 0;
					this.mState = SceneTitle.State.TITLE_VIEW;
					break;
				}
				break;
			case SceneTitle.State.TITLE_VIEW:
			{
				bool startPressed = false;
				// Polls pads 0 to 3 and takes the first with Start or A down; its index becomes
				// the input's player index, so sign-in and storage prompts use that pad.
				for (int i = 0; i < 4; i++)
				{
					GamePadState state = GamePad.GetState((PlayerIndex)i);
					if (state.IsButtonDown(Buttons.Start) || state.IsButtonDown(Buttons.A))
					{
						this.input.PlayerIndex = (PlayerIndex)i;
						startPressed = true;
						break;
					}
				}
				if (startPressed)
				{
					this.mState = SceneTitle.State.SELECT_STORAGE_BEGIN;
					bool needSignIn = true;
					// If that pad already has a signed-in gamer, it is adopted and storage
					// selection follows; otherwise the sign-in guide is requested.
					foreach (SignedInGamer gamer in Gamer.SignedInGamers)
					{
						if (gamer.PlayerIndex == this.input.PlayerIndex)
						{
							Global.mGamer = gamer;
							this.mState = SceneTitle.State.SELECT_STORAGE_BEGIN;
							needSignIn = false;
							break;
						}
					}
					if (needSignIn)
					{
						this.mState = SceneTitle.State.SELECT_GAMERTAG_BEGIN;
						break;
					}
					this.mState = SceneTitle.State.SELECT_STORAGE_BEGIN;
					break;
				}
				break;
			}
			case SceneTitle.State.SELECT_GAMERTAG_BEGIN:
				// Waits until no guide is showing before asking for sign-in; ShowSignIn(1, false)
				// requests one pane and allows local profiles.
				if (!Guide.IsVisible)
				{
					Guide.ShowSignIn(1, false);
					this.mState = SceneTitle.State.SELECT_GAMERTAG_WAIT;
				}
				break;
			case SceneTitle.State.SELECT_GAMERTAG_WAIT:
				// After the guide closes, the same pad is checked again; with no gamer the scene
				// returns to TITLE_VIEW to wait for another press.
				if (!Guide.IsVisible)
				{
					bool signedIn = false;
					foreach (SignedInGamer gamer in Gamer.SignedInGamers)
					{
						if (gamer.PlayerIndex == this.input.PlayerIndex)
						{
							Global.mGamer = gamer;
							signedIn = true;
							break;
						}
					}
					if (signedIn)
					{
						this.mState = SceneTitle.State.SELECT_STORAGE_BEGIN;
						break;
					}
					this.mState = SceneTitle.State.TITLE_VIEW;
					break;
				}
				break;
			case SceneTitle.State.SELECT_STORAGE_BEGIN:
				// Trial mode skips storage selection and heads straight to the main menu with a
				// 30-frame fade.
				if (Guide.IsTrialMode)
				{
					Global.audioManager.PlaySE("se_start");
					Global.mTransition.SetFade(1f, 30, SceneID.MAIN_MENU);
					// TITLE_FADE_OUT has no case in Update, so the scene idles there while the
					// fade runs.
					this.mState = SceneTitle.State.TITLE_FADE_OUT;
					break;
				}
				StorageManager.LoadBegin();
				this.mState = SceneTitle.State.SELECT_STORAGE_WAIT;
				break;
			case SceneTitle.State.SELECT_STORAGE_WAIT:
				// Stays in this state while LoadUpdate returns true. On false, having no device
				// and not being in no-save mode sends the player back to the title; any other
				// outcome proceeds to the menu.
				if (!StorageManager.LoadUpdate(this.input))
				{
					if (StorageManager.mStorageDevice == null && !StorageManager.IsNoSave)
					{
						this.mState = SceneTitle.State.TITLE_VIEW;
						break;
					}
					Global.audioManager.PlaySE("se_start");
					Global.mTransition.SetFade(1f, 30, SceneID.MAIN_MENU);
					this.mState = SceneTitle.State.TITLE_FADE_OUT;
					break;
				}
				break;
			}
			base.Update(gameTime);
		}

		private void PreLoad1()
		{
			// Pins each preload thread to its own hardware thread (3, 4 and 5 across the three
			// methods).
			Thread.CurrentThread.SetProcessorAffinity(new int[] { 3 });
			// True only while this thread's loads run.
			this._loading1 = true;
			// The ContentManager is not safe for several threads at once: the preloads and the
			// scenes' own loads take turns on it.
			lock (base.Game.Content)
			{
				// Loads 8 layers for each of 4 normal stages; with i=0 the first path is
				// "Image/BGresize/normal01/nor01_l00", since {0:d2} pads to two digits. The
				// returned textures are discarded; the ContentManager keeps loaded assets cached
				// under their names.
				for (int i = 0; i < 4; i++)
				{
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l00", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l01", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l02", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l03", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l04", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l05", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l06", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l07", i + 1, this._Path));
				}
			}
			this._loading1 = false;
		}

		private void PreLoad2()
		{
			Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });
			this._loading2 = true;
			lock (base.Game.Content)
			{
				// Nine layers per hard stage, 36 textures in all.
				for (int i = 0; i < 4; i++)
				{
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/hard{0:d2}/har{0:d2}_l00", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/hard{0:d2}/har{0:d2}_l01", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/hard{0:d2}/har{0:d2}_l02", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/hard{0:d2}/har{0:d2}_l03", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/hard{0:d2}/har{0:d2}_l04", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/hard{0:d2}/har{0:d2}_l05", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/hard{0:d2}/har{0:d2}_l06", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/hard{0:d2}/har{0:d2}_l07", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/hard{0:d2}/har{0:d2}_l08", i + 1, this._Path));
				}
			}
			this._loading2 = false;
		}

		private void PreLoad3()
		{
			Thread.CurrentThread.SetProcessorAffinity(new int[] { 5 });
			this._loading3 = true;
			lock (base.Game.Content)
			{
				// Five layers per "another" stage, 20 textures in all.
				for (int i = 0; i < 4; i++)
				{
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/another{0:d2}/ano{0:d2}_l00", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/another{0:d2}/ano{0:d2}_l01", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/another{0:d2}/ano{0:d2}_l02", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/another{0:d2}/ano{0:d2}_l03", i + 1, this._Path));
					base.Game.Content.Load<Texture2D>(string.Format("Image/{1}/another{0:d2}/ano{0:d2}_l04", i + 1, this._Path));
				}
			}
			this._loading3 = false;
		}

		public override void Draw(GameTime gameTime)
		{
			this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
			switch (this.mState)
			{
			case SceneTitle.State.LOGO_FADE_IN:
			case SceneTitle.State.LOGO_VIEW:
			case SceneTitle.State.LOGO_FADE_OUT:
				this.spriteBatch.Draw(this.mLogoTex, new Vector2(0f, 0f), Color.White);
				break;
			case SceneTitle.State.PRE_LOAD:
				this.spriteBatch.Draw(this.mLogoTex, new Vector2(0f, 0f), Color.White);
				break;
			default:
			{
				this.spriteBatch.Draw(this.mTitleTex, new Vector2(0f, 0f), Color.White);
				// Blinks on a 120-frame cycle, visible for 90 frames and hidden for 30, centred on
				// (960, 800) by subtracting half the measured text size.
				if (this.mTime % 120 < 90)
				{
					string text = "PRESS START BUTTON";
					Vector2 textSize = Global.mFont.MeasureString(text);
					this.spriteBatch.DrawString(Global.mFont, text, new Vector2(960f, 800f) - textSize / 2f, Color.White);
				}
				break;
			}
			}
			this.spriteBatch.End();
			base.Draw(gameTime);
		}

		private Input input;

		private SpriteBatch spriteBatch;

		private Texture2D mLogoTex;

		private Texture2D mTitleTex;

		private int mTime;

		private SceneTitle.State mState;

		private Thread _thread1;

		private Thread _thread2;

		private Thread _thread3;

		private bool _loading1;

		private bool _loading2;

		private bool _loading3;

		/// <summary>
		/// Folder segment inserted as {1} into every preload path.
		/// </summary>
		private string _Path = "BGresize";

		private enum State
		{
			LOGO_FADE_IN,
			PRE_LOAD,
			LOGO_VIEW,
			LOGO_FADE_OUT,
			TITLE_FADE_IN,
			TITLE_VIEW,
			TITLE_FADE_OUT,
			SELECT_GAMERTAG_BEGIN,
			SELECT_GAMERTAG_WAIT,
			SELECT_STORAGE_BEGIN,
			SELECT_STORAGE_WAIT
		}
	}

	internal static class Localize
	{
		public static string GetDecimalString(int _Decimal)
		{
			// "#,0" uses the current culture's group separator; the other branch forces en-US
			// "N0", so 1234567 becomes "1,234,567". The outer Format("{0}") returns that string
			// unchanged.
			if (Global.mJapanese)
			{
				return string.Format("{0:#,0}", _Decimal);
			}
			return string.Format("{0}", _Decimal.ToString("N0", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")));
		}
	}

	/// <summary>
	/// One row of the table: the level at which it takes effect and seven jewel values.
	/// </summary>
	public struct PartsParam
	{
		public PartsParam(int _Level, int[] _Jewel)
		{
			this.mLevel = _Level;
			this.mJewel = _Jewel;
		}

		public int mLevel;

		public int[] mJewel;
	}

	internal class PartsParamTable
	{
		private int mParamIdx;

		private List<PartsParam> mParamList = new List<PartsParam>();

		public PartsParamTable()
		{
			this.Init();
		}

		public void Init()
		{
			// Move and GetParam need a non-empty list, and only these three modes fill it.
			this.mParamList.Clear();
			this.mParamIdx = 0;
			switch (Global.mMode)
			{
			case GameMode.NORMAL:
			case GameMode.HARD:
			case GameMode.ANOTHER:
				// The seven values in every row sum to 100.
				this.mParamList.Add(new PartsParam(0, new int[] { 33, 33, 0, 34, 0, 0, 0 }));
				this.mParamList.Add(new PartsParam(100, new int[] { 31, 32, 2, 31, 2, 2, 0 }));
				this.mParamList.Add(new PartsParam(200, new int[] { 34, 33, 0, 33, 0, 0, 0 }));
				this.mParamList.Add(new PartsParam(300, new int[] { 29, 29, 4, 30, 4, 4, 0 }));
				this.mParamList.Add(new PartsParam(400, new int[] { 27, 28, 6, 27, 6, 6, 0 }));
				this.mParamList.Add(new PartsParam(500, new int[] { 26, 25, 8, 25, 8, 8, 0 }));
				this.mParamList.Add(new PartsParam(600, new int[] { 23, 23, 10, 24, 10, 10, 0 }));
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Advances while the next row's level is at or below _Level, never past the last row, and
		/// never goes back; only Init rewinds it. With level 250 from index 0: 100≤250 gives index
		/// 1, 200≤250 gives index 2, 300&gt;250 stops, so the 200 row applies.
		/// </summary>
		public void Move(int _Level)
		{
			if (this.mParamIdx + 1 == this.mParamList.Count)
			{
				return;
			}
			for (;;)
			{
				if (this.mParamList[this.mParamIdx + 1].mLevel > _Level)
				{
					break;
				}
				this.mParamIdx++;
				if (this.mParamIdx + 1 == this.mParamList.Count)
				{
					return;
				}
			}
		}

		public PartsParam GetParam()
		{
			return this.mParamList[this.mParamIdx];
		}
	}

	internal class GameParameter
	{
		public int mScore;

		public int mCombo;

		public int mJewel;

		public int mLevel;

		public int mNextLevel;

		public int mClearLevel;

		public int mPlayTime;

		public int mBorderTime;

		public bool mNextFlip;

		public bool mPunished;

		public int mStartGoodWill;

		public int mGoodWill;

		public ScenarioID mScenario;

		public bool mSecretScenario;

		public int mRandSeed;

		public bool mReplay;

		public byte[] mInputData;

		public int mInputIdx;

		public PartsParamTable mPartsTable;

		public SpeedParamTable mSpeedTable;

		public int mFallTime;

		public int mLockTime;

		public int mSeFlag;

		public GameParameter()
		{
			this.mPartsTable = new PartsParamTable();
			this.mSpeedTable = new SpeedParamTable();
			this.Init();
		}

		public void Init()
		{
			this.mScore = 0;
			this.mJewel = 0;
			this.mCombo = 0;
			this.mLevel = 0;
			// First level-up threshold; Move raises it in steps of 100.
			this.mNextLevel = 100;
			// Move never lets mLevel reach this value, so 998 is the highest level.
			this.mClearLevel = 999;
			this.mPlayTime = 0;
			this.mBorderTime = 0;
			this.mNextFlip = false;
			this.mPunished = false;
			this.mSecretScenario = false;
			// Each Init allocates a fresh replay input buffer and rewinds its index.
			this.mInputData = new byte[SaveData.REPLAY_LENGTH];
			this.mInputIdx = 0;
			this.mPartsTable.Init();
			this.mSpeedTable.Init();
		}

		public void Move()
		{
			// Both tables are moved with the level from before this call's increment.
			this.mPartsTable.Move(this.mLevel);
			this.mSpeedTable.Move(this.mLevel);
			this.mFallTime = 0;
			this.mLockTime = 0;
			this.mCombo = 0;
			if (this.mLevel + 1 < this.mClearLevel)
			{
				this.mLevel++;
			}
			// Going from level 99 to 100 fires the level-up, charges a time penalty for the frames
			// since the previous level-up, and moves the threshold to 200. At threshold 900,
			// mNextLevel becomes 0, which turns off all later level-ups.
			if (this.mNextLevel > 0 && this.mLevel >= this.mNextLevel)
			{
				Global.audioManager.PlaySE("se_levelup");
				GoodWillCtrl.TimePenalty(this.mPlayTime - this.mBorderTime);
				this.mBorderTime = this.mPlayTime;
				if (this.mNextLevel < 900)
				{
					this.mNextLevel += 100;
					return;
				}
				this.mNextLevel = 0;
			}
		}

		public void PunishCheck()
		{
			if (this.mPunished)
			{
				return;
			}
			// Once play time reaches 68400, the speed table is punished a single time; mPunished
			// blocks repeats until Init clears it.
			if (this.mPlayTime < 68400)
			{
				return;
			}
			this.mSpeedTable.Punish();
			this.mPunished = true;
		}
	}

	public class AudioManager : GameComponent
	{
		public AudioManager(Game game)
			: base(game)
		{
			this.engine = new AudioEngine("Content\\Audio\\JewelryMaster.xgs");
			this.seWaveBank = new WaveBank(this.engine, "Content\\Audio\\se.xwb");
			this.seSoundBank = new SoundBank(this.engine, "Content\\Audio\\se.xsb");
			// The BGM wave bank uses the streaming constructor, with offset 0 and packet size 4.
			this.bgmWaveBank = new WaveBank(this.engine, "Content\\Audio\\bgm.xwb", 0, 4);
			this.bgmSoundBank = new SoundBank(this.engine, "Content\\Audio\\bgm.xsb");
		}

		public void PlaySE(string cueName)
		{
			this.seSoundBank.PlayCue(cueName);
		}

		public void PlayBGM(string cueName)
		{
			// The previous cue is stopped and disposed first, so one music cue plays at a time.
			// GetCue returns a new cue each call, and the Music category volume is set again on
			// every play.
			this.StopBGM();
			this.musicCue = this.bgmSoundBank.GetCue(cueName);
			this.musicCue.Play();
			this.engine.GetCategory("Music").SetVolume(1.2f);
		}

		public void StopBGM()
		{
			if (this.musicCue != null)
			{
				// AsAuthored lets the cue end with its authored release rather than cutting it at
				// once; the cue is then disposed and cleared so later calls see no music.
				this.musicCue.Stop(AudioStopOptions.AsAuthored);
				this.musicCue.Dispose();
				this.musicCue = null;
			}
		}

		public void PauseBGM(bool _Pause)
		{
			if (this.musicCue != null)
			{
				if (_Pause)
				{
					this.musicCue.Pause();
				}
				else
				{
					this.musicCue.Resume();
				}
			}
		}

		public override void Update(GameTime gameTime)
		{
			// XACT needs this pump each frame for cue playback and BGM streaming to progress.
			this.engine.Update();
		}

		protected override void Dispose(bool disposing)
		{
			// Releases the music cue, then the banks, and the engine last because the banks were
			// created from it; finally makes sure the base Dispose runs even if one of them
			// throws.
			try
			{
				if (disposing)
				{
					this.StopBGM();
					if (this.seSoundBank != null)
					{
						this.seSoundBank.Dispose();
						this.seSoundBank = null;
					}
					if (this.seWaveBank != null)
					{
						this.seWaveBank.Dispose();
						this.seWaveBank = null;
					}
					if (this.bgmSoundBank != null)
					{
						this.bgmSoundBank.Dispose();
						this.bgmSoundBank = null;
					}
					if (this.bgmWaveBank != null)
					{
						this.bgmWaveBank.Dispose();
						this.bgmWaveBank = null;
					}
					if (this.engine != null)
					{
						this.engine.Dispose();
						this.engine = null;
					}
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		private AudioEngine engine;

		private SoundBank seSoundBank;

		private SoundBank bgmSoundBank;

		private WaveBank seWaveBank;

		private WaveBank bgmWaveBank;

		private Cue musicCue;
	}
}
