using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Every test changes the working folder, where options and error logs are written.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FTPstats.Tests
{
    /// <summary>
    /// Runs each test in a new temporary working folder and puts the folder and culture back after.
    /// </summary>
    public class WorkFolder : IDisposable
    {
        private readonly string m_oldDir = Environment.CurrentDirectory;
        private readonly CultureInfo m_oldCulture = Thread.CurrentThread.CurrentCulture;
        protected readonly string m_dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public WorkFolder()
        {
            Directory.CreateDirectory(m_dir);
            Environment.CurrentDirectory = m_dir;
        }

        protected static string sample(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", name);
        }

        protected string read(string name)
        {
            string path = Path.Combine(m_dir, name);
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        protected void write(string name, string text)
        {
            File.WriteAllText(Path.Combine(m_dir, name), text);
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_oldDir;
            Thread.CurrentThread.CurrentCulture = m_oldCulture;
            Application.CurrentCulture = m_oldCulture;
            Directory.Delete(m_dir, true);
        }
    }
}
