using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JewelryMaster.Tests
{
    /// <summary>
    /// Runs the game as a player does: Game1 with a pad script on standard input, returning the
    /// frame lines it prints. Each run starts from a new save on a temporary storage unit.
    /// </summary>
    static class PadScript
    {
        // From the start to the main menu: the logo and title, Start, the fade into the menu.
        public const string ToMenu = " 400\nStart\n 100\n";

        public static string[] Run(string _Script, bool _Trial = true, int _Seed = 1)
        {
            StorageDevice.RootDirectory = Path.Combine(Path.GetTempPath(), "jm-tests-" + Guid.NewGuid().ToString("N"));
            SaveData.Init();
            StorageManager.mStorageDevice = null;
            Global.mRand = new Random(_Seed);
            Global.mMenu = GameMenu.MAIN_GAME;
            Global.mMode = GameMode.NORMAL;
            return Continue(_Script, _Trial);
        }

        /// <summary>
        /// Runs again on the same storage unit and save.
        /// </summary>
        public static string[] Continue(string _Script, bool _Trial = true)
        {
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            StringWriter output = new StringWriter();
            Guide.IsTrialMode = _Trial;
            try
            {
                Console.SetIn(new StringReader(_Script));
                Console.SetOut(output);
                using (Game1 game = new Game1())
                {
                    game.Run();
                }
            }
            finally
            {
                Guide.IsTrialMode = true;
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }

        public static string Repeat(string _Line, int _Times)
        {
            StringBuilder script = new StringBuilder();
            for (int i = 0; i < _Times; i++)
            {
                script.Append(_Line).Append('\n');
            }
            return script.ToString();
        }

        /// <summary>
        /// The index of the first line at or after _From that contains _Text.
        /// </summary>
        public static int Find(string[] _Lines, string _Text, int _From = 0)
        {
            for (int i = _From; i < _Lines.Length; i++)
            {
                if (_Lines[i].Contains(_Text))
                {
                    return i;
                }
            }
            return -1;
        }

        public static string Last(string[] _Lines)
        {
            return _Lines.Last();
        }
    }
}
