/*
 * Starts the app with a stored user and checks the main page it builds: the tab labels and the
 * first five game items with names, labels and icons. It also checks the user and game list
 * requests, the loaded game name and that no exception was logged.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void MainScreenFillsTabsAndFirstFiveGames()
    {
        using (App app = new App())
        {
            GameServer.User user = app.StoredUser();
            app.Start();
            string screen = app.Screen;
            Assert.Contains("Main_Tab_Top_Recommend_Label_n \"推荐\"", screen);
            Assert.Contains("Main_LabelBtn_Other_Label_n \"其他\"", screen);
            Assert.Equal(5, screen.Split("GameItem_Name").Length - 1);
            Assert.Contains("GameItem_Name \"思维王者\"", screen);
            Assert.Contains("JobItem(Clone) \"答题\"", screen);
            Assert.Contains("GameItem_Icon <game1.png>", screen);
            Assert.True(app.Requested("do=user&event=index&UserID=" + user.Id));
            Assert.True(app.Requested("game.php"));
            Assert.Equal("思维王者", JsonMgr.Instance.QueryGameVersion("app.name"));
            Assert.DoesNotContain(app.Log, l => l.StartsWith("Exception"));
        }
    }
}
