// Stand-in for the XNA Framework 3.1 host: the console's pads and keyboard. Pad one is connected
// and holds what this frame's line of the pad script names; the other pads are not connected.
using System;
using System.Linq;

namespace Microsoft.Xna.Framework.Input
{
    [Flags]
    public enum Buttons
    {
        DPadUp = 0x1,
        DPadDown = 0x2,
        DPadLeft = 0x4,
        DPadRight = 0x8,
        Start = 0x10,
        Back = 0x20,
        A = 0x1000,
        B = 0x2000,
        LeftThumbstickLeft = 0x200000,
        LeftThumbstickUp = 0x10000000,
        LeftThumbstickDown = 0x20000000,
        LeftThumbstickRight = 0x40000000,
    }

    public enum Keys
    {
        Enter = 13,
        Escape = 27,
        Space = 32,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
    }

    /// <summary>
    /// Holds raw flags in this stub; XNA's GamePadButtons instead offers one ButtonState property
    /// per button, such as A, B and Start.
    /// </summary>
    public record struct GamePadButtons(Buttons Held);

    /// <summary>
    /// XNA's GamePadDPad likewise gives Up, Down, Left and Right as ButtonState values rather than
    /// flags.
    /// </summary>
    public record struct GamePadDPad(Buttons Held);

    public record struct GamePadThumbSticks(Vector2 Left, Vector2 Right);

    public record struct GamePadTriggers(float Left, float Right);

    public record struct GamePadState
    {
        private const Input.Buttons DPadMask = Input.Buttons.DPadUp | Input.Buttons.DPadDown | Input.Buttons.DPadLeft | Input.Buttons.DPadRight;
        private readonly Input.Buttons mHeld;

        internal GamePadState(bool connected, Input.Buttons held, Vector2 leftStick)
        {
            IsConnected = connected;
            mHeld = held;
            ThumbSticks = new GamePadThumbSticks(leftStick, Vector2.Zero);
            Triggers = new GamePadTriggers(0f, 0f);
        }

        public bool IsConnected { get; }
        public GamePadButtons Buttons { get { return new GamePadButtons(mHeld & ~DPadMask); } }
        public GamePadDPad DPad { get { return new GamePadDPad(mHeld & DPadMask); } }
        public GamePadThumbSticks ThumbSticks { get; }
        public GamePadTriggers Triggers { get; }

        public bool IsButtonDown(Input.Buttons button) { return (mHeld & button) == button; }
        public bool IsButtonUp(Input.Buttons button) { return !IsButtonDown(button); }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return playerIndex == PlayerIndex.One ? Host.sPad : new GamePadState();
        }
    }

    public struct KeyboardState
    {
        private readonly Keys[] mKeys;

        internal KeyboardState(Keys[] keys) { mKeys = keys; }

        public bool IsKeyDown(Keys key) { return mKeys != null && mKeys.Contains(key); }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState(PlayerIndex playerIndex)
        {
            return playerIndex == PlayerIndex.One ? Host.sKeyboard : new KeyboardState();
        }
    }
}
