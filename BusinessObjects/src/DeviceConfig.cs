using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;

using DataAccessLayer;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// Mutable, with most state in public fields, so callers edit settings in place and then
    /// serialize or compare the whole object.
    /// </summary>
    public sealed class DeviceConfig
    {
        #region Definitions
        /// <summary>
        /// Values 0 to 3 fit the two bits that DequeueHSCConfig masks with 0x03 from each counter
        /// byte.
        /// </summary>
        public enum HSCModes : byte
        { Disabled = 0, RisingEdge, FallingEdge, BothEdges,
          None = Disabled, Off = Disabled };    // other names callers use for Disabled
        /// <summary>
        /// Occupies bit 2 of a counter byte.
        /// </summary>
        public enum HSCMatches : byte { ResetContinue = 0, StopDisable }
        /// <summary>
        /// Occupies bits 3-4 of a counter byte, so a zero byte decodes to None.
        /// </summary>
        public enum HSCOutputs : byte { None = 0, Clear, Set, Toggle }
        /// <summary>
        /// Stored as one nibble per channel in schemas 10-12 and as a whole byte per channel in
        /// schema 13.
        /// </summary>
        public enum AnalogModes : byte { Unknown = 0,
            Current_4_20, Voltage_0_10, Voltage_Bipolar10, Current_0_20 }
        /// <summary>
        /// Written to the low nibble of the date byte. DequeueDateTimeOptions maps only 0-2 back,
        /// so any other nibble leaves Locale unchanged.
        /// </summary>
        public enum RunTimeLocales : byte { UnitedStates = 0, European, International };
        /// <summary>
        /// Values run from 0 to 9 with no gaps, in the same order as the keys of the two register
        /// tables below. DequeueModbusConfig relies on this to turn a table position directly into
        /// a BaudRates value.
        /// </summary>
        public enum BaudRates : byte { B300 = 0, B1200, B2400, B4800, B9600, B19200,
                        B28800, B38400, B57600, B115200 }
        /// <summary>
        /// These enum values are not written directly; ToByteListModbus turns the selection into a
        /// single bit of the settings byte.
        /// </summary>
        public enum StopBitsSettings : byte { One = 0, OnePointFive = 1, Two = 2 }
        /// <summary>
        /// Odd and Even are not the on-wire bits. ToByteListModbus maps Odd to 0x08 and Even to
        /// 0x18 through a switch instead of casting.
        /// </summary>
        public enum ParitySettings : byte { None = 0, Odd = 0x02, Even = 0x03 }
        /// <summary>
        /// Encoded in the settings byte as 0x00, 0x20 or 0x40; see ToByteListModbus for when
        /// RestrictedWrite is written with the read-only bit instead.
        /// </summary>
        public enum ModbusWriteModes : byte { ReadWrite = 0, RestrictedWrite = 1, ReadOnly = 2 }
        /// <summary>
        /// Stored in the high nibble of the date byte: 1 becomes 0x10 and 2 becomes 0x20. Other
        /// high-nibble values match no case when read back.
        /// </summary>
        public enum DaylightSavingsOptions : byte { None = 0, UnitedStates = 1, European = 2 }
        /// <summary>
        /// Four values, so each fits the two bits that one fault field gets in the packed fault
        /// byte.
        /// </summary>
        public enum FaultOptions: byte { Fault = 0, Warning, WarningOnAccess, Ignore }
        /// <summary>
        /// Used only by EthernetConfig, which is copied and compared but not written by ToByteBuf.
        /// </summary>
        public enum ENetModes : byte { BootP = 0, DHCP, Static }
        /// <summary>
        /// Static, so every instance shares it. It is set by the last ToByteBuf or FromByteBuf
        /// call: 106 for schemas 10-12, and 150 on write or the record's own length field on read
        /// for schema 13. IsEqual reads it as the number of bytes to compare.
        /// </summary>
        public static uint TotalConfigSize = 0;
        /// <summary>
        /// Number of zero bytes appended after the fields on write and skipped on read. It is 48
        /// for schemas 10-12, whose fields take 58 of the 106 bytes, and 0 for schema 13.
        /// </summary>
        private static uint _reservedSize = 0;
        #endregion Definitions

        #region Data Members
        /// <summary>
        /// Each instance, copies included, gets a fresh ErrorList. The serialization and comparison
        /// methods report into lists passed to them rather than into this one.
        /// </summary>
        public  ErrorList               Errors;
        /// <summary>
        /// Written first in every record as four bytes, lowest first. Its prefix also selects the
        /// baud register table.
        /// </summary>
        public uint BaseID = 0;
        /// <summary>
        /// Catalog row for the base unit. The properties below fall back to defaults when it is
        /// null, but GetMaxDICount and the GetMax methods read it without a check.
        /// </summary>
        public DataAccessLayer.ConfigurationDataSet.BrararaModuleRow
                                        BaseConfigRow = null;
        /// <summary>
        /// Filled with one object per slot by both constructors. DequeueHSCConfig indexes up to
        /// eight counters, so App.Max_HSCs must be at least 8 for schema 13 reads.
        /// </summary>
        public HSC_Config[]             HSC;
        /// <summary>
        /// Schema 13 reads and writes 16 channels and schemas 10-12 use 8, so App.Max_AnalogIns
        /// must cover 16 for schema 13.
        /// </summary>
        public AnalogConfig[]           AnalogIn;
        /// <summary>
        /// Used only by schema 13, which indexes 16 channels.
        /// </summary>
        public AnalogConfig[]           AnalogOut;
        /// <summary>
        /// Supplies bits 0-1 of the fault byte and the locale, daylight-saving and time-zone bytes.
        /// </summary>
        public RTC_Config               RealTimeClock;
        /// <summary>
        /// Register value written for each baud rate when the BaseID prefix is 98 or 99. It is read
        /// back with IndexOfValue, so every value in this table must stay distinct.
        /// </summary>
        public static readonly SortedList<BaudRates, ushort> BaudRateRegSettings98x = new SortedList<BaudRates, ushort>()
                                            {
                                                {BaudRates.B300, 9216},
                                                {BaudRates.B1200, 2304},
                                                {BaudRates.B2400, 1152},
                                                {BaudRates.B4800, 576},
                                                {BaudRates.B9600, 288},
                                                {BaudRates.B19200, 144},
                                                {BaudRates.B28800, 96},
                                                {BaudRates.B38400, 72},
                                                {BaudRates.B57600, 48},
                                                {BaudRates.B115200, 24}
                                            };
        /// <summary>
        /// The same lookup for prefix 97. Both tables need one entry per BaudRates value, because
        /// the write side indexes by key and SortedList throws KeyNotFoundException for a missing
        /// key.
        /// </summary>
        public static readonly SortedList<BaudRates, ushort> BaudRateRegSettings97x = new SortedList<BaudRates, ushort>()
                                            {
                                                {BaudRates.B300, 3},
                                                {BaudRates.B1200, 12},
                                                {BaudRates.B2400, 24},
                                                {BaudRates.B4800, 48},
                                                {BaudRates.B9600, 96},
                                                {BaudRates.B19200, 192},
                                                {BaudRates.B28800, 288},
                                                {BaudRates.B38400, 384},
                                                {BaudRates.B57600, 576},
                                                {BaudRates.B115200, 1152}
                                            };
        /// <summary>
        /// Supplies the node, baud, framing, write mode and watchdog bytes of the Modbus block; its
        /// FaultAction fills bits 2-3 of the fault byte.
        /// </summary>
        public ModbusConfig             Modbus;
        /// <summary>
        /// Copied and compared, but no serialization helper writes it.
        /// </summary>
        public EthernetConfig           Ethernet;
        /// <summary>
        /// Written and read only by schema 13, as SPI type, count and eight direction bytes.
        /// </summary>
        public LocalDioConfig           LocalDIO;

        /// <summary>
        /// Bits 4-5 of the fault byte; CommModuleFault below fills bits 6-7.
        /// </summary>
        public FaultOptions             OperatorPanelFault = FaultOptions.Ignore;
        public FaultOptions             CommModuleFault = FaultOptions.Ignore;
        #endregion Data Members

        #region Property Definitions
        /// <summary>
        /// False whenever no catalog row is attached.
        /// </summary>
        public bool BaseSupportsRetentive
        {
            get
            { return ((BaseConfigRow != null) ? BaseConfigRow.SupportsRetentive : false); }
        }
        /// <summary>
        /// Reads AllowTransitions from the catalog row and is false without a row.
        /// </summary>
        public bool BaseAllowsTransitionsEx
        {
            get
            { return ((BaseConfigRow !=null) ? BaseConfigRow.AllowTransitions : false); }
        }
        /// <summary>
        /// True only when the ComModule slot's hardware id is exactly 2. Any other id gives false,
        /// including 0 for an empty slot.
        /// </summary>
        public bool DataLoggingEnabled
        {
            get
            {
                // Needs a ComModule entry in ModuleConfigList, which both constructors add; an
                // instance without one would throw KeyNotFoundException here.
                return (ModuleConfigList[ModuleTypes.ComModule].HardwareID == 2); 
            }
        }
        /// <summary>
        /// Returns an empty string when no catalog row is attached, so callers never get null from
        /// this property.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return ((BaseConfigRow == null) ? string.Empty : BaseConfigRow.ConnectString);
            }
       }
        /// <summary>
        /// Returns USB when no row is attached, or when reading or converting the stored value
        /// throws. A value that converts but is not a named ConnectMethod is returned as it is,
        /// because enum casts do not check range.
        /// </summary>
        public ConnectMethod ConnectionMethod
        {
            get
            {
                if (BaseConfigRow == null)
                    return ConnectMethod.USB;
                try
                {
                    return (ConnectMethod)Convert.ToInt32(BaseConfigRow.ConnectMethod);
                }
                catch
                {
                    return ConnectMethod.USB;
                }
            }
        }
        #endregion Define Property

        #region Module Support
        //-----------------------------------------------------------------------
        // Module Support
        //-----------------------------------------------------------------------
        // ModuleTypeList must be in file-ID order!  Do not modify this ordering.
        public static ModuleTypes[]  ModuleTypeList =
                        new ModuleTypes[]
                            {
                                ModuleTypes.LogicMaster,
                                ModuleTypes.IOModule1,
                                ModuleTypes.IOModule2,
                                ModuleTypes.IOModule3,
                                ModuleTypes.OptionalModule1,
                                ModuleTypes.RealTimeClock,
                                ModuleTypes.ComModule,
                                ModuleTypes.OptionalModule2
                            };
        /// <summary>
        /// Database TypeID used in the BrararaModule filter. It is not a position in
        /// ModuleTypeList.
        /// </summary>
        public static SortedList<ModuleTypes, int>
                                        ModuleTypeID =
                            new SortedList<ModuleTypes, int>(ModuleTypeList.Length)
                            {
                                { ModuleTypes.LogicMaster, 0 },
                                { ModuleTypes.IOModule1, 4 },
                                { ModuleTypes.IOModule2, 4 },
                                { ModuleTypes.IOModule3, 4 },
                                { ModuleTypes.OptionalModule1, 1 },
                                { ModuleTypes.RealTimeClock, 2 },
                                { ModuleTypes.ComModule, 3 },
                                { ModuleTypes.OptionalModule2, 5 }
                            };
        /// <summary>
        /// Keyed by ModuleTypes, with one entry per element of ModuleTypeList. The loops in this
        /// class walk ModuleTypeList and look entries up by key, so index chaining follows
        /// ModuleTypeList's order.
        /// </summary>
        public SortedList<ModuleTypes, ModuleConfig>
                                        ModuleConfigList;
        #endregion Module Support

        #region Constructors
        /// <summary>
        /// Builds a configuration with default sub-objects and one empty ModuleConfig per slot.
        /// Every HardwareID starts at 0, which the comparison methods treat as not installed.
        /// </summary>
        public DeviceConfig()
        {
            Errors = new ErrorList();
            
            // base default values
            BaseID = 0;
            OperatorPanelFault = FaultOptions.Ignore;
            CommModuleFault = FaultOptions.Ignore;

            //rest of the configuration
            HSC = new HSC_Config[App.Max_HSCs];
            // Every array slot gets its own object, so serialization and comparison never meet a
            // null channel.
            for (int i = 0; i < App.Max_HSCs; i++)
                HSC[i] = new HSC_Config();
            AnalogIn = new AnalogConfig[App.Max_AnalogIns];
            for (int i = 0; i < App.Max_AnalogIns; i++)
                AnalogIn[i] = new AnalogConfig();
            AnalogOut = new AnalogConfig[App.Max_AnalogOuts];
            for (int i = 0; i < App.Max_AnalogOuts; i++)
                AnalogOut[i] = new AnalogConfig();
            LocalDIO = new LocalDioConfig();
            RealTimeClock = new RTC_Config();
            Modbus = new ModbusConfig();
            Ethernet = new EthernetConfig();

            // SortedList.Add throws ArgumentException on a duplicate key, so ModuleTypeList must
            // not name any type twice.
            ModuleConfigList = new SortedList<ModuleTypes,ModuleConfig>(ModuleTypeList.Length);
            foreach (ModuleTypes type in ModuleTypeList)
                ModuleConfigList.Add(type, new ModuleConfig(type));
        }

        /// <summary>
        /// Gives the copy its own settings objects and module entries, so edits to the copy don't
        /// reach the source. BaseConfigRow and each module's ConfigData stay shared references, and
        /// Errors starts empty instead of being copied.
        /// </summary>
        public DeviceConfig(DeviceConfig config)
        {
            Errors = new ErrorList();

            // base default values
            BaseID = config.BaseID;
            BaseConfigRow = config.BaseConfigRow;
            OperatorPanelFault = config.OperatorPanelFault;
            CommModuleFault = config.CommModuleFault;

            //rest of the configuration
            HSC = new HSC_Config[App.Max_HSCs];
            // Each loop runs to the new array's length from App.Max_* and indexes the source with
            // it. The source must therefore have at least that many entries, which holds for
            // instances built by these constructors.
            for (int i = 0; i < HSC.Length; i++)
                HSC[i] = new HSC_Config(config.HSC[i]);

            AnalogIn = new AnalogConfig[App.Max_AnalogIns];
            for (int i = 0; i < AnalogIn.Length; i++)
                AnalogIn[i] = new AnalogConfig(config.AnalogIn[i]);

            AnalogOut = new AnalogConfig[App.Max_AnalogOuts];
            for (int i = 0; i < AnalogOut.Length; i++)
                AnalogOut[i] = new AnalogConfig(config.AnalogOut[i]);

            // Each nested copy constructor copies field by field.
            LocalDIO = new LocalDioConfig(config.LocalDIO);
            RealTimeClock = new RTC_Config(config.RealTimeClock);
            Modbus = new ModbusConfig(config.Modbus);
            Ethernet = new EthernetConfig(config.Ethernet);

            ModuleConfigList = new SortedList<ModuleTypes,ModuleConfig>(ModuleTypeList.Length);
            // Indexing the source list by each type throws KeyNotFoundException if the source
            // lacks a slot.
            foreach (ModuleTypes type in ModuleTypeList)
                ModuleConfigList.Add(type, new ModuleConfig(config.ModuleConfigList[type]));
        }
        #endregion Constructors

        //--------------------------------------------------------------------------
        //  Binary Buffer Support
        //--------------------------------------------------------------------------
        public void ToByteBuf(UInt16 binarySchema, XRef xref, List<byte> byteList)
        {
            // Appends this configuration's record to byteList with no leading length. The helpers
            // run in a fixed order that FromByteBuf mirrors field for field. A schema outside
            // 10-13 appends nothing and leaves the static sizes as they were, and the assert fires
            // only in debug builds.
            Debug.Assert(Project.IsBinarySchemaValid(binarySchema),
                        "Project.IsSchemaValid(schema)");
            switch (binarySchema)
            {
                case 10:
                case 11:
                case 12:
                    // Size for schemas 10-12 is 4 for the base id, 1 for faults, 2 for the date, 0
                    // for counters, 36 for eight analog inputs (4 packed mode bytes and 32 scale
                    // bytes), 5 for Modbus when the prefix is 97-99, and 10 for max references.
                    // That totals 58, so 48 zero bytes pad the record to 106.
                    TotalConfigSize = 106;
                    _reservedSize = (TotalConfigSize - 58);
                    ToByteListBaseID(byteList, binarySchema);
                    ToByteListFaultOptions(byteList, binarySchema);
                    ToByteListDateFormat(byteList, binarySchema);
                    // A count of 0 writes no counter bytes for these schemas.
                    ToByteListHSCConfig(byteList, binarySchema, 0);
                    ToByteListAnalogInConfig(byteList, binarySchema, 8);
                    ToByteListModbus(byteList, binarySchema);
                    // Writes the highest referenced index for five reference types. These bytes
                    // depend on the cross-reference passed in, not on this object's fields.
                    ToByteListMaxRefIO(byteList, binarySchema, xref);
                    for (int i = 0; i < _reservedSize; i++)
                        byteList.Add(0);
                    break;
                case 13:
                    // Schema 13 moves Modbus and the max-reference block ahead of the channel
                    // data. It pads nothing, so the reserved loop below runs zero times.
                    TotalConfigSize = 150;
                    _reservedSize = 0;
                    ToByteListBaseID(byteList, binarySchema);
                    ToByteListFaultOptions(byteList, binarySchema);
                    ToByteListDateFormat(byteList, binarySchema);
                    ToByteListModbus(byteList, binarySchema);
                    ToByteListMaxRefIO(byteList, binarySchema, xref);
                    // Sixteen analog inputs and then sixteen analog outputs, each in the three-run
                    // layout described at ToByteListAnalogInConfig.
                    ToByteListAnalogInConfig(byteList, binarySchema, 16);
                    ToByteListAnalogOutConfig(byteList, binarySchema, 16);
                    // Eight counter bytes, written as zeros by the helper.
                    ToByteListHSCConfig(byteList, binarySchema, 8);
                    // Must come last for schema 13, because DequeueLocalDIOConfig is the last
                    // reader.
                    ToByteListLocalDIOConfig(byteList, binarySchema);
                    for (int i = 0; i < _reservedSize; i++)
                        byteList.Add(0);
                    break;
            }
        }

        /// <summary>
        /// Emits BaseID through byte0 to byte3 in that order. DequeueBaseID treats the first byte
        /// as the lowest, so this order must not change.
        /// </summary>
        private void ToByteListBaseID(List<byte> byteList, UInt16 binarySchema)
        {
           byteList.Add(App.byte0(BaseID));
           byteList.Add(App.byte1(BaseID));
           byteList.Add(App.byte2(BaseID));
           byteList.Add(App.byte3(BaseID));
        }

        /// <summary>
        /// Packs four two-bit fault settings into one byte: clock in bits 0-1, Modbus in 2-3,
        /// operator panel in 4-5 and comm module in 6-7. For example, Fault(0), Ignore(3),
        /// Warning(1) and WarningOnAccess(2) give 0 + 12 + 16 + 128 = 156, which is 0x9C. Masking
        /// each value with 0x03 keeps one field from spilling into the next.
        /// </summary>
        private void ToByteListFaultOptions(List<byte> byteList, UInt16 binarySchema)
        {
            ushort value = (ushort)(((byte)RealTimeClock.FaultAction & 0x03) + 
                                    (((byte)Modbus.FaultAction & 0x03) << 2) + 
                                    (((byte)OperatorPanelFault & 0x03) << 4) + 
                                    (((byte)CommModuleFault & 0x03) << 6));
            byteList.Add(App.lsb(value));
        }
        
        /// <summary>
        /// Locale goes in the low nibble and daylight saving in the high nibble, so European (1)
        /// with UnitedStates daylight saving (1) gives 0x11. The time zone is written as its low
        /// byte: -5 becomes 0xFB, and DequeueDateTimeOptions turns that back into -5 through an
        /// sbyte cast. Zones outside -128 to 127 do not come back unchanged.
        /// </summary>
        private void ToByteListDateFormat(List<byte> byteList, UInt16 binarySchema)
        {
            byteList.Add((byte)((byte)RealTimeClock.Locale + ((byte)RealTimeClock.DaylightSavings << 4)));
            byteList.Add(App.lsb((ushort)RealTimeClock.TimeZone));
        }
        private void ToByteListMaxRefIO(List<byte> byteList, UInt16 binarySchema, XRef xref)
        {
            // The list order fixes the byte order: Input, Output, AnalogInRegister,
            // AnalogOutRegister, then OutputRegister.
            List<DITypes> diTypeList = new List<DITypes>()
            {
                DITypes.Input, DITypes.Output, DITypes.AnalogInRegister, DITypes.AnalogOutRegister,
                DITypes.OutputRegister
            };
            foreach (DITypes diType in diTypeList)
            {
                // Each index is written low byte first, two bytes per type, for ten bytes in all.
                // DequeueMaxRefIO consumes exactly these ten bytes.
                ushort index = xref.GetHighestReferencedIndex(diType);
                byteList.Add(App.lsb(index));
                byteList.Add(App.msb(index));
            }
        }
        
        /// <summary>
        /// Writes the node, then a two-byte baud register value only for prefixes 97-99, then the
        /// settings byte and the watchdog byte. For other prefixes the block is three bytes, and
        /// DequeueModbusConfig skips the baud bytes under the same prefix test, so the stream stays
        /// aligned.
        /// </summary>
        private void ToByteListModbus(List<byte> byteList, UInt16 binarySchema)
        {
            byteList.Add(Modbus.Node);
            // Integer division keeps only the leading digits, so a BaseID of 9712345 gives 97 and
            // selects the 97x table.
            switch (BaseID / 100000)
            {
                case 97:
                    // Must use special register setting to identify BaudRate for LC97x Models 
                    byteList.Add(App.lsb(BaudRateRegSettings97x[Modbus.BaudRate]));
                    byteList.Add(App.msb(BaudRateRegSettings97x[Modbus.BaudRate]));
                    break;
                case 98:
                case 99:
                    byteList.Add(App.lsb(BaudRateRegSettings98x[Modbus.BaudRate]));
                    byteList.Add(App.msb(BaudRateRegSettings98x[Modbus.BaudRate]));
                    break;
                default:
                    break;

            }
            // The settings byte starts with its two low bits set, and the stop-bit, parity and
            // write-mode bits are ORed on top. Two stop bits, Even parity and ReadOnly give 0x03 |
            // 0x04 | 0x18 | 0x20 = 0x3F.
            byte settings = (byte)(
                        0x03);
            // OnePointFive matches no case and adds no bit, so it is encoded like One and reads
            // back as One.
            switch (Modbus.StopBits)
            {
                case StopBitsSettings.One:
                    settings |= (byte)(0x00);
                    break;
                case StopBitsSettings.Two:
                    settings |= (byte)(0x04);
                    break;
            }
            // Even sets both 0x08 and 0x10. The reader looks at those two bits together, and
            // treats 0x10 on its own as None.
            switch (Modbus.Parity)
            {
                case ParitySettings.None:
                    settings |= (byte)(0x00);
                    break;
                case ParitySettings.Odd:
                    settings |= (byte)(0x08);
                    break;
                case ParitySettings.Even:
                    settings |= (byte)(0x18);
                    break;
            }
            switch (Modbus.WriteMode)
            {
                case ModbusWriteModes.ReadWrite:
                    settings |= (byte)(0x00);
                    break;
                case ModbusWriteModes.RestrictedWrite:
                    // RestrictedWrite is encoded as 0x40 only when
                    // App.Config_ModbusRTURestrictedWrite is true. Otherwise the goto writes it as
                    // ReadOnly (0x20), and it reads back as ReadOnly.
                    if (App.Config_ModbusRTURestrictedWrite)
                    {
                        settings |= (byte)(0x40);
                        break;
                    }
                    goto case ModbusWriteModes.ReadOnly;
                case ModbusWriteModes.ReadOnly:
                    settings |= (byte)(0x20);
                    break;
            }
            byteList.Add(settings);
            // Only the low 8 bits of WatchDog are stored: 25 stays 25, while 300 is written as 44
            // and reads back as 44.
            byteList.Add((byte)(Modbus.WatchDog & 0x0ff));
        }
        
        /// <summary>
        /// Schemas 10-12 pack two channel modes per byte, with the even channel in the low nibble,
        /// then write each channel's lower and upper scale interleaved. Schema 13 writes all modes,
        /// then all lower scales, then all upper scales. Eight channels in schema 10 take 4 + 32 =
        /// 36 bytes, and sixteen channels in schema 13 take 16 + 32 + 32 = 80.
        /// </summary>
        private void ToByteListAnalogInConfig(List<byte> byteList, UInt16 binarySchema, int channels)
        {
            switch (binarySchema)
            {
                case 10:
                case 11:
                case 12:
                    // Stepping by two reads AnalogIn[i + 1], so channels must be even for the
                    // packed layout.
                    for (int i = 0; i < channels; i+=2)
                    {
                        // Channel 0 at Voltage_0_10 (2) and channel 1 at Current_0_20 (4) give 2 +
                        // (4 << 4) = 0x42. Masking with 0x0f keeps a mode from reaching the
                        // neighbouring nibble.
                        byteList.Add((byte)(((byte)AnalogIn[i].Mode & 0x0f) + (((byte)AnalogIn[i+1].Mode & 0x0f) << 4)));
                    }
                    for (int i = 0; i < channels; i++)
                    {
                        byteList.Add(App.lsb(AnalogIn[i].LowerScaleFactor));
                        byteList.Add(App.msb(AnalogIn[i].LowerScaleFactor));
                        byteList.Add(App.lsb(AnalogIn[i].UpperScaleFactor));
                        byteList.Add(App.msb(AnalogIn[i].UpperScaleFactor));
                    }
                    break;
                case 13:
                    for (int i = 0; i < channels; i++)
                        byteList.Add((byte)AnalogIn[i].Mode);
                    for (int i = 0; i < channels; i++)
                    {
                        byteList.Add(App.lsb(AnalogIn[i].LowerScaleFactor));
                        byteList.Add(App.msb(AnalogIn[i].LowerScaleFactor));
                    }
                    for (int i = 0; i < channels; i++)
                    {
                        byteList.Add(App.lsb(AnalogIn[i].UpperScaleFactor));
                        byteList.Add(App.msb(AnalogIn[i].UpperScaleFactor));
                    }
                    break;
            }
        }
        private void ToByteListAnalogOutConfig(List<byte> byteList, UInt16 binarySchema, int channels)
        {
            // Schemas 10-12 throw instead of writing. Any other schema except 13 returns without
            // writing anything.
            if (binarySchema >= 10 && binarySchema <= 12)
                throw new Exception("Schemas 10-12 do not support Analog Outputs");
            if (binarySchema != 13)
                return;

            // The layout matches the schema 13 analog input block: modes, then lower scales, then
            // upper scales, each scale low byte first.
            for (int i = 0; i < channels; i++)
                byteList.Add((byte)AnalogOut[i].Mode);
            for (int i = 0; i < channels; i++)
            {
                byteList.Add(App.lsb(AnalogOut[i].LowerScaleFactor));
                byteList.Add(App.msb(AnalogOut[i].LowerScaleFactor));
            }
            for (int i = 0; i < channels; i++)
            {
                byteList.Add(App.lsb(AnalogOut[i].UpperScaleFactor));
                byteList.Add(App.msb(AnalogOut[i].UpperScaleFactor));
            }
        }
        
        /// <summary>
        /// Appends channels zero bytes: eight for schema 13 and none for schemas 10-12.
        /// </summary>
        private void ToByteListHSCConfig(List<byte> byteList, UInt16 binarySchema, int channels)
        {
            for (int i = 0; i < channels; i++)
                byteList.Add(0);
        }
        
        /// <summary>
        /// Writes SPI type, the clamped count, and then Direction as eight bytes lowest first. A
        /// Direction of 0x0102 is written as 02 01 followed by six zero bytes.
        /// </summary>
        private void ToByteListLocalDIOConfig(List<byte> byteList, UInt16 binarySchema)
        {
            // Any schema other than 13 throws, so this must be called only from the schema 13
            // branch.
            if (binarySchema != 13)
                throw new Exception("Schemas 10-12 do not support Local Digital IO");
            byteList.Add(LocalDIO.SpiType);
            byteList.Add(LocalDIO.Count);
            ulong directions = LocalDIO.Direction;
            for (int i = 0; i < 8; i++)
            {
                // Shifting right by 8 after each byte walks all 64 bits in eight steps.
                byteList.Add((byte)(directions & 0x0ff));
                directions = directions >> 8;
            }
        }

        /// <summary>
        /// Reads a record that starts with a two-byte length, low byte first, then consumes fields
        /// in the order ToByteBuf writes them. Fields the schema doesn't carry are left as they
        /// were. Running out of bytes makes Queue.Dequeue throw InvalidOperationException, and
        /// offset is read here but not advanced.
        /// </summary>
        public void FromByteBuf(byte[] byteBuf, ref int offset, UInt16 binarySchema)
        {
            Debug.Assert(Project.IsBinarySchemaValid(binarySchema),
                        "App.IsValidSchema(schema)");
            // Everything from offset to the end of byteBuf is queued, so bytes after this record
            // are queued too but are left unread.
            Queue<byte> configQueue = new Queue<byte>();
            for (int i = offset; i < byteBuf.Length; i++)
                configQueue.Enqueue(byteBuf[i]);
            // Read the length of the configuration record 
            int configLength = configQueue.Dequeue() + (configQueue.Dequeue() << 8);
            // The length is consumed before the switch, so each schema's helpers start at the base
            // id.
            switch (binarySchema)
            {
                case 10:
                case 11:
                case 12:
                    // The length is checked only in debug builds; release builds read the fixed
                    // schema 10-12 layout whatever the length says.
                    Debug.Assert(configLength == 106, "configLength == 106");
                    TotalConfigSize = 106;
                    _reservedSize = (TotalConfigSize - 58);
                    DequeueBaseID(configQueue, binarySchema);
                    DequeueFaultOptions(configQueue, binarySchema);
                    DequeueDateTimeOptions(configQueue, binarySchema);
                    // The count of 0 reads nothing, matching the empty counter block on write.
                    DequeueHSCConfig(configQueue, binarySchema, 0);
                    DequeueAnalogInConfig(configQueue, binarySchema, 8);
                    DequeueModbusConfig(configQueue, binarySchema);
                    DequeueMaxRefIO(configQueue, binarySchema);
                    break;
                case 13:
                    // Schema 13 takes its size from the record's own length field instead of a
                    // constant.
                    TotalConfigSize = (UInt32)configLength;
                    _reservedSize = 0;
                    // DequeueBaseID must run before DequeueModbusConfig, because the Modbus reader
                    // uses the new BaseID's prefix to decide whether baud bytes are present.
                    DequeueBaseID(configQueue, binarySchema);
                    DequeueFaultOptions(configQueue, binarySchema);
                    DequeueDateTimeOptions(configQueue, binarySchema);
                    DequeueModbusConfig(configQueue, binarySchema);
                    DequeueMaxRefIO(configQueue, binarySchema);
                    DequeueAnalogInConfig(configQueue, binarySchema, 16);
                    DequeueAnalogOutConfig(configQueue, binarySchema, 16);
                    DequeueHSCConfig(configQueue, binarySchema, 8);
                    DequeueLocalDIOConfig(configQueue, binarySchema);
                    break;
            }
            // Skips the padding: 48 bytes for schemas 10-12 and none for schema 13.
            for (int i = 0; i < _reservedSize; i++)
                configQueue.Dequeue();

        }
        private void DequeueBaseID(Queue<byte> configQueue, UInt16 binarySchema)
        {
            // Rebuilds the id with the first byte lowest, so 0x78 0x56 0x34 0x12 gives 0x12345678.
            BaseID = (configQueue.Dequeue()) +
                        (((UInt32)configQueue.Dequeue()) << 8) +
                        (((UInt32)configQueue.Dequeue()) << 16) +
                        (((UInt32)configQueue.Dequeue()) << 24);
        }

        /// <summary>
        /// Reverses ToByteListFaultOptions: 0x9C gives clock Fault, Modbus Ignore, panel Warning
        /// and comm WarningOnAccess.
        /// </summary>
        private void DequeueFaultOptions(Queue<byte> configQueue, UInt16 binarySchema)
        {
            byte faultByte = configQueue.Dequeue();
            RealTimeClock.FaultAction = (FaultOptions)(faultByte & (byte)0x03);
            Modbus.FaultAction = (FaultOptions)((faultByte >> 2) & (byte)0x03);
                OperatorPanelFault = (FaultOptions)((faultByte >> 4) & (byte)0x03);
                CommModuleFault = (FaultOptions)((faultByte >> 6) & (byte)0x03);
        }

        /// <summary>
        /// The low nibble selects Locale and the high nibble selects daylight saving, and unknown
        /// nibble values keep the earlier setting. The next byte is the time zone as a signed byte.
        /// </summary>
        private void DequeueDateTimeOptions(Queue<byte> configQueue, UInt16 binarySchema)
        {
            byte dtByte = configQueue.Dequeue();
            switch ((byte)(dtByte & 0x0f))
            {
                case 0:
                    RealTimeClock.Locale = RunTimeLocales.UnitedStates;
                    break;
                case 1:
                    RealTimeClock.Locale = RunTimeLocales.European;
                    break;
                case 2:
                    RealTimeClock.Locale = RunTimeLocales.International;
                    break;
            }
            switch ((byte)(dtByte & 0xf0))
            {
                case 0:
                    RealTimeClock.DaylightSavings = DaylightSavingsOptions.None;
                    break;
                case 0x10:
                    RealTimeClock.DaylightSavings = DaylightSavingsOptions.UnitedStates;
                    break;
                case 0x20:
                    RealTimeClock.DaylightSavings = DaylightSavingsOptions.European;
                    break;
            }
            // The sbyte cast makes 0xFB come back as -5 rather than 251.
            RealTimeClock.TimeZone = (sbyte)configQueue.Dequeue();
        }

        /// <summary>
        /// Mirrors ToByteListModbus, including the prefix test for the baud bytes. A baud value not
        /// found in the table becomes B9600. The two low bits of the settings byte are ignored, and
        /// 0x40 or 0x60 in the write-mode bits both read as RestrictedWrite.
        /// </summary>
        private void DequeueModbusConfig(Queue<byte> configQueue, UInt16 binarySchema)
        {
            Modbus.Node = configQueue.Dequeue();
            uint basePrefix = BaseID / 100000;
            if (basePrefix >= 97 && basePrefix <= 99)
            {
                // Determine baud rate  
                ushort baudRate = (ushort)(configQueue.Dequeue() + (configQueue.Dequeue() << 8));
                // Reads choose the register table by base ID as the writer does: 97 uses the 97x
                // table, 98 and 99 use the 98x table.
                SortedList<BaudRates, ushort> baudRateSpecialRegs = (basePrefix == 97) ? 
                                                                    BaudRateRegSettings97x : 
                                                                    BaudRateRegSettings98x;
                // IndexOfValue returns a position in key order, and because BaudRates runs from 0
                // to 9 with no gaps, that position is the enum value. Register 288 sits at
                // position 4 in the 98x table, giving B9600, but at position 6 in the 97x table,
                // giving B28800, so the prefix must pick the right table.
                int index = baudRateSpecialRegs.IndexOfValue(baudRate);
                Modbus.BaudRate = (index != -1) ? (BaudRates)index : BaudRates.B9600;
            }

            // The settings byte follows the baud bytes when they are present, and the node byte
            // directly when they are not.
            byte serialConfig = configQueue.Dequeue();
            Modbus.StopBits = ((serialConfig & 0x04) == 0) ? StopBitsSettings.One : 
                                                            StopBitsSettings.Two;
            // Only the 0x18 bits count: 0x08 is Odd, 0x18 is Even, and 0x00 or 0x10 fall to the
            // default, None.
            switch ((byte)(serialConfig & 0x18))
            {
                default:
                    Modbus.Parity = ParitySettings.None;
                    break;
                case 0x08:
                    Modbus.Parity = ParitySettings.Odd;
                    break;
                case 0x18:
                    Modbus.Parity = ParitySettings.Even;
                    break;
            }

            // Bits 0x20 and 0x40 carry the write mode: 0x00 is ReadWrite, 0x20 is ReadOnly, and
            // anything else is RestrictedWrite.
            switch ((byte)(serialConfig & 0x60))
            {
                case 0x00:
                    Modbus.WriteMode = ModbusWriteModes.ReadWrite;
                    break;
                case 0x20:
                    Modbus.WriteMode = ModbusWriteModes.ReadOnly;
                    break;
                default:
                    Modbus.WriteMode = ModbusWriteModes.RestrictedWrite;
                    break;
            }
            // Read as a single byte, so WatchDog comes back in the range 0 to 255.
            Modbus.WatchDog = configQueue.Dequeue();//watchdog

        }
        /// <summary>
        /// Each byte holds mode in bits 0-1, match in bit 2 and output in bits 3-4, the layout
        /// HSC2Byte builds. 0x1f gives BothEdges, StopDisable and Toggle, and a zero byte gives
        /// Disabled, ResetContinue and None.
        /// </summary>
        private void DequeueHSCConfig(Queue<byte> configQueue, UInt16 binarySchema, int hscCount)
        {
            for (int i = 0; i < hscCount; i++)
            {
                byte value = configQueue.Dequeue();
                HSC[i].Mode = (HSCModes)(value & 0x03);
                HSC[i].Match = (HSCMatches)((value >> 2) & 0x01);
                HSC[i].Output = (HSCOutputs)((value >> 3) & 0x03);
            }
        }
        
        /// <summary>
        /// Mirrors ToByteListAnalogInConfig. Scale values are rebuilt low byte first and cast to
        /// short, so 0xFF 0x0F gives 4095 and, in an unchecked context, 0xFF 0xFF gives -1.
        /// </summary>
        private void DequeueAnalogInConfig(Queue<byte> configQueue, UInt16 binarySchema, int ainCount)
        {
            switch (binarySchema)
            {
                case 10:
                case 11:
                case 12:
                    for (int i = 0; i < ainCount; i += 2)
                    {
                        byte value = configQueue.Dequeue();
                        // The even channel comes from the low nibble and the odd channel from the
                        // high nibble of the same byte.
                        AnalogIn[i].Mode = (AnalogModes)(value & (byte)0x0f);
                        AnalogIn[i + 1].Mode = (AnalogModes)((value >> 4) & (byte)0x0f);
                    }
                    for (int i = 0; i < ainCount; i++)
                    {
                        AnalogIn[i].LowerScaleFactor = (short)(configQueue.Dequeue() + (configQueue.Dequeue() << 8));
                        AnalogIn[i].UpperScaleFactor = (short)(configQueue.Dequeue() + (configQueue.Dequeue() << 8));
                    }
                    break;
                case 13:
                    for (int i = 0; i < ainCount; i++)
                        AnalogIn[i].Mode = (AnalogModes)configQueue.Dequeue();
                    for (int i = 0; i < ainCount; i++)
                        AnalogIn[i].LowerScaleFactor = (short)(configQueue.Dequeue() + (configQueue.Dequeue() << 8));
                    for (int i = 0; i < ainCount; i++)
                        AnalogIn[i].UpperScaleFactor = (short)(configQueue.Dequeue() + (configQueue.Dequeue() << 8));
                    break;
            }
        }
        /// <summary>
        /// Uses the same rules as ToByteListAnalogOutConfig: it throws for schemas 10-12 and does
        /// nothing for schemas other than 13.
        /// </summary>
        private void DequeueAnalogOutConfig(Queue<byte> configQueue, UInt16 binarySchema, int ainCount)
        {
            if (binarySchema >= 10 && binarySchema <= 12)
                throw new Exception("Schemas 10-12 do not support Analog Outputs");
            if (binarySchema != 13)
                return;


            for (int i = 0; i < ainCount; i++)
                AnalogOut[i].Mode = (AnalogModes)configQueue.Dequeue();
            for (int i = 0; i < ainCount; i++)
                AnalogOut[i].LowerScaleFactor = (short)(configQueue.Dequeue() + (configQueue.Dequeue() << 8));
            for (int i = 0; i < ainCount; i++)
                AnalogOut[i].UpperScaleFactor = (short)(configQueue.Dequeue() + (configQueue.Dequeue() << 8));
        }
        /// <summary>
        /// Consumes the ten max-reference bytes and keeps none of them, because ToByteBuf
        /// recomputes them from the XRef each time. Only the count of bytes read matters, for
        /// keeping the queue aligned.
        /// </summary>
        private void DequeueMaxRefIO(Queue<byte> configQueue, UInt16 binarySchema)
        {
            // Skip over all of the Max Ref Indexes
            int maxReferenceFlag = (configQueue.Dequeue() + (configQueue.Dequeue() << 8));
            int maxReferenceInput = (configQueue.Dequeue() + (configQueue.Dequeue() << 8));
            int maxReferenceOutput = (configQueue.Dequeue() + (configQueue.Dequeue() << 8));
            int maxReferenceRegister = (configQueue.Dequeue() + (configQueue.Dequeue() << 8));
            int maxReferenceOutputRegister = (configQueue.Dequeue() + (configQueue.Dequeue() << 8));
        }
        /// <summary>
        /// Reverses ToByteListLocalDIOConfig, and like the writer it throws for any schema other
        /// than 13.
        /// </summary>
        private void DequeueLocalDIOConfig(Queue<byte> configQueue, UInt16 binarySchema)
        {
            if (binarySchema != 13)
                throw new Exception("Schemas 10-12 do not support Analog Outputs");
            LocalDIO.SpiType = configQueue.Dequeue();
            // SpiEnabled is set before Count because the Count setter clamps to 1-8 when SPI is
            // enabled and to 0-8 otherwise. Type 0 with count 0 keeps 0, while type 1 with count 0
            // becomes 1.
            LocalDIO.SpiEnabled = (LocalDIO.SpiType != 0);
            LocalDIO.Count = configQueue.Dequeue();
            ulong directions = 0;
            for (int i = 0; i < 8; i++)
                directions |= ((ulong)configQueue.Dequeue()) << (8 * i);
            LocalDIO.Direction = directions;
        }

        #region Unknown File Buffer Support
        /// <summary>
        /// Copies one record out of the compile buffer and hands it to FromByteBuf. Schemas 1-2
        /// take 85 bytes and schema 3 takes 125. Schemas 10-13 peek the two-byte size and take size
        /// + 2 bytes, so size bytes 0x6A 0x00 give 106 and a 108-byte copy. The compile buffer's
        /// read index ends just past the copied bytes.
        /// </summary>
        public void FromCompileBuffer(CompileBuffer compileBuffer, byte binarySchema)
        {
            Debug.Assert(Project.IsBinarySchemaValid(binarySchema),
                        "App.IsValidSchema(schema)");
            byte[] byteBuf = null;
            switch (binarySchema)
            {
                case 1:
                case 2:
                    Debug.Assert((compileBuffer.Count - compileBuffer.ReadIndex) >= 85,
                                "compileBuffer.Count - compileBuffer.ReadIndex  >= 85");
                    byteBuf = new byte[85];
                    break;
                case 3:
                    Debug.Assert((compileBuffer.Count - compileBuffer.ReadIndex) >= 125,
                                "compileBuffer.Count - compileBuffer.ReadIndex  >= 125");
                    byteBuf = new byte[125];
                    break;
                case 10:
                case 11:
                case 12:
                case 13:
                    Debug.Assert((compileBuffer.Count - compileBuffer.ReadIndex) >= 2,
                                "compileBuffer.Count - compileBuffer.ReadIndex  >= 2");
                    int readIndex = compileBuffer.ReadIndex;
                    // Reading the size advances the read index by two, and the SetReadIndex call
                    // below undoes that.
                    int bufSize = (compileBuffer.GetByte() + (compileBuffer.GetByte() << 8));
                    Debug.Assert((compileBuffer.Count - compileBuffer.ReadIndex) >= bufSize,
                                "compileBuffer.Count - compileBuffer.ReadIndex  >= bufSize");
                    // Rewinding puts the size bytes back in front, so the copied record starts
                    // with the length FromByteBuf expects to read first.
                    compileBuffer.SetReadIndex(readIndex);
                    byteBuf = new byte[bufSize + 2]; // + 2 for the size
                    break;

            }
            // A schema outside the listed cases leaves byteBuf null. Past this debug-only assert,
            // the copy loop would then throw NullReferenceException.
            Debug.Assert(byteBuf != null, "byteBuf != null");
            for (int i = 0; i < byteBuf.Length; i++)
                byteBuf[i] = compileBuffer.GetByte();
            int offset = 0;
            // A fresh buffer with offset 0, so FromByteBuf sees the record's length as its first
            // two bytes.
            FromByteBuf(byteBuf, ref offset, binarySchema);
        }
        #endregion Unknown File Buffer Support

        #region Config Hardware Support

        /// <summary>
        /// Fills each slot's counts and names from the BrararaModule table, walking ModuleTypeList
        /// in order, and chains first indexes so that each slot starts where the previous one ends.
        /// With 8 LogicMaster inputs and 16 IOModule1 inputs, IOModule1's inputs start at 8 and
        /// IOModule2's at 24. Always returns true, and DICOUNTER counts and indexes are left as
        /// they were.
        /// </summary>
        public bool InitializeIOStats(DataSet configDS)
        {
            // Throws InvalidCastException if the DataSet passed in is not a ConfigurationDataSet.
            ConfigurationDataSet cds = (ConfigurationDataSet)configDS;

            ModuleConfig prevModuleConfig = new ModuleConfig(ModuleTypes.LogicMaster);
            foreach (ModuleTypes type in ModuleTypeList)
            {
                // HardwareID 0 marks an empty slot. Its counts drop to zero, so the slots after it
                // get the same first indexes as if it were absent.
                if (ModuleConfigList[type].HardwareID == 0)
                {
                    // Intrinsic Layout of type is used when Hardware is NOT installed
                    ModuleConfigList[type].Count[(DITypes.Input)] = 0;
                    ModuleConfigList[type].Count[(DITypes.Output)] = 0;
                    ModuleConfigList[type].Count[(DITypes.AnalogInRegister)] = 0;
                    ModuleConfigList[type].Count[(DITypes.AnalogOutRegister)] = 0;
                    ModuleConfigList[type].Count[(DITypes.HSCReg)] = 0;
                    ModuleConfigList[type].Count[(DITypes.Flag)] = 0;
                    ModuleConfigList[type].Count[(DITypes.InputRegister)] = 0;
                    ModuleConfigList[type].Count[(DITypes.OutputRegister)] = 0;
                    ModuleConfigList[type].Count[DITypes.SystemFlag] = 0;
                    ModuleConfigList[type].Count[DITypes.SystemOutputRegister] = 0;

                    ModuleConfigList[type].Description = String.Empty;
                    ModuleConfigList[type].PartNumber = String.Empty;
                    ModuleConfigList[type].ModelNumber = String.Empty;
                }
                else
                {
                    // TypeID comes from ModuleTypeID, so the three I/O slots all search TypeID 4
                    // and differ only by HardwareID.
                    string strFilter = string.Format("TypeID={0} AND HardwareID={1}",
                                                        ModuleTypeID[ModuleConfigList[type].Type],
                                                        ModuleConfigList[type].HardwareID); 

                    ConfigurationDataSet.BrararaModuleRow[] moduleRows =
                        (ConfigurationDataSet.BrararaModuleRow[])cds.BrararaModule.Select(strFilter);
                    // Exactly one matching row is expected. In release builds, zero or several
                    // rows fall through to zeroed counts and empty strings instead of stopping.
                    Debug.Assert(moduleRows.Length == 1, "moduleRows.Length == 1");
                    if (moduleRows.Length != 1)
                    {
                        ModuleConfigList[type].Count[(DITypes.Input)] = 0;
                        ModuleConfigList[type].Count[(DITypes.Output)] = 0;
                        ModuleConfigList[type].Count[(DITypes.AnalogInRegister)] = 0;
                        ModuleConfigList[type].Count[(DITypes.AnalogOutRegister)] = 0;
                        ModuleConfigList[type].Count[(DITypes.HSCReg)] = 0;
                        ModuleConfigList[type].Count[(DITypes.Flag)] = 0;
                        ModuleConfigList[type].Count[(DITypes.InputRegister)] = 0;
                        ModuleConfigList[type].Count[(DITypes.OutputRegister)] = 0;
                        ModuleConfigList[type].Count[DITypes.SystemFlag] = 0;
                        ModuleConfigList[type].Count[DITypes.SystemOutputRegister] = 0;
                        ModuleConfigList[type].Description = String.Empty;
                        ModuleConfigList[type].PartNumber = String.Empty;
                        ModuleConfigList[type].ModelNumber = String.Empty;
                    }
                    else
                    {
                        // Rows map by column: RegisterCount feeds InputRegister and TmrCntrCount
                        // feeds OutputRegister, the same pairs GetMaxDICount uses for its limits.
                        ModuleConfigList[type].Count[(DITypes.Input)] = moduleRows[0].DINCount;
                        ModuleConfigList[type].Count[(DITypes.Output)] = moduleRows[0].DOUTCount;
                        ModuleConfigList[type].Count[(DITypes.AnalogInRegister)] = moduleRows[0].AINCount;
                        ModuleConfigList[type].Count[(DITypes.AnalogOutRegister)] = moduleRows[0].AOUTCount;
                        ModuleConfigList[type].Count[(DITypes.HSCReg)] = moduleRows[0].HSCCount;
                        ModuleConfigList[type].Count[(DITypes.Flag)] = moduleRows[0].FlagCount;
                        ModuleConfigList[type].Count[(DITypes.InputRegister)] = moduleRows[0].RegisterCount;
                        ModuleConfigList[type].Count[(DITypes.OutputRegister)] = moduleRows[0].TmrCntrCount;
                        ModuleConfigList[type].Count[(DITypes.SystemFlag)] = moduleRows[0].SystemFlagCount;
                        ModuleConfigList[type].Count[(DITypes.SystemOutputRegister)] = moduleRows[0].SystemRegCount;
                        ModuleConfigList[type].Description = moduleRows[0].Description;
                        ModuleConfigList[type].PartNumber = moduleRows[0].PartNumber;
                        ModuleConfigList[type].ModelNumber = moduleRows[0].ModelNumber;
                    }
                }

                // Base the first index on the sum of counts against the previous module
                ModuleConfigList[type].FirstIndex[(DITypes.Input)] = 
                                                prevModuleConfig.FirstIndex[(DITypes.Input)] + 
                                                prevModuleConfig.Count[(DITypes.Input)];
                ModuleConfigList[type].FirstIndex[(DITypes.Output)] = 
                                                prevModuleConfig.FirstIndex[(DITypes.Output)] + 
                                                prevModuleConfig.Count[(DITypes.Output)];
                ModuleConfigList[type].FirstIndex[(DITypes.AnalogInRegister)] = 
                                                prevModuleConfig.FirstIndex[(DITypes.AnalogInRegister)] + 
                                                prevModuleConfig.Count[(DITypes.AnalogInRegister)];
                ModuleConfigList[type].FirstIndex[(DITypes.AnalogOutRegister)] = 
                                                prevModuleConfig.FirstIndex[(DITypes.AnalogOutRegister)] + 
                                                prevModuleConfig.Count[(DITypes.AnalogOutRegister)];
                ModuleConfigList[type].FirstIndex[(DITypes.HSCReg)] = 
                                                prevModuleConfig.FirstIndex[(DITypes.HSCReg)] + 
                                                prevModuleConfig.Count[(DITypes.HSCReg)];
                ModuleConfigList[type].FirstIndex[(DITypes.Flag)] = 
                                                prevModuleConfig.FirstIndex[(DITypes.Flag)] + 
                                                prevModuleConfig.Count[(DITypes.Flag)];
                ModuleConfigList[type].FirstIndex[(DITypes.InputRegister)] = 
                                                prevModuleConfig.FirstIndex[(DITypes.InputRegister)] + 
                                                prevModuleConfig.Count[(DITypes.InputRegister)];
                ModuleConfigList[type].FirstIndex[(DITypes.OutputRegister)] = 
                                                prevModuleConfig.FirstIndex[(DITypes.OutputRegister)] + 
                                                prevModuleConfig.Count[(DITypes.OutputRegister)];
                /*
                 * At index 0, just the one LM, just use it's intrinsic start.
                 * However, System Outputs are allocated and dependent on
                 * the LM's internal sizes.  So in this case skip past internal LM's start.
                 */
                if (type == ModuleTypes.LogicMaster)
                {
                    // LogicMaster's system flags start right after its own flags, and its system
                    // output registers right after its input registers. With 256 flags, the first
                    // system flag is 256, and later slots chain from these starts.
                    ModuleConfigList[type].FirstIndex[DITypes.SystemFlag] =
                        ModuleConfigList[type].Count[(DITypes.Flag)];
                    ModuleConfigList[type].FirstIndex[DITypes.SystemOutputRegister] =
                        ModuleConfigList[type].Count[(DITypes.InputRegister)];
                }
                else
                {
                    // After LogicMaster, system types chain the same way as the others, from the
                    // previous slot's start plus its count.
                    ModuleConfigList[type].FirstIndex[DITypes.SystemFlag] =
                                    prevModuleConfig.FirstIndex[DITypes.SystemFlag] +
                                    prevModuleConfig.Count[DITypes.SystemFlag];
                    ModuleConfigList[type].FirstIndex[DITypes.SystemOutputRegister] =
                                    prevModuleConfig.FirstIndex[DITypes.SystemOutputRegister] +
                                    prevModuleConfig.Count[DITypes.SystemOutputRegister];
                }
                // The live entry becomes the base for the next slot, so reordering ModuleTypeList
                // would shift every index after the change.
                prevModuleConfig = ModuleConfigList[type];
            }
            return true;
        }
        
        /// <summary>
        /// Serializes both configurations with the project's schema and the same XRef, then
        /// compares them byte by byte. Each differing byte adds one description, so a BaseID that
        /// differs in all four bytes adds four entries. Returns true when nothing new was added to
        /// errors; entries already in the list don't affect the result.
        /// </summary>
        public bool IsEqual(Project project, DeviceConfig config, ErrorList errors)
        {
            int errorCount = errors.Count;
            Byte binarySchema = project.ControllerCom.ProjectInfo.BinarySchema;
            List<Byte> thisConfigBytes = new List<byte>();
            this.ToByteBuf(binarySchema, project.XRef, thisConfigBytes);
            List<Byte> otherConfigBytes = new List<byte>();
            config.ToByteBuf(binarySchema, project.XRef, otherConfigBytes);
            // TotalConfigSize is the static value set by the two ToByteBuf calls just above.
            for (int i = 0; i < TotalConfigSize; i++)
            {
                // Stops at the shorter record, so an index never runs past either list.
                if (i >= (Math.Min(thisConfigBytes.Count, otherConfigBytes.Count)))
                    break;
                if (thisConfigBytes[i] != otherConfigBytes[i])
                    errors.Add(AddMisMatchDescription(binarySchema, i));
            }
            return (errors.Count == errorCount);
        }
        /// <summary>
        /// Maps a byte offset to a field label for schemas 2 and 3, and any other schema gets the
        /// reserved-area label. Schema 2 uses inclusive bounds and schema 3 exclusive ones, so
        /// offset 20 is Modbus in schema 2 (above 19, at most 24) but AIN in schema 3 (below 47).
        /// </summary>
        private string AddMisMatchDescription(Byte binarySchema, int index)
        {
            switch (binarySchema)
            {
                case 2:
                    if (index < 4)
                        return "Base ID";
                    // In schema 2, offsets 4 and 5 both map to the fault options label.
                    if (index <= 5)
                        return "Mismatched Base Fault Options";
                    if (index <= 6)
                        return "Mismatched Date/Time Options";
                    if (index <= 7)
                        return "Mismatched Time Zone";
                    if (index <= 11)
                        return "Mismatched HSC Configuration";
                    if (index <= 19)
                        return "Mismatched AIN Configuration";
                    if (index <= 24)
                        return "Mismatched Modbus Configuration";
                    if (index <= 26)
                        return "Mismatched I/O Slot 1";
                    if (index <= 28)
                        return "Mismatched I/O Slot 2";
                    if (index <= 30)
                        return "Mismatched I/O Slot 3";
                    if (index <= 32)
                        return "Mismatched Option Slot 1";
                    if (index <= 34)
                        return "Mismatched Option Slot 2";
                    if (index <= 36)
                        return "Mismatched Com. Slot";
                    if (index <= 38)
                        return "Mismatched Operator Panel";
                    if (index <= 55)
                        return "Mismatched Ethernet Configuration";
                    else
                        return "Mismatch in Reserved area";
                case 3:
                    if (index < 4)
                        return "Base ID";
                    if (index < 5)
                        return "Mismatched Base Fault Options";
                    if (index < 6)
                        return "Mismatched Date/Time Options";
                    if (index < 7)
                        return "Mismatched Time Zone";
                    if (index < 11)
                        return "Mismatched HSC Configuration";
                    if (index < 47)
                        return "Mismatched AIN Configuration";
                    if (index < 52)
                        return "Mismatched Modbus Configuration";
                    if (index < 54)
                        return "Mismatched I/O Slot 1";
                    if (index < 56)
                        return "Mismatched I/O Slot 2";
                    if (index < 58)
                        return "Mismatched I/O Slot 3";
                    if (index < 60)
                        return "Mismatched Option Slot 1";
                    if (index < 62)
                        return "Mismatched Option Slot 2";
                    if (index < 64)
                        return "Mismatched Com. Slot";
                    if (index < 66)
                        return "Mismatched Operator Panel";
                    if (index < 83)
                        return "Mismatched Ethernet Configuration";
                    else
                        return "Mismatch in Reserved area";
             }
            return "Mismatch in Reserved area";
        }
        /// <summary>
        /// True when every slot except OptionalModule1 has the same HardwareID in both
        /// configurations; counts are not compared here.
        /// </summary>
        public bool IsEqualIOConfig(DeviceConfig projectConfig)
        {
            foreach (ModuleTypes type in ModuleTypeList)
            {
                if (type == ModuleTypes.OptionalModule1)
                    continue;
                if (ModuleConfigList[type].HardwareID != projectConfig.ModuleConfigList[type].HardwareID)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Skips slots that are empty in this configuration and compares the rest on the seven
        /// IOTypeList counts. Flag, register and DICOUNTER counts are not checked, and a slot
        /// installed only in projectConfig cannot make this return false.
        /// </summary>
        public bool IsEqualIOCount(DeviceConfig projectConfig)
        {
            foreach (ModuleTypes type in ModuleTypeList)
            {
                if (ModuleConfigList[type].HardwareID == 0)
                    continue;
                if (!ModuleConfig.IsIOCountEqual(ModuleConfigList[type],
                                                projectConfig.ModuleConfigList[type]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Here this holds the hardware read and projectConfig holds the project's configuration.
        /// Slots empty in the project are skipped. Base and I/O slots need exactly equal IOTypeList
        /// counts, OptionalModule1 never fails, and for the clock, comm and OptionalModule2 slots
        /// only a different installed card is an error. Returns true when no error was added.
        /// </summary>
        public bool IsHWSufficient(DeviceConfig projectConfig, // project config
                                    ErrorList errors)
        {
            int errorCount = errors.Count;
            foreach (ModuleTypes type in ModuleTypeList)
            {
                // Skip over Project Config Missing Cards
                if (projectConfig.ModuleConfigList[type].HardwareID == 0)
                    continue;
                switch (type)
                {
                    case ModuleTypes.LogicMaster:
                    case ModuleTypes.IOModule1:
                    case ModuleTypes.IOModule2:
                    case ModuleTypes.IOModule3:
                        // Insufficient hardware if not an exact I/O Match
                        if (!ModuleConfig.IsIOCountEqual(projectConfig.ModuleConfigList[type],
                                                        ModuleConfigList[type]))
                        {
                            errors.Add(
                                string.Format(Project_Resources.nanoLC_Config_MisMatchIOCount,
                                                App.ModuleNamesLocalized[type]));
                        }
                        break;
                    case ModuleTypes.OptionalModule1:
                        break;
                    case ModuleTypes.RealTimeClock:
                    case ModuleTypes.ComModule:
                    case ModuleTypes.OptionalModule2:
                        // If a project card is installed,
                        // we must have the exact matching optional card in hardware
                        if (ModuleConfigList[type].HardwareID == 0)
                            break;
                        if (ModuleConfigList[type].HardwareID != projectConfig.ModuleConfigList[type].HardwareID)
                            errors.Add(
                                string.Format(Project_Resources.nanoLC_Config_MisMatchIOConfig,
                                                App.ModuleNamesLocalized[type]));
                        break;
                }
            }
            return (errors.Count == errorCount);
        }

        /// <summary>
        /// Adds the localized name of each slot the project uses but the hardware lacks.
        /// LogicMaster and OptionalModule1 are never listed, and nothing is cleared from the list
        /// first.
        /// </summary>
        public void GetMissingModules(DeviceConfig projectConfig, // project config
                                    ErrorList missingModuleList)
        {
            foreach (ModuleTypes type in ModuleTypeList)
            {
                // Skip over Project Config Missing Cards
                if (projectConfig.ModuleConfigList[type].HardwareID == 0)
                    continue;
                switch (type)
                {
                    case ModuleTypes.LogicMaster:
                    case ModuleTypes.OptionalModule1:
                        break;

                    case ModuleTypes.IOModule1:
                    case ModuleTypes.IOModule2:
                    case ModuleTypes.IOModule3:
                    case ModuleTypes.RealTimeClock:
                    case ModuleTypes.ComModule:
                    case ModuleTypes.OptionalModule2:
                        if (ModuleConfigList[type].HardwareID == 0)
                            missingModuleList.Add(App.ModuleNamesLocalized[type]);
                        break;
                }
            }
        }

        /// <summary>
        /// True when the new configuration's slot has a smaller count for any DITypeList type, for
        /// example inputs dropping from 16 to 8. Equal or larger counts never count as deletions.
        /// </summary>
        public bool NewConfigHasDeletions(ModuleTypes moduleType,
                                            DeviceConfig newConfig)
        {
            return ModuleConfigList[moduleType].HasDeletions(newConfig.ModuleConfigList[moduleType]);
        }
        /// <summary>
        /// Looks the slot up by moduleConfig.Type, so the entry passed in must have the right Type.
        /// </summary>
        public bool NewConfigHasDeletions(ModuleConfig moduleConfig)
        {
            return ModuleConfigList[moduleConfig.Type].HasDeletions(moduleConfig);
        }
        
        /// <summary>
        /// Compares only the seven IOTypeList counts of one slot; hardware id and first indexes are
        /// not considered.
        /// </summary>
        public bool IsModuleConfigEqual(ModuleTypes moduleType,
                                    DeviceConfig newConfig)
        {
            return ModuleConfigList[moduleType].IsIOCountEqual(newConfig.ModuleConfigList[moduleType]);
        }
        public bool IsModuleConfigEqual(ModuleConfig moduleConfig)
        {
            return ModuleConfigList[moduleConfig.Type].IsIOCountEqual(moduleConfig);
        }
        /// <summary>
        /// Overwrites the destination slot's type, hardware id, strings, counts and first indexes;
        /// ConfigData is not copied.
        /// </summary>
        public void CopyModuleConfigTo(ModuleTypes type, DeviceConfig destConfig)
        {
            ModuleConfigList[type].CopyTo(destConfig.ModuleConfigList[type]);
        }
        /// <summary>
        /// The passed entry is the target, and the source is this configuration's slot of the same
        /// Type.
        /// </summary>
        public void CopyModuleConfigTo(ModuleConfig moduleConfig)
        {
            ModuleConfigList[moduleConfig.Type].CopyTo(moduleConfig);
        }
        /// <summary>
        /// Redoes the index chain of InitializeIOStats from the current counts without reading the
        /// database, this time over every DITypeList type, DICOUNTER included. Every slot after the
        /// first takes the previous slot's start plus its count, so slots must be handled in list
        /// order.
        /// </summary>
        public void ReCalculateFirstIndexes()
        {
            // Re-calculate the first indexes for all modules as a result of a module add or remove operation
            for (int i = 0; i < ModuleTypeList.Length; i++)
            {
                foreach (DITypes diType in ModuleConfig.DITypeList)
                {
                    // Depend on the intrinsic sizes of LogicMaster
                    // to calculate the starting system indexes. 
                    if (ModuleTypeList[i] == ModuleTypes.LogicMaster)
                    {
                        // Only ModuleTypeList[0] reaches this branch, because LogicMaster is the
                        // first entry, and that is also what keeps i - 1 in range below.
                        switch (diType)
                        {
                            case DITypes.SystemFlag:
                                ModuleConfigList[ModuleTypeList[0]].FirstIndex[diType] =
                                    ModuleConfigList[ModuleTypeList[0]].Count[DITypes.Flag];
                                break;
                            case DITypes.SystemOutputRegister:
                                ModuleConfigList[ModuleTypeList[0]].FirstIndex[diType] =
                                    ModuleConfigList[ModuleTypeList[0]].Count[DITypes.InputRegister];
                                break;
                            default:
                                ModuleConfigList[ModuleTypeList[0]].FirstIndex[diType] = 0;
                                break;
                        }
                    }
                    else
                    {
                        ModuleConfigList[ModuleTypeList[i]].FirstIndex[diType] =
                                    ModuleConfigList[ModuleTypeList[i-1]].FirstIndex[diType] +
                                    ModuleConfigList[ModuleTypeList[i-1]].Count[diType];
                    }
                }
            }
        }
        public bool HasRealTimeClock()
        {
            return (ModuleConfigList[ModuleTypes.RealTimeClock].HardwareID != 0);
        }
        public bool HasComModule()
        {
            return (ModuleConfigList[ModuleTypes.ComModule].HardwareID != 0);
        }

        /// <summary>
        /// Flag, register, key and message limits come from the base catalog row, which must be
        /// set. Input, output, analog and counter limits come from App constants. AnalogFaultFlag,
        /// DISYSFLAG, Window and any unlisted type return 0.
        /// </summary>
        public int GetMaxDICount(DITypes diType)
        {
            switch (diType)
            {
                case DITypes.Flag:
                    return Convert.ToInt32(BaseConfigRow.FlagCount);
                case DITypes.InputRegister:
                    return Convert.ToInt32(BaseConfigRow.RegisterCount);
                case DITypes.OutputRegister:
                    return Convert.ToInt32(BaseConfigRow.TmrCntrCount);
                case DITypes.DIFKEY:
                    return Convert.ToInt32(BaseConfigRow.FKeyCount);
                case DITypes.Message:
                    return Convert.ToInt32(BaseConfigRow.MessageCount);

                case DITypes.Input:
                    return App.Max_Inputs;
                case DITypes.Output:
                    return App.Max_Outputs;
                case DITypes.AnalogInRegister:
                    return App.Max_AnalogIns;
                case DITypes.AnalogOutRegister:
                    return App.Max_AnalogOuts;
                case DITypes.HSCReg:
                    return App.Max_HSCs;
                case DITypes.AnalogFaultFlag:
                case DITypes.DISYSFLAG:
                case DITypes.Window:
                    break;
            }
            return 0;
        }
        public int GetMaxNumberCharts()
        {
            // Like the two methods below, this reads BaseConfigRow directly, so a row must be
            // attached first.
            return Convert.ToInt32(BaseConfigRow.FlowchartCount); 
        }
        public int GetMaxNumberBlocks()
        {
            return Convert.ToInt32(BaseConfigRow.BlockCount);
        }
        public int GetMaxCompileSize()
        {
            return Convert.ToInt32(BaseConfigRow.MaxCompileSize);
        }
        #endregion Config Hardware Support

        #region Debug
        //-----------------------------------------------------------------------
        // Debug Support
        //-----------------------------------------------------------------------
        private void DumpModules()
        {
            // Writes one line per slot, in ModuleTypeList order, to the debug output.
            Debug.WriteLine("ModuleConfigList Dump");
            foreach (ModuleTypes type in ModuleTypeList)
                Debug.WriteLine("  " + ModuleConfigList[type].ToString());
            Debug.WriteLine("");

        }
        private void DumpCounts()
        {
            Debug.WriteLine("ModuleConfigList Count Dump");
            foreach (ModuleTypes type in ModuleTypeList)
                Debug.WriteLine("  " + ModuleConfigList[type].DumpCounts());
            Debug.WriteLine("");
        }
        
        private void DumpStarts()
        {
            Debug.WriteLine("ModuleConfigList StartIndex Dump");
            foreach (ModuleTypes type in ModuleTypeList)
                Debug.WriteLine("  " + ModuleConfigList[type].DumpStarts());
            Debug.WriteLine("");

        }
        #endregion Debug
        //-----------------------------------------------------------------------
        // Helpers
        //-----------------------------------------------------------------------
        private static byte HSC2Byte(HSC_Config hsc)
        {
            // Packs mode into bits 0-1, match into bit 2 and output into bits 3-4, the layout
            // DequeueHSCConfig reads. BothEdges, StopDisable and Toggle give 3 + 4 + 24 = 31,
            // which is 0x1f.
            return (byte)((byte)hsc.Mode + ((byte)hsc.Match << 2) + ((byte)hsc.Output << 3));
        }

        #region Class Definitions
        #region RTC_Config
        /// <summary>
        /// Clock settings. The default fault action here is Fault, whereas the Modbus default is
        /// Ignore.
        /// </summary>
        public class RTC_Config
        {
            #region Contructors
            public RTC_Config ()
            {
                Available = false;
                Locale = RunTimeLocales.UnitedStates;
                DaylightSavings = DaylightSavingsOptions.None;
                TimeZone = 0;
                FaultAction = (FaultOptions.Fault);
            }
            public RTC_Config (RTC_Config config)
            {
                Available = config.Available;
                Locale = config.Locale;
                DaylightSavings = config.DaylightSavings;
                TimeZone = config.TimeZone;
                FaultAction = config.FaultAction;
            }
            #endregion Constructors

            #region Data Members
            public RunTimeLocales Locale;
            public DaylightSavingsOptions DaylightSavings;
            public int TimeZone;
            public FaultOptions FaultAction;
            /// <summary>
            /// Not serialized and left out of Equals.
            /// </summary>
            public bool Available { get; set; }
            #endregion Data Members

            #region Methods
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                // Format item 0 is the line break, so the values are numbered from 1.
                sb.AppendFormat("Locale={1}{0}Daylight={2} T/Z={3}{0}On Fault '{4}'",
                                    Environment.NewLine, Locale, DaylightSavings, TimeZone, FaultAction);
                return sb.ToString();
            }
            #endregion Methods

            #region Operator Overrides
            /// <summary>
            /// Requires exactly the same runtime type, so an instance of a derived type never
            /// equals a base instance.
            /// </summary>
            public override bool Equals(object obj)
            {
                // Return false if the passed object is null or not the same type 
                // as the current object
                if (obj == null || GetType() != obj.GetType()) return false;

                // Only use the project data - not this session data
                return (Locale == ((RTC_Config)obj).Locale &&
                        DaylightSavings == ((RTC_Config)obj).DaylightSavings &&
                        TimeZone == ((RTC_Config)obj).TimeZone &&
                        FaultAction == ((RTC_Config)obj).FaultAction);
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            /// <summary>
            /// Two nulls are equal, a null left side differs from any object, and otherwise Equals
            /// decides, which returns false for a null right side.
            /// </summary>
            public static bool operator == (RTC_Config c1, RTC_Config c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return true;
                else if ((object)c1 == null)
                    return false;
                else
                    return (c1.Equals(c2));
            }

            /// <summary>
            /// Gives the exact opposite of == for every combination of null and non-null sides.
            /// </summary>
            public static bool operator != (RTC_Config c1, RTC_Config c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return false;
                else if ((object)c1 == null)
                    return true;
                else
                    return !(c1.Equals(c2));
            }
            #endregion Operator Overrides
        }
        #endregion RTCConfig

        #region ModbusConfig
        /// <summary>
        /// Defaults are node 1, B9600, no parity, one stop bit, read-write, watchdog 0 and fault
        /// action Ignore.
        /// </summary>
        public class ModbusConfig
        {
            #region Constructors
            public ModbusConfig ()
            {
                Available = false;
                Node = 1;
                BaudRate = BaudRates.B9600;
                Parity = ParitySettings.None;
                StopBits = StopBitsSettings.One;
                WriteMode = ModbusWriteModes.ReadWrite;
                WatchDog = 0; // 0.0
                FaultAction = FaultOptions.Ignore;
            }
            public ModbusConfig (ModbusConfig config)
            {
                Available = config.Available;
                Node = config.Node;
                BaudRate = config.BaudRate;
                Parity = config.Parity;
                StopBits = config.StopBits;
                WriteMode = config.WriteMode;
                WatchDog = config.WatchDog;
                FaultAction = config.FaultAction;
            }
            #endregion Constructors

            #region Data members
            public byte Node;
            public BaudRates BaudRate;
            public ParitySettings Parity;
            public StopBitsSettings StopBits;
            /// <summary>
            /// Held as ushort, but only its low byte is serialized. ToString shows it divided by 10
            /// as seconds, so 25 prints as 2.5sec.
            /// </summary>
            public ushort WatchDog;
            public FaultOptions FaultAction;
            public ModbusWriteModes WriteMode;
            public bool Available { get; set; }
            #endregion Data members

            #region Methods
            /// <summary>
            /// Builds the baud and parity text, then stop bits, then a second line with node,
            /// watchdog in seconds, fault action and the write-mode text.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Settings= {0},", BaudRate);
                switch (Parity)
                {
                    case ParitySettings.None:
                        sb.AppendFormat("{0}, ", Project_Resources.nanoLC_Config_Parity_None);
                        break;
                    case ParitySettings.Even:
                        sb.AppendFormat("{0}, ", Project_Resources.nanoLC_Config_Parity_Even);
                        break;
                    case ParitySettings.Odd:
                        sb.AppendFormat("{0}, ", Project_Resources.nanoLC_Config_Parity_None);
                        break;
                }
                switch (StopBits)
                {
                    case StopBitsSettings.One:
                        sb.Append(Project_Resources.nanoLC_Config_StopBits_One);
                        break;
                    case StopBitsSettings.OnePointFive:
                        sb.Append(Project_Resources.nanoLC_Config_StopBits_OnePointFive);
                        break;
                    case StopBitsSettings.Two:
                        sb.Append(Project_Resources.nanoLC_Config_Parity_None);
                        break;
                }
                string strWriteMode = string.Empty;
                switch (WriteMode)
                {
                    case ModbusWriteModes.ReadWrite:
                        strWriteMode = Project_Resources.nanoLC_Config_WriteMode_ReadWrite;
                        break;
                    case ModbusWriteModes.ReadOnly:
                        strWriteMode = Project_Resources.nanoLC_Config_WriteMode_ReadOnly;
                        break;
                    case ModbusWriteModes.RestrictedWrite:
                        strWriteMode = Project_Resources.nanoLC_Config_WriteMode_RestrictedWrite;
                        break;
                }
                sb.AppendFormat("{0}Modbus Node={1},T/O={2:f01}sec.{0}On Fault '{3}', {4}",
                                Environment.NewLine, Node,
                                (WatchDog / 10.0), FaultAction, strWriteMode);
                return sb.ToString();
            }
            #endregion Methods

            #region Operator Overrides
            // Override
            public override bool Equals(object obj)
            {
                // Return false if the passed object is null or not the same type 
                // as the current object
                if (obj == null || GetType() != obj.GetType()) return false;

                // Only use the project data - not this session data
                return (Node == ((ModbusConfig)obj).Node &&
                        Parity == ((ModbusConfig)obj).Parity &&
                        BaudRate == ((ModbusConfig)obj).BaudRate &&
                        StopBits == ((ModbusConfig)obj).StopBits &&
                        WriteMode == ((ModbusConfig)obj).WriteMode &&
                        WatchDog == ((ModbusConfig)obj).WatchDog &&
                        FaultAction == ((ModbusConfig)obj).FaultAction);
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            /// <summary>
            /// Follows the same null rules as the operators of the other nested config types.
            /// </summary>
            public static bool operator == (ModbusConfig c1, ModbusConfig c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return true;
                else if ((object)c1 == null)
                    return false;
                else
                    return (c1.Equals(c2));
            }

            public static bool operator != (ModbusConfig c1, ModbusConfig c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return false;
                else if ((object)c1 == null)
                    return true;
                else
                    return !(c1.Equals(c2));
            }
            #endregion Operator Overrides

        }
        #endregion MobusConfig

        #region EthernetConfig
        /// <summary>
        /// Defaults are BootP with zero addresses, read-write, watchdog 0 and fault action Fault;
        /// the addresses are held as 32-bit unsigned values.
        /// </summary>
        public class EthernetConfig
        {
            #region Constructors
            public EthernetConfig()
            {
                Available = false;
                IPMode = ENetModes.BootP;
                IPAddress = 0;
                SubnetMask = 0;
                Gateway = 0;
                ModbusWriteMode = ModbusWriteModes.ReadWrite;
                WatchDog = 0; // 0.0
                FaultAction = FaultOptions.Fault;
            }
            public EthernetConfig(EthernetConfig config)
            {
                Available = config.Available;
                IPMode = config.IPMode;
                IPAddress = config.IPAddress;
                SubnetMask = config.SubnetMask;
                Gateway = config.Gateway;
                ModbusWriteMode = config.ModbusWriteMode;
                WatchDog = config.WatchDog;
                FaultAction = config.FaultAction;
            }
            #endregion Constructors

            #region Data members
            public ENetModes IPMode;
            public uint IPAddress;
            public uint SubnetMask;
            public uint Gateway;
            public ModbusWriteModes ModbusWriteMode;
            public ushort WatchDog;
            public FaultOptions FaultAction;
            public bool Available { get; set; }
            #endregion Data members

            #region Operator Overrides
            // Override
            public override bool Equals(object obj)
            {
                // Return false if the passed object is null or not the same type 
                // as the current object
                if (obj == null || GetType() != obj.GetType()) return false;

                // Only use the project data - not this session data
                return (IPMode == ((EthernetConfig)obj).IPMode &&
                        IPAddress == ((EthernetConfig)obj).IPAddress &&
                        SubnetMask == ((EthernetConfig)obj).SubnetMask &&
                        Gateway == ((EthernetConfig)obj).Gateway &&
                        ModbusWriteMode == ((EthernetConfig)obj).ModbusWriteMode &&
                        WatchDog == ((EthernetConfig)obj).WatchDog &&
                        FaultAction == ((EthernetConfig)obj).FaultAction);
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            public static bool operator == (EthernetConfig c1, EthernetConfig c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return true;
                else if ((object)c1 == null)
                    return false;
                else
                    return (c1.Equals(c2));
            }

            public static bool operator != (EthernetConfig c1, EthernetConfig c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return false;
                else if ((object)c1 == null)
                    return true;
                else
                    return !(c1.Equals(c2));
            }
            #endregion Operator Overrides
        }
        #endregion EthernetConfig

        #region LocalDioConfig
        /// <summary>
        /// The default constructor sets SpiEnabled before Count, so the Count of 0 assigned there
        /// is clamped up to 1. Direction starts with all 64 bits set.
        /// </summary>
        public class LocalDioConfig
        {
            #region Contructors
            public LocalDioConfig()
            {
                Available = false;
                Enabled = false;
                SpiEnabled = true;
                SpiType = 1;
                Count = 0;
                Direction = ulong.MaxValue;
            }
            /// <summary>
            /// SpiEnabled is copied before Count, so the clamp uses the copied flag and a source
            /// count already in range passes through unchanged.
            /// </summary>
            public LocalDioConfig(LocalDioConfig config)
            {
                Available = config.Available;
                Enabled = config.Enabled;
                SpiEnabled = config.SpiEnabled;
                SpiType = config.SpiType;
                Count = config._Count;
                Direction = config.Direction;
            }
            #endregion Contructors

            #region Data Members
            private byte _Count;
            public bool Available { get; set; }
            public bool Enabled { get; set; }
            public bool SpiEnabled { get; set; }
            public byte SpiType { get; set; }
            public byte Count
            {
                get
                {
                    return _Count;
                }
                set
                {
                    // Every assignment is clamped: 1 to 8 with SPI enabled and 0 to 8 without, so
                    // 12 becomes 8. Changing SpiEnabled later does not re-clamp the stored value.
                    _Count = SpiEnabled ? (byte)Math.Max(1, Math.Min(8, (int)value)) :
                                            (byte)Math.Max(0, Math.Min(8, (int)value));
                }
            }
            public ulong Direction { get; set; }
            #endregion Data Members

            #region Methods
            /// <summary>
            /// Prints the count and Direction in hexadecimal.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0} bytes 0X{1:X}",
                                        Count, Direction);
            }
            #endregion Methods

            #region Operator Overrides
            /// <summary>
            /// Only Count and Direction take part; SpiType and the flags do not.
            /// </summary>
            public override bool Equals(object obj)
            {
                // Return false if the passed object is null or not the same type 
                // as the current object
                if (obj == null || GetType() != obj.GetType()) return false;

                // Only use the project data - not this session data
                return (Count == ((LocalDioConfig)obj).Count &&
                        Direction == ((LocalDioConfig)obj).Direction);
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            public static bool operator == (LocalDioConfig c1, LocalDioConfig c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return true;
                else if ((object)c1 == null)
                    return false;
                else
                    return (c1.Equals(c2));
            }
            public static bool operator != (LocalDioConfig c1, LocalDioConfig c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return false;
                else if ((object)c1 == null)
                    return true;
                else
                    return !(c1.Equals(c2));
            }
            #endregion Operator Overrides
        }
        #endregion LocalDioConfig

        #region AnalogConfig
        /// <summary>
        /// Defaults to Unknown mode with a scale range of 0 to 4095.
        /// </summary>
        public class AnalogConfig
        {
            #region Constructors
            public AnalogConfig ()
            {
                Mode = AnalogModes.Unknown;
                LowerScaleFactor = 0;
                UpperScaleFactor = 4095;
            }
            public AnalogConfig (AnalogConfig config)
            {
                Mode = config.Mode;
                LowerScaleFactor = config.LowerScaleFactor;
                UpperScaleFactor = config.UpperScaleFactor;
            }
            #endregion Constructors

            #region Properties
            public AnalogModes Mode { get; set; }
            /// <summary>
            /// Signed 16-bit value, serialized low byte first, as is UpperScaleFactor.
            /// </summary>
            public short LowerScaleFactor { get; set; }
            public short UpperScaleFactor { get; set; }
            #endregion Properties
            
            #region Methods
            public override string ToString()
            {
                return (string.Format("{0} [{1} - {2}]",
                                        Mode, LowerScaleFactor, UpperScaleFactor));
            }
            #endregion Methods

            #region Operator Overrides
            /// <summary>
            /// Compares the mode and both scale values.
            /// </summary>
            public override bool Equals(object obj)
            {
                // Return false if the passed object is null or not the same type 
                // as the current object
                if (obj == null || GetType() != obj.GetType()) return false;

                // Only use the project data - not this session data
                return (Mode == ((AnalogConfig)obj).Mode &&
                        LowerScaleFactor == ((AnalogConfig)obj).LowerScaleFactor &&
                        UpperScaleFactor == ((AnalogConfig)obj).UpperScaleFactor);
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public static bool operator == (AnalogConfig c1, AnalogConfig c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return true;
                else if ((object)c1 == null)
                    return false;
                else
                    return (c1.Equals(c2));
            }

            public static bool operator != (AnalogConfig c1, AnalogConfig c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return false;
                else if ((object)c1 == null)
                    return true;
                else
                    return !(c1.Equals(c2));
            }
            #endregion Operator Overrides
        }
        #endregion AnalogConfig

        #region HSCConfig
        /// <summary>
        /// The default output is Set, while a zero counter byte read from a record decodes to
        /// output None.
        /// </summary>
        public class HSC_Config
        {
            #region Constructors
            public HSC_Config()
            {
                Mode = HSCModes.Disabled;
                Match = HSCMatches.ResetContinue;
                Output = HSCOutputs.Set;
            }
            public HSC_Config(HSC_Config config)
            {
                Mode = config.Mode;
                Match = config.Match;
                Output = config.Output;
            }
            #endregion Constructors

            #region Data Members
            public HSCModes Mode;
            public HSCMatches Match;
            public HSCOutputs Output;
            #endregion Data Members
            
            #region Methods
            /// <summary>
            /// Copies all three fields into an existing object, so the destination keeps its own
            /// reference.
            /// </summary>
            public void CopyTo(HSC_Config destinationHSC)
            {
                destinationHSC.Match = Match;
                destinationHSC.Mode = Mode;
                destinationHSC.Output = Output;
            }
            #endregion Methods

            #region Operator Overrides
            public override bool Equals(object obj)
            {
                // Return false if the passed object is null or not the same type 
                // as the current object
                if (obj == null || GetType() != obj.GetType()) return false;

                // Only use the Project data = not this session data
                return (Mode == ((HSC_Config)obj).Mode &&
                        Match == ((HSC_Config)obj).Match &&
                        Output == ((HSC_Config)obj).Output);
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public static bool operator == (HSC_Config c1, HSC_Config c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return true;
                else if ((object)c1 == null)
                    return false;
                else
                    return (c1.Equals(c2));
            }

            public static bool operator != (HSC_Config c1, HSC_Config c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return false;
                else if ((object)c1 == null)
                    return true;
                else
                    return !(c1.Equals(c2));
            }
            #endregion Operator Overrides

            #region Methods
            public override string ToString()
            {
                // Prefixes the packed HSC2Byte value in hex, for example "0x1f
                // BothEdges,StopDisable,Toggle".
                return string.Format("0x{0:x} {1},{2},{3}",
                                        HSC2Byte(this),
                                        Mode, Match, Output);
            }
            #endregion Methods
        }
        #endregion HSCConfig

        #region ModuleConfig
        /// <summary>
        /// Holds one slot's hardware id, catalog strings, and a count and first index for each DI
        /// type. After construction, Count and FirstIndex hold a key for every DITypeList type.
        /// </summary>
        public class ModuleConfig
        {
            #region Data Members
            /// <summary>
            /// The seven types that IsIOCountEqual compares.
            /// </summary>
            public static List<DITypes> IOTypeList;
            /// <summary>
            /// The eleven keys of Count and FirstIndex, in the order ToString prints them.
            /// </summary>
            public static List<DITypes> DITypeList;
            private ModuleTypes _Type;
            /// <summary>
            /// A copy and its source share this object by reference.
            /// </summary>
            public ModuleConfigData ConfigData;
            public uint HardwareID;
            public string Description;
            public string ModelNumber;
            public string PartNumber;
            public SortedList<DITypes, Int32> Count;
            public SortedList<DITypes, Int32> FirstIndex;
            #endregion Data Members

            #region Constructor
            /// <summary>
            /// Runs before any instance is built, so both lists exist before the constructors size
            /// their dictionaries from DITypeList.
            /// </summary>
            static ModuleConfig()
            {
                IOTypeList = new List<DITypes>()
                {
                    DITypes.Input, 
                    DITypes.Output, 
                    DITypes.AnalogInRegister, 
                    DITypes.AnalogOutRegister, 
                    DITypes.HSCReg,
                    DITypes.SystemFlag,
                    DITypes.SystemOutputRegister
                };
                DITypeList = new List<DITypes>()
                {
                    DITypes.Input, 
                    DITypes.Flag, 
                    DITypes.Output, 
                    DITypes.AnalogInRegister, 
                    DITypes.AnalogOutRegister, 
                    DITypes.HSCReg,
                    DITypes.DICOUNTER,
                    DITypes.InputRegister, 
                    DITypes.OutputRegister,
                    DITypes.SystemFlag,
                    DITypes.SystemOutputRegister
                };

            }
            /// <summary>
            /// Starts with hardware id 0 and every count and index at zero. The strings stay null
            /// until InitializeIOStats or CopyTo sets them.
            /// </summary>
            public ModuleConfig(ModuleTypes moduleType)
            {
                _Type = moduleType;
                HardwareID = 0;
                ConfigData = null;

                Count = new SortedList<DITypes, int>(DITypeList.Count);
                FirstIndex = new SortedList<DITypes, int>(DITypeList.Count);
                foreach (DITypes diType in DITypeList)
                {
                    Count.Add(diType, 0);
                    FirstIndex.Add(diType, 0);
                }
            }
            /// <summary>
            /// Copies type, hardware id, the ConfigData reference, counts and indexes. Description,
            /// ModelNumber and PartNumber are not copied and stay null.
            /// </summary>
            public ModuleConfig(ModuleConfig config)
            {
                _Type = config._Type;
                HardwareID = config.HardwareID;
                ConfigData = config.ConfigData;

                Count = new SortedList<DITypes, int>(DITypeList.Count);
                FirstIndex = new SortedList<DITypes, int>(DITypeList.Count);
                foreach (DITypes diType in DITypeList)
                {
                    Count[diType] = config.Count[diType];
                    FirstIndex[diType] = config.FirstIndex[diType];
                }
            }
            #endregion Constructor

            #region Methods
            /// <summary>
            /// Prints the counts and then the first indexes in DITypeList order, closing the Count
            /// bracket and opening the Index bracket after the last type.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0,9}, ID={1,7}, Count=[",
                                    _Type.ToString(),
                                    HardwareID);
                for (int i = 0; i < DITypeList.Count; i++)
                {
                    if (i == (DITypeList.Count - 1))
                        sb.AppendFormat("{0,2}] Index=[",
                                        Count[DITypeList[i]]);
                    else
                        sb.AppendFormat("{0,2},",
                                        Count[DITypeList[i]]);
                }
                for (int i = 0; i < DITypeList.Count; i++)
                {
                    if (i == (DITypeList.Count - 1))
                        sb.AppendFormat("{0,2}]",
                        FirstIndex[DITypeList[i]]);
                    else
                        sb.AppendFormat("{0,2},",
                        FirstIndex[DITypeList[i]]);
                }
                return sb.ToString();
            }

            public string DumpCounts()
            {
                SortedList<DITypes, string> typeDescriptions = new SortedList<DITypes, string>()
                {
                    {DITypes.Input, "I-"},
                    {DITypes.Flag, "F-"},
                    {DITypes.Output, "O-"},
                    {DITypes.AnalogInRegister, "AI-"},
                    {DITypes.AnalogOutRegister, "AO-"},
                    {DITypes.HSCReg, "HSC-"},
                    {DITypes.InputRegister, "R-"},
                    {DITypes.OutputRegister,"TC-"},
                    {DITypes.SystemFlag, "sF-"},
                    {DITypes.SystemOutputRegister, "sR-"}
                };
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0,9}, ID={1,7}, Count=[",
                                    _Type, HardwareID);
                foreach (DITypes type in DITypeList)
                    sb.AppendFormat("{0}{1,2}, ",
                                    typeDescriptions[type], Count[type]);
                // Removes the trailing ", " before closing the bracket.
                sb.Length = sb.Length - 2;
                sb.Append("]");
                return sb.ToString();
            }

            public string DumpStarts()
            {
                SortedList<DITypes, string> typeDescriptions = new SortedList<DITypes, string>()
                {
                    {DITypes.Input, "I-"},
                    {DITypes.Flag, "F-"},
                    {DITypes.Output, "O-"},
                    {DITypes.AnalogInRegister, "AI-"},
                    {DITypes.AnalogOutRegister, "AO-"},
                    {DITypes.HSCReg, "HSC-"},
                    {DITypes.InputRegister, "R-"},
                    {DITypes.OutputRegister,"TC-"},
                    {DITypes.SystemFlag, "sF-"},
                    {DITypes.SystemOutputRegister, "sR-"}
                };
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0,9}, ID={1,7}, Start=[",
                                    _Type, HardwareID);
                foreach (DITypes type in DITypeList)
                    sb.AppendFormat("{0}{1,2}, ",
                                    typeDescriptions[type], FirstIndex[type]);
                sb.Length = sb.Length - 2;
                sb.Append("]");
                return sb.ToString();
            }

            /// <summary>
            /// Overwrites every field except ConfigData, the destination's Type included, and
            /// writes counts through the indexer so the key set stays the same.
            /// </summary>
            public void CopyTo(ModuleConfig destConfig)
            {
                destConfig._Type = Type;
                destConfig.HardwareID = HardwareID;
                destConfig.Description = Description;
                destConfig.PartNumber = PartNumber;
                destConfig.ModelNumber = ModelNumber;
                foreach (DITypes diType in DITypeList)
                {
                    destConfig.Count[diType] = Count[diType];
                    destConfig.FirstIndex[diType] = FirstIndex[diType];
                }
            }
            /// <summary>
            /// Returns at the first type whose new count is lower.
            /// </summary>
            public bool HasDeletions(ModuleConfig newConfig)
            {
                foreach (DITypes diType in DITypeList)
                {
                    if (newConfig.Count[diType] < Count[diType])
                        return true;
                }
                return false;
            }

            public bool IsIOCountEqual(ModuleConfig config)
            {
                return IsIOCountEqual(this, config);
            }
            /// <summary>
            /// Returns false at the first IOTypeList type whose counts differ; both entries must
            /// hold every one of those keys.
            /// </summary>
            public static bool IsIOCountEqual(ModuleConfig c1, ModuleConfig c2)
            {
                foreach (DITypes dt in IOTypeList)
                {
                    if (c1.Count[dt] != c2.Count[dt])
                        return false;
                }
                return true;
            }
            #endregion Methods

            #region Operator Overrides
            /// <summary>
            /// Compares type, hardware id and every DITypeList count and first index, which is
            /// stricter than IsIOCountEqual. The strings and ConfigData are ignored.
            /// </summary>
            public override bool Equals(object obj)
            {
                // Return false if the passed object is null or not the same type 
                // as the current object
                if (obj == null || GetType() != obj.GetType()) return false;
                if ((_Type != ((ModuleConfig)obj)._Type) ||
                    (HardwareID != ((ModuleConfig)obj).HardwareID))
                    return false;
                foreach (DITypes diType in DITypeList)
                {
                    if ((Count[diType] != ((ModuleConfig)obj).Count[diType]) ||
                        (FirstIndex[diType] != ((ModuleConfig)obj).FirstIndex[diType]))
                        return false;
                }
                return true;
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public static bool operator == (ModuleConfig c1, ModuleConfig c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return true;
                else if ((object)c1 == null)
                    return false;
                else
                    return (c1.Equals(c2));
            }

            public static bool operator != (ModuleConfig c1, ModuleConfig c2)
            {
                // Check for Null state.
                if ((object)c1 == null && (object)c2 == null)
                    return false;
                else if ((object)c1 == null)
                    return true;
                else
                    return !(c1.Equals(c2));
            }
            #endregion Operator Overrides

            #region Properties
            public ModuleTypes Type
            {
                [DebuggerStepThrough]
                get { return _Type; }
                // Changes the slot type without moving the entry to a different ModuleConfigList
                // key.
                set { _Type = value; }
            }
            #endregion Properties
        }
        #endregion ModuleConfig

        #region ModuleConfigData
        /// <summary>
        /// Base for per-module extra data, with its own error list. Subclasses write to and read
        /// from byte buffers and report success as a bool.
        /// </summary>
        public abstract class ModuleConfigData
        {
            #region Data Members
            public ErrorList Errors;
            #endregion

            #region Methods
            public abstract bool ToByteBuffer(List<byte> byteBuffer);
            public abstract bool FromByteBuffer(byte[] byteBuffer, int offset);
            #endregion
        }
        #endregion
        #endregion Class Definitions
    }
}
