/*
 * Checks that a fresh start shows only the main menu view, with the first pack's title on screen.
 */
using Fillwords.Controllers;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void TheSceneStartsOnTheMainMenu()
        {
            using (var play = new Play().Start())
            {
                var router = play.Host.Scene.Router;
                Assert.True(router.mainMenuView.gameObject.activeSelf);
                Assert.False(router.selectPacksView.gameObject.activeSelf);
                Assert.False(router.gameView.gameObject.activeSelf);
                Assert.Contains("PackTitle: First Steps", play.Do("screen"));
            }
        }
    }
}
