/*
 * Reads one player's gamepad and keyboard each frame and turns them into game input and menu
 * input. Update moves the current state into the last state before polling, and every edge test
 * here compares those two, so Update must run once per frame before any query. CreateGameInput
 * packs the gamepad directions and the two rotate buttons into one byte, counts in RepeatState how
 * many frames each bit has been held, and appends the byte to Global.mGameParam.mInputData.
 * ReplayGameInput reads those bytes back through the same index and rebuilds the same counters, so
 * a replay sees the same held times as the recording.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace JewelryMaster
{
    public class Input
    {
        // コントローラー接続状態
        public PlayerIndex PlayerIndex;
        // 状態キャッシュ
        public GamePadState LastGamePadStates;
        public GamePadState CurrentGamePadStates;
        public KeyboardState LastKeyboardStates;
        public KeyboardState CurrentKeyboardStates;

        /// <summary>
        /// Holds the number of frames each game input has been held in a row. It is a struct field,
        /// not a property, so the += below changes it in place.
        /// </summary>
        public InputTime RepeatState;

        // 更新
        public void Update()
        {
            this.LastGamePadStates = this.CurrentGamePadStates;
            this.CurrentGamePadStates = GamePad.GetState(this.PlayerIndex);
            this.LastKeyboardStates = this.CurrentKeyboardStates;
            this.CurrentKeyboardStates = Keyboard.GetState(this.PlayerIndex);
        }

        public void CreateGameInput()
        {
            // The bit layout is shared with ReplayGameInput and the recorded data: 0x01 up, 0x02
            // down, 0x04 left, 0x08 right, 0x10 left rotate, 0x20 right rotate. Only the gamepad
            // feeds it, not the keyboard.
            byte _Input = 0;

            // 十字キー
            if ((SaveData.mKeyConfig.mMove & Key.APL_PAD) == Key.APL_PAD)
            {
                // Runs only when the saved move setting includes the pad flag. The stick block
                // below ORs into the same bits, so using pad and stick at once still sets each
                // direction only once.
                if (this.CurrentGamePadStates.IsButtonDown(Buttons.DPadUp))
                {
                    _Input |= 0x01;

                }
                if (this.CurrentGamePadStates.IsButtonDown(Buttons.DPadDown))
                {
                    _Input |= 0x02;
                }
                if (this.CurrentGamePadStates.IsButtonDown(Buttons.DPadLeft))
                {

                    _Input |= 0x04;
                }
                if (this.CurrentGamePadStates.IsButtonDown(Buttons.DPadRight))
                {
                    _Input |= 0x08;
                }
            }
            // 左スティック
            if ((SaveData.mKeyConfig.mMove & Key.APL_STICK) == Key.APL_STICK)
            {
                // Each axis past 0.5 sets its bit on its own, so a diagonal tilt such as (0.7,
                // 0.7) sets both up and right.
                float _HTilt;
                float _VTilt;
                _HTilt = this.CurrentGamePadStates.ThumbSticks.Left.X;
                _VTilt = this.CurrentGamePadStates.ThumbSticks.Left.Y;
                if (_VTilt > 0.5f)
                {
                    _Input |= 0x01;
                }
                if (_VTilt < -0.5f)
                {
                    _Input |= 0x02;
                }
                if (_HTilt < -0.5f)
                {
                    _Input |= 0x04;
                }
                if (_HTilt > 0.5f)
                {
                    _Input |= 0x08;
                }
            }
            // 左回転
            if (this.CurrentGamePadStates.IsButtonDown(SaveData.mKeyConfig.mLeftRot))
            {
                _Input |= 0x10;
            }
            // 右回転
            if (this.CurrentGamePadStates.IsButtonDown(SaveData.mKeyConfig.mRightRot))
            {
                _Input |= 0x20;
            }

            // A set bit adds one to its counter and a clear bit resets it to 0. Holding up for
            // three frames gives 1, 2, 3, and releasing it gives 0.
            if ((_Input & 0x01) == 0x01) this.RepeatState.MoveUp += 1; else this.RepeatState.MoveUp = 0;
            if ((_Input & 0x02) == 0x02) this.RepeatState.MoveDown += 1; else this.RepeatState.MoveDown = 0;
            if ((_Input & 0x04) == 0x04) this.RepeatState.MoveLeft += 1; else this.RepeatState.MoveLeft = 0;
            if ((_Input & 0x08) == 0x08) this.RepeatState.MoveRight += 1; else this.RepeatState.MoveRight = 0;
            if ((_Input & 0x10) == 0x10) this.RepeatState.SpinLeft += 1; else this.RepeatState.SpinLeft = 0;
            if ((_Input & 0x20) == 0x20) this.RepeatState.SpinRight += 1; else this.RepeatState.SpinRight = 0;

            // 残量チェック
            if (Global.mGameParam.mInputIdx < Global.mGameParam.mInputData.Length)
            {
                // Once the buffer is full, later frames are not recorded and the index stays at
                // the array length.
                Global.mGameParam.mInputData[Global.mGameParam.mInputIdx++] = _Input;
            }
        }

        public void ReplayGameInput()
        {
            byte _Input = 0;
            // Past the end of the recorded data the byte stays 0, so every counter drops back to 0
            // as if nothing were held.
            if (Global.mGameParam.mInputIdx < Global.mGameParam.mInputData.Length)
            {
                _Input = Global.mGameParam.mInputData[Global.mGameParam.mInputIdx++];
            }
            if ((_Input & 0x01) == 0x01) this.RepeatState.MoveUp += 1; else this.RepeatState.MoveUp = 0;
            if ((_Input & 0x02) == 0x02) this.RepeatState.MoveDown += 1; else this.RepeatState.MoveDown = 0;
            if ((_Input & 0x04) == 0x04) this.RepeatState.MoveLeft += 1; else this.RepeatState.MoveLeft = 0;
            if ((_Input & 0x08) == 0x08) this.RepeatState.MoveRight += 1; else this.RepeatState.MoveRight = 0;
            if ((_Input & 0x10) == 0x10) this.RepeatState.SpinLeft += 1; else this.RepeatState.SpinLeft = 0;
            if ((_Input & 0x20) == 0x20) this.RepeatState.SpinRight += 1; else this.RepeatState.SpinRight = 0;
        }

        // 入力判定
        public bool IsNewButtonPress(Buttons button)
        {
            // True only on the first frame a button goes down, because the last state must still
            // show it up.
            return (CurrentGamePadStates.IsButtonDown(button) && LastGamePadStates.IsButtonUp(button));
        }
        public bool IsNewKeyPress(Keys key)
        {
            return (CurrentKeyboardStates.IsKeyDown(key) && LastKeyboardStates.IsKeyUp(key));
        }

        // メニュー用判定
        public bool MenuUp
        {
            get
            {
                return (IsNewKeyPress(Keys.Up) || IsNewButtonPress(Buttons.DPadUp) || IsNewButtonPress(Buttons.LeftThumbstickUp));
            }
        }
        public bool MenuDown
        {
            get
            {
                return (IsNewKeyPress(Keys.Down) || IsNewButtonPress(Buttons.DPadDown) || IsNewButtonPress(Buttons.LeftThumbstickDown));
            }
        }
        public bool MenuLeft
        {
            get
            {
                return (IsNewKeyPress(Keys.Left) || IsNewButtonPress(Buttons.DPadLeft) || IsNewButtonPress(Buttons.LeftThumbstickLeft));
            }
        }
        public bool MenuRight
        {
            get
            {
                return (IsNewKeyPress(Keys.Right) || IsNewButtonPress(Buttons.DPadRight) || IsNewButtonPress(Buttons.LeftThumbstickRight));
            }
        }
        public bool MenuEnter
        {
            get
            {
                // Start counts as enter here and as pause in GamePause, and Escape counts as both
                // cancel and pause, so one press can satisfy two of these checks.
                return (IsNewKeyPress(Keys.Space) || IsNewKeyPress(Keys.Enter) || IsNewButtonPress(Buttons.A) || IsNewButtonPress(Buttons.Start));
            }
        }
        public bool MenuCancel
        {
            get
            {
                return (IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.B) || IsNewButtonPress(Buttons.Back));
            }
        }
        public bool GamePause
        {
            get
            {
                return (IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.Start));
            }
        }

        public struct InputTime
        {
            public int MoveUp;
            public int MoveDown;
            public int MoveLeft;
            public int MoveRight;
            public int SpinLeft;
            public int SpinRight;
        }
    }
}
