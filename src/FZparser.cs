/*
 * Parses an FTP server log into a LogObj, then labels each command line with a readable outcome.
 * Scan reads the file once to find whether timestamps carry an AM/PM token, rewinds, then splits
 * each line on spaces into a Line with connection, time, user, IP, reply code or client command,
 * and directory or file. It also collects distinct dates and users. Scan then hands the log to
 * Interpret, which walks forward through each command's connection to find the reply that settles
 * it. Both rely on Lines holding file lines in order, and both share the caller's options object,
 * whose parse culture Scan may replace partway through a file.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;
using System.Windows.Forms;

namespace FTPstats
{
    /// <summary>
    /// Keeps no state between calls except the options reference, and Scan builds a fresh LogObj
    /// each time, so one parser can scan several files in turn.
    /// </summary>
    class FZparser//we'll add additional parsers as we get more format support
    {
        /// <summary>
        /// This is the same ftpsOptions instance the caller holds, because ftpsOptions is a class.
        /// When Scan assigns parseCulture after a timestamp fails to parse, the caller sees the new
        /// culture, and it is written to disk the next time writeOptions runs.
        /// </summary>
        private ftpsOptions theOptions;

        /// <summary>
        /// The ref keyword adds nothing beyond passing the reference, since the stored field and
        /// the caller's variable already point at one object.
        /// </summary>
        public FZparser(ref ftpsOptions origOptions)
        {
            theOptions = origOptions;
        }

        /// <summary>
        /// Builds one Line for every text line in file order, including lines that are not
        /// timestamped entries, so Lines[k] is always file line k + 1. The completed LogObj goes
        /// through Interpret before it is returned.
        /// </summary>
        public LogObj Scan(string fileName)//  returns with fName, timeFormat, dateList, userList lists, and list of Line objects
        {
            using StreamReader sr = new StreamReader(fileName);
            LogObj theLog = new LogObj();
            // Count of lines added so far. It is also the index the current Line will take in
            // theLog.Lines, which is why m_lineNum is lCnt + 1 and Lines[lCnt - 1] is the previous
            // file line.
            int lCnt = 0;
            //set 12h format flag
            int amPm = 0;
            string[] bits;
            // Separator used to split each line into fields; consecutive spaces produce empty
            // fields, which later branches rely on.
            char[] spc = { ' ' };
            // Separator used to pull a quoted path out of a reply line.
            char[] qut = { '"' };
            // Only one open multi-line reply is tracked at a time. Opening one on another
            // connection replaces multiLineConnID, and the first numeric reply on that connection
            // clears the flag.
            Boolean multiLineReplyDetected = false;
            string multiLineConnID = null;//the connection whose multi-line reply is open
            // Reset to false on each parse failure, and set back to true as soon as any fallback
            // culture accepts the timestamp.
            Boolean cultureMatched = true;
            // Shared builder for rejoining command arguments; it is cleared after each use so the
            // next argument starts empty.
            StringBuilder sb = new StringBuilder();

            // The pre-scan stops at the first entry line whose fourth field is am, pm or '-'. If
            // no line has either, amPm stays 0 and the whole file is read as 12-hour.
            if (sr.Peek() != -1)
            {
                bool amPmFlagFound = false;
                while (amPmFlagFound == false && sr.Peek() != -1)
                {
                    bits = sr.ReadLine().Split(spc);
                    if (bits[0].StartsWith("("))
                    {
                        if (bits[3].ToLower() == "am" || bits[3].ToLower() == "pm") //some logs may use 12 hr clock
                        {
                            amPmFlagFound = true;
                        }
                    }
                    if (bits[0].StartsWith("(") && bits[3] == "-")
                    {//if we detect a dash, then it's a 24hr format log, and break out of search
                        // Runs at most once, because the loop ends as soon as the flag is set, so
                        // amPm can only be 0 or -1.
                        amPm = amPm - 1;
                        amPmFlagFound = true;
                    }
                }
                // Both steps are needed to restart the main pass at the top: resetting Position
                // alone would leave text the reader already buffered, and the main loop would
                // begin partway into the file.
                sr.BaseStream.Position = 0;
                sr.DiscardBufferedData();
            }

            while (sr.Peek() != -1)
            {
                Line ln = new Line();
                ln.m_rawLine = sr.ReadLine();
                bits = ln.m_rawLine.Split(spc);
                // The line number is 1-based, so it equals the list index of the following line.
                // Interpret starts its forward searches at m_lineNum for exactly that reason.
                ln.m_lineNum = lCnt + 1;

                // Timestamped entries start with the bracketed connection ID; every other line
                // goes to the else branch as free text.
                if (ln.m_rawLine.StartsWith("("))
                {
                    // "(000012)" becomes "000012". Interpret matches lines of one session by this
                    // string.
                    ln.m_connectionID = bits[0].Replace("(", "").Replace(")", "");

                    // Date and time fields. In 12-hour logs the AM/PM field is appended, giving
                    // for example "1/2/2010 1:05:00 PM".
                    string whenStr = bits[1] + ' ' + bits[2];

                    if (amPm == 0)
                    {
                        whenStr = whenStr + ' ' + bits[3];
                    }
                    // On the first failing timestamp the fallbacks are tried in order: en-US, then
                    // the application's current culture, then every specific culture until one
                    // parses. Whichever matches becomes parseCulture for all later lines of this
                    // scan.
                    try
                    {
                        ln.m_when = DateTime.Parse(whenStr, theOptions.parseCulture);
                    }
                    catch (FormatException excep)
                    {
                        // Marks this failure as unresolved until a fallback culture parses the
                        // same string.
                        cultureMatched = false;
                        //handle culture parse error
                        if (DateTime.TryParse(whenStr, new CultureInfo("en-US"), DateTimeStyles.None, out ln.m_when))
                        {//log file was completely parsed, now save culture change
                            theOptions.parseCulture = new CultureInfo("en-US");
                            cultureMatched = true;
                        }
                        else if (DateTime.TryParse(whenStr, Application.CurrentCulture, DateTimeStyles.None, out ln.m_when))
                        {//the calling machine's culture is a match
                            theOptions.parseCulture = Application.CurrentCulture;
                            cultureMatched = true;
                        }
                        else
                        {//iterate through available cultures and try to set a match
                            // The order returned by GetCultures decides which culture wins when
                            // several accept the string. For an ambiguous date such as 1/2/2010,
                            // the chosen culture may read day and month either way.
                            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                            {
                                if (DateTime.TryParse(whenStr, ci, DateTimeStyles.None, out ln.m_when))
                                {
                                    theOptions.parseCulture = ci;
                                    cultureMatched = true;
                                    break;
                                }
                            }
                        }

                        // Each failure appends a four-line entry to ftpsErrors.log in the working
                        // directory: the time, the exception message, the outcome and a "~~"
                        // separator. If nothing matched, m_when keeps the MinValue left by the
                        // last failed TryParse, which the date-list check below excludes by year
                        // 1.
                        if (cultureMatched)
                        {
                            // The append flag is true, so entries from earlier scans are kept.
                            StreamWriter w = new StreamWriter(Environment.CurrentDirectory + "\\ftpsErrors.log", true);
                            w.WriteLine(DateTime.Now.ToString());
                            w.WriteLine(excep.Message);
                            w.WriteLine("PCLT changed to " + theOptions.parseCulture.EnglishName);
                            w.WriteLine("~~");
                            w.Close();
                        }
                        else
                        {
                            //exception processing
                            StreamWriter w = new StreamWriter(Environment.CurrentDirectory + "\\ftpsErrors.log", true);
                            w.WriteLine(DateTime.Now.ToString());
                            w.WriteLine(excep.Message);
                            w.WriteLine("PCLT could not be set properly.");
                            w.WriteLine("~~");
                            w.Close();
                        }
                    }

                    // The text "(not logged in)" spans three fields: "(not", "logged" and "in)".
                    // On these lines the IP moves to bits[8 + amPm], the reply or command to
                    // bits[9 + amPm], and the USER argument to bits[10 + amPm].
                    if (bits[5 + amPm] == "(not")//not logged in detected, can't get user
                    {//NOTE: I notice some discrepancies between the logging formats that need to be investigated
                     //there seem to be instances when the server's reply is logged alwith the USER cmd. event.
                     //If true, it can cause problems here.  By the time of FileZilla server 0.8 beta 1, the
                     //server did nto put '220' replies at the end of USER commands, nor did it log incidents with
                     //USER commands followed by non-numeric ("Not understood") responses.
                        ln.m_user = "[not logged in]";
                        // Strips the brackets and the trailing '>' so that "(ip)>" becomes the
                        // bare address.
                        ln.m_IP = bits[8 + amPm].Replace("(", "").Replace(")", "").Replace(">", "");
                        // A purely numeric field is a reply code. A failed TryParse sets
                        // m_srvReturnCode to 0, so command lines keep code 0 unless a later branch
                        // sets it.
                        if (Int32.TryParse(bits[9 + amPm], out ln.m_srvReturnCode))
                        {//it's a server result code
                            ln.m_clCommand = null;
                        }
                        else if (bits[9 + amPm].StartsWith("220"))
                        {//it's an FTP welcome message (sent before log in).  
                         //I could fiqure out how to handle these multi line replies, but I don't think investigator would care.
                            ln.m_srvReturnCode = 220;
                            ln.m_clCommand = null;
                        }
                        else//it's an FTP client command
                        {
                            ln.m_clCommand = bits[9 + amPm];
                        }
                        // The USER argument becomes this line's user, so an attempted name shows
                        // even before login succeeds. It is lowercased so the user list does not
                        // split one name by case.
                        if (ln.m_clCommand == "USER")//collect username
                        {
                            ln.m_user = bits[10 + amPm].ToLower();
                        }
                    }
                    else//it is logged in or logging in
                    {
                        // A logged-in entry has the user name in the field just after the dash; it
                        // is lowercased to match the USER branch above.
                        ln.m_user = bits[5 + amPm].ToLower();
                        ln.m_IP = bits[6 + amPm].Replace("(", "").Replace(")", "").Replace(">", "");
                        // Same numeric test as above, but on the field two places after the user.
                        if (Int32.TryParse(bits[7 + amPm], out ln.m_srvReturnCode))
                        {//it's a server result code
                            ln.m_clCommand = null;
                        }
                        else if (multiLineReplyDetected && ln.m_connectionID == multiLineConnID)//this means we're in a multi-line reply
                        {
                            ln.m_srvReturnCode = 211;//we'll this code to mean a multiple line FTP reply.
                        }
                        else if (bits[7 + amPm].StartsWith("220"))
                        {//it's an FTP welcome message (sent after login, including new USER. session command).  
                         //I could figure out how to handle these multi line replies, but I don't think investigator would care.
                            ln.m_srvReturnCode = 220;
                            ln.m_clCommand = null;
                        }
                                //some server versions split bits differently - the case of server replying with no message for a given condition
                                // they'll use a multiline trigger to catch cases were a given condition says we ignore what comes next, until we find the end of the multiline response
                                //see, this is not a clean way to do things, but it'll likely come close 90% of the time...
                        else if ((bits[7 + amPm] == "") || ((bits[7 + amPm] == "211-Features:")))//recent versions of the server detect an empty reply
                        {
                            multiLineReplyDetected = true;
                            multiLineConnID = ln.m_connectionID;
                            ln.m_srvReturnCode = 211;
                            ln.m_clCommand = null;
                        }
                        else//it's a client FTP command
                        {
                            ln.m_clCommand = bits[7 + amPm];
                        }
                        //check for multi-line reply terminator: a reply code on its connection, such as 211 End or 214 Help OK
                        if (ln.m_connectionID == multiLineConnID && Int32.TryParse(bits[7 + amPm], out _))
                        {
                            multiLineReplyDetected = false;
                        }
                        // For these replies, a quoted path becomes the current directory.
                        // Splitting the raw line on '"' puts the text between the first two quotes
                        // in bits[1], so '257 "/pub" is current directory' gives "/pub".
                        // Reassigning bits does not affect the command branches below, because a
                        // reply line here has no client command.
                        if (ln.m_srvReturnCode == 200 || ln.m_srvReturnCode == 250 ||
                            ln.m_srvReturnCode == 257 || ln.m_srvReturnCode == 550)
                        {
                            if (bits[8 + amPm].StartsWith("\""))
                            {
                                bits = ln.m_rawLine.Split(qut);
                                ln.m_activeDir = bits[1];
                            }
                            else//active dir did not change
                            {
                                // Otherwise the directory is carried over from the previous line
                                // in the file, whatever connection that line belongs to.
                                ln.m_activeDir = theLog.Lines[lCnt - 1].m_activeDir;
                            }
                        }
                        // The argument is rebuilt as the rest of the line after the command.
                        // Joining fields 8 + amPm onward with single spaces restores the original
                        // spacing, because Split left an empty field for each extra space. For
                        // example, "CWD My  Docs" (two spaces) splits into "My", "" and "Docs" and
                        // rejoins as "My  Docs", which becomes this line's m_activeDir.
                        if (ln.m_clCommand == "CWD" || ln.m_clCommand == "MKD")
                        {
                            sb.Append(bits[8 + amPm]);
                            for (int i = 9 + amPm; i < bits.Length; i++)
                            {
                                sb.Append(' ');
                                sb.Append(bits[i]);
                            }
                            ln.m_activeDir = sb.ToString();
                            sb.Clear();
                        }
                        else if (ln.m_clCommand == "RETR" || ln.m_clCommand == "STOR" || ln.m_clCommand == "DELE")
                        {
                            sb.Append(bits[8 + amPm]);
                            for (int i = 9 + amPm; i < bits.Length; i++)
                            {
                                sb.Append(' ');
                                sb.Append(bits[i]);
                            }
                            ln.m_activeFile = sb.ToString();
                            sb.Clear();
                        }
                    }
                    // Dates are stored as short date strings in the current culture, so each
                    // calendar day appears once. Year 1 is the MinValue left by an unparsed
                    // timestamp and is kept out of the list.
                    if (theLog.DateList.Contains(ln.m_when.ToShortDateString()) == false && ln.m_when.Year != 1)
                    {//adds the filter date strings to the list
                        theLog.DateList.Add(ln.m_when.Date.ToShortDateString());
                    }
                    // The placeholder "[not logged in]" and null are excluded, so the list holds
                    // only names that appeared as a logged-in user or a USER argument.
                    if (theLog.UserList.Contains(ln.User) == false && ln.User != "[not logged in]" && ln.User != null)
                    {
                        theLog.UserList.Add(ln.User);
                    }
                }
                else
                {//not a level 1 detail line
                    // Lines without a leading bracket get reply code -1 and keep their full text
                    // in m_extempData.
                    ln.m_srvReturnCode = -1;
                    ln.m_extempData = ln.m_rawLine;
                }

                //this is pretty silly, but it'll identify non server responding disconnects
                if (ln.m_clCommand == "disconnected.")
                {
                    ln.m_clCommand = "Disconnected";
                }
                else if (ln.m_clCommand == "Connected,")
                {
                    ln.m_clCommand = "Connected";
                }

                // Adding before incrementing keeps the invariant that the Line at index lCnt has
                // m_lineNum lCnt + 1.
                theLog.Lines.Add(ln);
                lCnt = lCnt + 1;
            }//end main while loop
            sr.Close();
            // Interpret runs only after every line is in the list, because its searches read lines
            // that come after the one being labeled.
            Interpret(ref theLog);
            return theLog;  //all parsed info is being stored in a LogObj
        }//end Scan function

        //This will implement human readable interpretations for the log lines
        public void Interpret(ref LogObj LogData)
        {
            // For each line, Interpret switches on the client command. For REST, STOR, RETR, CWD,
            // MKD, DELE and USER, it searches forward through lines with the same connection ID
            // and stops at the first one that settles the command: a disconnect, a code from that
            // command's error list, or its success code. Lines on other connections, and codes in
            // neither list such as 150 or 331, are passed over. If the log ends first, a "parser
            // didn't find reply" text is stored.
            string targConnID;
            // Reset for every outer line. It is the only exit from a forward search other than
            // reaching the end of the list.
            Boolean matchFound = false;

            int i2 = 0;
            // Shared builder for interpretation text; every branch that fills it clears it after
            // copying the result out.
            StringBuilder sb = new StringBuilder();

            //begin forward iteration through logData lines (and interpreter forward while)
            for (int i = 0; i < LogData.Lines.Count; i++)
            {
                matchFound = false;

                // Reply codes are compared as strings through srvCode, so "350" and 350 are not
                // interchangeable here.
                switch (LogData.Lines[i].clComm)
                {
                    // REST is settled by a 350 reply followed, on the same connection, by a STOR
                    // or RETR. That transfer line is flagged m_restart. Because this loop moves
                    // forward, the transfer's own case runs later and adds the "(restart) "
                    // prefix. A 350 with no later transfer leaves matchFound false, so the search
                    // continues past it.
                    case "REST":
                        targConnID = LogData.Lines[i].ConnID;
                        // Given Scan's numbering, m_lineNum equals i + 1, so the search begins
                        // with the line right after the command.
                        i2 = LogData.Lines[i].m_lineNum;

                        while (i2 < LogData.Lines.Count && matchFound == false)
                        {
                            if (LogData.Lines[i2].ConnID == targConnID && LogData.Lines[i2].srvCode == "350")//found server response to rest command
                            {
                                // The search for the transfer starts just after the 350 line and
                                // ignores other connections, so the first STOR or RETR in this
                                // session is the one marked.
                                for (int i3 = i2 + 1; i3 < LogData.Lines.Count; i3++)//now look for next put or get command subsequent to the server response above.
                                {
                                    if (LogData.Lines[i3].ConnID == targConnID)
                                    {
                                        if (LogData.Lines[i3].clComm == "STOR" || LogData.Lines[i3].clComm == "RETR")
                                        {
                                            LogData.Lines[i3].m_restart = true;//let the interpetation know we're looking at the retry / restart
                                            LogData.Lines[i].m_interpretation = "restarted successfully";
                                            matchFound = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (LogData.Lines[i2].ConnID == targConnID)
                            {
                                // Any of these codes on the same connection, seen before a 350
                                // settles the REST, ends the search as an error.
                                if (LogData.Lines[i2].srvCode == "421" || LogData.Lines[i2].srvCode == "500" ||
                                    LogData.Lines[i2].srvCode == "501" || LogData.Lines[i2].srvCode == "502" ||
                                    LogData.Lines[i2].srvCode == "530")
                                {
                                    LogData.Lines[i].m_interpretation = "restart error";
                                    matchFound = true;
                                }
                            }
                            i2++;
                        }

                        if (matchFound == false)//no match found
                        {
                            LogData.Lines[i].m_interpretation = "restart requested (parser didn't find reply)";
                        }
                        break;

                    // Example: "STOR a.txt", then a 150 reply, then "226" on the same connection.
                    // 150 is in neither list, so the search passes it, and 226 produces: uploaded
                    // "a.txt" successfully.
                    case "STOR":
                        targConnID = LogData.Lines[i].ConnID;
                        i2 = LogData.Lines[i].m_lineNum;

                        while (i2 < LogData.Lines.Count && matchFound == false)
                        {
                            // A disconnect on the same connection before any deciding reply means
                            // the transfer was cut off; it is checked first on each line.
                            if (LogData.Lines[i2].ConnID == targConnID && LogData.Lines[i2].clComm == "Disconnected")
                            {
                                sb.Append("d/c while uploading \"");
                                sb.Append(LogData.Lines[i].m_activeFile);
                                sb.Append('"');
                                // For a restarted upload, the line's existing interpretation text
                                // is appended after the message along with the prefix.
                                if (LogData.Lines[i].m_restart)
                                {
                                    sb.Insert(0, "(restart) ");
                                    sb.Append(LogData.Lines[i].m_interpretation); //tacks on the logged in or rested message
                                }
                                LogData.Lines[i].m_interpretation = sb.ToString();
                                sb.Clear();
                                matchFound = true;
                            }
                            else if (LogData.Lines[i2].ConnID == targConnID)//handle errors
                            {
                                // Upload failure codes. The code is put in brackets after the file
                                // name, for example: error uploading "a.txt" (451).
                                if (LogData.Lines[i2].srvCode == "421" || LogData.Lines[i2].srvCode == "425" ||
                                    LogData.Lines[i2].srvCode == "426" || LogData.Lines[i2].srvCode == "450" ||
                                    LogData.Lines[i2].srvCode == "451" || LogData.Lines[i2].srvCode == "452" ||
                                    LogData.Lines[i2].srvCode == "500" || LogData.Lines[i2].srvCode == "501" ||
                                    LogData.Lines[i2].srvCode == "530" || LogData.Lines[i2].srvCode == "532" ||
                                    LogData.Lines[i2].srvCode == "551" || LogData.Lines[i2].srvCode == "552" ||
                                    LogData.Lines[i2].srvCode == "553")
                                {
                                    sb.Append("error uploading \"");
                                    sb.Append(LogData.Lines[i].m_activeFile);
                                    sb.Append('"');
                                    sb.Append(" (");
                                    sb.Append(LogData.Lines[i2].srvCode);
                                    sb.Append(')');
                                    if (LogData.Lines[i].m_restart)
                                    {
                                        sb.Insert(0, "(restart) ");
                                    }
                                    LogData.Lines[i].m_interpretation = sb.ToString();
                                    sb.Clear();
                                    matchFound = true;
                                }
                                else if (LogData.Lines[i2].srvCode == "226" || LogData.Lines[i2].srvCode == "250")
                                {
                                    sb.Append("uploaded \"");
                                    sb.Append(LogData.Lines[i].m_activeFile);
                                    sb.Append("\" successfully");
                                    if (LogData.Lines[i].m_restart)
                                    {
                                        sb.Insert(0, "(restart) ");
                                    }
                                    LogData.Lines[i].m_interpretation = sb.ToString();
                                    sb.Clear();
                                    matchFound = true;
                                }
                            }
                            i2++;

                        }
                        if (matchFound == false)//no match found
                        {
                            LogData.Lines[i].m_interpretation = "upload requested (parser didn't find reply)";
                        }
                        break;

                    // Same search as STOR with download wording. Its error list adds 550 and
                    // leaves out 452, 532, 551, 552 and 553.
                    case "RETR":
                        targConnID = LogData.Lines[i].ConnID;
                        i2 = LogData.Lines[i].m_lineNum;

                        while (i2 < LogData.Lines.Count && matchFound == false)
                        {
                            if (LogData.Lines[i2].ConnID == targConnID && LogData.Lines[i2].clComm == "Disconnected")
                            {
                                sb.Append("d/c while downloading \"");
                                sb.Append(LogData.Lines[i].m_activeFile);
                                sb.Append('"');
                                if (LogData.Lines[i].m_restart)
                                {
                                    sb.Insert(0, "(restart) ");
                                }
                                LogData.Lines[i].m_interpretation = sb.ToString();
                                sb.Clear();
                                matchFound = true;
                            }
                            else if (LogData.Lines[i2].ConnID == targConnID)//handle errors
                            {
                                if (LogData.Lines[i2].srvCode == "421" || LogData.Lines[i2].srvCode == "425" ||
                                    LogData.Lines[i2].srvCode == "426" || LogData.Lines[i2].srvCode == "450" ||
                                    LogData.Lines[i2].srvCode == "451" || LogData.Lines[i2].srvCode == "500" ||
                                    LogData.Lines[i2].srvCode == "501" || LogData.Lines[i2].srvCode == "530" ||
                                    LogData.Lines[i2].srvCode == "550")
                                {
                                    sb.Append("error downloading \"");
                                    sb.Append(LogData.Lines[i].m_activeFile);
                                    sb.Append("\" ");
                                    sb.Append('(');
                                    sb.Append(LogData.Lines[i2].srvCode);
                                    sb.Append(')');
                                    if (LogData.Lines[i].m_restart)
                                    {
                                        sb.Insert(0, "(restart) ");
                                    }
                                    LogData.Lines[i].m_interpretation = sb.ToString();
                                    sb.Clear();
                                    matchFound = true;
                                }
                                else if (LogData.Lines[i2].srvCode == "226" || LogData.Lines[i2].srvCode == "250")
                                {
                                    sb.Append("downloaded \"");
                                    sb.Append(LogData.Lines[i].m_activeFile);
                                    sb.Append("\" successfully");
                                    if (LogData.Lines[i].m_restart)
                                    {
                                        sb.Insert(0, "(restart) ");
                                    }
                                    LogData.Lines[i].m_interpretation = sb.ToString();
                                    sb.Clear();
                                    matchFound = true;
                                }
                            }
                            i2++;

                        }
                        if (matchFound == false)//no match found
                        {
                            LogData.Lines[i].m_interpretation = "download requested (parser didn't find reply)";
                        }
                        break;

                    // Uses m_activeDir, which for a CWD line is the argument Scan rejoined, so the
                    // text shows the requested path. Only 250 counts as success.
                    case "CWD":
                        targConnID = LogData.Lines[i].ConnID;
                        i2 = LogData.Lines[i].m_lineNum;

                        while (i2 < LogData.Lines.Count && matchFound == false)
                        {
                            if (LogData.Lines[i2].ConnID == targConnID && LogData.Lines[i2].clComm == "Disconnected")
                            {
                                sb.Append("d/c while changing directory to \"");
                                sb.Append(LogData.Lines[i].m_activeDir);
                                sb.Append('"');
                                if (LogData.Lines[i].m_restart)
                                {
                                    sb.Insert(0, "(restart) ");
                                }
                                LogData.Lines[i].m_interpretation = sb.ToString();
                                sb.Clear();
                                matchFound = true;
                            }
                            else if (LogData.Lines[i2].ConnID == targConnID)//handle errors
                            {
                                // Failure codes for a directory change; 550 is included here.
                                if (LogData.Lines[i2].srvCode == "421" || LogData.Lines[i2].srvCode == "500" ||
                                    LogData.Lines[i2].srvCode == "501" || LogData.Lines[i2].srvCode == "502" ||
                                    LogData.Lines[i2].srvCode == "530" || LogData.Lines[i2].srvCode == "550")
                                {
                                    sb.Append("error changing directory to \"");
                                    sb.Append(LogData.Lines[i].m_activeDir);
                                    sb.Append("\" ");
                                    sb.Append('(');
                                    sb.Append(LogData.Lines[i2].srvCode);
                                    sb.Append(')');
                                    if (LogData.Lines[i].m_restart)
                                    {
                                        sb.Insert(0, "(restart) ");
                                    }
                                    LogData.Lines[i].m_interpretation = sb.ToString();
                                    sb.Clear();
                                    matchFound = true;
                                }
                                else if (LogData.Lines[i2].srvCode == "250")
                                {
                                    sb.Append("changed directory to \"");
                                    sb.Append(LogData.Lines[i].m_activeDir);
                                    sb.Append("\"");
                                    if (LogData.Lines[i].m_restart)
                                    {
                                        sb.Insert(0, "(restart) ");
                                    }
                                    LogData.Lines[i].m_interpretation = sb.ToString();
                                    sb.Clear();
                                    matchFound = true;
                                }
                            }
                            i2++;

                        }
                        if (matchFound == false)//no match found
                        {
                            LogData.Lines[i].m_interpretation = "change directory requested (parser didn't find reply)";
                        }
                        break;

                    // Same pattern as CWD, but success is 257, the reply a server gives for a
                    // created directory.
                    case "MKD":
                        targConnID = LogData.Lines[i].ConnID;
                        i2 = LogData.Lines[i].m_lineNum;

                        while (i2 < LogData.Lines.Count && matchFound == false)
                        {
                            if (LogData.Lines[i2].ConnID == targConnID && LogData.Lines[i2].clComm == "Disconnected")
                            {
                                sb.Append("d/c while making directory \"");
                                sb.Append(LogData.Lines[i].m_activeDir);
                                sb.Append('"');
                                if (LogData.Lines[i].m_restart)
                                {
                                    sb.Insert(0, "(restart) ");
                                }
                                LogData.Lines[i].m_interpretation = sb.ToString();
                                sb.Clear();
                                matchFound = true;
                            }
                            else if (LogData.Lines[i2].ConnID == targConnID)//handle errors
                            {
                                if (LogData.Lines[i2].srvCode == "421" || LogData.Lines[i2].srvCode == "500" ||
                                    LogData.Lines[i2].srvCode == "501" || LogData.Lines[i2].srvCode == "502" ||
                                    LogData.Lines[i2].srvCode == "530" || LogData.Lines[i2].srvCode == "550")
                                {
                                    sb.Append("error making directory \"");
                                    sb.Append(LogData.Lines[i].m_activeDir);
                                    sb.Append("\" ");
                                    sb.Append('(');
                                    sb.Append(LogData.Lines[i2].srvCode);
                                    sb.Append(')');
                                    if (LogData.Lines[i].m_restart)
                                    {
                                        sb.Insert(0, "(restart) ");
                                    }
                                    LogData.Lines[i].m_interpretation = sb.ToString();
                                    sb.Clear();
                                    matchFound = true;
                                }
                                else if (LogData.Lines[i2].srvCode == "257")
                                {
                                    sb.Append("made directory \"");
                                    sb.Append(LogData.Lines[i].m_activeDir);
                                    sb.Append('"');
                                    if (LogData.Lines[i].m_restart)
                                    {
                                        sb.Insert(0, "(restart) ");
                                    }
                                    LogData.Lines[i].m_interpretation = sb.ToString();
                                    sb.Clear();
                                    matchFound = true;
                                }
                            }
                            i2++;

                        }
                        if (matchFound == false)//no match found
                        {
                            LogData.Lines[i].m_interpretation = "make directory requested (parser didn't find reply)";
                        }
                        break;

                    // Text comes from m_activeFile, which Scan filled from the DELE argument.
                    // Success is 250, and 450 is added to the error list.
                    case "DELE":
                        targConnID = LogData.Lines[i].ConnID;
                        i2 = LogData.Lines[i].m_lineNum;

                        while (i2 < LogData.Lines.Count && matchFound == false)
                        {
                            if (LogData.Lines[i2].ConnID == targConnID && LogData.Lines[i2].clComm == "Disconnected")
                            {
                                sb.Append("d/c while deleting \"");
                                sb.Append(LogData.Lines[i].m_activeFile);
                                sb.Append('"');
                                if (LogData.Lines[i].m_restart)
                                {
                                    sb.Insert(0, "(restart) ");
                                }
                                LogData.Lines[i].m_interpretation = sb.ToString();
                                sb.Clear();
                                matchFound = true;
                            }
                            else if (LogData.Lines[i2].ConnID == targConnID)//handle errors
                            {
                                if (LogData.Lines[i2].srvCode == "421" || LogData.Lines[i2].srvCode == "450" ||
                                    LogData.Lines[i2].srvCode == "500" || LogData.Lines[i2].srvCode == "501" ||
                                    LogData.Lines[i2].srvCode == "502" || LogData.Lines[i2].srvCode == "530" ||
                                    LogData.Lines[i2].srvCode == "550")
                                {
                                    sb.Append("error deleting \"");
                                    sb.Append(LogData.Lines[i].m_activeFile);
                                    sb.Append("\" ");
                                    sb.Append('(');
                                    sb.Append(LogData.Lines[i2].srvCode);
                                    sb.Append(')');
                                    if (LogData.Lines[i].m_restart)
                                    {
                                        sb.Insert(0, "(restart) ");
                                    }
                                    LogData.Lines[i].m_interpretation = sb.ToString();
                                    sb.Clear();
                                    matchFound = true;
                                }
                                else if (LogData.Lines[i2].srvCode == "250")
                                {
                                    sb.Append("deleted \"");
                                    sb.Append(LogData.Lines[i].m_activeFile);
                                    sb.Append('"');
                                    if (LogData.Lines[i].m_restart)
                                    {
                                        sb.Insert(0, "(restart) ");
                                    }
                                    LogData.Lines[i].m_interpretation = sb.ToString();
                                    sb.Clear();
                                    matchFound = true;
                                }
                            }
                            i2++;

                        }
                        if (matchFound == false)//no match found
                        {
                            LogData.Lines[i].m_interpretation = "delete requested (parser didn't find reply)";
                        }
                        break;
                    // Intermediate replies such as 331 are in neither list, so the search runs on
                    // through the password exchange. For example, "USER bob", a 331, "PASS", then
                    // 230 ends as "logged in". 332 counts as an error.
                    case "USER":
                        targConnID = LogData.Lines[i].ConnID;
                        i2 = LogData.Lines[i].m_lineNum;

                        while (i2 < LogData.Lines.Count && matchFound == false)
                        {
                            if (LogData.Lines[i2].ConnID == targConnID && LogData.Lines[i2].clComm == "Disconnected")
                            {
                                LogData.Lines[i].m_interpretation = "d/c while logging in";
                                if (LogData.Lines[i].m_restart)
                                {
                                    LogData.Lines[i].m_interpretation = "(restart) " + LogData.Lines[i].m_interpretation; //tacks on the logged in or rested message
                                }
                                matchFound = true;
                            }
                            else if (LogData.Lines[i2].ConnID == targConnID)//handle errors
                            {
                                if (LogData.Lines[i2].srvCode == "421" || LogData.Lines[i2].srvCode == "332" ||
                                    LogData.Lines[i2].srvCode == "500" || LogData.Lines[i2].srvCode == "501" ||
                                    LogData.Lines[i2].srvCode == "530")
                                {
                                    sb.Append("error logging in ");
                                    sb.Append('(');
                                    sb.Append(LogData.Lines[i2].srvCode);
                                    sb.Append(')');
                                    if (LogData.Lines[i].m_restart)
                                    {
                                        sb.Insert(0, "(restart) ");
                                    }
                                    LogData.Lines[i].m_interpretation = sb.ToString();
                                    sb.Clear();
                                    matchFound = true;
                                }
                                else if (LogData.Lines[i2].srvCode == "230")
                                {
                                    LogData.Lines[i].m_interpretation = "logged in";
                                    if (LogData.Lines[i].m_restart)
                                    {
                                        LogData.Lines[i].m_interpretation = "(restart) " + LogData.Lines[i].m_interpretation; //tacks on the logged in or rested message
                                    }
                                    matchFound = true;
                                }
                            }
                            i2++;

                        }
                        if (matchFound == false)//no match found
                        {
                            LogData.Lines[i].m_interpretation = "login requested (parser didn't find reply)";
                        }
                        break;
                }//end switch

                    // Runs for every line after the switch, so a 150 reply line gets its own label
                    // even though it carries no command.
                    if (LogData.Lines[i].srvCode == "150")
                    {
                        LogData.Lines[i].m_interpretation = "Data connection accepted";
                    }

            }//end forward iteration through logData lines (and interpreter forward while)
        }//end Interpret method
    }
}
