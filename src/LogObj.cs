/*
 * Collects user names, dates and parsed lines in binding lists that a Windows Forms view can bind
 * to; Append merges another collection in, and Clear empties all three lists.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;

namespace FTPstats
{
	public class LogObj
	{


		public LogObj()
		{

			UserList = new BindingList<string>();
			DateList = new BindingList<string>();
			Lines = new BindingList<Line>();
		}

		public void Append( LogObj newData )
		{
			foreach ( String str in newData.UserList )
			{
				if ( !UserList.Contains( str ) )
				{
					UserList.Add( str );
				}
			}

			foreach ( String str in newData.DateList )
			{
				if ( !DateList.Contains( str ) )
				{
					DateList.Add( str );
				}
			}

			// Lines get no uniqueness check, so appending the same data twice doubles them.
			foreach ( Line newLine in newData.Lines )
			{
				Lines.Add( newLine );
			}

		}

		public void Clear()
		{
			UserList.Clear();
			DateList.Clear();
			Lines.Clear();
		}

		public BindingList<string> UserList;
		public BindingList<string> DateList;
		public BindingList<Line> Lines;
	};
}
