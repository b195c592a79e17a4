/*
 * Runs the main FTPstats form and, if an exception escapes it, appends the message, inner message
 * and stack traces to ftpsErrors.log in the current directory, then shows a message box.
 */
using System;
using System.Windows.Forms;
using System.IO;


namespace FTPstats
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			try
			{
				Application.Run( new FTPstats() );
			}
			catch ( Exception exc )
			{
				StreamWriter sw = new StreamWriter( Environment.CurrentDirectory + "\\ftpsErrors.log", true );
				sw.WriteLine( DateTime.Now );
				sw.WriteLine( exc.Message );
				sw.WriteLine( "Inner exception: " + ( exc.InnerException != null ? exc.InnerException.Message : "" ) );
				sw.WriteLine( "Source: " + exc.Source );
				sw.WriteLine( "Inner stacktrace: " + ( exc.InnerException != null ? exc.InnerException.StackTrace : "" ) );
				sw.WriteLine( "stacktrace: " + exc.StackTrace );
				// The file is opened in append mode, so this ~~ line separates one entry from the
				// next.
				sw.WriteLine( "~~" );

				sw.Close();
				MessageBox.Show( exc.Message + "\nStack trace written to log file." );
			}
		}
	}
}
