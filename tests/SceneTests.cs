using Xunit;

namespace Tests
{
    public class SceneTests : Game
    {
        // Every scene the game loads starts through the example's builders and runs a moment with no error logged.
        [Theory]
        [InlineData("Home")]
        [InlineData("GamePlay")]
        [InlineData("GamePlay_Test")]
        [InlineData("HomeOnline")]
        [InlineData("OnlineMode")]
        public void SceneStartsWithoutErrors(string scene)
        {
            Start(scene);
            // A non-empty screen after one second shows the scene ran, and NoErrors then checks
            // the log.
            Assert.NotEmpty(Play("wait 1"));
            NoErrors();
        }
    }
}
