/*
 * Drives the main menu with PadScript scripts and checks the printed frame lines. Each entry must
 * open its scene and return to the menu, the keyboard must work like the pad, and left or right
 * must wrap pages on the record screen, manual and screen saver. Every script starts at the menu
 * from a new save.
 */
using Xunit;

namespace JewelryMaster.Tests
{
    public class MenuTests
    {
        // Into the scene the cursor is on, and back out with Cancel.
        private const string Visit = "A\n 70\nB\n 70\n";

        private static string[] Menu(string _Script)
        {
            return PadScript.Run(PadScript.ToMenu + _Script);
        }

        [Fact]
        public void EveryEntryOpensItsSceneAndComesBackWithTheCursorOnIt()
        {
            // Four DPadDown visits walk RECORD, REPLAY, MANUAL and SCREEN SAVER in turn. Four
            // DPadUp then return to GAME, whose visit opens mode select, which is the order of the
            // scenes listed below.
            string[] lines = Menu("DPadDown\n\n" + Visit + "DPadDown\n\n" + Visit + "DPadDown\n\n" + Visit + "DPadDown\n\n" + Visit
                + "DPadUp\n\nDPadUp\n\nDPadUp\n\nDPadUp\n\n" + Visit);

            string[] scenes =
            {
                "text: NORMAL / RANK / SCORE / LEVEL / 1 / 0 / 0 / 2 / 0 / 0",
                "text: REPLAY / NO REPLAY DATA",
                "images: Image/MENU/menu_bg, Image/GAME_PARTS/blank, Image/MANUAL/en/manual01",
                "images: Image/BGresize/normal01/nor01_l00",
                "text: NORMAL / HARD / ANOTHER",
            };
            // at moves to the menu line after each return, so each scene must appear after the
            // previous one came back. A missing scene gives -1 and fails shown > at.
            int at = 0;
            foreach (string scene in scenes)
            {
                int shown = PadScript.Find(lines, scene, at);
                int back = PadScript.Find(lines, "text: GAME / RECORD / REPLAY / MANUAL / SCREEN SAVER", shown);
                Assert.True(shown > at, scene);
                Assert.True(back > shown, scene);
                at = back;
            }
            Assert.True(PadScript.Find(lines, "Image/CHARACTER/nao/c02_00, Image/MENU/sv_arrow") > 0);
            // Run set mMenu to MAIN_GAME, so this checks that the four ups exactly undid the four
            // downs.
            Assert.Equal(GameMenu.MAIN_GAME, Global.mMenu);
        }

        [Fact]
        public void TheKeyboardMovesTheCursorAndEnters()
        {
            string[] lines = Menu("Down\n\nEnter\n 70\n");
            Assert.Contains("text: NORMAL / RANK / SCORE / LEVEL", PadScript.Last(lines));
        }

        [Fact]
        public void TheRecordScreenWrapsLeftFromNormalToAnother()
        {
            string[] lines = Menu("DPadDown\n\nA\n 70\nDPadLeft\n 5\n");
            Assert.Contains("text: ANOTHER / RANK / SCORE / LEVEL", PadScript.Last(lines));
            Assert.Contains("Image/CHARACTER/noz_1/c01_00", PadScript.Last(lines));
        }

        [Fact]
        public void TheManualWrapsFromTheFirstPageToTheTenth()
        {
            string[] lines = Menu("DPadDown\n\nDPadDown\n\nDPadDown\n\nA\n 70\nDPadLeft\n 5\n");
            Assert.Contains("Image/MANUAL/en/manual10", PadScript.Last(lines));
            Assert.DoesNotContain("Image/MANUAL/en/manual01", PadScript.Last(lines));
        }

        [Fact]
        public void TheScreenSaverSwapsToTheHardBackground()
        {
            // The leading DPadUp is pressed on the first entry. In the first test four DPadDown
            // alone reach SCREEN SAVER, so this script expects the cursor not to wrap at the top.
            string[] lines = Menu("DPadUp\n\nDPadDown\n\nDPadDown\n\nDPadDown\n\nDPadDown\n\nA\n 70\nDPadRight\n 5\n");
            Assert.Contains("Image/BGresize/hard01/har01_l00", PadScript.Last(lines));
            Assert.DoesNotContain("Image/BGresize/normal01", PadScript.Last(lines));
        }
    }
}
