/*
 * In trial mode, checks that Start at the title opens the main menu without loading anything. Also
 * checks that a fade whose target alpha is already shown ends on its first update.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace JewelryMaster.Tests
{
    public class StartTests
    {
        [Fact]
        public void TitleThenStartOpensTheMainMenu()
        {
            string[] lines = PadScript.Run(PadScript.ToMenu);
            int title = PadScript.Find(lines, "PRESS START BUTTON");
            int menu = PadScript.Find(lines, "text: GAME / RECORD / REPLAY / MANUAL / SCREEN SAVER", title);
            Assert.True(title > 0);
            Assert.True(menu > title);
            // In trial mode the storage selection is skipped: nothing is loaded.
            Assert.Equal(-1, PadScript.Find(lines, "Now Loading..."));
            // se_start is printed two lines before the first menu frame.
            Assert.Contains("sounds: se_start", lines[menu - 2]);
        }

        [Fact]
        public void AFadeToTheAlphaAlreadyShownEndsAndAsksForItsScene()
        {
            // The main menu has faded in: the overlay is clear.
            PadScript.Run(PadScript.ToMenu);
            // The target alpha is 0 over 30 frames, but the overlay is already clear, so one
            // Update is enough to end the fade.
            Global.mTransition.SetFade(0f, 30, SceneID.RECORD);
            Global.mTransition.Update(new GameTime());
            Assert.False(Global.mTransition.IsMove);
            Assert.Equal(SceneID.RECORD, Global.nextSceneID);
        }
    }
}
