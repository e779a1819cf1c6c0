/*
 * Runs one play session as a drawable component built around a single state machine held in
 * Global.mState. Each tick, Update reads pad input (live or replayed), advances the current state,
 * and then moves the explosion effects and the scenario. Draw renders the field, blocks, effects
 * and the overlay for that state, plus a side panel of score, jewels, level and time. Shared state
 * lives in Global, Global.mGameParam and SaveData, so the objects made in the constructor must be
 * initialized before Update runs, and the scenario must be built in PRE_LOAD before later states
 * or Draw use it. A finished run goes through UpdateRecord, which stores a high score and a replay
 * and starts a save.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace JewelryMaster
{
	/// <summary>
	/// This is a game component that implements IUpdateable.
	/// </summary>
	public class SceneGame : Microsoft.Xna.Framework.DrawableGameComponent
	{
		/// <summary>
		/// Pad input service, fetched in LoadContent. Both Update and Draw read it, so LoadContent
		/// must run before either of them.
		/// </summary>
		Input input;
		SpriteBatch spriteBatch;

		/// <summary>
		/// Background component for the current mode. It is created only when Debug.mBgVisible is
		/// set, so it can stay null; the mode-select, result and exit states check for null before
		/// using it.
		/// </summary>
		BgBase bgComponent;
		/// <summary>
		/// Scenario for the selected mode and its saved scenario ID. It is rebuilt whenever the
		/// mode changes or a run ends back at mode select, and later states use it for updates,
		/// drawing, secrets and the ending.
		/// </summary>
		ScenarioBase scenario;
        /// <summary>
        /// Button sheet made of square icons DRAW_BUTTON_SIZE wide. Draw picks icons by their x
        /// offset: 0, one size, or thirteen sizes.
        /// </summary>
        Texture2D mButtonTex;
		/// <summary>
		/// Set by a cursor move in MODE_SELECT. On the next pass through that state it reloads the
		/// mode's goodwill and swaps the background, and then it is cleared.
		/// </summary>
		bool mBgChange;
		/// <summary>
		/// Set with a mode change, and again after a run ends and returns to MODE_SELECT, so that
		/// the scenario is rebuilt for the current mode and saved scenario ID.
		/// </summary>
		bool mCharChange;
		/// <summary>
		/// True for a trial-mode run or a retired run. It makes UpdateRecord store nothing, makes
		/// the run start at goodwill 0, and stops GAME_CLEAR_4 from choosing the next scenario.
		/// </summary>
		bool mInvalidPlay;
		/// <summary>
		/// Three name plates indexed by the GameMode value (NORMAL, HARD, ANOTHER), as Draw uses
		/// them in MODE_SELECT.
		/// </summary>
		Texture2D[] mCharaNameTex = new Texture2D[3];

		/// <summary>
		/// Tint for the screen saver's back button. Only its alpha changes: SCREEN_SAVER fades it
		/// and restores it to 255 on any pad change.
		/// </summary>
		Color mAlpha = Color.White;

		/// <summary>
		/// Creates the field, the next block, the controlled block and the explosion list as Global
		/// objects. Every state below reaches them through Global, and this replaces any objects a
		/// previous session left there.
		/// </summary>
		public SceneGame(Game game)
			: base(game)
		{
			Global.mField = new Field(game);
			Global.mNextBlock = new Block(game);
			Global.mCtrlBlock = new Block(game);
			Global.mExplode = new Explode(game);
		}

		/// <summary>
		/// Starts the session in PRE_LOAD and resets the game parameters, the shared objects, the
		/// debug messages and goodwill control before the base initialization runs.
		/// </summary>
		public override void Initialize()
		{
			Global.mState = GameState.PRE_LOAD;
			Global.mGameParam.Init();

			Global.mField.Initialize();
			Global.mNextBlock.Initialize();
			Global.mCtrlBlock.Initialize();
			Global.mExplode.Initialize();
			Global.mDebugMsg.Init();
			GoodWillCtrl.Init();
			base.Initialize();
		}

		protected override void LoadContent()
		{
			// The Input service must already be registered with the game; later code uses this
			// reference without a null check.
			input = (Input)Game.Services.GetService(typeof(Input));
			spriteBatch = new SpriteBatch(GraphicsDevice);

			Global.mBlankTex = Game.Content.Load<Texture2D>("Image/GAME_PARTS/blank");
			mButtonTex = Game.Content.Load<Texture2D>("Image/MENU/button_graph");
			Global.mPauseTex = Game.Content.Load<Texture2D>("Image/GAME_PARTS/pause_window");
			Global.mWallTex = Game.Content.Load<Texture2D>("Image/GAME_PARTS/game_field2");
			Global.mPartsTex = Game.Content.Load<Texture2D>("Image/GAME_PARTS/jewel2");
			Global.mFontTex = Game.Content.Load<Texture2D>("Image/GAME_PARTS/gfont_01");
			Global.mInfoTex = Game.Content.Load<Texture2D>("Image/GAME_PARTS/infomation");
			Global.mExplodeTex = Game.Content.Load<Texture2D>("Image/Explode");
			Global.mStoneDelTex = Game.Content.Load<Texture2D>("Image/Del_Stone");
			// Eight jewel top textures fill Global.mJewelTex indices 0 to 7.
			Global.mJewelTex[0] = Game.Content.Load<Texture2D>("Image/GAME_PARTS/jeweltop_01");
			Global.mJewelTex[1] = Game.Content.Load<Texture2D>("Image/GAME_PARTS/jeweltop_02");
			Global.mJewelTex[2] = Game.Content.Load<Texture2D>("Image/GAME_PARTS/jeweltop_03");
			Global.mJewelTex[3] = Game.Content.Load<Texture2D>("Image/GAME_PARTS/jeweltop_04");
			Global.mJewelTex[4] = Game.Content.Load<Texture2D>("Image/GAME_PARTS/jeweltop_05");
			Global.mJewelTex[5] = Game.Content.Load<Texture2D>("Image/GAME_PARTS/jeweltop_06");
			Global.mJewelTex[6] = Game.Content.Load<Texture2D>("Image/GAME_PARTS/jeweltop_07");
			Global.mJewelTex[7] = Game.Content.Load<Texture2D>("Image/GAME_PARTS/jeweltop_08");

			// Plate order must follow the GameMode values, because Draw indexes this array with
			// (int)Global.mMode.
			mCharaNameTex[0] = Game.Content.Load<Texture2D>("Image/CHARACTER/plate_naoko");
			mCharaNameTex[1] = Game.Content.Load<Texture2D>("Image/CHARACTER/plate_kaori");
			mCharaNameTex[2] = Game.Content.Load<Texture2D>("Image/CHARACTER/plate_nozomi");
		}

		protected override void UnloadContent()
		{
		}

		/// <summary>
		/// Runs the state machine once per tick, or three times per frame while a replay is being
		/// fast-forwarded. Each pass handles per-tick input and counters, then exactly one state
		/// case, then effect and scenario movement.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			// A debug pause skips all game logic, including base.Update, unless single-step is
			// set.
			if (Debug.mPause && !Debug.mStep)
			{
				return;
			}
			Int32 updateCount = 1;

			// While a replay is in a play state (BLOCK_BIRTH to WAIT), holding A runs three passes
			// per frame, so the replay plays at triple speed. Draw uses the same test to tint the
			// A icon red.
			if ((Global.mGameParam.mReplay) && (Global.mState >= GameState.BLOCK_BIRTH) && (Global.mState <= GameState.WAIT)
				&& (input.CurrentGamePadStates.IsButtonDown(Buttons.A)))
			{
				updateCount = 3;
			}

			while (updateCount-- > 0)
			{
				// An open system guide or a disconnected pad counts as a pause request.
				bool bGuideVisible = false;
				if ((Guide.IsVisible) || (!input.CurrentGamePadStates.IsConnected))
				{
					bGuideVisible = true;
				}
				// This range test relies on the GameState enum order: READY through WAIT are the
				// play states. Only inside this range is one input frame recorded or replayed per
				// tick and Global.mGameTime advanced.
				if ((Global.mState >= GameState.READY) && (Global.mState <= GameState.WAIT))
				{
					// Pausing is only possible from BLOCK_BIRTH onward, so the READY countdown
					// cannot be paused. mPauseState remembers the state that PAUSE's CONTINUE
					// returns to.
					if (Global.mState >= GameState.BLOCK_BIRTH)
					{
						if ((input.GamePause) || (bGuideVisible == true))
						{
							Global.audioManager.PauseBGM(true);
							Global.mPauseState = Global.mState;
							Global.mMenu = GameMenu.MAIN_GAME;
							Global.mState = GameState.PAUSE;
							// Returning here also skips effect movement and base.Update for this
							// frame, as well as any remaining fast-forward passes.
							return;
						}
						// mPlayTime counts play ticks only. Draw shows it as minutes, seconds and
						// hundredths, assuming 60 ticks per second.
						Global.mGameParam.mPlayTime++;
						Global.mGameParam.PunishCheck();
					}
					Global.mGameTime++;
					if (Global.mGameParam.mReplay)
					{
						// Input is prepared before the state switch, so every state reads this
						// tick's input. A replay reproduces a run only if the same number of input
						// frames is consumed per tick.
						input.ReplayGameInput();
					}
					else
					{
						input.CreateGameInput();
					}
				}
				// mStateTime advances on every pass, in every state. States set it to 0 to restart
				// their own timers; for example, GAME_OVER_1 reads 1 on its first pass after
				// BLOCK_BIRTH zeroes it.
				Global.mStateTime++;

				switch (Global.mState)
				{
				case GameState.PRE_LOAD:
					// Only a fade setting is applied while mStateTime is below 2; the loading
					// below happens on a later tick, and Draw shows "Now Loading..." throughout
					// PRE_LOAD.
					if (Global.mStateTime < 2)
					{
						Global.mTransition.SetFade(0.0f, 0);
					}
					else
					{
						// Coming from the main menu leads to MODE_SELECT with the current mode's
						// saved scenario. Any other source is the replay list: the replay's
						// scenario is used and the run goes straight to GAME_INIT.
						if (Global.preSceneID == SceneID.MAIN_MENU)
						{
							Global.mGameParam.mScenario = SaveData.mScenario[(int)Global.mMode];
							Global.mState = GameState.MODE_SELECT;
						}
						else
						{
							SaveData.Replay replay = SaveData.mReplayList[Global.mRecordIdx];
							Global.mGameParam.mScenario = replay.mScenario;
							Global.mState = GameState.GAME_INIT;
						}

						// Builds and loads, one after another, the scenario saved for each of the
						// three modes. Each one overwrites scenario, so the effect kept is the
						// content each LoadContent loads. This runs before the background below is
						// made, so these objects get the bgComponent value from before it.
						for (int nCount = 0; nCount < 3; nCount++)
						{
							GameMode eMode = (GameMode)nCount;
							ScenarioID eScenarioID = SaveData.mScenario[nCount];
							switch (eMode)
							{
							case GameMode.NORMAL:
								switch (eScenarioID)
								{
								case ScenarioID.MAIN:
									scenario = new ScenarioNormalMain(bgComponent);
									break;
								case ScenarioID.SUB1:
									scenario = new ScenarioNormalSub1(bgComponent);
									break;
								}
								break;
							case GameMode.HARD:
								switch (eScenarioID)
								{
								case ScenarioID.MAIN:
									scenario = new ScenarioHardMain(bgComponent);
									break;
								case ScenarioID.SUB1:
									scenario = new ScenarioHardSub1(bgComponent);
									break;
								case ScenarioID.SUB2:
									scenario = new ScenarioHardSub2(bgComponent);
									break;
								}
								break;
							case GameMode.ANOTHER:
								switch (eScenarioID)
								{
								case ScenarioID.MAIN:
									scenario = new ScenarioAnotherMain(bgComponent);
									break;
								case ScenarioID.SUB1:
									scenario = new ScenarioAnotherSub1(bgComponent);
									break;
								}
								break;
							}
							scenario.LoadContent(Game);
						}

						// The background exists only with the debug flag set. Adding it to
						// Game.Components lets the game update and draw it separately from this
						// component.
						if (Debug.mBgVisible)
						{
							switch (Global.mMode)
							{
							case GameMode.NORMAL:
								bgComponent = new BG_Normal(Game);
								break;
							case GameMode.HARD:
								bgComponent = new BG_Hard(Game);
								break;
							case GameMode.ANOTHER:
								bgComponent = new BG_Another(Game);
								break;
							}
							Game.Components.Add(bgComponent);
						}

						// The scenario actually used is built after the background, so it receives
						// the new bgComponent. Its ID comes from the save data or the replay
						// chosen above.
						switch (Global.mMode)
						{
						case GameMode.NORMAL:
							switch (Global.mGameParam.mScenario)
							{
							case ScenarioID.MAIN:
								scenario = new ScenarioNormalMain(bgComponent);
								break;
							case ScenarioID.SUB1:
								scenario = new ScenarioNormalSub1(bgComponent);
								break;
							}
							break;
						case GameMode.HARD:
							switch (Global.mGameParam.mScenario)
							{
							case ScenarioID.MAIN:
								scenario = new ScenarioHardMain(bgComponent);
								break;
							case ScenarioID.SUB1:
								scenario = new ScenarioHardSub1(bgComponent);
								break;
							case ScenarioID.SUB2:
								scenario = new ScenarioHardSub2(bgComponent);
								break;
							}
							break;
						case GameMode.ANOTHER:
							switch (Global.mGameParam.mScenario)
							{
							case ScenarioID.MAIN:
								scenario = new ScenarioAnotherMain(bgComponent);
								break;
							case ScenarioID.SUB1:
								scenario = new ScenarioAnotherSub1(bgComponent);
								break;
							}
							break;
						}
						scenario.LoadContent(Game);

						// The fade is set to 1.0 at once and then asked to return to 0 over 30.
						// Later states wait for such transitions through mTransition.IsMove.
						Global.mTransition.SetFade(1.0f, 0);
						Global.mTransition.SetFade(0, 30);
					}
					break;

				case GameState.MODE_SELECT:
					// Input is ignored while the background is still loading its content.
					if ((bgComponent != null) && (bgComponent.IsLoading))
					{
						break;
					}

					// The mode cursor is held between 0 and 2, matching the three modes. Both
					// directions set the change flags handled below in this same pass.
					if ((input.MenuUp) && ((int)Global.mMode > 0))
					{
						Global.audioManager.PlaySE("se_cursor");
						Global.mMode--;
						mBgChange = mCharChange = true;
					}
					if ((input.MenuDown) && ((int)Global.mMode < 2))
					{
						Global.audioManager.PlaySE("se_cursor");
						Global.mMode++;
						mBgChange = mCharChange = true;
					}
					// On a mode change, the goodwill shown comes from that mode's save slot,
					// mStateTime restarts the label pulse in Draw, and an existing background is
					// disposed and replaced by one for the new mode.
					if (mBgChange)
					{
						Global.mGameParam.mGoodWill = SaveData.mGoodWill[(int)Global.mMode];
						Global.mStateTime = 0;
						if (bgComponent != null)
						{
							bgComponent.Dispose();
							Game.Components.Remove(bgComponent);
							switch (Global.mMode)
							{
							case GameMode.NORMAL:
								bgComponent = new BG_Normal(Game);
								break;
							case GameMode.HARD:
								bgComponent = new BG_Hard(Game);
								break;
							case GameMode.ANOTHER:
								bgComponent = new BG_Another(Game);
								break;
							}
							Game.Components.Add(bgComponent);
						}
					}
					// Rebuilds the scenario from the new mode's saved ID and loads its content.
					// This also handles the mCharChange set by the result states.
					if (mCharChange)
					{
						Global.mGameParam.mScenario = SaveData.mScenario[(int)Global.mMode];
						switch (Global.mMode)
						{
						case GameMode.NORMAL:
							switch (Global.mGameParam.mScenario)
							{
							case ScenarioID.MAIN:
								scenario = new ScenarioNormalMain(bgComponent);
								break;
							case ScenarioID.SUB1:
								scenario = new ScenarioNormalSub1(bgComponent);
								break;
							}
							break;
						case GameMode.HARD:
							switch (Global.mGameParam.mScenario)
							{
							case ScenarioID.MAIN:
								scenario = new ScenarioHardMain(bgComponent);
								break;
							case ScenarioID.SUB1:
								scenario = new ScenarioHardSub1(bgComponent);
								break;
							case ScenarioID.SUB2:
								scenario = new ScenarioHardSub2(bgComponent);
								break;
							}
							break;
						case GameMode.ANOTHER:
							switch (Global.mGameParam.mScenario)
							{
							case ScenarioID.MAIN:
								scenario = new ScenarioAnotherMain(bgComponent);
								break;
							case ScenarioID.SUB1:
								scenario = new ScenarioAnotherSub1(bgComponent);
								break;
							}
							break;
						}
						scenario.LoadContent(Game); 
					}
					// A change uses up the pass, so Enter or Cancel pressed on the same tick is
					// ignored. A newly shown mode can only be started on a later tick.
					if (mBgChange || mCharChange)
					{
						mBgChange = mCharChange = false;
						break;
					}
					if (input.MenuEnter)
					{
						// In trial mode only mode 0 can start; Enter on another mode does nothing,
						// and Draw greys HARD and ANOTHER. A trial run is marked invalid, so it
						// starts at goodwill 0 and saves no record.
						if (Guide.IsTrialMode)
						{
							if ((int)Global.mMode != 0)
							{
								break;
							}
							mInvalidPlay = true;
						}
						else
						{
							mInvalidPlay = false;
						}

						Global.audioManager.PlaySE("se_decide");

						// Starting from the menu clears the replay flag, so GAME_INIT takes the
						// live path and draws a fresh seed.
						Global.mGameParam.mReplay = false;
						Global.mState = GameState.GAME_INIT;
						break;
					}

					// Cancel fades out. EXIT then returns to the main menu once the transition
					// stops.
					if (input.MenuCancel)
					{
						Global.audioManager.PlaySE("se_cancel");
						Global.mTransition.SetFade(1.0f, 30);
						Global.mState = GameState.EXIT;
					}
					break;

				case GameState.RULE_SELECT:
					// Menu items run from 0 to 5: item 0 starts the game and items 1 to 5 toggle
					// rule bits. Moving the cursor restarts mStateTime.
					if ((input.MenuUp) && ((int)Global.mMenu > 0))
					{
						Global.audioManager.PlaySE("se_cursor");
						Global.mMenu--;
						Global.mStateTime = 0;
					}
					if ((input.MenuDown) && ((int)Global.mMenu < 5))
					{
						Global.audioManager.PlaySE("se_cursor");
						Global.mMenu++;
						Global.mStateTime = 0;
					}

					if (input.MenuEnter)
					{
						Global.audioManager.PlaySE("se_decide");
						if (Global.mMenu == 0)
						{
							Global.mState = GameState.GAME_INIT;
							break;
						}
						else
						{
							// XOR toggles one rule bit. For example, mMenu 3 flips bit 1 << 2,
							// which Draw labels UNION.
							Global.mRule ^= (GameRule)(1 << ((int)Global.mMenu - 1));
						}
					}

					if (input.MenuCancel)
					{
						Global.audioManager.PlaySE("se_cancel");
						Global.mState = GameState.MODE_SELECT;
					}
					break;

				// Game parameters are reset first, then filled either from the selected replay
				// (seed, starting goodwill, recorded input) or from the mode's save slot.
				case GameState.GAME_INIT:
					Global.mGameParam.Init();
                
					if (Global.mGameParam.mReplay)
					{
						SaveData.Replay replay = SaveData.mReplayList[Global.mRecordIdx];
						Global.mGameParam.mRandSeed = replay.mRandSeed;
						Global.mGameParam.mGoodWill = replay.mGoodWill;
						replay.mInputData.CopyTo(Global.mGameParam.mInputData, 0);
					}
					else
					{
						Global.mGameParam.mScenario = SaveData.mScenario[(int)Global.mMode];
						Global.mGameParam.mStartGoodWill = Global.mGameParam.mGoodWill = SaveData.mGoodWill[(int)Global.mMode];
						// An invalid run starts at goodwill 0 and is also saved with 0 below.
						if (mInvalidPlay)
						{
							Global.mGameParam.mStartGoodWill = Global.mGameParam.mGoodWill = 0;
						}
						// The penalty, the next scenario choice and the goodwill are written to
						// SaveData, and a save begins, before play starts. A run abandoned partway
						// therefore still leaves these values saved. mGoodWill is then set back to
						// the starting value for the run itself.
						GoodWillCtrl.Penalty();
						SaveData.mScenario[(int)Global.mMode] = GoodWillCtrl.ChoiceScenario(true);
						SaveData.mGoodWill[(int)Global.mMode] = Global.mGameParam.mGoodWill;
						StorageManager.SaveBegin();
						Global.mGameParam.mGoodWill = Global.mGameParam.mStartGoodWill;
						// The new seed is drawn from the previous generator and kept in
						// mGameParam, so UpdateRecord can store it in the replay.
						Global.mGameParam.mRandSeed = Global.mRand.Next();
					}
					// Every random draw during the run, including spark colours, comes from this
					// generator. A replay matches the original only if the same seed, the same
					// input and the same order of draws are used.
					Global.mRand = new Random(Global.mGameParam.mRandSeed);
					scenario.Start();
					GoodWillCtrl.GameStart();
					switch (Global.mMode)
					{
					case GameMode.NORMAL:
						Global.audioManager.PlayBGM("bgm_normal");
						break;
					case GameMode.HARD:
						Global.audioManager.PlayBGM("bgm_hard");
						break;
					case GameMode.ANOTHER:
						Global.audioManager.PlayBGM("bgm_another");
						break;
					}
					// The goto runs PRE_SAVE in the same tick. There it waits on the save begun
					// above, then falls into READY.
					Global.mState = GameState.PRE_SAVE;
					goto case GameState.PRE_SAVE;

				case GameState.PRE_SAVE:
					if (StorageManager.SaveUpdate(input))
					{
						break;
					}

					// mGameTime is zeroed before READY runs in the same pass, so READY sees 0 and
					// does nothing. The next tick raises it to 1 and triggers the field setup.
					Global.mGameTime = 0;
					Global.mState = GameState.READY;
					goto case GameState.READY;

				case GameState.READY:
					// Countdown in ticks: setup and a ready sound at 1, ready sounds at 36 and 72,
					// the go sound at 108, and play starts at 198. Draw switches to the second
					// font row at 108.
					switch (Global.mGameTime)
					{
					case 1:
						Global.mField.ClearField();
						Global.mNextBlock.Make();
						Global.mCtrlBlock.Clear();
						Global.mExplode.mFireList.Clear();
						Global.audioManager.PlaySE("se_ready");
						break;
					case 36:
					case 72:
						Global.audioManager.PlaySE("se_ready");
						break;
					case 108:
						Global.audioManager.PlaySE("se_go");
						break;
					case 198:
						Global.mState = GameState.BLOCK_BIRTH;
						break;
					}
					break;

				case GameState.BLOCK_BIRTH:
					// Each new piece first advances the game parameters and the scenario. Plop
					// then moves the next block into the controlled block; false means it cannot
					// be placed, which ends the game. A new next block is made in both cases.
					Global.mGameParam.Move();
					if (scenario != null)
					{
						scenario.Update();
					}

					if (Global.mCtrlBlock.Plop(Global.mNextBlock))
					{
						Global.audioManager.PlaySE("se_block_plop");
						Global.mGameTime = 0;
						Global.mState = GameState.BLOCK_MOVE;
					}
					else
					{
						Global.audioManager.PlaySE("se_game_over_1");
						Global.mCtrlBlock.Clear();
						GoodWillCtrl.GameOver();
						Global.mStateTime = 0;
						Global.mState = GameState.GAME_OVER_1;
					}
					Global.mNextBlock.Make();
					break;

				case GameState.BLOCK_MOVE:
					// While Move returns true the piece is still being controlled. Once it returns
					// false, the controlled block is cleared, the field's part count grows by
					// four, and falling begins.
					if (Global.mCtrlBlock.Move())
					{
						break;
					}

					Global.mCtrlBlock.Clear();
					Global.mField.mPartsNum += 4;
					Global.mGameTime = 0;
					Global.mState = GameState.PARTS_FALL;
					break;

				case GameState.PARTS_FALL:
					// In ANOTHER mode all falling finishes in one tick. In other modes Fall runs
					// only on odd mGameTime values, one step every two ticks, starting on the
					// first tick because mGameTime was reset to 0. The state moves on when Fall
					// reports nothing more to drop.
					if (Global.mMode == GameMode.ANOTHER)
						{ 
						while (Global.mField.Fall())
						{
						}
						Global.mState = GameState.JEWEL_SIEGE_CHECK;
						// With the UNION rule, merges are checked before sieges.
						if (((int)Global.mRule & ((int)GameRule.UNION)) > 0)
						{
							Global.mState = GameState.JEWEL_MERGE_CHECK;
						}
					}
					else
					{
						if ((Global.mGameTime % 2 == 1) && (!Global.mField.Fall()))
						{
							Global.mState = GameState.JEWEL_SIEGE_CHECK;
							if (((int)Global.mRule & ((int)GameRule.UNION)) > 0)
							{
								Global.mState = GameState.JEWEL_MERGE_CHECK;
							}
						}
					}
					break;

				case GameState.JEWEL_MERGE_CHECK:
					// mSeFlag bits 0x1 and 0x2 each play the small merge sound and 0x4 plays the
					// large one, so up to three sounds can start together. The same mapping is
					// repeated in the siege check.
					Global.mGameTime = 0;
					Global.mField.JewelUnion();
					if (Global.mField.CheckJewelMerge())
					{
						if ((Global.mGameParam.mSeFlag & 0x1) > 0)
						{
							Global.audioManager.PlaySE("se_merge_s");
						}
						if ((Global.mGameParam.mSeFlag & 0x2) > 0)
						{
							Global.audioManager.PlaySE("se_merge_s");
						}
						if ((Global.mGameParam.mSeFlag & 0x4) > 0)
						{
							Global.audioManager.PlaySE("se_merge_l");
						}
						Global.mState = GameState.JEWEL_MERGE_WAIT;
						goto case GameState.JEWEL_MERGE_WAIT;
					}
					// With no merge, siege marks are cleared and the siege check runs on the next
					// tick.
					Global.mField.ClearFieldSiege();
					Global.mState = GameState.JEWEL_SIEGE_CHECK;
					break;

				case GameState.JEWEL_MERGE_WAIT:
					// The merge result waits for the speed table's mEraseDelay tick count, so the
					// player can see it before the colours change.
					SpeedParam merge_sp = Global.mGameParam.mSpeedTable.GetParam();
					if(Global.mGameTime < merge_sp.mEraseDelay)
					{
						break;
					}
					// Only rows 0 to 19 and columns 1 to 9 are updated. Each part is read into a
					// local, changed and stored back into mField.mParts.
					for (int y = 0; y < 20; y++)
					{
						for (int x = 1; x < 10; x++)
						{
							SParts parts = Global.mField.mParts[y, x];
							if ((parts.mType == PartsType.JEWEL) && (parts.mSiege != null) && (parts.mSiege.mMerge))
							{
								parts.mColor = parts.mSiege.mColor;
								// With QUICK_DEL, merged jewels are marked for deletion at once;
								// otherwise any delete mark is cleared.
								if (((int)Global.mRule & ((int)GameRule.QUICK_DEL)) > 0)
								{
									parts.mDelete = true;
								}
								else
								{
									parts.mDelete = false;
								}
								Global.mField.mParts[y, x] = parts;
							}
						}
					}
					// The siege list and marks are cleared and unions recomputed before the siege
					// check, so it starts from the new colours.
					Global.mField.mSiegeList.Clear();
					Global.mField.ClearFieldSiege();
					Global.mField.JewelUnion();
					Global.mState = GameState.JEWEL_SIEGE_CHECK;
					break;

				case GameState.JEWEL_SIEGE_CHECK:
					// The same check as the merge case, but it uses CheckJewelSiege. If nothing is
					// found, the state moves straight to the delete check.
					Global.mGameTime = 0;
					Global.mField.JewelUnion();
					if (Global.mField.CheckJewelSiege())
					{
						if ((Global.mGameParam.mSeFlag & 0x1) > 0)
						{
							Global.audioManager.PlaySE("se_merge_s");
						}
						if ((Global.mGameParam.mSeFlag & 0x2) > 0)
						{
							Global.audioManager.PlaySE("se_merge_s");
						}
						if ((Global.mGameParam.mSeFlag & 0x4) > 0)
						{
							Global.audioManager.PlaySE("se_merge_l");
						}
						Global.mState = GameState.JEWEL_SIEGE_WAIT;
						goto case GameState.JEWEL_SIEGE_WAIT;
					}
					Global.mState = GameState.JEWEL_DELETE_CHECK;
					break;

				case GameState.JEWEL_SIEGE_WAIT:
					// After the delay, sieged jewels take the siege colour and are never marked
					// for deletion here, unlike the QUICK_DEL path in the merge wait.
					SpeedParam siege_sp = Global.mGameParam.mSpeedTable.GetParam();
					if(Global.mGameTime < siege_sp.mEraseDelay)
					{
						break;
					}
					for (int y = 0; y < 20; y++)
					{
						for (int x = 1; x < 10; x++)
						{
							SParts parts = Global.mField.mParts[y, x];
							if ((parts.mType == PartsType.JEWEL) && (parts.mSiege != null) && (parts.mSiege.mMerge))
							{
								parts.mColor = parts.mSiege.mColor;
								parts.mDelete = false;
								Global.mField.mParts[y, x] = parts;
							}
						}
					}
					Global.mField.mSiegeList.Clear();
					Global.mField.JewelUnion();
					Global.mState = GameState.JEWEL_DELETE_CHECK;
					break;

				case GameState.JEWEL_DELETE_CHECK:
					// A non-empty delete list adds one to the combo. Combo 1 is silent, 2 to 4
					// play the small cheer and 5 or more the large one. mCombo is only increased
					// in this file, so it counts deletions along the chain.
					Global.mGameTime = 0;
					if (Global.mField.mDeleteList.Count > 0)
					{
						Global.audioManager.PlaySE("se_del_jewel");
						Global.mGameParam.mCombo++;
						switch (Global.mGameParam.mCombo)
						{
						case 1:
							break;
						case 2:
						case 3:
						case 4:
							Global.audioManager.PlaySE("se_cheer_s");
							break;
						default:
							Global.audioManager.PlaySE("se_cheer_l");
							break;
						}
						// The field origin is moved by half a part, so effects start from part
						// centres.
						Vector2 vFieldCenterPos = Global.DRAW_FIELD_POS
							+ new Vector2((Global.DRAW_PARTS_SIZE / 2), (Global.DRAW_PARTS_SIZE / 2));

						// Colours 1 to 7 are tested as bits of mDeleteColor; colour 0 is never
						// handled. For example, a mask of 0x06 handles colours 1 and 2.
						for (int nColor = 1; nColor < 8; nColor++)
						{
							if ((Global.mField.mDeleteColor & (0x1 << nColor)) != 0)
							{
								// nEffectSize becomes the largest area w by h, with both at least
								// 2, of same-coloured jewels whose top-left corner is a jewel of
								// this colour. For example, two full rows of three give 6.
								int nJewelNum = 0;
								int nEffectSize = 0;
								for (int y = 0; y < 20; y++)
								{
									for (int x = 1; x < 10; x++)
									{
										SParts parts = Global.mField.mParts[y, x];
										if (parts.mType != PartsType.JEWEL)
										{
											continue;
										}
										if ((int)parts.mColor != nColor)
										{
											continue;
										}

										// Measures the largest solid square-like block of this
										// colour to size the effect. The scan stops at the
										// first part of another type or colour. The code assumes
										// the field's border prevents reading past the array.
										int nWidth = 0;
										// nWidth ends as the length of the run of matching jewels
										// starting at x, including x. Matches at x, x+1 and x+2
										// with a mismatch at x+3 give 3.
										int nHeight = 0;
										bool bMatch = true;
										while (bMatch)
										{
											nWidth++;
											parts = Global.mField.mParts[y, x + nWidth];
											if ((parts.mType != PartsType.JEWEL) || ((int)parts.mColor != nColor))
											{
												bMatch = false;
											}
										}

										// For each width w, nHeight ends as the number of rows
										// from y down in which all w columns match. Width 1 is
										// skipped and leaves nHeight at 0.
										for (int w = 1; w <= nWidth; w++)
										{
											nHeight = 0;
											bMatch = true;
											while (bMatch)
											{
												if (w == 1)
												{
													break;
												}
												nHeight++;
												for (int i = 0; i < w; i++)
												{
													parts = Global.mField.mParts[y + nHeight, x + i];
													if ((parts.mType != PartsType.JEWEL) || ((int)parts.mColor != nColor))
													{
														bMatch = false;
														break;
													}
												}
											}
											if ((w != 1) && (nHeight != 1) && (nEffectSize < w * nHeight))
											{
												nEffectSize = w * nHeight;
											}
										}
									}
								}

								// Every jewel of this colour in the scanned area is removed, not
								// only those on the delete list. Each one spawns 5 + 10 + 15 = 30
								// sparks and adds one to the jewel count and one to the level.
								for (int y = 0; y < 20; y++)
								{
									for (int x = 1; x < 10; x++)
									{
										SParts parts = Global.mField.mParts[y, x];
										if ((parts.mType == PartsType.JEWEL) && ((int)parts.mColor == nColor))
										{
											Vector3 vEffectPos = new Vector3(vFieldCenterPos.X + x * Global.DRAW_PARTS_SIZE,
												vFieldCenterPos.Y + y * Global.DRAW_PARTS_SIZE, 0);
											for (int nLevel = 1; nLevel <= 3; nLevel++)
											{
												for (int nSpeed = 0; nSpeed < nLevel * 5; nSpeed++)
												{
													// The colour is read from the array, which still
													// holds the jewel because the blanked copy is
													// written back only after the sparks. White jewels
													// give each spark a random colour from 1 to 5, since
													// the upper bound of Next is exclusive.
													if (Global.mField.mParts[y, x].mColor == PartsColor.WHITE)
													{
														Global.mExplode.CreateFire(vEffectPos, nLevel, (PartsColor)Global.mRand.Next(1, 6), 0);
													}
													else
													{
														Global.mExplode.CreateFire(vEffectPos, nLevel, Global.mField.mParts[y, x].mColor, 0);
													}
												}
											}
											Global.mField.mPartsNum--;
											Global.mGameParam.mJewel++;
											Global.mGameParam.mLevel++;
											nJewelNum++;
											parts.mType = PartsType.BLANK;
											parts.mColor = PartsColor.BLACK;
											parts.mUnion = PartsUnion.NONE;
											parts.mDelete = false;
											Global.mField.mParts[y, x] = parts;
										}
									}
								}
								// Score and goodwill are applied once per colour, with that
								// colour's jewel count and effect size.
								ScoreCtrl.DeleteJewel((PartsColor)nColor, nJewelNum, nEffectSize);
								GoodWillCtrl.JewelDelete((PartsColor)nColor, nJewelNum);
										// The NORMAL and HARD main scenarios get a secret check
										// per deleted colour. The test compares exact types, so a
										// subclass would not match.
										if (scenario.GetType() == typeof(ScenarioNormalMain))
										{
										ScenarioNormalMain normalMain = (ScenarioNormalMain)scenario;
										normalMain.CheckSecret((PartsColor)nColor);
										}

										if (scenario.GetType() == typeof(ScenarioHardMain))
										{
										ScenarioHardMain hardMain = (ScenarioHardMain)scenario;
										hardMain.CheckSecret((PartsColor)nColor, nEffectSize);
										}
							}
						}
								// The ANOTHER main scenario instead gets one check with the whole
								// colour mask, after all colours are handled.
								if (scenario.GetType() == typeof(ScenarioAnotherMain))
								{
								ScenarioAnotherMain anotherMain = (ScenarioAnotherMain)scenario;
								anotherMain.CheckSecret((Global.mField.mDeleteColor));
								}
						Global.mState = GameState.JEWEL_DELETE_WAIT;
						// The wait is entered in the same tick, with mGameTime already 0.
						goto case GameState.JEWEL_DELETE_WAIT;
					}
					Global.mState = GameState.STONE_DELETE_CHECK;
					break;

				case GameState.JEWEL_DELETE_WAIT:
					// After mEraseDelay ticks the deletion ends and falling starts again. This
					// forms the chain: fall, checks, delete, fall, until nothing is deleted, and
					// then stones are checked.
					SpeedParam del_sp = Global.mGameParam.mSpeedTable.GetParam();
					if(Global.mGameTime < del_sp.mEraseDelay)
					{
						break;
					}
					Global.mField.mDeleteList.Clear();
					Global.mField.ClearFieldSiege();
					Global.mGameTime = 0;
					Global.mState = GameState.PARTS_FALL;
					break;

				case GameState.STONE_DELETE_CHECK:
					// A positive result from CheckStoneDelete means stones are being deleted; its
					// value goes to ScoreCtrl as the stone level and also adds to the combo.
					Global.mField.ClearFieldSiege();
					Global.mGameTime = 0;

					int nStoneLevel = Global.mField.CheckStoneDelete();
					if (nStoneLevel > 0)
					{
						Global.audioManager.PlaySE("se_del_stone");
						Global.mGameParam.mCombo++;
						ScoreCtrl.DeleteStone(nStoneLevel);
						// A part count of 0 means the field was emptied. This plays the level-up
						// and cheer sounds and a large burst at column 5, row 9, using 2 × (2 + 4
						// + … + 28) = 420 sparks in two random colours. Draw shows font row 5
						// during the wait.
						if (Global.mField.mPartsNum == 0)
						{
							Global.audioManager.PlaySE("se_levelup");
							Global.audioManager.PlaySE("se_cheer_l");
							Vector2 vFieldCenterPos = Global.DRAW_FIELD_POS
								+ new Vector2((Global.DRAW_PARTS_SIZE / 2), (Global.DRAW_PARTS_SIZE / 2));

							Vector3 vPicturePos = new Vector3(vFieldCenterPos.X + 5 * Global.DRAW_PARTS_SIZE,
								vFieldCenterPos.Y + 9 * Global.DRAW_PARTS_SIZE, 0);
							PartsColor eFireColor = (PartsColor)Global.mRand.Next(1, 6);
							PartsColor eFireColor2 = (PartsColor)Global.mRand.Next(1, 6);

							for (int nLevel = 1; nLevel <= 14; nLevel++)
							{
								for (int nSpeed = 0; nSpeed < nLevel * 2; nSpeed++)
								{
									Global.mExplode.CreateFire(vPicturePos, nLevel * 0.5f, eFireColor, 0);
									Global.mExplode.CreateFire(vPicturePos, nLevel * 0.5f, eFireColor2, 0);
								}
							}
						}
						else
						{
							switch (Global.mGameParam.mCombo)
							{
							case 1:
								break;
							case 2:
							case 3:
							case 4:
								Global.audioManager.PlaySE("se_cheer_s");
								break;
							default:
								Global.audioManager.PlaySE("se_cheer_l");
								break;
							}
						}
						Global.mState = GameState.STONE_DELETE_WAIT;
						goto case GameState.STONE_DELETE_WAIT;
					}
					// With no stones deleted the chain is over. Chain score and combo bonus are
					// applied once with the final combo count before WAIT.
					ScoreCtrl.Chain(Global.mGameParam.mCombo);
					GoodWillCtrl.ComboBonus(Global.mGameParam.mCombo);
					Global.mState = GameState.WAIT;
					break;

				case GameState.STONE_DELETE_WAIT:
					SpeedParam st_del_sp = Global.mGameParam.mSpeedTable.GetParam();
					// Deleted stones are blanked at tick 16 of the wait. The rest of the wait then
					// uses mEraseDelay, so that value should be more than 16.
					if (Global.mGameTime == 16)
					{
						for (int y = 0; y < 20; y++)
						{
							for (int x = 1; x < 10; x++)
							{
								if ((Global.mField.mParts[y, x].mType == PartsType.STONE) && (Global.mField.mParts[y, x].mDelete))
								{
									Global.mField.mParts[y, x].mType = PartsType.BLANK;
									Global.mField.mParts[y, x].mColor = PartsColor.BLACK;
									Global.mField.mParts[y, x].mUnion = PartsUnion.NONE;
									Global.mField.mParts[y, x].mDelete = false;
								}
							}
						}
						break;
					}
					if(Global.mGameTime < st_del_sp.mEraseDelay)
					{
						break;
					}
					// After the delay, SetJewelSiege is called for each top-row cell that is not a
					// stone, passing mMergeNone by reference; the siege marks are then cleared
					// before falling resumes.
					for (int x = 1; x < 10; x++)
					{
						if (Global.mField.mParts[0, x].mType != PartsType.STONE)
						{
							Global.mField.SetJewelSiege(x, 0, ref Global.mField.mMergeNone);
						}
					}
					Global.mField.ClearFieldSiege();
					Global.mGameTime = 0;
					Global.mState = GameState.PARTS_FALL;
					break;

				case GameState.WAIT:
					// The next piece waits mEraseCycle ticks. Reaching the clear level here, and
					// only here, starts the clear sequence; the scenario gets one more update
					// first.
					SpeedParam next_sp = Global.mGameParam.mSpeedTable.GetParam();
					if(Global.mGameTime < next_sp.mEraseCycle)
					{
						break;
					}
					if (Global.mGameParam.mLevel >= Global.mGameParam.mClearLevel)
					{
						Global.audioManager.PlaySE("se_game_clear");
						if (scenario != null)
						{
							scenario.Update();
						}
						GoodWillCtrl.GameClear();
						Global.mStateTime = 0;
						Global.mState = GameState.GAME_CLEAR_1;
						break;
					}
					Global.mState = GameState.BLOCK_BIRTH;
					break;

				case GameState.GAME_OVER_1:
					Global.audioManager.StopBGM();

					// One row turns black every 6 ticks from the bottom. For example, mStateTime
					// 12 blackens rows 19 to 17, and mStateTime 120 gives -1, which is clamped and
					// moves on after a final full pass.
					Int32 nGameOverLine = 19 - (Global.mStateTime / 6);
					if (nGameOverLine < 0)
					{
						nGameOverLine = 0;
						Global.audioManager.PlaySE("se_game_over_2");
						Global.mStateTime = 0;
						Global.mState = GameState.GAME_OVER_2;
					}
					for (Int32 y = 19; y >= nGameOverLine; y--)
					{
						for (Int32 x = 1; x < 10; x++)
						{
							Global.mField.mParts[y, x].mColor = PartsColor.BLACK;
						}
					}
					break;

				case GameState.GAME_OVER_2:
					// After 60 ticks every non-blank part is blanked with 3 + 6 + 9 = 18 black
					// sparks. UpdateRecord runs once because the state changes in the same pass.
					if (Global.mStateTime >= 60)
					{
						Vector2 vFieldCenterPos = Global.DRAW_FIELD_POS
							+ new Vector2((Global.DRAW_PARTS_SIZE / 2), (Global.DRAW_PARTS_SIZE / 2));

						for (int y = 0; y < 20; y++)
						{
							for (int x = 1; x < 10; x++)
							{
								if (Global.mField.mParts[y, x].mType != PartsType.BLANK)
								{
									Global.mField.mParts[y, x].mType = PartsType.BLANK;

									Vector3 vEffectPos = new Vector3(vFieldCenterPos.X + x * Global.DRAW_PARTS_SIZE,
										vFieldCenterPos.Y + y * Global.DRAW_PARTS_SIZE, 0);
									for (Int32 nLevel = 1; nLevel <= 3; nLevel++)
									{
										for (Int32 nSpeed = 0; nSpeed < nLevel * 3; nSpeed++)
										{
											Global.mExplode.CreateFire(vEffectPos, nLevel, PartsColor.BLACK, 0);
										}
									}
								}
							}
						}
						UpdateRecord();
						Global.mState = GameState.GAME_OVER_3;
					}
					break;

				case GameState.GAME_OVER_3:
					// The result waits for the save started by UpdateRecord, then for Enter or
					// Cancel. From the main menu, the session resets and returns to MODE_SELECT
					// with mCharChange set; otherwise it fades out to EXIT.
					if (StorageManager.SaveUpdate(input))
					{
						break;
					}
					if (!input.MenuEnter && !input.MenuCancel)
					{
						break;
					}
					if (Global.preSceneID == SceneID.MAIN_MENU)
					{
						if (bgComponent != null)
						{
							bgComponent.mBgColor = BgBase.BgColor.NORMAL;
						}
						mCharChange = true;
						Global.mGameParam.Init();
						Global.mNextBlock.Clear();
						Global.mCtrlBlock.Clear();
						Global.mState = GameState.MODE_SELECT;
					}
					else
					{
						Global.mTransition.SetFade(1.0f, 30);
						Global.mState = GameState.EXIT;
					}
					break;

				case GameState.GAME_CLEAR_1:
					Global.audioManager.StopBGM();

					// Rows are blanked from the bottom at the same rate of one row per 6 ticks as
					// the game-over effect.
					Int32 nGameClearLine = 19 - (Global.mStateTime / 6);
					if (nGameClearLine < 0)
					{
						nGameClearLine = 0;
						Global.mStateTime = 0;
						Global.mState = GameState.GAME_CLEAR_2;
					}
					for (Int32 y = 19; y >= nGameClearLine; y--)
					{
						for (Int32 x = 1; x < 10; x++)
						{
							Global.mField.mParts[y, x].mType = PartsType.BLANK;
						}
					}
					break;

				case GameState.GAME_CLEAR_2:
					// Cheers play at mStateTime 1, 61, 121 and so on. Every 4 ticks a burst of 3 ×
					// (1 + … + 15) = 360 sparks appears within 480 by 270 of the safe area centre.
					// At 300 the screen fades out.
					if (Global.mStateTime % 60 == 1)
					{
						Global.audioManager.PlaySE("se_cheer_l");
					}

					if (Global.mStateTime % 4 == 0)
					{
						Vector2 vPos = new Vector2(Global.SAFE_AREA.Center.X, Global.SAFE_AREA.Center.Y);
						vPos.X += Global.mRand.Next(-480, 480);
						vPos.Y += Global.mRand.Next(-270, 270);

						Vector3 vPicturePos = new Vector3(vPos.X, vPos.Y, 0);
						PartsColor eFireColor = (PartsColor)Global.mRand.Next(1, 6);
						for (Int32 nLevel = 1; nLevel <= 15; nLevel++)
						{
							for (Int32 nSpeed = 0; nSpeed < nLevel * 3; nSpeed++)
							{
								Global.mExplode.CreateFire(vPicturePos, nLevel * 0.3f, eFireColor, 0);
							}
						}
					}

					if (Global.mStateTime == 300)
					{
						Global.mTransition.SetFade(1.0f, 30);
						Global.mState = GameState.GAME_CLEAR_3;
					}
					break;

				case GameState.GAME_CLEAR_3:
					// Once the fade-out stops, the scenario switches to its ending and the screen
					// fades back in.
					if (Global.mTransition.IsMove)
					{
						break;
					}
					scenario.GotoEnding();
					Global.mTransition.SetFade(0, 30);
					Global.mStateTime = 0;
					Global.mState = GameState.GAME_CLEAR_4;
					break;

				case GameState.GAME_CLEAR_4:
					if (Global.mTransition.IsMove)
					{
						break;
					}
					// mStateTime keeps counting while the fade runs, so 180 and 300 are measured
					// from the start of this state. The next scenario is chosen at 180 only for a
					// valid live run.
					if ((Global.mStateTime == 180) && (!Global.mGameParam.mReplay) && (!mInvalidPlay))
					{
						scenario.ChangeNextScenario(GoodWillCtrl.ChoiceScenario(false));
					}

					if ((Global.mStateTime <= 300) || (!input.MenuEnter))
					{
						break;
					}

					// Enter is accepted only after 300 ticks. The record and save are written
					// before the fade-out.
					UpdateRecord();
					Global.mTransition.SetFade(1.0f, 30);
					Global.mState = GameState.GAME_CLEAR_5;
					break;

				case GameState.GAME_CLEAR_5:
					// Waits for both the save and the fade. Returning to MODE_SELECT adds a
					// fade-in, which the game-over path does not.
					if ((StorageManager.SaveUpdate(input))
							|| (Global.mTransition.IsMove))
					{
						break;
					}

					if (Global.preSceneID == SceneID.MAIN_MENU)
					{
						if (bgComponent != null)
						{
							bgComponent.mBgColor = BgBase.BgColor.NORMAL;
						}
						mCharChange = true;
						Global.mGameParam.Init();
						Global.mNextBlock.Clear();
						Global.mCtrlBlock.Clear();
						Global.mTransition.SetFade(0, 30);
						Global.mState = GameState.MODE_SELECT;
					}
					else
					{
						Global.mState = GameState.EXIT;
					}
					break;

				case GameState.GAME_CLEAR_F:
					// Handled the same way as GAME_OVER_3.
					if (StorageManager.SaveUpdate(input))
					{
						break;
					}
					if (!input.MenuEnter && !input.MenuCancel)
					{
						break;
					}
					if (Global.preSceneID == SceneID.MAIN_MENU)
					{
						if (bgComponent != null)
						{
							bgComponent.mBgColor = BgBase.BgColor.NORMAL;
						}
						mCharChange = true;
						Global.mGameParam.Init();
						Global.mNextBlock.Clear();
						Global.mCtrlBlock.Clear();
						Global.mState = GameState.MODE_SELECT;
					}
					else
					{
						Global.mTransition.SetFade(1.0f, 30);
						Global.mState = GameState.EXIT;
					}
					break;

				case GameState.NOW_SAVING:
					// Stays here until the save finishes, then returns to mode select.
					if (StorageManager.SaveUpdate(input))
					{
						break;
					}
					Global.mState = GameState.MODE_SELECT;
					break;

				case GameState.PAUSE:
					// Items are 0 for continue and 1 for retire; Draw shows QUIT during a replay.
					// Continue resumes the saved state and the music.
					if ((input.MenuUp) && ((int)Global.mMenu > 0))
					{
						Global.audioManager.PlaySE("se_cursor");
						Global.mMenu--;
						Global.mStateTime = 0;
					}
					if ((input.MenuDown) && ((int)Global.mMenu < 1))
					{
						Global.audioManager.PlaySE("se_cursor");
						Global.mMenu++;
						Global.mStateTime = 0;
					}
					if (!input.MenuEnter)
					{
						break;
					}
					switch (Global.mMenu)
					{
					case GameMenu.MAIN_GAME:
						Global.audioManager.PauseBGM(false);
						Global.mState = Global.mPauseState;
						break;
					// Retiring ends the run through the game-over sequence. It is marked invalid,
					// so UpdateRecord stores nothing.
					case GameMenu.MAIN_RECORD:
						Global.audioManager.PlaySE("se_game_over_1");
						Global.mCtrlBlock.Clear();
						mInvalidPlay = true;
						Global.mStateTime = 0;
						Global.mState = GameState.GAME_OVER_1;
						break;
					}
					break;

				case GameState.SCREEN_SAVER:
					// After 180 ticks the button alpha drops by 5 per tick. 255 is a multiple of
					// 5, so it reaches 0 exactly and the A > 0 test stops it from wrapping. Any
					// button, stick, pad or trigger change restores it.
					if ((Global.mStateTime > 180) && (mAlpha.A > 0))
					{
						mAlpha.A -= 5;
					}
					if (input.MenuCancel)
					{
						Global.mState = GameState.PAUSE;
						break;
					}
					if ((input.CurrentGamePadStates.Buttons != input.LastGamePadStates.Buttons)
						|| (input.CurrentGamePadStates.ThumbSticks != input.LastGamePadStates.ThumbSticks)
						|| (input.CurrentGamePadStates.DPad != input.LastGamePadStates.DPad)
						|| (input.CurrentGamePadStates.Triggers != input.LastGamePadStates.Triggers))
					{
						Global.mStateTime = 0;
						mAlpha.A = 255;
					}
					break;

				case GameState.EXIT:
					// The scene changes only once the fade has finished. Until then this state
					// repeats each tick.
					if (!Global.mTransition.IsMove)
					{
						if (bgComponent != null)
						{
							bgComponent.Dispose();
						}
						if (Global.preSceneID == SceneID.MAIN_MENU)
						{
							Global.mMenu = GameMenu.MAIN_GAME;
							Global.nextSceneID = SceneID.MAIN_MENU;
						}
						else
						{
							Global.nextSceneID = SceneID.REPLAY;
						}
					}
					break;
				}
				// Effects and the scenario move on every pass except in PAUSE, so they freeze
				// while paused and move three times per frame during replay fast-forward.
				if (Global.mState != GameState.PAUSE)
				{
					Global.mExplode.Move();
					if (scenario != null)
					{
						scenario.Move();
					}
				}
			}
			base.Update(gameTime);
		}

		/// <summary>
		/// Draws layers in order: the game view for states ordered before PAUSE, an overlay for the
		/// current state, the side panel, and debug text. The comparisons with PAUSE and
		/// GAME_CLEAR_F rely on the GameState enum order.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			if (Global.mState == GameState.PRE_LOAD)
			{
				spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
				spriteBatch.DrawString(Global.mFont, "Now Loading...", new Vector2(Global.SAFE_AREA.Left, Global.SAFE_AREA.Top), Color.White);
				spriteBatch.End();
			}
			else
			{
				if (Global.mState < GameState.PAUSE)
				{
					if (Debug.mBgVisible)
					{
						scenario.Draw(spriteBatch);
					}
					Global.mField.Draw(spriteBatch);

					// Blocks and effects are hidden from GAME_CLEAR_F onward, when the scenario
					// draws its own screens.
					if (Global.mState < GameState.GAME_CLEAR_F)
					{
						Global.mNextBlock.Draw(spriteBatch);
						Global.mCtrlBlock.Draw(spriteBatch);
						Global.mExplode.Draw(spriteBatch);
					}
				}

				switch (Global.mState)
				{
				case GameState.MODE_SELECT:
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
					// Labels come from the enum names, in the same index order as Global.mMode.
					string[] ModeName = { GameMode.NORMAL.ToString(), GameMode.HARD.ToString(), GameMode.ANOTHER.ToString() };
					for (int nCount = 0; nCount < 3; nCount++)
					{
						Vector2 vModePos = Global.DRAW_STAGE_POS + new Vector2(80, 400 + (50 * nCount));
						Vector2 scale = Global.mFont.MeasureString(ModeName[nCount]) / 2.0f;
						float fSize = 1.0f;
						Color tColor = Color.White;

						if (Guide.IsTrialMode)
						{
							if ((nCount == (int)GameMode.HARD) || (nCount == (int)GameMode.ANOTHER))
							{
								tColor = Color.Gray;
							}
						}

						if (nCount == (int)Global.mMode)
						{
							// The selected label pulses over 60 ticks, between scales 1.0 and 1.1.
							// For example, mStateTime 15 gives sin 90° = 1 and a scale of 1.10.
							fSize = ((float)Math.Sin(MathHelper.ToRadians(Global.mStateTime * 6.0f)) * 0.05f) + 1.05f;
							switch (nCount)
							{
							case (int)GameMode.NORMAL:
								tColor = Color.Lime;
								break;

							case (int)GameMode.HARD:
								tColor = Color.Yellow;
								break;

							case (int)GameMode.ANOTHER:
								tColor = Color.Red;
								break;
							}
						}
						// Using half the text size as origin scales the label about its centre,
						// while adding it to the position keeps the top-left at vModePos at scale
						// 1.
						spriteBatch.DrawString(Global.mFont, ModeName[nCount], vModePos + scale, tColor, 0, scale, fSize, SpriteEffects.None, 0);
					}

					spriteBatch.Draw(mCharaNameTex[(int)Global.mMode], new Vector2(128, 880), Color.White);

					spriteBatch.End();
					break;

				case GameState.RULE_SELECT:
					// Rule labels show bits 0 to 4, matching menu items 1 to 5. The cursor sprite
					// at 366 + 50 × mMenu lines up with the label rows.
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
					spriteBatch.DrawString(Global.mFont, "GAME START", 
						Global.DRAW_STAGE_POS + new Vector2(100, 350), ((int)Global.mMenu == 0) ? Color.Yellow : Color.White);
					spriteBatch.DrawString(Global.mFont, "WHITE DEL",
						Global.DRAW_STAGE_POS + new Vector2(100, 400), (((int)Global.mRule & (1 << 0)) > 0) ? Color.Yellow : Color.Gray);
					spriteBatch.DrawString(Global.mFont, "QUICK DEL",
						Global.DRAW_STAGE_POS + new Vector2(100, 450), (((int)Global.mRule & (1 << 1)) > 0) ? Color.Yellow : Color.Gray);
					spriteBatch.DrawString(Global.mFont, "UNION",
						Global.DRAW_STAGE_POS + new Vector2(100, 500), (((int)Global.mRule & (1 << 2)) > 0) ? Color.Yellow : Color.Gray);
					spriteBatch.DrawString(Global.mFont, "SIEGE SKIP",
						Global.DRAW_STAGE_POS + new Vector2(100, 550), (((int)Global.mRule & (1 << 3)) > 0) ? Color.Yellow : Color.Gray);
					spriteBatch.DrawString(Global.mFont, "SMALL STONE",
						Global.DRAW_STAGE_POS + new Vector2(100, 600), (((int)Global.mRule & (1 << 4)) > 0) ? Color.Yellow : Color.Gray);

					spriteBatch.Draw(Global.mPartsTex, Global.DRAW_STAGE_POS + new Vector2(50, 366 + (50 * (int)Global.mMenu)),
						new Rectangle(0, Global.DRAW_PARTS_SIZE, Global.DRAW_PARTS_SIZE, Global.DRAW_PARTS_SIZE), Color.White);
					spriteBatch.End();
					break;

				case GameState.READY:
					// The font texture is cut into 96-pixel rows: rows 0 and 1 for the countdown,
					// rows 2 and 3 together for game over, row 4 for clear and row 5 for an
					// emptied field.
					Vector2 vPos = Global.DRAW_STAGE_POS + new Vector2(20, 400);
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
					if (Global.mGameTime < 108)
					{
						spriteBatch.Draw(Global.mFontTex, vPos, new Rectangle(0, 0 * 96, 384, 96), Color.White);
					}
					else
					{
						spriteBatch.Draw(Global.mFontTex, vPos, new Rectangle(0, 1 * 96, 384, 96), Color.White);
					}
					spriteBatch.End();
					break;

				case GameState.STONE_DELETE_WAIT:
					if (Global.mField.mPartsNum == 0)
					{
						Rectangle rect = new Rectangle(0, 5 * 96, 384, 96);
						// vPos was declared in the READY case. Switch sections share one scope, so
						// it is assigned again here before use.
						vPos = Global.DRAW_STAGE_POS + new Vector2(20, 400);
						spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
						spriteBatch.Draw(Global.mFontTex, vPos, rect, Color.White);
						spriteBatch.End();
					}
					break;

				case GameState.GAME_OVER_2:
				case GameState.GAME_OVER_3:
					{
						Rectangle rect = new Rectangle(0, 2 * 96, 384, 2 * 96);
						vPos = Global.DRAW_STAGE_POS + new Vector2(20, 400);
						spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
						spriteBatch.Draw(Global.mFontTex, vPos, rect, Color.White);
						spriteBatch.End();
					}
					break;

				case GameState.GAME_CLEAR_2:
				case GameState.GAME_CLEAR_3:
					{
						Rectangle rect = new Rectangle(0, 4 * 96, 384, 96);
						vPos = Global.DRAW_STAGE_POS + new Vector2(20, 400);
						spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
						spriteBatch.Draw(Global.mFontTex, vPos, rect, Color.White);
						spriteBatch.End();
					}
					break;

				case GameState.GAME_CLEAR_F:
				case GameState.GAME_CLEAR_4:
				case GameState.GAME_CLEAR_5:
					// These result screens belong to the scenario, so only its drawing is shown.
					scenario.Draw(spriteBatch);
					break;

				case GameState.PAUSE:
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
					vPos = Global.DRAW_STAGE_POS + new Vector2(-24, 380);
					spriteBatch.Draw(Global.mPauseTex, vPos, Color.White);
					string[] MenuName = { "CONTINUE", (Global.mGameParam.mReplay ? "QUIT" : "RETIRE") };
					for (int nCount = 0; nCount < MenuName.Length; nCount++)
					{
						Vector2 vMenuPos = Global.DRAW_STAGE_POS + new Vector2(65, 470 + (50 * nCount));
						Vector2 scale = Global.mFont.MeasureString(MenuName[nCount]) / 2.0f;
						float fSize = 1.0f;
						Color tColor = Color.White;
						if (nCount == (int)Global.mMenu)
						{
							fSize = ((float)Math.Sin(MathHelper.ToRadians(Global.mStateTime * 6.0f)) * 0.05f) + 1.05f;
							tColor = Color.Yellow;
						}
						spriteBatch.DrawString(Global.mFont, MenuName[nCount], vMenuPos + scale, tColor, 0, scale, fSize, SpriteEffects.None, 0);
					}
					spriteBatch.End();
					break;

				case GameState.SCREEN_SAVER:
					if (Debug.mBgVisible)
					{
						scenario.Draw(spriteBatch, true);
					}
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
					spriteBatch.Draw(mButtonTex, new Vector2(Global.SAFE_AREA.Left, Global.SAFE_AREA.Bottom - 88),
						new Rectangle(Global.DRAW_BUTTON_SIZE, 0, Global.DRAW_BUTTON_SIZE, Global.DRAW_BUTTON_SIZE), mAlpha);
					spriteBatch.DrawString(Global.mFont, "BACK", new Vector2(Global.SAFE_AREA.Left + 80, Global.SAFE_AREA.Bottom - 80), mAlpha);
					spriteBatch.End();
					break;

				}

				// The side panel right-aligns each value so that it ends at x 370 from
				// DRAW_PARAM_POS.
				if (Global.mState < GameState.PAUSE)
				{
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
					spriteBatch.Draw(Global.mInfoTex, Global.DRAW_PARAM_POS, Color.White);

					string strParamBuff;
					Vector2 vParamPos;

					strParamBuff = Localize.GetDecimalString(Global.mGameParam.mScore);
					vParamPos = Global.mFont.MeasureString(strParamBuff);
					spriteBatch.DrawString(Global.mFont, strParamBuff, Global.DRAW_PARAM_POS + new Vector2(370 - vParamPos.X, 80), Color.White);

					strParamBuff = Localize.GetDecimalString(Global.mGameParam.mJewel);
					vParamPos = Global.mFont.MeasureString(strParamBuff);
					spriteBatch.DrawString(Global.mFont, strParamBuff, Global.DRAW_PARAM_POS + new Vector2(370 - vParamPos.X, 256), Color.White);

					// The level is shown capped at the clear level.
					if (Global.mGameParam.mLevel >= Global.mGameParam.mClearLevel)
					{
						strParamBuff = Localize.GetDecimalString(Global.mGameParam.mClearLevel);
					}
					else
					{
						strParamBuff = Localize.GetDecimalString(Global.mGameParam.mLevel);
					}
					vParamPos = Global.mFont.MeasureString(strParamBuff);
					spriteBatch.DrawString(Global.mFont, strParamBuff, Global.DRAW_PARAM_POS + new Vector2(370 - vParamPos.X, 432), Color.White);

					int nPlayMinute = Global.mGameParam.mPlayTime / 3600;
					int nPlaySecond = (Global.mGameParam.mPlayTime % 3600) / 60;
					// The last field shows hundredths of a second, assuming 60 ticks per second.
					// For example, 3725 ticks shows as 01:02:08.
					int nPlayHundredth = (Global.mGameParam.mPlayTime % 60) * 100 / 60;
					strParamBuff = string.Format("{0:00}:{1:00}:{2:00}", nPlayMinute, nPlaySecond, nPlayHundredth);
					vParamPos = Global.mFont.MeasureString(strParamBuff);
					spriteBatch.DrawString(Global.mFont, strParamBuff, Global.DRAW_PARAM_POS + new Vector2(370 - vParamPos.X, 608), Color.White);

					// During a fast-forwardable replay, a hint of two icons is drawn left of the
					// bottom-right safe corner; the A icon turns red while A is held.
					if ((Global.mGameParam.mReplay) && (Global.mState >= GameState.BLOCK_BIRTH) && (Global.mState <= GameState.WAIT))
					{
						Color butColor = Color.White;
						if (input.CurrentGamePadStates.IsButtonDown(Buttons.A))
						{
							butColor = Color.Red;
						}

						Vector2 vButPos = new Vector2(Global.SAFE_AREA.Right, Global.SAFE_AREA.Bottom);
						vButPos.X -= 125;
						vButPos.Y += 5;
						vButPos.X -= Global.DRAW_BUTTON_SIZE;
						vButPos.Y -= Global.DRAW_BUTTON_SIZE;
						spriteBatch.Draw(mButtonTex, vButPos,
							new Rectangle(Global.DRAW_BUTTON_SIZE * 13, 0, Global.DRAW_BUTTON_SIZE, Global.DRAW_BUTTON_SIZE), butColor);
						vButPos.X -= Global.DRAW_BUTTON_SIZE;
						spriteBatch.Draw(mButtonTex, vButPos,
							new Rectangle(0, 0, Global.DRAW_BUTTON_SIZE, Global.DRAW_BUTTON_SIZE), Color.White);
					}

					// Goodwill is shown only when debug bits 0x1 and 0x4 are both set.
					if (((Debug.mDebugOutput & 0x1) > 0) && ((Debug.mDebugOutput & 0x4) > 0))
					{
						strParamBuff = string.Format("{0}", Global.mGameParam.mGoodWill);
						vParamPos = Global.mFont.MeasureString(strParamBuff);
						spriteBatch.DrawString(Global.mFont, strParamBuff, Global.DRAW_PARAM_POS + new Vector2(370 - vParamPos.X, 784), Color.White);
					}
					spriteBatch.End();
				}

				if ((Debug.mDebugOutput & 0x1) > 0)
				{
					Global.mDebugMsg.Draw(spriteBatch);
				}

				base.Draw(gameTime);
			}
		}

		/// <summary>
		/// Stores the run's high score and replay and saves the scenario choice and goodwill. It
		/// returns false without changing anything for a replay or an invalid run.
		/// </summary>
		private bool UpdateRecord()
		{
			if ((Global.mGameParam.mReplay) || (mInvalidPlay))
			{
				return false;
			}
			int nIdx = 0;
			// Finds the first of five slots whose score is not above the new one, so a tie places
			// the new score above the old. For example, records 900, 700, 500, 300, 100 and a
			// score of 700 give index 1.
			for (; nIdx < 5; nIdx++)
			{
				if (Global.mGameParam.mScore >= SaveData.mRecord[(int)Global.mMode, nIdx].mScore)
				{
					break;
				}
			}
			if (nIdx < 5)
			{
				// Lower entries move down one slot and the fifth is dropped. A level of -1 marks a
				// cleared run.
				for (int i = 4; i > nIdx; i--)
				{
					SaveData.mRecord[(int)Global.mMode, i] = SaveData.mRecord[(int)Global.mMode, i - 1];
				}
				SaveData.mRecord[(int)Global.mMode, nIdx].mScore = Global.mGameParam.mScore;
				SaveData.mRecord[(int)Global.mMode, nIdx].mLevel
					= (Global.mGameParam.mLevel >= Global.mGameParam.mClearLevel) ? -1 : Global.mGameParam.mLevel;
			}

			// Replaces the last unlocked replay, counting from the end, and puts the new one
			// first. If every replay is locked, none is stored. The list is expected to hold
			// REPLAY_NUM entries.
			nIdx = SaveData.REPLAY_NUM - 1;
			for (; nIdx >= 0; nIdx--)
			{
				SaveData.Replay replay = SaveData.mReplayList[nIdx];
				if (!replay.mLock)
				{
					break;
				}
			}
			if (nIdx >= 0)
			{
				SaveData.mReplayList.RemoveAt(nIdx);
				SaveData.Replay newReplay = new SaveData.Replay();
				newReplay.mInputData = new byte[SaveData.REPLAY_LENGTH];
				newReplay.mEnable = true;
				newReplay.mLock = false;
				newReplay.mMode = Global.mMode;
				newReplay.mRule = Global.mRule;
				newReplay.mTimeStamp = DateTime.Now;
				newReplay.mScore = Global.mGameParam.mScore;
				newReplay.mLevel = (Global.mGameParam.mLevel >= Global.mGameParam.mClearLevel) ? -1 : Global.mGameParam.mLevel;
				newReplay.mRandSeed = Global.mGameParam.mRandSeed;
				newReplay.mScenario = Global.mGameParam.mScenario;
				// The starting goodwill is stored, not the final value, because GAME_INIT restores
				// it as the goodwill a replay starts with.
				newReplay.mGoodWill = Global.mGameParam.mStartGoodWill;
				Global.mGameParam.mInputData.CopyTo(newReplay.mInputData, 0);
				SaveData.mReplayList.Insert(0, newReplay);
			}

			// The scenario choice and goodwill are written back and a save is started. SaveUpdate
			// in the result states then polls it.
			SaveData.mScenario[(int)Global.mMode] = GoodWillCtrl.ChoiceScenario(true);
			SaveData.mGoodWill[(int)Global.mMode] = Global.mGameParam.mGoodWill;
			StorageManager.SaveBegin();

			return true;
		}
	}
}
