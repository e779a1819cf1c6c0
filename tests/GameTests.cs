using System.Text;
using Xunit;

namespace JewelryMaster.Tests
{
    public class GameTests
    {
        // From the menu into mode select, then NORMAL starts and READY runs out.
        public const string ToPlay = PadScript.ToMenu + "A\n 60\nA\n 240\n";

        /// <summary>
        /// Pieces moved across the well (left with the stick, right with the pad), some spun, and
        /// dropped hard, which deletes jewels and stones.
        /// </summary>
        public static string Drops(int _Pieces)
        {
            StringBuilder script = new StringBuilder();
            int[] moves = { -4, -3, -2, -1, 0, 1, 2, 3, 4 };
            for (int k = 0; k < _Pieces; k++)
            {
                int move = moves[(k * 5) % moves.Length];
                for (int i = 0; i < System.Math.Abs(move); i++)
                {
                    script.Append(move < 0 ? "LeftThumbstickLeft\n\n" : "DPadRight\n\n");
                }
                script.Append(k % 4 == 0 ? "B\n\nDPadUp\n 40\n" : "DPadUp\n 40\n");
            }
            return script.ToString();
        }

        [Fact]
        public void AGamePlaysFromModeSelectAndRetiresBackToIt()
        {
            string[] lines = PadScript.Run(ToPlay + Drops(40) + "Start\n 10\nDPadDown\n 5\nA\n 300\nA\n 60\n");

            int select = PadScript.Find(lines, "text: NORMAL / HARD / ANOTHER");
            int ready = PadScript.Find(lines, "sounds: se_ready", select);
            int message = PadScript.Find(lines, "text: Normal_Main01_Common", select);
            int go = PadScript.Find(lines, "sounds: se_go", ready);
            int plop = PadScript.Find(lines, "se_block_plop", go);
            int delete = PadScript.Find(lines, "se_del_jewel", plop);
            int pause = PadScript.Find(lines, "CONTINUE / RETIRE", delete);
            int over = PadScript.Find(lines, "se_game_over_1", pause);
            int back = PadScript.Find(lines, "text: NORMAL / HARD / ANOTHER", over);
            Assert.True(select > 0 && ready > select && go > ready && plop > go);
            // The story's level-0 message is shown once play starts.
            Assert.True(message > select && message <= ready);
            Assert.True(delete > plop, "no jewel was deleted");
            Assert.True(pause > delete && over > pause && back > over);

            // The HUD after the deletion: message, score, jewels, level and time.
            string[] hud = lines[delete + 1].Split(" | ")[1].Substring("text: ".Length).Split(" / ");
            Assert.NotEqual("0", hud[1]);
            Assert.NotEqual("0", hud[2]);
        }
    

        [Fact]
        public void ModeSelectChangesTheCharacterAndTheTrialStartsOnlyNormal()
        {
            string[] lines = PadScript.Run(PadScript.ToMenu + "A\n 60\nDPadDown\n\nA\n 10\nDPadUp\n\nA\n 10\n");

            int hard = PadScript.Find(lines, "Image/BGresize/hard01/har01_l00");
            Assert.True(hard > 0);
            Assert.Contains("Image/CHARACTER/plate_kaori", lines[hard]);
            int normal = PadScript.Find(lines, "Image/CHARACTER/plate_naoko", hard);
            Assert.True(normal > hard);
            // A on HARD does nothing in the trial; on NORMAL it starts the game.
            Assert.True(PadScript.Find(lines, "se_decide", hard) > normal);
        }
    }
}
