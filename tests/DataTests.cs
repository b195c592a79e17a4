using System.Globalization;
using Xunit;

namespace FTPstats.Tests
{
    public class DataTests : WorkFolder
    {
        [Fact]
        public void AppendKeepsUsersAndDatesDistinctButEveryLine()
        {
            LogObj first = new LogObj();
            first.UserList.Add("alice");
            first.DateList.Add("5/1/2010");
            first.Lines.Add(new Line());
            LogObj theLog = new LogObj();

            theLog.Append(first);
            theLog.Append(first);

            Assert.Equal(new[] { "alice" }, theLog.UserList);
            Assert.Equal(new[] { "5/1/2010" }, theLog.DateList);
            Assert.Equal(2, theLog.Lines.Count);
        }

        [Fact]
        public void OptionsAreWrittenWithDefaultsThenReadBack()
        {
            ftpsOptions theOptions = new ftpsOptions();
            Assert.Equal("unset", theOptions.logLocation);
            Assert.Contains("VER#0.7.1b", read("ftpsOptions.txt"));

            theOptions.parseCulture = new CultureInfo("fr-FR");
            theOptions.displayCulture = new CultureInfo("de-DE");
            theOptions.logLocation = "/logs";
            theOptions.windowGeo = "1,2,3,4";
            theOptions.writeOptions();

            ftpsOptions again = new ftpsOptions();
            Assert.Equal("fr-FR", again.parseCulture.Name);
            Assert.Equal("de-DE", again.displayCulture.Name);
            Assert.Equal("/logs", again.logLocation);
            Assert.Equal("1,2,3,4", again.windowGeo);
        }

        [Fact]
        public void OptionsOfAnotherVersionAreReset()
        {
            write("ftpsOptions.txt", "VER#0.6\nLOC#/logs\nGEO#1,2,3,4\n");

            ftpsOptions theOptions = new ftpsOptions();

            Assert.Equal("unset", theOptions.logLocation);
            Assert.Equal("unset", theOptions.windowGeo);
            Assert.Contains("VER#0.7.1b", read("ftpsOptions.txt"));
        }

        [Fact]
        public void NewUserCountsItsFirstStatAndListsTakeANameOnce()
        {
            UserStats theStats = new UserStats();
            theStats.Add("bob", "upload");
            theStats.Add("bob", "upload");
            theStats.Add("carol", "badLogon");
            theStats.AddToList("bob", "a.txt", 0);
            theStats.AddToList("bob", "a.txt", 0);
            theStats.AddToList("dave", "b.txt", 1);

            Assert.Equal(2, theStats.Users[0].uploads);
            Assert.Equal(1, theStats.Users[1].badLogons);
            Assert.Equal(new[] { "a.txt" }, theStats.Users[0].uploadedFiles);
            Assert.Equal(new[] { "b.txt" }, theStats.Users[2].downloadedFiles);
        }
    }
}
