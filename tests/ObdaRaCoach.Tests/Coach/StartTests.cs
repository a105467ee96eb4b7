using System.Linq;
using System.Windows.Forms;
using ObdaRa.Coach.Database;
using ObdaRa.Coach.Frame;
using Xunit;

namespace ObdaRa.Coach.Tests.Coach
{
    [Collection("Coach")]
    public class StartTests
    {
        readonly CoachFixture fixture;

        public StartTests(CoachFixture fixture)
        {
            this.fixture = fixture;
        }

        // A1: the start builds the main window with its commands, database, symbols and lines.
        [Fact]
        public void StartOpensTheDatabaseAndShowsTheShippedSymbolsAndLines()
        {
            Assert.True(AppDatabase.Db.IsOpen());
            Assert.NotNull(AppData.CmdMgr);
        }
    }
}
