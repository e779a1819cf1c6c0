// Stand-in for the XNA Framework 3.1 host: the console's pads and screen. Pad input comes from
// standard input, one line a frame; each frame whose drawn text, images or sounds changed prints
// one line to standard output.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    internal static class Host
    {
        /// <summary>
        /// One line of the pad script: what is held, for how many frames.
        /// </summary>
        private class Line
        {
            public Buttons mButtons;
            public List<Keys> mKeys = new List<Keys>();
            public Vector2 mLeftStick;
            public bool mSignOut;
            public int mFrames = 1;
        }

        private static TextReader sReader;
        private static bool sPaced;
        private static BlockingCollection<Line> sTyped;
        private static int sFramesLeft;
        private static long sFrame;
        private static string sLastPrinted;
        private static Stopwatch sClock;

        internal static GamePadState sPad;
        internal static KeyboardState sKeyboard;

        private static readonly object sLock = new object();
        internal static readonly List<string> sTexts = new List<string>();
        internal static readonly List<string> sImages = new List<string>();
        internal static readonly List<string> sSounds = new List<string>();

        /// <summary>
        /// Input is paced at 60 frames a second only when a person types it at a terminal; a
        /// redirected or replaced standard input runs without waiting.
        /// </summary>
        internal static void Begin()
        {
            sReader = Console.In;
            sPaced = !Console.IsInputRedirected && !Console.IsOutputRedirected;
            sFramesLeft = 0;
            sFrame = 0;
            sLastPrinted = null;
            sPad = new GamePadState();
            sKeyboard = new KeyboardState();
            ClearFrame();
            if (sPaced)
            {
                sTyped = new BlockingCollection<Line>();
                sClock = Stopwatch.StartNew();
                Thread reader = new Thread(() =>
                {
                    string text;
                    while ((text = sReader.ReadLine()) != null)
                    {
                        sTyped.Add(Parse(text));
                    }
                    sTyped.CompleteAdding();
                });
                reader.IsBackground = true;
                reader.Start();
            }
        }

        /// <summary>
        /// Takes this frame's input; false when the input has ended.
        /// </summary>
        internal static bool NextFrame()
        {
            sFrame++;
            if (sFramesLeft > 0)
            {
                sFramesLeft--;
            }
            else if (sPaced)
            {
                long due = sFrame * 1000 / 60;
                long wait = due - sClock.ElapsedMilliseconds;
                if (wait > 0)
                {
                    Thread.Sleep((int)wait);
                }
                Line typed;
                if (sTyped.TryTake(out typed))
                {
                    Apply(typed);
                }
                else if (sTyped.IsCompleted)
                {
                    return false;
                }
                else
                {
                    Apply(new Line());
                }
            }
            else
            {
                string text = sReader.ReadLine();
                if (text == null)
                {
                    return false;
                }
                Apply(Parse(text));
            }
            return true;
        }

        private static void Apply(Line line)
        {
            sFramesLeft = line.mFrames - 1;
            sPad = new GamePadState(true, line.mButtons, line.mLeftStick);
            sKeyboard = new KeyboardState(line.mKeys.ToArray());
            if (line.mSignOut)
            {
                SignedInGamer.SignOut(PlayerIndex.One);
            }
        }

        /// <summary>
        /// Button names, key names, SignOut, and a trailing count of frames.
        /// </summary>
        private static Line Parse(string text)
        {
            Line line = new Line();
            string[] words = text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                string word = words[i];
                Buttons button;
                Keys key;
                int frames;
                if (i == words.Length - 1 && int.TryParse(word, out frames))
                {
                    line.mFrames = Math.Max(frames, 1);
                }
                else if (word == "SignOut")
                {
                    line.mSignOut = true;
                }
                else if (Enum.TryParse(word, out button) && !int.TryParse(word, out frames))
                {
                    line.mButtons |= button;
                    switch (button)
                    {
                        case Buttons.LeftThumbstickUp: line.mLeftStick.Y = 1f; break;
                        case Buttons.LeftThumbstickDown: line.mLeftStick.Y = -1f; break;
                        case Buttons.LeftThumbstickLeft: line.mLeftStick.X = -1f; break;
                        case Buttons.LeftThumbstickRight: line.mLeftStick.X = 1f; break;
                    }
                }
                else if (Enum.TryParse(word, out key) && !int.TryParse(word, out frames))
                {
                    line.mKeys.Add(key);
                }
                else
                {
                    throw new FormatException("pad script: unknown input name '" + word + "'");
                }
            }
            return line;
        }

        private static void ClearFrame()
        {
            sTexts.Clear();
            sImages.Clear();
            sSounds.Clear();
        }

        internal static void DrawText(string text)
        {
            lock (sLock) { sTexts.Add(text); }
        }

        internal static void DrawImage(string name)
        {
            lock (sLock)
            {
                if (!sImages.Contains(name))
                {
                    sImages.Add(name);
                }
            }
        }

        internal static void PlaySound(string name)
        {
            lock (sLock) { sSounds.Add(name); }
        }

        /// <summary>
        /// Prints the frame when what it drew or played differs from the last line printed.
        /// </summary>
        internal static void Present()
        {
            string line;
            lock (sLock)
            {
                line = " | text: " + string.Join(" / ", sTexts)
                    + " | images: " + string.Join(", ", sImages)
                    + " | sounds: " + string.Join(", ", sSounds);
                ClearFrame();
            }
            if (line != sLastPrinted)
            {
                sLastPrinted = line;
                Console.Out.WriteLine("frame " + sFrame + line);
            }
        }
    }
}
