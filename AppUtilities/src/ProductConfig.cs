using System;
using System.Windows.Forms;	// MessageBox
using System.IO;			// Reading files

namespace AppUtilities
{
	/// <summary>
	/// This class contains product configuration information
	/// Client type, flowchart size, number of blocks etc, ID base and increment
	/// This information is kept in a file called Product.cfg containing the above values
	/// in encrypted format.
	/// </summary>

	public class ProductConfig
	{
		// Retain backward compatibility to Community Edition. Nano's Minimum number of columns
		// is set to five.
		//
		private const int MIN_NUMBER_COLS = 5;
		//===========================

		private readonly Clients _Client;

		//=========================

		/// <summary>
		/// default constructor
		/// </summary>

		public ProductConfig()
		{
			// Limits used when no Product.cfg is read.
			_Client = Clients.Nano;
			MaxNumberRows = 255;
			MaxNumberCols = 5;
			MaxBlocksPerProject = 100000;
			MaxBlocksPerChart = 240;
			MaxNumberFlowcharts = 128;
			BlockSeed = 100;
			BlockIncrement = 100;
		}

		/// <summary>
		/// Main constructor
		/// </summary>
		///
		public ProductConfig( string path )
		{
			// Zeroed first so an early return on an unknown client leaves every limit at 0 with
			// FatalError set.
			FatalError = false;
			MaxNumberRows = 0;
			MaxNumberCols = 0;
			MaxBlocksPerProject = 0;
			MaxBlocksPerChart = 0;
			MaxNumberFlowcharts = 0;
			BlockSeed = 0;
			BlockIncrement = 0;

			// Configuration file Product.cfg is located in the given directory

			StreamReader configFile;

			try
			{
				configFile = new StreamReader(path + Path.DirectorySeparatorChar + "Product.cfg");
			}

			catch  // If no Product.cfg exists, cannot run without file.
			{
				// Any open failure, not only a missing file, surfaces as this exception. The
				// original error is discarded.
				throw new Exception("Product Config File (product.cfg) not found.");
			}

			// Read the long encrypted single line string and set properties accordingly. 
			// Product.cfg contains the encrypted parameters in a single line, separated
			// by 999 delimiters.
			//
			string stringIn = configFile.ReadToEnd();
			configFile.Close();

			string[] config = new string[8];

			for ( int loop = 0; loop < 8; ++loop )
			{
				// Each field is 24 characters followed by the "999" separator, so field n starts
				// at 27n, the last at 189. The file needs at least 213 characters. 24 digits make
				// one 8-byte block, so each decrypted value is at most 7 characters.
				config[loop] = stringIn.Substring( loop * 27, 24 );
			}

			// Client
			switch (Encryption.Decrypt(config[0]))
			{
				case "Nano":
					_Client = Clients.Nano;
					break;

				case "TnD":
					_Client = Clients.TnD;
					break;

				case "Brarara":
					_Client = Clients.Brarara;
					break;

				default:
					MessageBox.Show(UIResources.Error_ProductConfigCorrupted,
					                UIResources.MsgBox_ProductConfiguration,
					                MessageBoxButtons.OK, MessageBoxIcon.Hand);
					FatalError = true;
					return;
			}

			// Max rows
			MaxNumberRows = Convert.ToInt32(Encryption.Decrypt(config[1]));

			// Max Columns
			MaxNumberCols = Convert.ToInt32(Encryption.Decrypt(config[2]));

			// Max blocks per project
			MaxBlocksPerProject = Convert.ToInt32(Encryption.Decrypt(config[3]));

			// Max blocks per chart
			MaxBlocksPerChart = Convert.ToInt32(Encryption.Decrypt(config[4]));

			// Max flowcharts
			MaxNumberFlowcharts = Convert.ToInt32(Encryption.Decrypt(config[5]));
			if (_Client == Clients.Brarara)
				MaxNumberFlowcharts *= 2; //for having subcharts too

			// Block seed
			BlockSeed = Convert.ToInt32(Encryption.Decrypt(config[6]));

			// Block increment
			BlockIncrement = Convert.ToInt32(Encryption.Decrypt(config[7]));
		}

