/*
 * Tallies per-user counts of FTP actions and per-user lists of affected file and directory names,
 * with users held in a list and found by a linear name match. Add bumps one counter chosen by a
 * stat string; AddToList records a name in one of four lists chosen by a type code. Both methods
 * create the user record the first time its name appears.
 */
using System;
using System.Collections.Generic;

namespace FTPstats
{
	class UserStats
	{
		public class Stats
		{
			public int connections = 0;

			public int uploads = 0;
			public int badUploads = 0;
			public int upRestarts = 0;

			public int downloads = 0;
			public int badDownloads = 0;
			public int downRestarts = 0;

			public int deletes = 0;
			public int badDeletes = 0;

			public int logons = 0;
			public int badLogons = 0;

			public int dirChanges = 0;
			public int badDirChanges = 0;

			public int newDirs = 0;
			public int badNewDirs = 0;


			public List<string> uploadedFiles = new List<string>();
			public List<string> downloadedFiles = new List<string>();
			public List<string> deletedFiles = new List<string>();
			public List<string> createdDirs = new List<string>();

			public string name;
		}




		/// <summary>
		/// A stat string that matches no case is ignored for a known user; for an unknown user, it
		/// still adds a record with every counter at zero.
		/// </summary>
		public void Add( string username, string stat )
		{
			int index = -1;
			for ( int i = 0; i < Users.Count; i++ )
			{
				// The == comparison is ordinal and case-sensitive, so names that differ only in
				// case become separate users.
				if ( Users[i].name == username )
				{
					index = i;
					break;
				}
			}

			// A new user is created with this stat counted; any stat other than connection, logon
			// or badLogon adds the user first and is then counted as for a known user.
			if ( index == -1 )
			{
				Stats newStat = new Stats();
				newStat.name = username;
				switch ( stat )
				{
					case "connection": newStat.connections++; break;
					case "logon": newStat.logons++; break;
					case "badLogon": newStat.badLogons++; break;
					default: Users.Add( newStat ); Add( username, stat ); return;
				}
				Users.Add( newStat );
			}
			else
			{
				switch ( stat )
				{
					case "connection": Users[index].connections++; break;
					case "upload": Users[index].uploads++; break;
					case "badUpload": Users[index].badUploads++; break;
					case "upRestart": Users[index].upRestarts++; break;
					case "download": Users[index].downloads++; break;
					case "badDownload": Users[index].badDownloads++; break;
					case "downRestart": Users[index].downRestarts++; break;
					case "delete": Users[index].deletes++; break;
					case "badDelete": Users[index].badDeletes++; break;
					case "logon": Users[index].logons++; break;
					case "badLogon": Users[index].badLogons++; break;
					case "directory": Users[index].dirChanges++; break;
					case "badDir": Users[index].badDirChanges++; break;
					case "newDir": Users[index].newDirs++; break;
					case "badNewDir": Users[index].badNewDirs++; break;

				}
			}
		}

		/// <summary>
		/// type selects the list: 0 uploaded files, 1 downloaded files, 2 deleted files, 3 created
		/// directories. Any other value changes no list but still adds a new user.
		/// </summary>
		public void AddToList( string username, string data, int type )
		{
			int index = -1;
			for ( int i = 0; i < Users.Count; i++ )
			{
				if ( Users[i].name == username )
				{
					index = i;
					break;
				}
			}

			if ( index == -1 )
			{
				Stats newstat = new Stats();
				newstat.name = username;
				switch ( type )
				{
					// A new user's lists are empty, so the first entry needs no duplicate check.
					case 0: newstat.uploadedFiles.Add( data ); break;
					case 1: newstat.downloadedFiles.Add( data ); break;
					case 2: newstat.deletedFiles.Add( data ); break;
					case 3: newstat.createdDirs.Add( data ); break;
				}
				Users.Add( newstat );
			}
			else
			{
				switch ( type )
				{
					case 0:
						// Each list keeps its names unique, so a file transferred many times is
						// listed once, while Add counts every transfer.
						if ( !Users[index].uploadedFiles.Contains( data ) ) Users[index].uploadedFiles.Add( data );
						break;
					case 1:
						if ( !Users[index].downloadedFiles.Contains( data ) ) Users[index].downloadedFiles.Add( data );
						break;
					case 2:
						if ( !Users[index].deletedFiles.Contains( data ) ) Users[index].deletedFiles.Add( data );
						break;
					case 3:
						if ( !Users[index].createdDirs.Contains( data ) ) Users[index].createdDirs.Add( data );
						break;

				}
			}
		}

		/// <summary>
		/// Users keeps first-seen order and one record per name, as long as every addition goes
		/// through these two methods.
		/// </summary>
		public List<Stats> Users = new List<Stats>();
	}
}
