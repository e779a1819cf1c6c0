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
            Assert.Contains("sounds: se_start", lines[menu - 2]);
        }
    }
}
