using System;
using System.Linq;
using Xunit;

namespace FTPstats.Tests
{
    public class FZparserTests : WorkFolder
    {
        private LogObj scan(string fileName)
        {
            ftpsOptions theOptions = new ftpsOptions();
            return new FZparser(ref theOptions).Scan(fileName);
        }

        private static Line command(LogObj log, string clCommand, int which = 0)
        {
            return log.Lines.Where(ln => ln.clComm == clCommand).ElementAt(which);
        }

        [Fact]
        public void TwelveHourLogReadsUsersArgumentsAndReplies()
        {
            LogObj log = scan(sample("fz12.log"));

            Assert.Equal(40, log.Lines.Count);
            Assert.Equal(new DateTime(2010, 5, 1, 10, 0, 0), log.Lines[0].m_when);
            Assert.Equal(new DateTime(2010, 5, 2, 11, 0, 10), log.Lines[39].m_when);
            Assert.Equal(new[] { "alice", "bob" }, log.UserList);
            Assert.Equal(2, log.DateList.Count);

            // Before login the user is a placeholder, but USER takes its argument, lowercased.
            Assert.Equal("[not logged in]", log.Lines[0].User);
            Assert.Equal("127.0.0.1", log.Lines[0].IP);
            Assert.Equal("220", log.Lines[1].srvCode);
            Assert.Equal("alice", command(log, "USER").User);

            // Arguments with spaces, even doubled ones, stay whole.
            Assert.Equal("/pub/My  Docs", command(log, "CWD").Dir);
            Assert.Equal("changed directory to \"/pub/My  Docs\"", command(log, "CWD").Interpretation);
            Assert.Equal("uploaded \"report 2010.txt\" successfully", command(log, "STOR").Interpretation);

            Assert.Equal("error logging in (530)", command(log, "USER", 1).Interpretation);
            Assert.Equal("logged in", command(log, "USER", 2).Interpretation);
            Assert.Equal("error downloading \"missing.zip\" (550)", command(log, "RETR").Interpretation);
            Assert.Equal("made directory \"new\"", command(log, "MKD").Interpretation);
            Assert.Equal("deleted \"old.txt\"", command(log, "DELE").Interpretation);
            Assert.Equal("d/c while uploading \"half.bin\"", command(log, "STOR", 1).Interpretation);
            Assert.Equal("Data connection accepted", log.Lines[14].Interpretation);
        }

        [Fact]
        public void RestMarksTheNextTransferOnItsConnection()
        {
            LogObj log = scan(sample("fz12.log"));

            Assert.Equal("restarted successfully", command(log, "REST").Interpretation);
            Assert.True(command(log, "RETR", 1).m_restart);
            Assert.Equal("(restart) downloaded \"big.iso\" successfully", command(log, "RETR", 1).Interpretation);
            Assert.False(command(log, "RETR").m_restart);
        }

        [Fact]
        public void TwentyFourHourLogFindsACultureAndNotesIt()
        {
            LogObj log = scan(sample("fz24.log"));

            Assert.Equal(new DateTime(2011, 3, 14, 16, 20, 0), log.Lines[0].m_when);
            Assert.Equal(new DateTime(2011, 3, 15, 9, 0, 0), log.Lines[6].m_when);
            Assert.Equal("192.0.2.9", log.Lines[0].IP);
            Assert.Equal(new[] { "carol" }, log.UserList);
            Assert.Equal("error changing directory to \"/secret\" (550)", command(log, "CWD").Interpretation);
            Assert.Equal("error deleting \"a.txt\" (550)", command(log, "DELE").Interpretation);
            Assert.Contains("PCLT changed to", read("ftpsErrors.log"));
        }

        [Fact]
        public void AMultiLineReplyTakesOnlyItsConnectionUntilItsReplyCode()
        {
            write("help.log",
                "(000004) 5/4/2010 10:00:02 AM - erin (10.0.0.4)> 214-The following commands are recognized:\n" +
                "(000004) 5/4/2010 10:00:02 AM - erin (10.0.0.4)>    USER   PASS   CWD\n" +
                "(000005) 5/4/2010 10:00:02 AM - fred (10.0.0.5)> DELE x.txt\n" +
                "(000004) 5/4/2010 10:00:02 AM - erin (10.0.0.4)> 214 Have a nice day.\n" +
                "(000005) 5/4/2010 10:00:02 AM - fred (10.0.0.5)> 250 File deleted successfully\n" +
                "(000004) 5/4/2010 10:00:03 AM - erin (10.0.0.4)> CWD /y\n" +
                "(000004) 5/4/2010 10:00:03 AM - erin (10.0.0.4)> 250 CWD successful. \"/y\" is current directory.\n");
            LogObj log = scan(m_dir + "/help.log");

            Assert.Equal("211", log.Lines[1].srvCode);
            Assert.Equal("deleted \"x.txt\"", log.Lines[2].Interpretation);
            Assert.Equal("changed directory to \"/y\"", log.Lines[5].Interpretation);
        }

        [Fact]
        public void UnreadableDatesAndMissingRepliesAreNoted()
        {
            write("odd.log",
                "(000003) 99/99/2010 10:00:00 AM - dave (10.0.0.3)> STOR lost.txt\n" +
                "not a detail line\n" +
                "(000003) 5/3/2010 10:00:01 AM - dave (10.0.0.3)> CWD /x\n");
            LogObj log = scan(m_dir + "/odd.log");

            Assert.Equal(1, log.Lines[0].m_when.Year);
            Assert.Single(log.DateList);
            Assert.Contains("PCLT could not be set properly.", read("ftpsErrors.log"));
            Assert.Equal("upload requested (parser didn't find reply)", log.Lines[0].Interpretation);
            Assert.Equal("change directory requested (parser didn't find reply)", log.Lines[2].Interpretation);
            Assert.Equal("-1", log.Lines[1].srvCode);
            Assert.Equal("not a detail line", log.Lines[1].Extemp);
        }
    }
}
