using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FTPstats.Tests
{
    /// <summary>
    /// What a user does, through the main form as the program builds it.
    /// </summary>
    public class MainFormTests : WorkFolder
    {
        private static T find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        private static void click(Form form, string menu, string menuItem)
        {
            ((ToolStripMenuItem)form.MainMenuStrip.Items[menu]).DropDownItems[menuItem].PerformClick();
        }

        private static string[] column(Form form, string name)
        {
            return find<DataGridView>(form, "linesGrid").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[name].Value).ToArray();
        }

        private static FTPstats openSample()
        {
            FTPstats form = new FTPstats();
            form.Show();
            form.openLogs(new[] { sample("fz12.log") });
            return form;
        }

        [Fact]
        public void StartTakesSavedCultureAndPlaceAndSavesThePlaceOnClosing()
        {
            write("ftpsOptions.txt", "VER#0.7.1b\nPCLT#en-US\nDCLT#de-DE\nLOC#unset\nGEO#100,60,700,500\n");
            using (FTPstats form = new FTPstats())
            {
                form.Show();
                Assert.Equal("FTPstats", form.Text);
                Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
                Assert.Equal(new Rectangle(100, 60, 700, 500), form.Bounds);
                form.Bounds = new Rectangle(120, 80, 640, 480);
                form.Close();
            }
            Assert.Contains("GEO#120,80,640,480", read("ftpsOptions.txt"));
        }

        [Fact]
        public void OpenShowsEveryLineAndAppendsTheNextLog()
        {
            using (FTPstats form = openSample())
            {
                Assert.Equal(40, column(form, "Interpretation").Length);
                Assert.Contains("uploaded \"report 2010.txt\" successfully", column(form, "Interpretation"));
                Assert.Contains("error logging in (530)", column(form, "Interpretation"));
                Assert.Equal(new[] { "(all users)", "alice", "bob" }, find<ComboBox>(form, "userBox").Items.Cast<string>());

                form.openLogs(new[] { sample("fz24.log") });
                Assert.Equal(48, column(form, "User").Length);
                Assert.Contains("carol", column(form, "User"));
                Assert.Equal(5, find<ComboBox>(form, "dateBox").Items.Count);
            }
            Assert.Contains("LOC#" + Path.GetDirectoryName(sample("fz12.log")), read("ftpsOptions.txt"));
            // The culture Scan found for the 24-hour log is saved for the next start.
            Assert.Equal(new DateTime(2011, 3, 14, 16, 20, 0), DateTime.Parse("14.03.2011 16:20:00", new ftpsOptions().parseCulture));
        }

        [Fact]
        public void UserAndDateFiltersShowOnlyMatchingLines()
        {
            using (FTPstats form = openSample())
            {
                ComboBox userBox = find<ComboBox>(form, "userBox");
                ComboBox dateBox = find<ComboBox>(form, "dateBox");

                userBox.SelectedItem = "bob";
                Assert.Equal(11, column(form, "User").Length);
                Assert.All(column(form, "User"), user => Assert.Equal("bob", user));

                userBox.SelectedItem = "alice";
                dateBox.SelectedItem = new DateTime(2010, 5, 2).ToShortDateString();
                Assert.Equal(new[] { "REST", null, "RETR", null, null, "QUIT", null }, column(form, "clComm"));

                userBox.SelectedIndex = 0;
                dateBox.SelectedIndex = 0;
                Assert.Equal(40, column(form, "User").Length);
            }
        }

        [Fact]
        public void StatisticsFollowTheShownLines()
        {
            using (FTPstats form = openSample())
            {
                TextBox statsBox = find<TextBox>(form, "statsBox");
                string alice = statsBox.Text.Substring(0, statsBox.Text.IndexOf("bob"));
                Assert.Contains("uploads: 1, bad uploads: 0, restarts: 0", alice);
                Assert.Contains("downloads: 1, bad downloads: 0, restarts: 1", alice);
                Assert.Contains("uploaded files:" + Environment.NewLine + "    report 2010.txt", alice);
                Assert.Contains("connections: 2" + Environment.NewLine + "  logons: 1, bad logons: 1", statsBox.Text);

                find<ComboBox>(form, "userBox").SelectedItem = "bob";
                Assert.DoesNotContain("alice", statsBox.Text);
                Assert.Contains("created directories:" + Environment.NewLine + "    new", statsBox.Text);
            }
        }

        [Fact]
        public void ClearEmptiesLinesFiltersAndStatistics()
        {
            using (FTPstats form = openSample())
            {
                click(form, "fileMenuItem", "clearMenuItem");
                Assert.Empty(column(form, "User"));
                Assert.Single(find<ComboBox>(form, "userBox").Items);
                Assert.Single(find<ComboBox>(form, "dateBox").Items);
                Assert.Equal("", find<TextBox>(form, "statsBox").Text);
            }
        }

        /// <summary>
        /// Opens Tools > Options... and answers the dialog from a timer inside its modal loop.
        /// </summary>
        private static void answerOptions(FTPstats form, string culture, string button)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.OfType<OptionsForm>().FirstOrDefault();
                if (dialog == null) return;
                timer.Stop();
                find<ComboBox>(dialog, "culturesBox").SelectedItem = culture;
                find<Button>(dialog, button).PerformClick();
            };
            timer.Start();
            click(form, "toolsMenuItem", "optionsMenuItem");
            timer.Dispose();
        }

        [Fact]
        public void OptionsOkChangesTheShownDatesAndCancelChangesNothing()
        {
            using (FTPstats form = openSample())
            {

                answerOptions(form, "German (Germany)", "OKbutton");
                Assert.Equal("01.05.2010 10:00:00", column(form, "When")[0]);
                Assert.Contains("DCLT#de-DE", read("ftpsOptions.txt"));
                find<ComboBox>(form, "dateBox").SelectedItem = "02.05.2010";
                Assert.Equal(24, column(form, "When").Length);

                string saved = read("ftpsOptions.txt");
                answerOptions(form, "Japanese (Japan)", "Cancelbutton");
                Assert.Equal("01.05.2010 10:00:00", column(form, "When")[0]);
                Assert.Equal(saved, read("ftpsOptions.txt"));
            }
        }

        [Fact]
        public void ACrashAtStartGoesToTheErrorLog()
        {
            write("ftpsOptions.txt", "VER#0.7.1b\nPCLT#no-such-culture\nDCLT#en-US\nLOC#unset\nGEO#unset\n");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(FTPstats).Assembly.Location + "\"");
            start.WorkingDirectory = m_dir;
            start.UseShellExecute = false;
            using (Process program = Process.Start(start))
            {
                // The message box waits for a user, so the program is ended once the log is there.
                for (int i = 0; i < 300 && !read("ftpsErrors.log").Contains("~~"); i++)
                {
                    Thread.Sleep(100);
                }
                program.Kill();
            }
            Assert.Contains("no-such-culture", read("ftpsErrors.log"));
            Assert.Contains("at FTPstats.ftpsOptions.readOptions", read("ftpsErrors.log"));
        }
    }
}
