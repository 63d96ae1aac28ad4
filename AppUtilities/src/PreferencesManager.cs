/*
 * Keeps two XML preference documents, user and project, in a SortedList keyed by pt, each wrapped
 * in a Preferences object that loads from a file or from XML text, reads values, colors and fonts
 * by dotted names, and writes them back. Dotted names pass through PathF and QualifiedPath to
 * become absolute XPath, optionally under a Prefix. Load must run before any lookup or update,
 * since those use the document and navigator it creates. Updates set ChangesMade, which Save
 * checks, while color and font problems are added to Errors with fallback values instead of being
 * thrown, and the manager's sorted installed-font list is used to check font families.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Resolvers;
using System.IO;
using System.Drawing;
using System.Globalization;

namespace AppUtilities
{
	/// <summary>
	/// The constructor adds exactly two entries, User and Project, each given this manager as
	/// controller so its Font lookups can reach the installed-font list; each entry's title is its
	/// key's name.
	/// </summary>
	public class PreferencesManager
		: SortedList<pt, Preferences>
	{
		List<string> _Fonts;

		public PreferencesManager()
		{
			Capacity = 2;
			this.Add( pt.User, new Preferences( this, pt.User.ToString() ) );
			this.Add( pt.Project, new Preferences( this, pt.Project.ToString() ) );

			// Load installed fonts.
			_Fonts = new List<string>();

			InstalledFontCollection installedFont = new InstalledFontCollection();

			FontFamily[] familyFonts = installedFont.Families;

			// Family names are copied once, here at construction, so fonts installed while the
			// program runs do not appear in this list.
			IEnumerator<FontFamily> fietrator = familyFonts.AsEnumerable<FontFamily>().GetEnumerator();

			while ( fietrator.MoveNext() )
			{
				_Fonts.Add( fietrator.Current.Name );
			}

			_Fonts.Sort();  // Binary searchable
		}

		/// <summary>
		/// Forwards to the SortedList indexer: get throws KeyNotFoundException for a key with no
		/// entry, and set replaces an entry or adds one.
		/// </summary>
		public Preferences this[pt Item]
		{
			get
			{
				return base[Item];
			}

			set
			{
				base[Item] = value;
			}
		}	
 
		internal List<string> Fonts
		{
			get
			{
				return _Fonts;
			}
		}
	}

	public class Preferences
	{
		/// <summary>
		/// Set by every update method and by AddNode; Save writes only while it is true and does
		/// not clear it, so later saves write again.
		/// </summary>
		bool _ChangesMade;
		string _Title;		// Title of the object, used for error log etc
		string _SourceFile;
		string _Prefix;
		XmlDocument _Master;
		private XPathNavigator _Navigator;
		private PreferencesManager _Controller;
		ErrorList _Errors;
		/// <summary>
		/// After one failed save, later failures of Save or SaveAs on this instance show no message
		/// box; nothing resets it.
		/// </summary>
		private bool _SaveError;

		public Preferences( PreferencesManager controller, string title )
		{
			_Title = title;
			_SourceFile = string.Empty;
			_Prefix = string.Empty;
			_ChangesMade = false;
			_Controller = controller;
			_Errors = new ErrorList();
		}

		public string SourceFile
		{
			get { return _SourceFile; }
		}

		/// <summary>
		/// Reads PreferencesPath\PreferencesFile into a new document. With CreateNewFile, a missing
		/// directory is created and a missing file is first copied from the file of the same name
		/// beside the executable, so the first run starts from that template.
		/// </summary>
		public void Load( string PreferencesPath, string PreferencesFile, bool CreateNewFile )
		{
			if ( CreateNewFile )
			{
				// Handle first time where preferences will be written to user directory

				if ( !Directory.Exists( PreferencesPath ) )
					Directory.CreateDirectory( PreferencesPath );

				if ( !File.Exists( PreferencesPath + "\\" + PreferencesFile ) )
				{
					string sourcePath = Application.ExecutablePath;		// full path and filename
					// Keeps everything up to and including the last separator, e.g.
					// X:\dir\prog.exe gives X:\dir\.
					sourcePath = sourcePath.Substring( 0, sourcePath.LastIndexOf( Path.DirectorySeparatorChar ) + 1 );
					File.Copy( sourcePath + PreferencesFile, PreferencesPath + "\\" + PreferencesFile );
				}
			}

			_SourceFile = PreferencesPath + "\\" + PreferencesFile;
			_Master = new XmlDocument();
			// With a null resolver, external DTDs or entities named in the file are not fetched
			// during loading.
			_Master.XmlResolver = null;
			_Master.Load( _SourceFile);
			// Color and Font search through this navigator, so it has to be rebuilt each time
			// _Master is replaced, as both Load overloads do.
			_Navigator = _Master.DocumentElement.CreateNavigator();
		}

		/// <summary>
		/// Loads from XML text and empties SourceFile, which makes Save throw, while SaveAs still
		/// works.
		/// </summary>
		public void Load( string Preferences )
		{
			_SourceFile = string.Empty;

			_Master = new XmlDocument();
			_Master.XmlResolver = null;
			_Master.LoadXml( Preferences );
			_Navigator = _Master.DocumentElement.CreateNavigator();
		}

		public void UpdateDataElement( string Path, string Value )
		{
			string target = QualifiedPath( Path );
			XmlNode xnode = _Master.SelectSingleNode(target);
			if ( xnode == null )
				throw new Exception( "Preferences:UpdateDataElement: Path " + Path
					+ " does not exist in document " + _SourceFile );

			// InnerText replaces any child nodes of the element with this single text value.
			xnode.InnerText = Value;
			_ChangesMade = true;
		}

		public void UpdateColorElement( string Path, Color Value )
		{
			string target = QualifiedPath( Path );
			XmlNode xnode = _Master.SelectSingleNode(target);
			if ( xnode == null )
				throw new Exception( "Preferences:UpdateFontElement: Path " + Path
					+ " does not exist in document " + _SourceFile );

			// Replace or insert new attributes
			XmlAttributeCollection xattrs = xnode.Attributes;

			// SetNamedItem replaces an attribute of the same name or adds it, so repeated updates
			// keep one each of A, R, G and B; these decimal 0–255 strings are what Color parses
			// back.
			XmlAttribute x = _Master.CreateAttribute( "A" );
			x.Value = Convert.ToString( Value.A );
			xattrs.SetNamedItem( x );
			
			XmlAttribute r = _Master.CreateAttribute( "R" );
			r.Value = Convert.ToString( Value.R );
			xattrs.SetNamedItem( r );

			XmlAttribute g = _Master.CreateAttribute( "G" );
			g.Value = Convert.ToString( Value.G );
			xattrs.SetNamedItem( g );

			XmlAttribute b = _Master.CreateAttribute( "B" );
			b.Value = Convert.ToString( Value.B );
			xattrs.SetNamedItem( b );

			_ChangesMade = true;
		}

		public void UpdateFontElement( string Path, Font Value )
		{
			string target = QualifiedPath( Path );
			XmlNode xnode = _Master.SelectSingleNode(target);
			if ( xnode == null )
				throw new Exception( "Preferences:UpdateFontElement: Path " + Path
					+ " does not exist in document " + _SourceFile );

			// Replace or insert new attributes
			XmlAttributeCollection xattrs = xnode.Attributes;

			XmlAttribute family = _Master.CreateAttribute( "Family" );
			family.Value = Value.FontFamily.Name;
			xattrs.SetNamedItem( family );

			XmlAttribute size = _Master.CreateAttribute( "Size" );
			// Written with the invariant culture, as Font reads it back, e.g. 10.5 rather than
			// 10,5.
			size.Value = Convert.ToString( Value.Size, NumberFormatInfo.InvariantInfo );
			xattrs.SetNamedItem( size );

			XmlAttribute style = _Master.CreateAttribute( "Style" );
			// Only one style is stored and each later check overwrites the earlier one, so a bold
			// underlined font is saved as Underline.
			style.Value = UIResources_Invariant.Preferences_Regular;
			if ( Value.Bold )
				style.Value = UIResources_Invariant.Preferences_Bold;
			if ( Value.Italic )
				style.Value = UIResources_Invariant.Preferences_Italic;
			if ( Value.Underline )
				style.Value = UIResources_Invariant.Preferences_Underline;

			xattrs.SetNamedItem( style );

			_ChangesMade = true;
		}

		public void Save()
		{
			// Nothing is written unless an update happened; a document loaded from text (empty
			// SourceFile) throws instead of saving.
			if ( !_ChangesMade )
				return;

			if (_SourceFile == string.Empty)
				throw new Exception( "Preferences:Save You are attempting to save non file based preferences to a file" );

			try
			{
				_Master.Save( _SourceFile );
			}
			catch ( Exception eXc )
			{
				if ( !_SaveError )
					MessageBox.Show( App.RichTextFormat( 
						string.Format( UIResources.Preferences_Error_UnableToSave, _Title, eXc.Message) ) );
				_SaveError = true;
			}
		}

		/// <summary>
		/// Writes to the given file whether or not changes were made, and leaves SourceFile
		/// unchanged.
		/// </summary>
		public void SaveAs( string FileName )
		{
			try
			{
				_Master.Save( FileName );
			}
			catch ( Exception eXc )
			{
				if ( !_SaveError )
					MessageBox.Show( App.RichTextFormat( 
						string.Format( UIResources.Preferences_Error_UnableToSave, _Title, eXc.Message) ) );
				_SaveError = true;
			}
		}

		public bool ChangesMade
		{
			get { return _ChangesMade; }
			set { _ChangesMade = value; }
		}

		public string Prefix
		{
			set
			{
				// PathF turns a dotted name into an absolute path, e.g. Editor.Colors becomes
				// /Editor/Colors, which QualifiedPath then puts in front of every lookup.
				_Prefix = PathF( value );
			}
			get
			{
				// Without the leading "/" the setter puts in front, so the prefix read can be set again.
				return _Prefix.TrimStart( '/' ).Replace( "/", "." );
			}
		}

		/// <summary>
		/// Throws when no node matches; ItemEx is the variant that creates the node with a default
		/// value instead.
		/// </summary>
		public string Item( string Path )
		{
			string target = QualifiedPath( Path );
			XmlNode xnode = _Master.SelectSingleNode(target);
			if ( xnode == null )
				throw new Exception( "Preferences:Item: Path " + QualifiedPath(Path) 
					+ " does not exist in document " + _SourceFile );

			return xnode.InnerText;
		}

		/// <summary>
		/// Loads a preferences file from disk and returns it as a string.
		/// </summary>

		public static string Content( string preferencesFilePath )
		{
			string xstr = string.Empty;
			using ( StreamReader s = new StreamReader( preferencesFilePath ) )
			{
				xstr = s.ReadToEnd();
				s.Close();
			}
			return xstr;
		}

		public string PreferencesContent( string PreferencesPath, string PreferencesFile )
		{
			string xstr = string.Empty;
			using ( StreamReader s = new StreamReader( PreferencesPath + "\\" + PreferencesFile ) )
			{
				xstr = s.ReadToEnd();
				s.Close();
			}
			return xstr;
		}

		/// <summary>
		/// Returns the in-memory document as XML text, including updates not yet saved.
		/// </summary>
		public string PreferencesContent()
		{
			return _Master.OuterXml;
		}

		public ErrorList Errors
		{
			get { return _Errors; }
			set { _Errors = value; }
		}

		/// <summary>
		/// If any of A, R, G or B is missing or empty, an error is logged and Red is returned;
		/// otherwise the four values go to FromArgb, which throws for any value outside 0–255.
		/// </summary>
		public Color Color( string Path )
		{
			// Search
			string target = QualifiedPath( Path );
			XPathNodeIterator x = _Navigator.Select( target );
			x.MoveNext();	// Should be only 1 result

			int A = 0;	// Default value ( but see below )
			int R, G, B;

			// Check for missing A,R,G,B attributes
 			if ( x.Current.GetAttribute("A", string.Empty) == string.Empty
				|| x.Current.GetAttribute("R", string.Empty) == string.Empty
				|| x.Current.GetAttribute("G", string.Empty) == string.Empty
				|| x.Current.GetAttribute("B", string.Empty) == string.Empty )
			{
				_Errors.Add( string.Format( UIResources.Preferences_Error_Color, target, _SourceFile ) );
			    return System.Drawing.Color.Red;
			}

			A = Convert.ToInt32( x.Current.GetAttribute( "A", string.Empty ) );
			R = Convert.ToInt32( x.Current.GetAttribute( "R", string.Empty ) );
			G = Convert.ToInt32( x.Current.GetAttribute( "G", string.Empty ) );
			B = Convert.ToInt32( x.Current.GetAttribute( "B", string.Empty ) );

			return System.Drawing.Color.FromArgb(A, R, G, B);
		}

		/// <summary>
		/// Problems go to Errors with fallbacks instead of being thrown: an unknown family becomes
		/// Arial, an unknown style becomes Regular, and when Size or Style is missing the size
		/// stays 0, so the Font constructor throws and the catch returns Arial 10 Regular.
		/// </summary>
		public Font Font( string Path )
		{
			// Lookup in root
			string target = QualifiedPath( Path );
			XPathNodeIterator x = _Navigator.Select( target );
			x.MoveNext();	// Should be only 1 result

			string family = x.Current.GetAttribute( "Family", string.Empty );
			// BinarySearch depends on the manager having sorted the list with the same default
			// comparer; a negative result means the family is not installed.
			if ( _Controller.Fonts.BinarySearch( family ) < 0 )
			{
				_Errors.Add( string.Format( UIResources.Preferences_Error_Font, family, target, _SourceFile ) );
				family = "Arial";
			}

			float size = 0;
			string style = UIResources_Invariant.Preferences_Regular; 
			// None of the checks below ever sets Strikeout, so it marks a Style text that matched
			// none of the four names, e.g. Style="Heavy".
			FontStyle fontStyle = FontStyle.Strikeout; // Indicates bad font style set in preference, XML Attribute Style

			if ( x.Current.GetAttribute( "Size", string.Empty ) == string.Empty
				|| x.Current.GetAttribute( "Style", string.Empty ) == string.Empty )
			{
				_Errors.Add( string.Format( UIResources.Preferences_Error_Font, family, target, _SourceFile ) );
			}
			else
			{
				size = Convert.ToSingle( x.Current.GetAttribute( "Size", string.Empty ),
					NumberFormatInfo.InvariantInfo );
				style = x.Current.GetAttribute( "Style", string.Empty );
			}

			// If Bold, Italic, Regular, Underline let it fly through to font execution process creation.
			// Otherwise, bad font style error will be logged an process continues with non-style selection.
			// Font.Style will default to Strikeout, and next lines of code will pick up bad style.

			if ( style == UIResources_Invariant.Preferences_Bold )
				fontStyle = FontStyle.Bold;
			if ( style == UIResources_Invariant.Preferences_Italic )
				fontStyle = FontStyle.Italic;
			if ( style == UIResources_Invariant.Preferences_Regular )
				fontStyle = FontStyle.Regular;
			if ( style == UIResources_Invariant.Preferences_Underline )
				fontStyle = FontStyle.Underline;
			if ( fontStyle.Equals( FontStyle.Strikeout ) )
			{	// Test for bad style, FontStyle defaults to StrikeOut if an invalid style is sent as a 3 argument.
				_Errors.Add( string.Format( UIResources.Preferences_Error_FontStyle, style, target, _SourceFile ) );
				fontStyle = FontStyle.Regular;
			}

			Font font;

			try
			{
				font = new Font( family, size, fontStyle );
			}
			catch ( Exception eXc )
			{
				_Errors.Add( string.Format( UIResources.Preferences_Error_FontException, family + " "
					+ size.ToString() + " " + style, target, _SourceFile, eXc.Message ) );
				font = new Font( "Arial", 10, FontStyle.Regular );
			}

			return font;
		}

		//==========================
		// Auxiliary methods
		//==========================

		private string QualifiedPath( string Target )
		{
			// Example: prefix /Editor and target "Font Size" give /Editor/Font_Size; with no
			// prefix the result is /Font_Size.
			if ( !_Prefix.Length.Equals(0) )
			{	// Look under prefix
				StringBuilder sb = new StringBuilder();
				sb.Append( _Prefix );
				sb.Append( PathF( Target ) );
				return sb.ToString();
			}
			else
			{	// Lookup in root
				return PathF( Target );
			}
		}

		/// <summary>
		/// Dots become path separators and spaces become underscores, since element names cannot
		/// hold spaces; the leading slash makes the result an absolute XPath.
		/// </summary>
		private static string PathF(string Target)
		{
			Target = Target.Replace( ".", "/" );
			Target = Target.Replace( " ", "_" );
			return "/" + Target;
		}

		/// <summary>
		/// A missing node is created with the default as its text, and that also sets ChangesMade,
		/// so the next Save writes it.
		/// </summary>
		public string ItemEx( string path, string defaultValue )
		{
			// First verify that the path exists in the XML document. If it does not
			// exist, create it.
			string target = QualifiedPath( path );
			XmlNode xnode = _Master.SelectSingleNode( target );
			if ( xnode == null )
			{
				AddNode( target, defaultValue );

				return defaultValue;
			}

			return xnode.InnerText;
		}

		public void UpdateDataElementEx( string path, string value )
		{
			string target = QualifiedPath( path );
			XmlNode xnode = _Master.SelectSingleNode( target );
			if ( xnode == null )
			{
				// The node is created empty and then selected again, because AddNode does not
				// return it.
				AddNode( target, string.Empty );
				xnode = _Master.SelectSingleNode( target );
			}

			xnode.InnerText = value;

			_ChangesMade = true;
		}

		/// <summary>
		/// Example: /Root/A/B with only /Root present adds an empty A under Root, then B holding
		/// the default under A. Missing elements are inserted as first child; existing ones are
		/// reused, and an existing leaf keeps its text.
		/// </summary>
		private void AddNode( string path, string defaultValue )
		{
			// Take the path and split it up in elements. Then determine where to create
			// the new element. If the element is the last element, assume that it is
			// a leaf node and assign the default value to the node.
			string[] elements = path.Split( new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries );

			StringBuilder builder = new StringBuilder();
			builder.Append( "/" ); builder.Append( elements[0] );
			// The first element must already exist as the document element; otherwise the loop
			// throws as soon as it needs a parent.
			XmlNode parentNode = _Master.SelectSingleNode( builder.ToString() );

			for ( int counter = 1; counter < elements.Length; ++counter )
			{
				if ( parentNode == null )
					throw new Exception( "There should be at least the /Nano node in the preferences XML string." );

				builder.Append( "/" );
				builder.Append( elements[counter] );
				if ( _Master.SelectSingleNode( builder.ToString() ) == null )
				{
					XmlElement node = _Master.CreateElement( "element", elements[counter], "" );

					if ( counter == elements.Length - 1 )
						node.InnerText = defaultValue;

					parentNode.PrependChild( node );
				}

				// Selected again after each step so the next element goes under the node just
				// found or created.
				parentNode = _Master.SelectSingleNode( builder.ToString() );
			}

			_ChangesMade = true;
		}
	}
}