		/// <summary>
		/// Writes New_Product.cfg in the same layout the constructor reads. Product.cfg itself is
		/// never touched. A file written for Clients.None is rejected by the constructor.
		/// </summary>
		private void SavePreferences(string path)
		{
			// generate 8 24-character encryptions
			// first is client
			string[] config = new string[8];

			switch (_Client)
			{
				case Clients.None:
					config[0] = Encryption.Encrypt("None");
					break;

				case Clients.Nano:
					config[0] = Encryption.Encrypt("Nano");
					break;

				case Clients.TnD:
					config[0] = Encryption.Encrypt("TnD");
					break;

				case Clients.Brarara:
					config[0] = Encryption.Encrypt("Brarara");
					break;
			}

			// max rows
			config[1] = Encryption.Encrypt(MaxNumberRows.ToString());

			// max columns
			config[2] = Encryption.Encrypt(MaxNumberCols.ToString());

			// max blocks
			config[3] = Encryption.Encrypt(MaxBlocksPerProject.ToString());

			// max blocks per chart
			config[4] = Encryption.Encrypt(MaxBlocksPerChart.ToString());

			// max flowcharts
			config[5] = Encryption.Encrypt(MaxNumberFlowcharts.ToString());

			// block seed
			config[6] = Encryption.Encrypt(BlockSeed.ToString());

			//block increment
			config[7] = Encryption.Encrypt(BlockIncrement.ToString());

			// now write to file
			StreamWriter configFile;

			try
			{
				// If the file cannot be opened, FatalError is set and nothing is written.
				configFile = new StreamWriter(path + Path.DirectorySeparatorChar + "New_Product.cfg");
			}

			catch
			{
				MessageBox.Show(UIResources.Error_NoProductConfig,UIResources.MsgBox_ProductConfiguration,
				                MessageBoxButtons.OK, MessageBoxIcon.Hand);
				FatalError = true;
				return;
			}

			string stringOut = config[0] + "999" + config[1] + "999" + config[2] + "999" + config[3] + "999" +
			                   config[4] + "999" + config[5] + "999" + config[6] + "999" + config[7];

			configFile.Write(stringOut);
			configFile.Close();
		}

		/// <summary>
		/// Fatal error indicator
		/// </summary>
		public bool FatalError { get; private set; }

		/// <summary>
		/// Returns the program client
		/// </summary>

		public Clients Client
		{
			get { return _Client; }
		}

		/// <summary>
		/// Gets the minimum number of columns
		/// </summary>

		public int MinNumberCols
		{
			get { return MIN_NUMBER_COLS; }
		}

		public int MaxRowIndex
		{
			// Zero-based, e.g. 255 rows give 254. The result is -1 while the limit is 0.
			get { return MaxNumberRows-1; }
		}

		public int MaxColIndex
		{
			get { return MaxNumberCols-1; }
		}

		/// <summary>
		/// Returns the maximum number of rows
		/// </summary>

		public int MaxNumberRows { get; private set; }

		/// <summary>
		/// Returns the maximum number of columns
		/// </summary>

		public int MaxNumberCols { get; private set; }

		/// <summary>
		/// Returns the maximum number of blocks per project
		/// </summary>

		public int MaxBlocksPerProject { get; private set; }

		/// <summary>
		/// returns the maximum number of blocks per chart
		/// </summary>

		public int MaxBlocksPerChart { get; private set; }

		/// <summary>
		/// Returns the maximum number of flowcharts allowed per project
		/// </summary>

		public int MaxNumberFlowcharts { get; private set; }

		/// <summary>
		/// Returns the block seed number 
		/// </summary>

		public int BlockSeed { get; private set; }

		/// <summary>
		/// Returns the block increment number 
		/// </summary>

		public int BlockIncrement { get; private set; }
	}
}
