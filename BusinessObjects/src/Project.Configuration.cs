/*
 * Builds a project's device configuration from two sources. LoadProjectConfiguration walks the
 * ConfigurationXML text of the first Project row with a forward-only XmlReader and fills a fresh
 * DeviceConfig one section at a time. LoadBaseUnitConfiguration first fills the lookup tables,
 * then loads the hardware configuration dataset once and caches it in _ConfigDS. It then finds the
 * base module row for _Configuration.BaseID, creates the default DataItem rows and Message objects
 * from that row's counts, and sets peripheral availability from it. The order matters: the SubType
 * rows must exist before they are looked up, and _ConfigDS must be open before any base-row
 * lookup, including the one in the XML "Base" section.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;

using System.Xml;

using System.Diagnostics;

using AppUtilities;

using DataAccessLayer;

using MessageID = System.Byte;		
using RegisterValue = System.Int32;
using AnchorTypes = AppUtilities.Anchors;
using LineTypes_Enumeration = AppUtilities.LineTypes;

namespace BusinessObjects
{
	public sealed partial class Project : ProjectPropertyType, IDisposable
	{
		/// <summary>
		/// Replaces _Configuration outright, so any section missing from the XML keeps the
		/// DeviceConfig defaults. Needs at least one Project row and an open _ConfigDS, because the
		/// "Base" case queries it.
		/// </summary>
		private void LoadProjectConfiguration()
		{
			_Configuration = new DeviceConfig();

			// The stored XML string is encoded as UTF-8 bytes so the XmlReader can read it from a
			// stream.
			MemoryStream ms = new MemoryStream( System.Text.UTF8Encoding.UTF8.GetBytes(Convert.ToString(_ProjectDS.Project.Rows[0]["ConfigurationXML"])) );
			XmlReaderSettings Settings = new XmlReaderSettings();
			// Skipping whitespace nodes means each Read lands on an element, text or end tag,
			// which is what the LocalName tests below rely on.
			Settings.IgnoreWhitespace = true;
			XmlReader reader = XmlReader.Create( ms, Settings );

			// Each pass advances one node. A section's start tag dispatches to its case, which
			// keeps reading until it reaches a node with the section's own name, that is, its end
			// tag. Control then returns here, and the next Read steps past that end tag. Unknown
			// element names are passed over node by node.
			while( !reader.EOF )
			{
				reader.Read();
				// Self-closing section elements have no children, so they are skipped. "Base" is
				// the exception because it can carry its ID attribute as a self-closing element.
				if( reader.IsEmptyElement && reader.LocalName != "Base" )  /* Single elements have no value */
					continue;

				switch( reader.LocalName )
				{
					case "Base":
						if( reader.HasAttributes )
						{
							// Convert.ToUInt32 of a missing attribute (null) gives 0, so a Base
							// with no ID yields BaseID 0.
							this._Configuration.BaseID = Convert.ToUInt32( reader.GetAttribute("ID") );
							this._Configuration.ModuleConfigList[ModuleTypes.BaseType].HardwareID = _Configuration.BaseID;
                            // For example, BaseID 5 gives the filter "TypeID=<base type value> AND
                            // HardwareID=5" against the loaded hardware modules.
                            string rowFilter = String.Format("TypeID={0} AND HardwareID={1}", (int)ModuleTypes.BaseType, _Configuration.BaseID);
                            ConfigurationDataSet.BrararaModuleRow[] moduleRows = (ConfigurationDataSet.BrararaModuleRow[])_ConfigDS.BrararaModule.Select(rowFilter);
                            Debug.Assert(moduleRows.Length == 1, "moduleRows.Length == 1");
                            // Zero or several matches leave BaseConfigRow null. The assert above
                            // fires only in debug builds.
                            _Configuration.BaseConfigRow = moduleRows.Length == 1 ? moduleRows[0] : null;

						}

						// A self-closing Base has no end tag, so the skip loop below would run on
						// through the following sections looking for one.
						if( reader.IsEmptyElement )  /* Single elements have no value */
							break;

						// Reads past any children of Base until its end tag.
						do
						{
							reader.Read();
						} while( !reader.EOF && reader.LocalName != "Base" );
						break;
					// Each Module element with attributes sets the HardwareID of the
					// ModuleConfigList entry chosen by its Type attribute, which is converted to a
					// byte and then to ModuleTypes.
					case "Modules":
						do
						{
							reader.Read();
							if( reader.LocalName == "Module" && reader.HasAttributes )
								_Configuration.ModuleConfigList[(ModuleTypes)Convert.ToByte(reader.GetAttribute("Type"))].HardwareID = Convert.ToUInt32(reader.GetAttribute("ID"));
						} while( !reader.EOF && reader.LocalName != "Modules" );
						break;
					// ModbusRTUFault writes the same Modbus.FaultAction field as FaultAction
					// inside ModbusSetup, so whichever of the two appears later in the XML wins.
					case "Faults":
						do
						{
							reader.Read();
							switch( reader.LocalName )
							{
								case "ModbusRTUFault":
									_Configuration.Modbus.FaultAction = (DeviceConfig.FaultOptions)(byte)Convert.ToInt32(reader.ReadString());
									break;
								case "OperatorPanelFault":
									_Configuration.OperatorPanelFault = (DeviceConfig.FaultOptions)(byte)Convert.ToInt32(reader.ReadString());
									break;
								case "CommModuleFault":
									_Configuration.CommModuleFault = (DeviceConfig.FaultOptions)(byte)Convert.ToInt32(reader.ReadString());
									break;
							}
						} while( !reader.EOF && reader.LocalName != "Faults" );
						break;
					// HSCNum is taken from each HSC element's Number attribute, and the Mode,
					// Match and Output children that follow apply to that counter. Numbers at or
					// above HSC.Length are ignored. The HSC end tag also matches the name test; it
					// has no attributes, so HSCNum drops to 0 until the next HSC start.
					case "HighSpeedCounters":
						int HSCNum = 0;
						do
						{
							reader.Read();
							if( reader.LocalName == "HSC" )
								HSCNum = Convert.ToInt32(reader.GetAttribute("Number"));
							else if( reader.LocalName == "Mode" && HSCNum < _Configuration.HSC.Length )
								_Configuration.HSC[HSCNum].Mode = (DeviceConfig.HSCModes)(byte)Convert.ToInt32(reader.ReadString());
							else if( reader.LocalName == "Match" && HSCNum < _Configuration.HSC.Length )
								_Configuration.HSC[HSCNum].Match = (DeviceConfig.HSCMatches)(byte)Convert.ToInt32(reader.ReadString());
							else if( reader.LocalName == "Output" && HSCNum < _Configuration.HSC.Length )
								_Configuration.HSC[HSCNum].Output = (DeviceConfig.HSCOutputs)(byte)Convert.ToInt32(reader.ReadString());
						} while( !reader.EOF && reader.LocalName != "HighSpeedCounters" );
						break;
					// Analog inputs mirror the HSC pattern. Here, though, IsStartElement keeps the
					// AnalogInput end tag from re-running the branch, which would reset Mode from
					// a missing attribute and overwrite the scales just read.
					case "AnalogInputs":
						int AINum = 0;
						do
						{
							reader.Read();
							if( reader.LocalName == "AnalogInput" && reader.IsStartElement() )
							{
								AINum = Convert.ToInt32(reader.GetAttribute("Number"));
								if( AINum < _Configuration.AnalogIn.Length )
								{
									// Mode comes from the Config attribute. The scales default to
									// 0 and 4095, and these defaults remain when no LowerScale or
									// UpperScale child follows.
									_Configuration.AnalogIn[AINum].Mode = (DeviceConfig.AnalogModes)(byte)Convert.ToInt32(reader.GetAttribute("Config"));
									_Configuration.AnalogIn[AINum].LowerScaleFactor = 0;
									// LowerScale and UpperScale text outside the Int16 range makes
									// Convert.ToInt16 throw an OverflowException.
									_Configuration.AnalogIn[AINum].UpperScaleFactor = 4095;
								}
							}
							else if( reader.LocalName == "LowerScale" && AINum < _Configuration.AnalogIn.Length )
								_Configuration.AnalogIn[AINum].LowerScaleFactor = Convert.ToInt16(reader.ReadString());
							else if( reader.LocalName == "UpperScale" && AINum < _Configuration.AnalogIn.Length )
								_Configuration.AnalogIn[AINum].UpperScaleFactor = Convert.ToInt16(reader.ReadString());
						} while( !reader.EOF && reader.LocalName != "AnalogInputs" );
						break;
					// Same handling as AnalogInputs, applied to the AnalogOut array.
					case "AnalogOutputs":
						int AONum = 0;
						do
						{
							reader.Read();
							if( reader.LocalName == "AnalogOutput" && reader.IsStartElement() )
							{
								AONum = Convert.ToInt32(reader.GetAttribute("Number"));
								if( AONum < _Configuration.AnalogOut.Length )
								{
									_Configuration.AnalogOut[AONum].Mode = (DeviceConfig.AnalogModes)(byte)Convert.ToInt32(reader.GetAttribute("Config"));
									_Configuration.AnalogOut[AONum].LowerScaleFactor = 0;
									_Configuration.AnalogOut[AONum].UpperScaleFactor = 4095;
								}
							}
							else if( reader.LocalName == "LowerScale" && AONum < _Configuration.AnalogOut.Length)
								_Configuration.AnalogOut[AONum].LowerScaleFactor = Convert.ToInt16(reader.ReadString());
							else if( reader.LocalName == "UpperScale" && AONum < _Configuration.AnalogOut.Length)
								_Configuration.AnalogOut[AONum].UpperScaleFactor = Convert.ToInt16(reader.ReadString());
						} while( !reader.EOF && reader.LocalName != "AnalogOutputs" );
						break;
					// The mere presence of the section marks local DIO available, even if none of
					// its children are present.
					case "LocalDIO":
						_Configuration.LocalDIO.Available = true;
						do
						{
							reader.Read();
							switch( reader.LocalName )
							{
								case "Enabled":
									_Configuration.LocalDIO.Enabled = Convert.ToBoolean( reader.ReadString() );
									break;
								case "SpiEnabled":
									_Configuration.LocalDIO.SpiEnabled = Convert.ToBoolean( reader.ReadString() );
									break;
								case "SpiType":
									_Configuration.LocalDIO.SpiType = Convert.ToByte( reader.ReadString() );
									break;
								case "ByteCount":
									// The ByteCount element is stored in LocalDIO.Count.
									_Configuration.LocalDIO.Count = Convert.ToByte( reader.ReadString() );
									break;
								case "Direction":
									// Direction is parsed as a single 64-bit unsigned value.
									_Configuration.LocalDIO.Direction = Convert.ToUInt64( reader.ReadString() );
									break;
							}
						} while( !reader.EOF && reader.LocalName != "LocalDIO" );
						break;
					// As with LocalDIO, the presence of the section sets Available. Each child is
					// matched by name and its text is parsed.
					case "RealTimeClock":
						_Configuration.RealTimeClock.Available = true;
						do
						{
							reader.Read();
							switch( reader.LocalName )
							{
								case "Locale":
									_Configuration.RealTimeClock.Locale = (DeviceConfig.RunTimeLocales)(byte)Convert.ToInt32(reader.ReadString());
									break;
								case "DaylightSavings":
									_Configuration.RealTimeClock.DaylightSavings = (DeviceConfig.DaylightSavingsOptions)(byte)Convert.ToInt32(reader.ReadString());
									break;
								case "TimeZone":
									_Configuration.RealTimeClock.TimeZone = Convert.ToInt32(reader.ReadString());
									break;
								case "FaultAction":
									_Configuration.RealTimeClock.FaultAction = (DeviceConfig.FaultOptions)(byte)Convert.ToInt32(reader.ReadString());
									break;
							}
						} while( !reader.EOF && reader.LocalName != "RealTimeClock" );
						break;
					// The presence of the section marks Modbus available. The loop ends on the
					// ModbusSetup end tag; the child names used here are distinct from it.
					case "ModbusSetup":
						_Configuration.Modbus.Available = true;
						do
						{
							reader.Read();
							switch( reader.LocalName )
							{
								case "Node":
									_Configuration.Modbus.Node = (byte)Convert.ToInt32(reader.ReadString());
									break;
								case "BaudRate":
									_Configuration.Modbus.BaudRate = (DeviceConfig.BaudRates)(byte)Convert.ToInt32(reader.ReadString());
									break;
								case "StopBits":
									_Configuration.Modbus.StopBits = (DeviceConfig.StopBitsSettings)(byte)Convert.ToInt32(reader.ReadString());
									break;
								case "Parity":
									_Configuration.Modbus.Parity = (DeviceConfig.ParitySettings)(byte)Convert.ToInt32(reader.ReadString());
									break;
								case "WriteMode":
									_Configuration.Modbus.WriteMode = (DeviceConfig.ModbusWriteModes)(byte)Convert.ToInt32(reader.ReadString());
									break;
								case "WatchDog":
									_Configuration.Modbus.WatchDog = Convert.ToByte(reader.ReadString());
									break;
								case "FaultAction":
									_Configuration.Modbus.FaultAction = (DeviceConfig.FaultOptions)(byte)Convert.ToInt32(reader.ReadString());
									break;
							}
						} while( !reader.EOF && reader.LocalName != "ModbusSetup" );
						break;
					// IPAddress, SubnetMask and Gateway are each parsed from decimal text into a
					// UInt32. The WriteMode element fills ModbusWriteMode.
					case "EthernetSetup":
						_Configuration.Ethernet.Available = true;
						do
						{
							reader.Read();
							switch( reader.LocalName )
							{
								case "IPMode":
									_Configuration.Ethernet.IPMode = (DeviceConfig.ENetModes)(byte)Convert.ToInt32(reader.ReadString());
									break;
								case "IPAddress":
									_Configuration.Ethernet.IPAddress = Convert.ToUInt32(reader.ReadString());
									break;
								case "SubnetMask":
									_Configuration.Ethernet.SubnetMask = Convert.ToUInt32(reader.ReadString());
									break;
								case "Gateway":
									_Configuration.Ethernet.Gateway = Convert.ToUInt32(reader.ReadString());
									break;
								case "WriteMode":
									_Configuration.Ethernet.ModbusWriteMode = (DeviceConfig.ModbusWriteModes)(byte)Convert.ToInt32(reader.ReadString());
									break;
								case "WatchDog":
									_Configuration.Ethernet.WatchDog = Convert.ToByte(reader.ReadString());
									break;
								case "FaultAction":
									_Configuration.Ethernet.FaultAction = (DeviceConfig.FaultOptions)(byte)Convert.ToInt32(reader.ReadString());
									break;
							}
						} while( !reader.EOF && reader.LocalName != "EthernetSetup" );
						break;
				}
			}
		}

		/// <summary>
		/// Expects an empty DataItem table, which is asserted in debug builds. If the hardware
		/// configuration cannot be opened, it returns after adding the static rows but before
		/// creating any data items.
		/// </summary>
		public void LoadBaseUnitConfiguration( bool newProject )
        {
			Debug.Assert(_ProjectDS.DataItem.Rows.Count == 0, "_ProjectDS.DataItem.Rows.Count == 0");

            // Must run first: the SubType lookups below depend on the rows added there.
            LoadStaticTables();

            if( !OpenConfigurationDS() )
                return;
            // Uses the BaseID already held in _Configuration, such as the one set by
            // LoadProjectConfiguration.
            ResetBaseConfigRow(_Configuration.BaseID);

			// A BinarySchema of 0 counts as unset and takes the base row's DefaultSchema.
			if (BinarySchema == 0)
				BinarySchema = (byte)_Configuration.BaseConfigRow.DefaultSchema;

			ConfigurationDataSet.BrararaModuleRow baseConfigRow = this._Configuration.BaseConfigRow;

			/* Set the project description only if it's a new project */
			if( newProject )
			{
                // A base row with Description D and PartNumber P gives "D  (P/N: P)", with two
                // spaces before the parenthesis.
                Description = string.Format("{0}  (P/N: {1})", Convert.ToString(baseConfigRow["Description"]),
                                                                Convert.ToString(baseConfigRow["PartNumber"]));
			}

			// These FindByID calls find rows because LoadStaticTables keys SubType rows by enum
			// value.
			long userSubTypeID = Convert.ToInt64(_ProjectDS.SubType.FindByID( (long)DISubTypes.User )["ID"]);
			long diagnosticSubTypeID = Convert.ToInt64(_ProjectDS.SubType.FindByID( (long)DISubTypes.Diagnostic )["ID"]);
            long crossUnitTransmitSubTypeID = Convert.ToInt64(_ProjectDS.SubType.FindByID( (long)DISubTypes.MiscCrossUnitTransmit )["ID"]);

			// SortedList orders the entries by DITypes value, so data items are created in enum
			// order rather than in the order of this initializer. Only these five types get rows
			// here.
			SortedList<DITypes, int> DITypeList = new SortedList<DITypes, int>
            {
                { DITypes.Flag, baseConfigRow.FlagCount },
                { DITypes.Register, baseConfigRow.RegisterCount },
                { DITypes.Timer, baseConfigRow.TmrCntrCount },
                { DITypes.KeyPad, baseConfigRow.FKeyCount },
                { DITypes.Message, baseConfigRow.MessageCount }
            };

            /* Add the necessary DataItems */
			foreach( KeyValuePair<DITypes, int> entry in DITypeList )
			{
				// Records each type's count on the base module entry so that other code can find
				// how many items the base provides.
				_Configuration.ModuleConfigList[ModuleTypes.BaseType].Count[entry.Key] = entry.Value;

				for( int i=0; i<entry.Value; ++i )
				{
					ProjectDataSet.DataItemRow newRow = _ProjectDS.DataItem.NewDataItemRow();
					
					// The enum goes through int to long to fit the DataType_ID column.
					newRow.DataType_ID = (long)(int)entry.Key;
					// The index is zero-based within each type, so a FlagCount of 64 gives logical
					// IDs for indices 0 to 63.
					newRow.Logical_ID = DataItem.MakeLogicalID(entry.Key, i);

					// Fixed key names are used only when there are exactly 16 keypad items.
					// Indices 0 to 9 get the numeric format with the index, 10 to 14 get the
					// navigation and OK keys, and 15 gets message input ready. Any other count
					// falls back to default tag names.
					if( entry.Key == DITypes.KeyPad && entry.Value == 16 )
					{
						switch( i )
						{
							case 0:
							case 1:
							case 2:
							case 3:
							case 4:
							case 5:
							case 6:
							case 7:
							case 8:
							case 9:
								newRow.Tag_Name = String.Format(DataItem_Resources.DataItem_KeyPadNumeric, i);
								break;
							case 10:
								newRow.Tag_Name = DataItem_Resources.DataItem_KeyPadUp;
								break;
							case 11:
								newRow.Tag_Name = DataItem_Resources.DataItem_KeyPadDown;
								break;
							case 12:
								newRow.Tag_Name = DataItem_Resources.DataItem_KeyPadLeft;
								break;
							case 13:
								newRow.Tag_Name = DataItem_Resources.DataItem_KeyPadRight;
								break;
							case 14:
								newRow.Tag_Name = DataItem_Resources.DataItem_KeyPadOK;
								break;
							case 15:		/* Message Input Ready */
								newRow.Tag_Name = DataItem_Resources.DataItem_MessageInputReady;
								break;
						}
					}
					else
					{
						newRow.Tag_Name = DataItem.MakeDefaultTagName( entry.Key, i );
					}

					// New items start non-retentive and with no initial value.
					newRow.Initial_Value = string.Empty;
					newRow.Initial_Bool_Value = false;
					newRow.Retentive = false;

					// Register, Timer and Message items get the Diagnostic subtype. The five types
					// created here otherwise get User.
					switch( (DITypes)newRow.DataType_ID )
					{
						case DITypes.Output:
							newRow.SubType_ID = crossUnitTransmitSubTypeID;
							break;
						case DITypes.Register:
						case DITypes.Timer:
						case DITypes.Message:
							newRow.SubType_ID = diagnosticSubTypeID;
							break;
						default:
							newRow.SubType_ID = userSubTypeID;
						break;
					}

					if( entry.Key == DITypes.HSC )
						newRow.Description = Project_Resources.DataItem_HSC_NotEnabled;

					// Names longer than 30 characters keep only their first 30, so a 35-character
					// localized key name loses its last 5.
					if (newRow.Tag_Name.Length > 30)
					{
						// Truncate the Tag_Name
						newRow.Tag_Name = newRow.Tag_Name.Substring(0, 30);
					}
					_ProjectDS.DataItem.AddDataItemRow(newRow);
				}

			}

			// Runs only after every default row has been added.
			SetupDataItemViews();

			/* The firstSystemFlagIndex marks the first system flag; all have an index greater than firstSystemFlag */
			_FirstSystemFlagIndex = baseConfigRow.FlagCount;
			/* System registers are located past the slaves (if any) */
			_FirstSystemRegisterIndex = baseConfigRow.RegisterCount;
			// Takes the base HardwareID from the matched row, overwriting the value set during XML
			// loading.
			_Configuration.ModuleConfigList[ModuleTypes.BaseType].HardwareID = baseConfigRow.HardwareID;
			// System flags and registers begin right after the user items. For example, a
			// FlagCount of 64 puts the first system flag at index 64.
			_Configuration.ModuleConfigList[ModuleTypes.BaseType].FirstIndex[DITypes.SystemFlag] = _FirstSystemFlagIndex;
			_Configuration.ModuleConfigList[ModuleTypes.BaseType].FirstIndex[DITypes.DISYSREGISTER] = _FirstSystemRegisterIndex;

			/* Create the BasicMessage message objects */
            DataRow[] messageRows = _ProjectDS.DataItem.Select(string.Format("DataType_ID={0}", (int)DITypes.Message), "Logical_ID");

			// Creates one Message object per Message data item, in Logical_ID order, bound to that
			// row's ID.
			for( int i=0; i < messageRows.Length; i++ )
            {
				Message newMessage = new Message(this, Convert.ToInt64(messageRows[i]["ID"]), Convert.ToString(messageRows[i]["Logical_ID"]));
				_Messages.Add( newMessage );
            }

			// These overwrite any availability already set on _Configuration. RealTimeClock and
			// Ethernet become unavailable. Modbus is available when the base row's Modbus text is
			// non-empty. Local DIO is available, with SPI enabled, when the row's LocalDIO count
			// is above 0.
			_Configuration.RealTimeClock.Available = false;
			_Configuration.Ethernet.Available = false;
			_Configuration.Modbus.Available = !String.IsNullOrEmpty( baseConfigRow.Modbus );
			_Configuration.LocalDIO.Available = baseConfigRow.LocalDIO > 0;
			_Configuration.LocalDIO.SpiEnabled = baseConfigRow.LocalDIO > 0;
			_Configuration.LocalDIO.Count = (byte)baseConfigRow.LocalDIO;
			// Accepting the changes makes the generated rows the unchanged baseline instead of
			// pending additions.
			_ProjectDS.AcceptChanges();

			/* Enable data item column change events */
			DataItemColumnEventsEnable = true;
		}

		/// <summary>
		/// Find the BrararaModule row that matches the passed in base HardwareID.
		/// This is called when the HardwareID is changed
		/// </summary>
		/// <param name="baseID"></param>
		public void ResetBaseConfigRow(uint baseID)
        {
			// Scans linearly and keeps the first row that has the base module type and a matching
			// HardwareID. Unlike the Select in the XML "Base" case, duplicates here are not
			// noticed.
			ConfigurationDataSet.BrararaModuleRow baseConfigRow = null;

			foreach(ConfigurationDataSet.BrararaModuleRow CheckRow in this._ConfigDS.BrararaModule.Rows)
			{
				if( (CheckRow.TypeID != (byte)ModuleTypes.BaseType) || (CheckRow.HardwareID != baseID) )
					continue;

				baseConfigRow = CheckRow;
				break;
			}
			// With no match, a null row is stored. The assert fires only in debug builds.
			Debug.Assert( baseConfigRow != null, "baseConfigRow != null" );
			/* Just point to it instead of copying it for each project */
			_Configuration.BaseConfigRow = baseConfigRow;
		}

        ///<summary>Opens the Configuration Data Set</summary>
        ///<returns>false if the data set could not be opened</returns>
        public bool OpenConfigurationDS()
        {
            // Once loaded, the dataset is reused, so later calls skip the file read even if the UI
            // culture has changed.
            if( _ConfigDS != null )
                return true;

            string fileName = App.HardwareConfigurationsFile;
            // With a German UI culture, "Hardware.xml" becomes "Hardware.de.xml". With the
            // invariant culture, the base name is used.
            string fileNameWithCulture = CultureInfo.CurrentUICulture == CultureInfo.InvariantCulture ? fileName : fileName.Replace("xml", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".xml");

            // The XML data access object is used for both attempts, and its Errors flag tells
            // whether a load failed.
            _DAL[_XML].LoadConfigurations(fileNameWithCulture);

            if( _DAL[_XML].Errors )
            {
                // Clearing the error list first lets the second attempt's Errors flag reflect only
                // the fallback load.
                _DAL[_XML].ErrorList.Clear();

                /* Failed to load the culture specific version, try the default file name, it might exist */
                _DAL[_XML].LoadConfigurations(fileName);
                if( _DAL[_XML].Errors )
                {
                    // The error names the culture-neutral file. _ConfigDS stays null, so a later
                    // call tries both files again.
                    _ErrorList.Add(App.RichTextFormat(String.Format(Project_Resources.ConfigFile_LoadError, fileName)));
                    return false; 
                }
            }

            // The loaded dataset is kept for ResetBaseConfigRow and for the "Base" lookup in
            // LoadProjectConfiguration.
            _ConfigDS = _DAL[_XML].ConfigurationDS;
            return true;
        }

		/// <summary>
		/// Adds the fixed lookup rows, each keyed by its enum value cast to int, so that code can
		/// find rows by enum. Calling it again adds the same rows again.
		/// </summary>
		private void LoadStaticTables()
        {
			DataRowCollection Blocks = _ProjectDS.BlockType.Rows;
			Blocks.Add( new object[]{ (int)BlockTypes.Control, "Control" } );
            Blocks.Add( new object[]{ (int)BlockTypes.Compare, "Compare" } );
            Blocks.Add( new object[]{ (int)BlockTypes.Decision, "Decision" } );
            Blocks.Add( new object[]{ (int)BlockTypes.Enable, "Enable" } );
            Blocks.Add( new object[]{ (int)BlockTypes.Message, "Message" } );
            Blocks.Add( new object[]{ (int)BlockTypes.Math, "Math" } );
            Blocks.Add( new object[]{ (int)BlockTypes.Move, "Move" } );
            Blocks.Add( new object[]{ (int)BlockTypes.Wait, "Wait" } );
            Blocks.Add( new object[]{ (int)BlockTypes.Note, "Note" } );
            Blocks.Add( new object[]{ (int)BlockTypes.NoOp, "NoOp" } );
            Blocks.Add( new object[]{ (int)BlockTypes.RungEnd, "RungEnd" } );
            Blocks.Add( new object[]{ (int)BlockTypes.Begin, "Begin" } );
            Blocks.Add( new object[]{ (int)BlockTypes.Return, "Return" } );
            Blocks.Add( new object[]{ (int)BlockTypes.ExAction, "ExAction" } );
            Blocks.Add( new object[]{ (int)BlockTypes.ExStart, "ExStart" } );
            Blocks.Add( new object[]{ (int)BlockTypes.ExRestart, "ExRestart" } );
            Blocks.Add( new object[]{ (int)BlockTypes.ExTest, "ExTest" } );
            Blocks.Add( new object[]{ (int)BlockTypes.ExStop, "ExStop" } );
            Blocks.Add( new object[]{ (int)BlockTypes.ExAbort, "ExAbort" } );

			// Connection kinds are keyed by the ConnectionTypes values.
			DataRowCollection Connections = _ProjectDS.ConnectionType.Rows;
			Connections.Add( new object[]{ (int)ConnectionTypes.Out, "Out" } );
            Connections.Add( new object[]{ (int)ConnectionTypes.Yes, "Yes" } );
            Connections.Add( new object[]{ (int)ConnectionTypes.No, "No" } );

			// Anchor positions are keyed by the AnchorTypes alias for AppUtilities.Anchors.
			DataRowCollection Anchors = _ProjectDS.AnchorType.Rows;
			Anchors.Add( new object[]{ (int)AnchorTypes.None, "None" } );
            Anchors.Add( new object[]{ (int)AnchorTypes.TopCenter, "TopCenter" } );
            Anchors.Add( new object[]{ (int)AnchorTypes.TopLeft, "TopLeft" } );
            Anchors.Add( new object[]{ (int)AnchorTypes.Left, "Left" } );
            Anchors.Add( new object[]{ (int)AnchorTypes.BottomLeft, "BottomLeft" } );
            Anchors.Add( new object[]{ (int)AnchorTypes.BottomCenter, "BottomCenter" } );
            Anchors.Add( new object[]{ (int)AnchorTypes.BottomRight, "BottomRight" } );
            Anchors.Add( new object[]{ (int)AnchorTypes.Right, "Right" } );
            Anchors.Add( new object[]{ (int)AnchorTypes.TopRight, "TopRight" } );
            Anchors.Add( new object[]{ (int)AnchorTypes.Center, "Center" } );
            Anchors.Add( new object[]{ (int)AnchorTypes.BlockTop, "BlockTop" } );
            Anchors.Add( new object[]{ (int)AnchorTypes.BlockBottom, "BlockBottom" } );
			Anchors.Add( new object[]{ (int)AnchorTypes.BlockRightSide, "BlockRightSide" } );
			Anchors.Add( new object[]{ (int)AnchorTypes.BlockRightBottomSide, "BlockRightBottomSide" } );

			// Line kinds are keyed by the LineTypes enumeration, which is aliased to avoid a clash
			// with this local's name.
			DataRowCollection LineTypes = _ProjectDS.LineType.Rows;
			LineTypes.Add( new object[]{ (int)LineTypes_Enumeration.Normal, "Normal" } );
            LineTypes.Add( new object[]{ (int)LineTypes_Enumeration.DoLoop, "DoLoop" } );
            LineTypes.Add( new object[]{ (int)LineTypes_Enumeration.LoopBack, "LoopBack" } );

			/* SubTypes.ID values are referenced programically so they values are by enum, not index */
			DataRowCollection SubTypes = _ProjectDS.SubType.Rows;
			// The subtype names come from the localized table, so they follow the UI culture.
			SubTypes.Add( new object[]{ (int)DISubTypes.User, App.SubTypeNameLocalized[DISubTypes.User] } );
			SubTypes.Add( new object[]{ (int)DISubTypes.Diagnostic, App.SubTypeNameLocalized[DISubTypes.Diagnostic] } );
            SubTypes.Add( new object[]{ (int)DISubTypes.Integer, App.SubTypeNameLocalized[DISubTypes.Integer] } );
			SubTypes.Add( new object[]{ (int)DISubTypes.Counter_OLD, App.SubTypeNameLocalized[DISubTypes.Counter_OLD] } );
			SubTypes.Add( new object[]{ (int)DISubTypes.Time, App.SubTypeNameLocalized[DISubTypes.Time] } );
			SubTypes.Add( new object[]{ (int)DISubTypes.Date, App.SubTypeNameLocalized[DISubTypes.Date] } );
			SubTypes.Add( new object[]{ (int)DISubTypes.DayOfWeek, App.SubTypeNameLocalized[DISubTypes.DayOfWeek] } );
			SubTypes.Add( new object[]{ (int)DISubTypes.HrsMinSec, App.SubTypeNameLocalized[DISubTypes.HrsMinSec] } );
			SubTypes.Add( new object[]{ (int)DISubTypes.MiscCrossUnitTransmit, App.SubTypeNameLocalized[DISubTypes.MiscCrossUnitTransmit] } );

			/* DataTypes.ID values are referenced programically so they values are by enum, not index */
			DataRowCollection DataTypes = _ProjectDS.DataType.Rows;
            // Each DataType row holds the enum, a numeric value, a localized prefix and an
            // invariant name.
            DataTypes.Add( new object[]{ DITypes.Input, 0, App.DIPrefixLocalized[DITypes.Input], App.DINameInvariant[DITypes.Input] } );
            DataTypes.Add( new object[]{ DITypes.Output, 10, App.DIPrefixLocalized[DITypes.Output], App.DINameInvariant[DITypes.Output] } );
            DataTypes.Add( new object[]{ DITypes.Flag, 20, App.DIPrefixLocalized[DITypes.Flag], App.DINameInvariant[DITypes.Flag] } );
            DataTypes.Add( new object[]{ DITypes.KeyPad, 30, App.DIPrefixLocalized[DITypes.KeyPad], App.DINameInvariant[DITypes.KeyPad] } );
            DataTypes.Add( new object[]{ DITypes.Timer, 40, App.DIPrefixLocalized[DITypes.Timer], App.DINameInvariant[DITypes.Timer] } );
            DataTypes.Add( new object[]{ DITypes.Register, 50, App.DIPrefixLocalized[DITypes.Register], App.DINameInvariant[DITypes.Register] } );
            DataTypes.Add( new object[]{ DITypes.AnalogInput, 60, App.DIPrefixLocalized[DITypes.AnalogInput], App.DINameInvariant[DITypes.AnalogInput] } );
            DataTypes.Add( new object[]{ DITypes.AnalogOutput, 70, App.DIPrefixLocalized[DITypes.AnalogOutput], App.DINameInvariant[DITypes.AnalogOutput] } );
            DataTypes.Add( new object[]{ DITypes.HSC, 80, App.DIPrefixLocalized[DITypes.HSC], App.DINameInvariant[DITypes.HSC] } );
            DataTypes.Add( new object[]{ DITypes.Message, 90, App.DIPrefixLocalized[DITypes.Message], App.DINameInvariant[DITypes.Message] } );
        }
	}
}
