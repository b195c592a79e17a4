/*
 * Holds one parsed log line as public fields, with read-only string properties over them for
 * display; When and srvCode turn the date and return code into text.
 */
using System;

namespace FTPstats
{
	public class Line
	{
		public Line() { m_connectionID = null; m_user = null; m_IP = null; m_activeFile = null; m_activeDir = null; m_extempData = null; m_rawLine = null; m_interpretation = null; }

		public string User { get { return m_user; } }
		public string IP { get { return m_IP; } }
		/// <summary>
		/// If m_when is never set, this returns the text of the default DateTime
		/// (DateTime.MinValue), because the field starts that way.
		/// </summary>
		public string When { get { return m_when.ToString(); } }
		public string ConnID { get { return m_connectionID; } }
		public string File { get { return m_activeFile; } }
		public string Dir { get { return m_activeDir; } }
		public string clComm { get { return m_clCommand; } }
		public string srvCode { get { return m_srvReturnCode.ToString(); } }
		public string Extemp { get { return m_extempData; } }
		public string Interpretation { get { return m_interpretation; } }


		public string m_connectionID;
		public string m_user;
		public string m_IP;
		public DateTime m_when = new DateTime();
		public string m_activeFile;
		public string m_activeDir;
		public string m_clCommand;
		public bool m_restart;
		public int m_srvReturnCode;
		public string m_extempData;


		public string m_rawLine;
		public string m_interpretation;

		
		public int m_lineNum;
	}
}
