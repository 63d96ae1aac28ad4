/*
 * Holds error messages as a plain list of strings, where HasErrors means at least one entry, and
 * merges another list's messages with optional indentation; a struct also groups five descriptor
 * values set together by one constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AppUtilities
{

	public class ErrorList
		: List<string>
	{

		public bool HasErrors
		{
			get { return this.Count > 0; }
		}

		public void ResetErrors()
		{
			if ( this.Count > 0 )
				this.Clear();
		}

		public void AddFromErrorList( ErrorList errorList )
		{
			AddFromErrorList( errorList, 0 );
		}

		/// <summary>
		/// Each copied line gets indent leading spaces, e.g. indent 2 turns "Bad font" into "  Bad
		/// font"; the builder is emptied before each line.
		/// </summary>
		public void AddFromErrorList( ErrorList errorList, int indent )
		{
			StringBuilder sb = new StringBuilder();

			foreach ( string line in errorList )
			{
				sb.Length = 0;
				for ( var i = 0; i < indent; ++i )
					sb.Append( ' ' );
				sb.Append( line );
				this.Add( sb.ToString() );
			}
		}

	}

	public struct DataItemDescriptor
	{
		public DITypes Type; 
		public long ID;
		public string LogicalID;
		public string TagName;
		public DISubTypes SubType;

		public DataItemDescriptor( DITypes type, long id, string logicalid, string tagname, DISubTypes subtype )
		{
			this.Type = type;
			this.ID = id;
			this.LogicalID = logicalid;
			this.TagName = tagname;
			this.SubType = subtype;
		}
	}

}
