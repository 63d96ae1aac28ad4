using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using AppUtilities;

namespace BusinessObjects
	{
	/// <summary>
	/// Data structure to encapsulate all of the parts of an ExpressionOperand.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	public class ExpressionOperand
		{
		#region Public Constants

		/// <summary>
		/// Amount of the LogicalIndex that is added to the value when the specified item has been marked as deleted.
		/// </summary>
		public const int DeletedOffset = 0x8000;

		#endregion

		#region Private Constants

		/// <summary>
		/// Token for the current date operand.
		/// </summary>
		private const string TokenCurrentDate = "Date";

		/// <summary>
		/// Token for the current time operand.
		/// </summary>
		private const string TokenCurrentTime = "Time";

		/// <summary>
		/// Token for the current day of week operand.
		/// </summary>
		private const string TokenCurrentDOW = "DOW";

		/// <summary>
		/// Token for the current day of month operand.
		/// </summary>
		private const string TokenCurrentDOM = "DOM";

		/// <summary>
		/// Token for the current day of year operand.
		/// </summary>
		private const string TokenCurrentDOY = "DOY";

		/// <summary>
		/// Prefix of a date constant token.
		/// </summary>
		private const string TokenConstantDate = "Date:";

		/// <summary>
		/// Prefix of a time constant token.
		/// </summary>
		private const string TokenConstantTime = "Time:";

		/// <summary>
		/// Prefix of a day of week constant token.
		/// </summary>
		private const string TokenConstantDOW = "DOW:";

		/// <summary>
		/// Prefix of an hours:minutes:seconds constant token.
		/// </summary>
		private const string TokenConstantHMS = "HMS:";

		/// <summary>
		/// Prefix of a seconds constant token.
		/// </summary>
		private const string TokenConstantSec = "Sec:";

		/// <summary>
		/// Number of Timer/Counter fields packed into a stored logical index.
		/// </summary>
		private const int TCFieldCount = 4;

		#endregion

		#region Public Static Fields

		/// <summary>
		/// Display strings of the parameter types.
		/// </summary>
		public static SortedList<ExpressionOperand.ParamTypes, string> ParamTypeDisplay;

		#endregion

		#region Private and Protected Member Variables

		/// <summary>
		/// List of DITypes and their attributes for rapid comparisons.  We could use the switch statement, but it is long, 
		/// takes a while to compile and can be somewhat of a performance issue when hit in large volumes of data.
		/// </summary>
		private static SortedList<DITypes, DIAttributes> _DIAttributeList = new SortedList<DITypes, DIAttributes>();
		/// <summary>
		/// Reference to current project instance.
		/// </summary>
		private Project _Project;

		/// <summary>
		/// List of current error messages.
		/// </summary>
		private ErrorList _Errors;

		/// <summary>
		/// The DataItem Type: Discrete_INput, REGister, Discrete_OUTput, TIMer, or CouNT.
		/// </summary>
		private DITypes _DiType;

		/// <summary>
		/// The DataItem sub-type.
		/// </summary>
		private DISubTypes _DiSubType;

		/// <summary>
		/// If the DataItem DiType is a TIMer or HSC, this field is the TC field associated with the operand.
		/// </summary>
		private TCFields _TCField;

		/// <summary>
		/// Offset into the array of existing Operands of the specified type.
		/// </summary>
		private int _LogicalIndex;

		/// <summary>
		/// String formatted version of the current value for constant value operands only.
		/// </summary>
		private string _Value;

		/// <summary>
		/// Minimum value allowed for integer values.
		/// </summary>
		private int _MinIntegerValue;

		/// <summary>
		/// Maximum value allowed for integer values.
		/// </summary>
		private int _MaxIntegerValue;

		/// <summary>
		/// Flags indicating which parts of a date or time comparison are ignored.
		/// </summary>
		private IgnoreFields _Ignores;

		/// <summary>
		/// Parameterization type, undefined, local (private), global, need to be mapped if part of block, or is optional.
		/// </summary>
		private ParamTypes _ParamType;

		#endregion
		#region Enumerations

		/// <summary>
		/// Bit flags that give facts about DataItem operand types
		/// </summary>
		[Flags]
		private enum DIAttributes : byte
			{
			/// <summary>
			/// No attributes.
			/// </summary>
			None = 0x0,
			/// <summary>
			/// DI is an object that is persisted to the DL205 project.
			/// </summary>
			IsRealDI = 0x01,
			/// <summary>
			/// DI is a current date/time DI.
			/// </summary>
			IsCurDateTime = 0x02,
			/// <summary>
			/// DI is has one or more value fields associated with it.
			/// </summary>
			IsValueDI = 0x04,
			/// <summary>
			/// DI is a Boolean type DI.
			/// </summary>
			IsBoolDI = 0x10,
			/// <summary>
			/// DI has multiple sub-types.
			/// </summary>
			HasSubType = 0x20,
			}

		/// <summary>
		/// Set of bit flags indicating which items in a date, time, or day of week comparison should be ignored.
		/// </summary>
		[Flags]
		public enum IgnoreFields
			{
			/// <summary>
			/// Compare everything to everything.
			/// </summary>
			None = 0x0,
			/// <summary>
			/// Ignore the Day of the Month comparison.
			/// </summary>
			Day = 0x01,
			/// <summary>
			/// Ignore the Month comparison.
			/// </summary>
			Month = 0x02,
			/// <summary>
			/// Ignore the Year comparison.
			/// </summary>
			Year = 0x04,
			/// <summary>
			/// Ignore the Hour Comparison.
			/// </summary>
			Hour = 0x10,
			/// <summary>
			/// Ignore the Minute Comparison.
			/// </summary>
			Minute = 0x20,
			/// <summary>
			/// Ignore the Second Comparison.
			/// </summary>
			Second = 0x40,

			/// <summary>
			/// Helpful grouping of bits to ignore the complete Date comparison.
			/// </summary>
			NoDate = Day | Month | Year,

			/// <summary>
			/// Helpful grouping of bits to ignore the complete Time comparison.
			/// </summary>
			NoTime = Hour | Minute | Second,
			}

		/// <summary>
		/// Parameter types: undefined, local (private), global, need to be mapped if part of block, or is optional.
		/// </summary>
		public enum ParamTypes : int
			{
			/// <summary>
			/// Parameter type is undefined.  Should never be pulled from a file, but initial value.
			/// </summary>
			None = 0,
			/// <summary>
			/// Block term has a local (private) reference.
			/// </summary>
			Local = 1,
			/// <summary>
			/// Block term has a global reference.
			/// </summary>
			Global = 2,
			/// <summary>
			/// Block term references an external DI and it must be mapped in order to use the block.
			/// </summary>
			MapRequired = 3,
			/// <summary>
			/// Block term name is optional.
			/// </summary>
			MapOptional = 4
			}

		#endregion

		#region Public Properties

		/// <summary>
		/// Get a reference to the ErrorList that is collecting all of the relevant error messages.
		/// </summary>
		public ErrorList Errors
			{
			[DebuggerStepThrough]
			get { return this._Errors; }
			}

		/// <summary>
		/// Get/set the DataItem DIType.
		/// </summary>
		public DITypes DiType
			{
			[DebuggerStepThrough]
			get { return this._DiType; }
			[DebuggerStepThrough]
			set
				{
				// Setting a current date/time type also sets its fixed sub-type. Other types leave
				// the sub-type as it was.
				this._DiType = value;
				switch (this._DiType)
					{
					case DITypes.DICURDATE: this._DiSubType = DISubTypes.Date; break;
					case DITypes.DICURTIME: this._DiSubType = DISubTypes.Time; break;
					case DITypes.DICURDOW: this._DiSubType = DISubTypes.DayOfWeek; break;
					case DITypes.DICURDOM: this._DiSubType = DISubTypes.Integer; break;
					case DITypes.DICURDOY: this._DiSubType = DISubTypes.Integer; break;
					}
				}
			}

		/// <summary>
		/// Get/set the DataItem DiSubType.
		/// </summary>
		public DISubTypes DiSubType
			{
			[DebuggerStepThrough]
			get
				{
				return this._DiSubType;
				}
			[DebuggerStepThrough]
			set
				{
				this._DiSubType = value;
				}
			}

		/// <summary>
		/// Get/set the LogicalIndex
		/// </summary>
		public int LogicalIndex
			{
			[DebuggerStepThrough]
			get { return this._LogicalIndex; }
			[DebuggerStepThrough]
			set { this._LogicalIndex = value; }
			}

		/// <summary>
		/// Get a reference to the string formatted (ready for storage in XML file) version of the value for constant types.
		/// </summary>
		public string Value
			{
			[DebuggerStepThrough]
			get { return this._Value; }
			}

		/// <summary>
		/// Get/set the Timer/Counter field identifier.
		/// </summary>
		public TCFields TCField
			{
			[DebuggerStepThrough]
			get { return this._TCField; }
			[DebuggerStepThrough]
			set { this._TCField = value; }
			}

		/// <summary>
		/// Get/set the ignore flags
		/// </summary>
		public IgnoreFields Ignores
			{
			[DebuggerStepThrough]
			get { return this._Ignores; }
			[DebuggerStepThrough]
			set { this._Ignores = value; }
			}

		/// <summary>
		/// Get/set the parameterization type, undefined, local (private), global, need to be mapped if part of block, or is optional.
		/// </summary>
		public ParamTypes ParamType
			{
			[DebuggerStepThrough]
			get { return this._ParamType; }
			[DebuggerStepThrough]
			set { this._ParamType = value; }
			}

		/// <summary>
		/// Get/set the minimum integer value that will pass validation for Integer type constant term values.
		/// </summary>
		public int MinIntegerValue
			{
			[DebuggerStepThrough]
			get { return this._MinIntegerValue; }
			[DebuggerStepThrough]
			set { this._MinIntegerValue = value; }
			}

		/// <summary>
		/// Get/set the maximum integer value that will pass validation for Integer type constant term values.
		/// </summary>
		public int MaxIntegerValue
			{
			[DebuggerStepThrough]
			get { return this._MaxIntegerValue; }
			[DebuggerStepThrough]
			set { this._MaxIntegerValue = value; }
			}

		/// <summary>
		/// Get the TagName of the current DataItem.
		/// </summary>
		public string TagName
			{
			[DebuggerStepThrough]
			get
				{
				// A deleted operand has no live data item, so the name is built from the original
				// index instead of being looked up.
				if (this.IsDeleted)
					return string.Format(FlowChart_Resources.BlockDisplay_DeletedDITagName, DataItem.MakeLogicalID(this._DiType, this.LogicalIndex - DeletedOffset));

				return this._Project.GetDataItem(this).TagName;
				}
			}

		/// <summary>
		/// Return the DiType with any mapping applied.
		/// </summary>
		public DITypes DiTypeWithTCField
			{
			[DebuggerStepThrough]
			get
				{
				switch (this._DiType)
					{
					case DITypes.DITMRCNTR:
						switch (this._TCField)
							{
							// Both TB and CV map to the CV type, so TB cannot be told apart from
							// CV once expanded.
							case TCFields.TB: return DITypes.DITIMERCV;
							case TCFields.TT: return DITypes.DITIMERTT;
							case TCFields.RC: return DITypes.DITIMERRC;
							case TCFields.DN: return DITypes.DITIMERDN;
							case TCFields.CV: return DITypes.DITIMERCV;
							}

						break;

					case DITypes.DIHSC:
						switch (this._TCField)
							{
							case TCFields.TB: return DITypes.DIHSCCV;
							case TCFields.TT: return DITypes.DIHSCTT;
							case TCFields.RC: return DITypes.DIHSCRC;
							case TCFields.DN: return DITypes.DIHSCDN;
							case TCFields.CV: return DITypes.DIHSCCV;
							}

						break;
					}

				return this._DiType;
				}
			}

		/// <summary>
		/// Return the Logical_ID of the current DataItem
		/// </summary>
		public string Logical_ID
			{
			[DebuggerStepThrough]
			get
				{
				if (this.IsDeleted || this.DiType == DITypes.DINULL)
					return string.Empty;
				// An index of -1 means the operand has not been assigned yet, and the prefix gets
				// "--1" appended.
				if (this.LogicalIndex == -1)
					return string.Format("{0}--1", App.DIPrefixLocalized[this.DiType]);

				// SFC controlled registers and sequencer flags are not persisted to the DL205Layout file
				if (this.DiType == DITypes.DIFLAG && this.LogicalIndex >= this._Project.FirstSystemFlagIndex
					|| this.DiType == DITypes.DISFCREGISTER && this.LogicalIndex >= this._Project.FirstSystemRegisterIndex)
					return DataItem.MakeLogicalID(this.DiType, this.LogicalIndex);
				
				return this._Project.GetDataItem(this).Logical_ID;
				}
			}

		/// <summary>
		/// Get the LogicalID of the current DataItem.
		/// </summary>
		public string LogicalID
			{
			[DebuggerStepThrough]
			get
				{
				// Index widths differ by type: one digit for HSC, two for most items, three for
				// flags. For example flag 7 gives "prefix-007".
				DITypes rootType = DataItem.RootType(this._DiType);
				switch (rootType)
					{
					case DITypes.DIHSC:
						return string.Format("{0}-{1:D1}", App.DIPrefixLocalized[rootType], this._LogicalIndex);

					case DITypes.DIDISCRETEINPUT:
					case DITypes.DIDISCRETEOUTPUT:
					case DITypes.DISFCFLAG:
					case DITypes.DISTAGE:
					case DITypes.DISTEP:
					case DITypes.DISFCREGISTER:
					case DITypes.DITMRCNTR:
					case DITypes.DIMESSAGE:
						return string.Format("{0}-{1:D2}", App.DIPrefixLocalized[rootType], this._LogicalIndex);

					case DITypes.DIFLAG:
						return string.Format("{0}-{1:D3}", App.DIPrefixLocalized[rootType], this._LogicalIndex);

					case DITypes.DICURDOW:
					case DITypes.DICURDOM:
					case DITypes.DICURDOY:
					case DITypes.DICONSTANT:
						break;
					}

				return string.Empty;
				}
			}

		/// <summary>
		/// Get a boolean indicator describing whether the current DataItem has been deleted or not.
		/// </summary>
		public bool IsDeleted
			{
			[DebuggerStepThrough]
			get { return this._LogicalIndex >= DeletedOffset; }
			}

		/// <summary>
		/// Get the text that is used when displaying an operand.
		/// </summary>
		public string DisplayText
			{
			[DebuggerStepThrough]
			get
				{
				if (this.DiType == DITypes.DINULL || this.LogicalIndex == -1)
					return string.Empty;

				return this._Project.GetDataItem(this).DisplayText;
				}
			}

		#endregion
		#region Constructors

		/// <summary>
		/// Static constructor used to initialize internal values.
		/// </summary>
		static ExpressionOperand()
			{
			// Initialize the list of DITypes and their attributes.
			_DIAttributeList.Add(DITypes.DINULL, DIAttributes.None);
			_DIAttributeList.Add(DITypes.DIDISCRETEINPUT, DIAttributes.IsRealDI | DIAttributes.IsBoolDI);
			_DIAttributeList.Add(DITypes.DIFLAG, DIAttributes.IsRealDI | DIAttributes.IsBoolDI);
			_DIAttributeList.Add(DITypes.DIDISCRETEOUTPUT, DIAttributes.IsRealDI | DIAttributes.IsBoolDI);
			_DIAttributeList.Add(DITypes.DISFCFLAG, DIAttributes.IsRealDI | DIAttributes.IsBoolDI);
			_DIAttributeList.Add(DITypes.DICURDATE, DIAttributes.IsCurDateTime | DIAttributes.IsValueDI);
			_DIAttributeList.Add(DITypes.DICURTIME, DIAttributes.IsCurDateTime | DIAttributes.IsValueDI);
			_DIAttributeList.Add(DITypes.DISTAGE, DIAttributes.IsRealDI | DIAttributes.IsValueDI);
			_DIAttributeList.Add(DITypes.DISTEP, DIAttributes.IsRealDI | DIAttributes.IsValueDI);
			_DIAttributeList.Add(DITypes.DIHSC, DIAttributes.IsRealDI | DIAttributes.IsValueDI);
			_DIAttributeList.Add(DITypes.DICURDOW, DIAttributes.IsCurDateTime | DIAttributes.IsValueDI);
			_DIAttributeList.Add(DITypes.DICURDOM, DIAttributes.IsCurDateTime | DIAttributes.IsValueDI);
			_DIAttributeList.Add(DITypes.DICURDOY, DIAttributes.IsCurDateTime | DIAttributes.IsValueDI);
			_DIAttributeList.Add(DITypes.DISFCREGISTER, DIAttributes.IsRealDI | DIAttributes.IsValueDI | DIAttributes.HasSubType);
			_DIAttributeList.Add(DITypes.DITMRCNTR, DIAttributes.IsRealDI | DIAttributes.IsValueDI | DIAttributes.HasSubType);
			_DIAttributeList.Add(DITypes.DICONSTANT, DIAttributes.HasSubType);
			_DIAttributeList.Add(DITypes.DIMESSAGE, DIAttributes.IsRealDI | DIAttributes.IsValueDI | DIAttributes.HasSubType);
			_DIAttributeList.Add(DITypes.DIPARAMETER, DIAttributes.None);
			_DIAttributeList.Add(DITypes.DINODE, DIAttributes.IsBoolDI);
			_DIAttributeList.Add(DITypes.DISTATUS, DIAttributes.IsValueDI);
			_DIAttributeList.Add(DITypes.DITIMERTT, DIAttributes.IsRealDI | DIAttributes.IsBoolDI | DIAttributes.HasSubType);
			_DIAttributeList.Add(DITypes.DITIMERRC, DIAttributes.IsRealDI | DIAttributes.IsBoolDI | DIAttributes.HasSubType);
			_DIAttributeList.Add(DITypes.DITIMERDN, DIAttributes.IsRealDI | DIAttributes.IsValueDI | DIAttributes.HasSubType);
			_DIAttributeList.Add(DITypes.DITIMERCV, DIAttributes.IsRealDI | DIAttributes.IsValueDI | DIAttributes.HasSubType);
			_DIAttributeList.Add(DITypes.DIHSCTT, DIAttributes.IsRealDI | DIAttributes.IsBoolDI);
			_DIAttributeList.Add(DITypes.DIHSCRC, DIAttributes.IsRealDI | DIAttributes.IsBoolDI);
			_DIAttributeList.Add(DITypes.DIHSCDN, DIAttributes.IsRealDI | DIAttributes.IsValueDI);
			_DIAttributeList.Add(DITypes.DIHSCCV, DIAttributes.IsRealDI | DIAttributes.IsValueDI);

			// Initialize the dictionary of ParamTypes and their display strings.
			// Show the the display format that the user is most likely to see.
			ParamTypeDisplay = new SortedList<ExpressionOperand.ParamTypes, string>();
			ParamTypeDisplay.Add(ParamTypes.None, "Undefined");
			ParamTypeDisplay.Add(ParamTypes.Local, "Private");
			ParamTypeDisplay.Add(ParamTypes.Global, "Global");
			ParamTypeDisplay.Add(ParamTypes.MapRequired, "Required");
			ParamTypeDisplay.Add(ParamTypes.MapOptional, "Optional");
			}

		/// <summary>
		/// Constructor that takes a reference to the owning project and the error list instance to which encountered errors are added.
		/// </summary>
		/// <param name="project">Parent project instance.</param>
		/// <param name="errors">List of current error messages.</param>
		public ExpressionOperand(Project project, ErrorList errors)
			{
			this._Project = project;
			this._Errors = errors;
			this._DiType = DITypes.DINULL;
			this._TCField = TCFields.TB;
			this._LogicalIndex = -1;
			this._Value = string.Empty;
			this._Ignores = IgnoreFields.None;
			this._ParamType = ParamTypes.None;
			}

		/// <summary>
		/// Copy constructor for copying from current to a new ExpressionOperand location.
		/// </summary>
		/// <param name="srcOperand">Source operand for copy.</param>
		public ExpressionOperand(ExpressionOperand srcOperand)
			{
			this._Project = srcOperand._Project;
			this._Errors = srcOperand._Errors;
			this._DiType = srcOperand._DiType;
			this._DiSubType = srcOperand._DiSubType;
			this._TCField = srcOperand._TCField;
			this._LogicalIndex = srcOperand._LogicalIndex;
			this._Value = srcOperand._Value;
			this._Ignores = srcOperand._Ignores;
			this._ParamType = srcOperand._ParamType;
			}

		/// <summary>
		/// Constructor to create a data item operand from a reference to a data item.
		/// </summary>
		/// <param name="project">Parent project instance.</param>
		/// <param name="diType">The DataItem Type: Discrete input, register, discrete output, timer, or counter, parameter.</param>
		/// <param name="diIndex">Offset into the array of existing Operands of the specified type.</param>
		/// <param name="paramType">Parameter type, undefined, local (private), global, need to be mapped if part of block, or is optional.</param>
		/// <param name="errors">List of current error messages.</param>
		public ExpressionOperand(Project project, DITypes diType, int diIndex, ParamTypes paramType, ErrorList errors)
			{
			this._Project = project;
			this._Errors = errors;
			this._DiType = diType;
			// New timer and HSC operands default to the DN field, and all other types to TB. The
			// parameterless constructor always uses TB.
			if (this._DiType == DITypes.DITMRCNTR || this._DiType == DITypes.DIHSC)
				this._TCField = TCFields.DN;
			else
				this._TCField = TCFields.TB;
			this._LogicalIndex = diIndex;
			this._Value = string.Empty;
			this._Ignores = IgnoreFields.None;
			this._ParamType = paramType;
			}

		#endregion

		#region Public Member Methods

		public override string ToString()
			{
			switch (this._DiType)
				{
				case DITypes.DINULL:
					return "Null DiType";

				case DITypes.DICONSTANT:
					return this.FormattedValue;
				case DITypes.DICURDATE:
					return "Current Date";
				case DITypes.DICURTIME:
					return "Current Time";
				case DITypes.DICURDOW:
					return "Current DOW";
				case DITypes.DICURDOM:
					return "Current DOM";
				case DITypes.DICURDOY:
					return "Current DOY";
				case DITypes.DITMRCNTR:
				case DITypes.DIHSC:
					DataItem dataItem = this._Project.GetDataItem(this);
					return string.Format("{0} ({1})", dataItem.ToString(), this.TCField.ToString());
				}
			return string.Format("{0}-{1}", App.DIPrefixInvariant[this._DiType], this.LogicalIndex);
			}

		/// <summary>
		/// Clear/zero the contents of this DataItem Operand.
		/// </summary>
		public void Clear()
			{
			// Clear leaves _DiSubType and _TCField unchanged.
			this._DiType = DITypes.DINULL;
			this._LogicalIndex = -1;
			this._Value = string.Empty;
			this._Ignores = ExpressionOperand.IgnoreFields.None;
			this._ParamType = ExpressionOperand.ParamTypes.None;
			}

		/// <summary>
		/// Return whether the current DITypes is an actual Sequencer DataItem type.
		/// </summary>
		/// <returns>True if the DI is a real sequencer DataItem; False otherwise.</returns>
		public bool IsRealDI()
			{
			// The _DIAttributeList indexer throws KeyNotFoundException for any DITypes that is not
			// listed in the static constructor. READDOUBLE, which ParseToken can assign, is not in
			// that list.
			return (_DIAttributeList[this._DiType] & DIAttributes.IsRealDI) == DIAttributes.IsRealDI;
			}

		/// <summary>
		/// Return whether the current ExpressionOperand is a Current DateTime DI.
		/// </summary>
		/// <returns>True if the DI is one of the current date/time types; False otherwise.</returns>
		public bool IsCurrentDateTimeDI()
			{
			return (_DIAttributeList[this._DiType] & DIAttributes.IsCurDateTime) == DIAttributes.IsCurDateTime;
			}

		/// <summary>
		/// Return whether the current DITypes has a value.
		/// </summary>
		/// <returns>True if the DI has one or more value fields; False otherwise.</returns>
		public bool IsValueDI()
			{
			return (_DIAttributeList[this._DiType] & DIAttributes.IsValueDI) == DIAttributes.IsValueDI;
			}

		/// <summary>
		/// Return whether the current DITypes is an actual Sequencer bit-type DataItem type.
		/// </summary>
		/// <returns>True if the DI is a real sequencer bit-type DataItem; False otherwise.</returns>
		public bool IsBooleanDI()
			{
			return (_DIAttributeList[this._DiType] & DIAttributes.IsBoolDI) == DIAttributes.IsBoolDI;
			}

		/// <summary>
		/// Return whether the current DITypes has sub-types.
		/// </summary>
		/// <returns>True if the DI has sub-types; False otherwise.</returns>
		public bool HasSubType()
			{
			return (_DIAttributeList[this._DiType] & DIAttributes.HasSubType) == DIAttributes.HasSubType;
			}

		/// <summary>
		/// Validate that the current DataItem entry is a well-formed DataItem.
		/// </summary>
		/// <returns>True if the DataItem is well-formed; False otherwise.</returns>
		public bool IsValid()
			{
			switch (DataItem.RootType(this._DiType))
				{
				case DITypes.DINULL:
					return false;

				case DITypes.DIDISCRETEINPUT:
				case DITypes.DIFLAG:
				case DITypes.DIDISCRETEOUTPUT:
				case DITypes.DISFCFLAG:
				case DITypes.DISTAGE:
				case DITypes.DISTEP:
				case DITypes.DIHSC:
				case DITypes.DISFCREGISTER:
				case DITypes.DITMRCNTR:
				case DITypes.DIMESSAGE:
					if (this._LogicalIndex < 0)
						return false;
					break;

				case DITypes.DICURDATE:
				case DITypes.DICURTIME:
				case DITypes.DICURDOW:
				case DITypes.DICURDOM:
				case DITypes.DICURDOY:
					break;

				case DITypes.DICONSTANT:
					switch (this._DiSubType)
						{
						case DISubTypes.Integer:
						case DISubTypes.Date:
						case DISubTypes.Time:
						case DISubTypes.DayOfWeek:
						case DISubTypes.HrsMinSec:
						case DISubTypes.MSec:
							break;
						default:
							throw new Exception("ExpressionOperand.IsValid: Invalid Operand sub-type!");
						}
					break;

				default:
					throw new Exception("Internal Error - Invalid Operand Type!");				
				}

			return true;
			}

		/// <summary>
		/// Return whether the specified bit flags are set for the current current Expression Operand.
		/// </summary>
		/// <param name="flag">Bit flag to check.</param>
		/// <returns>True if the flag is set; False otherwise.</returns>
		public bool IsIgnoreFlagSet(IgnoreFields flag)
			{
			return (this._Ignores & flag) == flag;
			}

		/// <summary>
		/// Set a default initial value for this constant, needed if type has been changed.
		/// </summary>
		public void SetDefaultValue()
			{
			switch (this._DiSubType)
				{
				case DISubTypes.Integer:
				case DISubTypes.DayOfWeek:
					this._Value = "0";
					break;

				case DISubTypes.Date:
					this._Value = "2000-01-01";
					break;

				case DISubTypes.Time:
					this._Value = "00:00:00";
					break;

				case DISubTypes.HrsMinSec:
					this._Value = "00:00:00";
					break;

				case DISubTypes.MSec:
					this._Value = "0.000";
					break;

				default:
					this._Value = string.Empty;
					break;
				}
			}

		/// <summary>
		/// Copy the entire operand from one place to another.
		/// </summary>
		/// <param name="sourceOperand">Operand to copy from.</param>
		public void Copy(ExpressionOperand sourceOperand)
			{
			this._Project = sourceOperand._Project;
			this._Errors = sourceOperand._Errors;
			this._DiType = sourceOperand._DiType;
			this._DiSubType = sourceOperand._DiSubType;
			this._TCField = sourceOperand._TCField;
			this._LogicalIndex = sourceOperand._LogicalIndex;
			this._Value = sourceOperand._Value;
			this._MinIntegerValue = sourceOperand._MinIntegerValue;
			this._MaxIntegerValue = sourceOperand._MaxIntegerValue;
			this._Ignores = sourceOperand._Ignores;
			this._ParamType = sourceOperand._ParamType;
			}

		/// <summary>
		/// Update the logical_id of the data item based on mapping information.
		/// </summary>
		/// <param name="dioo">Data Item Offset mapping info for project.</param>
		public void OffsetDataItem(DataItemOffsetObject dioo)
			{
			// See if this operand has been removed/deleted.
			if (this.IsDeleted)
				return;

			// Make a list of the new mapping offsets for each data type.
			foreach (DataItemOffsetObject.OffsetItem offsetItem in dioo.OffsetItems.Values)
				{
				DITypes diType;
				switch (offsetItem.Type)
					{
					// Offsets listed for DINODE and DISTATUS items are applied to operands of type
					// DIFLAG and DISFCREGISTER respectively.
					case DITypes.DINODE:
						diType = DITypes.DIFLAG;
						break;
					case DITypes.DISTATUS:
						diType = DITypes.DISFCREGISTER;
						break;
					default:
						diType = offsetItem.Type;
						break;
					}

				// We only care about operands that match the current offsetItem type - could be multiple offsetItems of different types.
				if (this._DiType != diType)
					continue;

				// newFirstIndex is the position where the first moved item ends up. For example,
				// with FirstItemIndex 10 and Offset -3 it is 7.
				int newFirstIndex = offsetItem.FirstItemIndex + offsetItem.Offset;

				// We have to assume that they intend to delete all of the operands.  They made the deletion in a controlled environment 
				// within a group, so we know that the pieces will fall back together on undo.
				if ((this._LogicalIndex >= newFirstIndex) && (this._LogicalIndex < offsetItem.FirstItemIndex) && 
					(offsetItem.Offset < 0) && offsetItem.DeleteOverlap)
					this.MarkAsDeleted();

				// We only care if the operand falls within the updated range from the current offset information.
				else if (this._LogicalIndex >= offsetItem.FirstItemIndex && this._LogicalIndex <= offsetItem.LastItemIndex)
					{
					// Before we update the offset, we need to make sure that there is no sub-type mismatch problem.
					//  I.e. if we are moving an item onto an item of a different sub-type, we need to check whether other
					//  operands refer to the target item - because they depend on the sub-type of the "old" item.
					if ((diType == DITypes.DISFCREGISTER) || (diType == DITypes.DITMRCNTR))
						{
						DataItem originalDI = this._Project.GetDataItem(diType, this._LogicalIndex);
						Debug.Assert(originalDI != null, "originalDI != null");
						DataItem offsetDI = this._Project.GetDataItem(diType, this._LogicalIndex + offsetItem.Offset);
						Debug.Assert(offsetDI != null, "offsetDI != null");
						if (originalDI.SubType != offsetDI.SubType)
							{
							DataRow[] referencingRows = this._Project.XRef.GetReferences(offsetDI);
							// When the target slot is still referenced, this operand is marked
							// deleted and the method returns at once, without processing any
							// further offset items.
							if (referencingRows.Length > 0)
								{
								this.MarkAsDeleted();
								return;
								}

							// If we get to this point the new DataItem is a "free" item, so it is OK to update the values.
							this._Project.DataItemColumnEventsEnable = false;
							if (offsetDI.SubType == DISubTypes.Undefined)
								offsetDI.InitialValue = originalDI.InitialValue;
							offsetDI.SetSubType(originalDI.SubType);
							this._Project.DataItemColumnEventsEnable = true;
							}

						this._LogicalIndex += offsetItem.Offset;
						}

					// No sub-type cleanup is needed for the other types, so the update can just take place.
					else
						{
						this._LogicalIndex += offsetItem.Offset;
						}
					}
				}
			}

		/// <summary>
		/// Update the data item reference to map to a different data item reference (defined in ParamMapping param.
		/// </summary>
		/// <param name="paramMap">Parameter reference mapping info.</param>
		public void MapDataItem( ParamMapping paramMap )
			{
			}

		/// <summary>
		/// Set the minimum and maximum integer values that will pass validation for Integer constant values.
		/// </summary>
		/// <param name="minValue">Minimum allowable value.</param>
		/// <param name="maxValue">Maximum allowable value.</param>
		public void SetIntegerRange(int minValue, int maxValue)
			{
			this._MinIntegerValue = minValue;
			this._MaxIntegerValue = maxValue;
			}

		/// <summary>
		/// Mark the current DataItem as deleted by incrementing the LogicalID by the DeletedOffset.
		/// </summary>
		public void MarkAsDeleted()
			{
			// Adding DeletedOffset keeps the original index recoverable, as LogicalIndex -
			// DeletedOffset, for display in TagName. Calling this twice adds the offset twice.
			this._LogicalIndex += DeletedOffset;
			this._DiSubType = DISubTypes.Deleted;
			}

		/// <summary>
		/// Convert an operand DITypes from the expanded individual TIMER/HSC DITypes back to the root type + TC field.
		/// </summary>
		public void TranslateDiTypeToTCField()
			{
			switch (this._DiType)
				{
				case DITypes.DITIMERRC:
					this._DiType = DITypes.DITMRCNTR;
					this._TCField = TCFields.RC;
					break;
				case DITypes.DITIMERTT:
					this._DiType = DITypes.DITMRCNTR;
					this._TCField = TCFields.TT;
					break;
				case DITypes.DITIMERCV:
					this._DiType = DITypes.DITMRCNTR;
					this._TCField = TCFields.CV;
					break;
				case DITypes.DITIMERDN:
					this._DiType = DITypes.DITMRCNTR;
					this._TCField = TCFields.DN;
					break;

				case DITypes.DIHSCRC:
					this._DiType = DITypes.DIHSC;
					this._TCField = TCFields.RC;
					break;
				case DITypes.DIHSCTT:
					this._DiType = DITypes.DIHSC;
					this._TCField = TCFields.TT;
					break;
				case DITypes.DIHSCCV:
					this._DiType = DITypes.DIHSC;
					this._TCField = TCFields.CV;
					break;
				case DITypes.DIHSCDN:
					this._DiType = DITypes.DIHSC;
					this._TCField = TCFields.DN;
					break;

				default:
					this._TCField = TCFields.TB;
					break;
				}
			}

		/// <summary>
		/// Convert TIMER/HSC DITypes + TC field into the expanded individual DITypes.
		/// </summary>
		public void TranslateTCFieldToDiType()
			{
			switch (this._DiType)
				{
				case DITypes.DITMRCNTR:
					switch (this._TCField)
						{
						case TCFields.RC: this._DiType = DITypes.DITIMERRC; break;
						case TCFields.TT: this._DiType = DITypes.DITIMERTT; break;
						case TCFields.CV: this._DiType = DITypes.DITIMERCV; break;
						case TCFields.DN: this._DiType = DITypes.DITIMERDN; break;
						}
					return;

				case DITypes.DIHSC:
					switch (this._TCField)
						{
						case TCFields.RC: this._DiType = DITypes.DIHSCRC; break;
						case TCFields.TT: this._DiType = DITypes.DIHSCTT; break;
						case TCFields.CV: this._DiType = DITypes.DIHSCCV; break;
						case TCFields.DN: this._DiType = DITypes.DIHSCDN; break;
						}
					return;
				}
			}

		#endregion

		#region Public Static Methods

		/// <summary>
		/// Compare two expression operands first based on parameter types and then on names.
		/// </summary>
		/// <param name="operand1">Operand 1 for comparison.</param>
		/// <param name="operand2">Operand 2 for comparison.</param>
		/// <returns>-1 if operand1 goes before 2; +1 if operand2 goes before 1; 0 if they are the same.</returns>
		public static int CompareByLocalAndToken(ExpressionOperand operand1, ExpressionOperand operand2)
			{
			if (operand1 == null)
				return operand2 == null ? 0 : -1;
			if (operand2 == null)
				return 1;

			if (operand1.ParamType != operand2.ParamType)
				return operand1.ParamType < operand2.ParamType ? -1 : 1;
			// Operands are ordered by ParamType first, following the enum's numeric order, and
			// then by an ordinal-style compare of their tokens.
			return string.Compare(operand1.GetToken(), operand2.GetToken());
			}

		/// <summary>
		/// Compare two expression operands based on their Logical_IDs.
		/// </summary>
		/// <param name="operand1">Operand 1 for comparison.</param>
		/// <param name="operand2">Operand 2 for comparison.</param>
		/// <returns>-1 if operand1 goes before 2; +1 if operand2 goes before 1; 0 if they are the same.</returns>
		public static int CompareByLID(ExpressionOperand operand1, ExpressionOperand operand2)
			{
			if (operand1 == null)
				return operand2 == null ? 0 : -1;
			if (operand2 == null)
				return 1;

			return string.Compare(operand1.Logical_ID, operand2.Logical_ID);
			}

		#endregion

		#region Helper Methods
		/// <summary>
		/// Get a reference to the string formatted (ready for grid display) version of the value for constant types.
		/// </summary>
		/// <value>Value of the operand in Target PLC format expressed as a string.</value>
		/// <exception cref="System.Exception">Thrown if the DIType is not DITypes.DICONSTANT.</exception>
		/// <exception cref="System.Exception">Thrown if the DiSubType is not one of the valid CONSTANT sub-types.</exception>
		public string FormattedValue
			{
			get
				{
				Debug.Assert(this._DiType == DITypes.DICONSTANT, "_DiType != DITypes.DICONSTANT");
				if (this._DiType != DITypes.DICONSTANT)
					throw new Exception(string.Format("ExpressionOperand.FormattedValue.Get - DIType={0}, DIConstant type requried.", this._DiType));

				string s;

				// This condition can never be true, because the check above has already thrown.
				if (this._DiType != DITypes.DICONSTANT)
					s = "-- not a constant --";
				else if (this._Value.Length == 0)
					s = string.Empty;
				else
					switch (this._DiSubType)
						{
						case DISubTypes.Integer:
							s = this._Value;
							break;

						case DISubTypes.Date:
							DateTime parsedDateTime;
							if (!DateTime.TryParseExact(this._Value, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out parsedDateTime))
								throw new Exception("ExpressionOperand.FormattedValue - Invalid Date constant in Operand!");
							// Dates are stored as "yyyy-MM-dd" but displayed in the current
							// culture's short date format.
							s = parsedDateTime.ToString("d");
							break;

						case DISubTypes.Time:
							if (!DateTime.TryParseExact(this._Value, "HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out parsedDateTime))
								throw new Exception("ExpressionOperand.FormattedValue - Invalid Time constant in Operand!");
							// DateTime formatters are inconsistent, so just hard code the stuff we need, I guess
							s = parsedDateTime.ToString("HH:mm:ss");
							break;

						case DISubTypes.DayOfWeek:
							// A stored day-of-week value outside 0-6 throws here, before it can
							// index into DayNames. DayNames begins with Sunday.
							if (!ParseAndLimitCheckInteger(this._Value, 0, 6))
								throw new Exception("ExpressionOperand.FormattedValue - Invalid DayOfWeek constant in Operand!");
							int i = int.Parse(this._Value, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo);
							string[] DayNames = DateTimeFormatInfo.CurrentInfo.DayNames;
							s = DayNames[i];
							break;

						case DISubTypes.HrsMinSec:
							s = this._Value;
							break;

						case DISubTypes.MSec:
							s = this._Value;
							break;

						default:
							Debug.Assert(false, "ExpressionOperand.FormattedValue.Get - Invalid sub-type found in Constant operand!");
							throw new Exception(string.Format("ExpressionOperand.FormattedValue.Get - Invalid sub-type {0} found in Constant operand!", this._DiSubType));
						}

				return s;
				}

			set
				{
				Debug.Assert(this._DiType == DITypes.DICONSTANT, "_DiType != DITypes.DICONSTANT");
				if (this._DiType != DITypes.DICONSTANT)
					throw new Exception(string.Format("ExpressionOperand.FormattedValue.Set - DIType={0}, DIConstant type requried.", this._DiType));

				int i = 0;
				DateTime parsedDateTime;
				double parsedDouble;
				bool err = false;
				// Lowercasing comes first so that the prefix checks only need lowercase forms.
				// This also means the 'O' test in the octal branch can never match.
				value = value.ToLower();

				switch (this._DiSubType)
					{
					case DISubTypes.Integer:
						double maxIntValue;

						if (value.StartsWith("0x"))
							{
							if (!int.TryParse(value.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.InvariantInfo, out i))
								{
								err = true;
								this._Errors.Add(FlowChart_Resources.BlockEditError_InvalidHexFormat);
								}
							}
						else if (value.StartsWith("0") || value.StartsWith("O") || value.StartsWith("o"))
							{
							string tokenVal = value.Substring(1);
							for (int n = 0; n < tokenVal.Length; n++)
								{
								char c = tokenVal[n];
								// Each digit shifts in three bits, and long input overflows int
								// without being detected.
								i <<= 3;
								if (c < '0' || c > '7')
									{
									err = true;
									this._Errors.Add(FlowChart_Resources.BlockEditError_InvalidOctalFormat);
									break;
									}
								else
									i += c - '0';
								}
							}
						else if (value.StartsWith("c"))
							{
							string tokenVal = value.Substring(1);
							for (int n = 0; n < tokenVal.Length; n++)
								{
								char c = tokenVal[n];
								i <<= 3;
								// After "c", each character stands for one octal digit given by
								// its position in this string. For example "cr" gives 1 and "cgw"
								// gives 2*8 + 7 = 23.
								int j = "-rgybptw".IndexOf(c);
								if (j < 0)
									{
									err = true;
									this._Errors.Add(FlowChart_Resources.BlockEditError_InvalidOctalFormat);
									break;
									}

								i += j;
								}
							}
						else
							{
							if (!int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out i))
								{
								err = true;
								this._Errors.Add(FlowChart_Resources.BlockEditError_InvalidIntegerFormat);
								}
							}

						// The range check only runs when parsing succeeded. A failed parse or a
						// value out of range leaves _Value unchanged and only adds an error.
						if (!err)
							{
							if (i < this._MinIntegerValue || i > this._MaxIntegerValue)
								this._Errors.Add(string.Format(FlowChart_Resources.BlockEditError_InvalidIntegerValue, this._MinIntegerValue, this._MaxIntegerValue));
							else
								{
								this._Value = string.Format("{0}", i);
								}
							}
						break;

					case DISubTypes.Date:
						// Dates are read in the user's UI culture but stored as "yyyy-MM-dd", so
						// the stored form does not depend on culture.
						if (!DateTime.TryParse(value, CultureInfo.CurrentUICulture, System.Globalization.DateTimeStyles.None, out parsedDateTime))
							this._Errors.Add(FlowChart_Resources.BlockEditError_InvalidDate);
						else
							this._Value = parsedDateTime.ToString("yyyy-MM-dd");
						break;

					case DISubTypes.Time:
						if (!DateTime.TryParse(value, DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out parsedDateTime))
							this._Errors.Add(FlowChart_Resources.BlockEditError_InvalidTime);
						else
							this._Value = parsedDateTime.ToString("HH:mm:ss");
						break;

					case DISubTypes.DayOfWeek:
						if (!int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out i) ||
							i < 0 || i > 6)
							this._Errors.Add(FlowChart_Resources.BlockEditError_InvalidDOW);
						else
							this._Value = string.Format("{0}", i);
						break;

					case DISubTypes.HrsMinSec:
						if (!ParseAndFormatHMS(value, ref this._Value))
							this._Errors.Add(string.Format(App.RichTextFormat(FlowChart_Resources.BlockEditError_InvalidHMSDuration)));
						break;

					case DISubTypes.MSec:
						// The limit is App.Max_IntValue scaled down by 1000, because the value is
						// later stored as a whole number of milliseconds.
						maxIntValue = App.Max_IntValue / 1000.0;
						// Empty input passes the checks but leaves _Value unchanged, because the
						// value is only written in the final branch.
						if (value.Length == 0)
							{
							parsedDouble = 0;
							}
						else if (!double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out parsedDouble))
							{
							this._Errors.Add(FlowChart_Resources.BlockEditError_InvalidSecDurationFormat);
							}
						else if (parsedDouble < 0 || parsedDouble > maxIntValue)
							{
							this._Errors.Add(string.Format(FlowChart_Resources.BlockEditError_InvalidSecDurationValue, maxIntValue));
							}
						else
							{
							// The value is stored with exactly three decimals in the invariant
							// culture, so 1.5 becomes "1.500".
							this._Value = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "{0:F3}", parsedDouble);
							}
						break;

					default:
						Debug.Assert(false, "ExpressionOperand.FormattedValue.Set - Invalid sub-type found in Constant operand!");
						throw new Exception(string.Format("ExpressionOperand.FormattedValue.Set - Invalid sub-type {0} found in Constant operand!", this._DiSubType));
					}
				}
			}

		/// <summary>
		/// Try to parse the token into the Operand structure, but catch and return any exception condition as a FALSE result.
		/// </summary>
		/// <param name="token">Token to be parsed.</param>
		/// <returns>True if token was correctly parsed; False otherwise - errors added to Errors collection.</returns>
		public bool TryParseToken(string token)
			{
			try
				{
				this.ParseToken(token);
				}
			catch (Exception ex)
				{
				this._Errors.Add(ex.Message);
				return false;
				}

			return true;
			}

		/// <summary>
		/// Parse the token into the Operand structure.
		/// </summary>
		/// <param name="token">Token to be parsed.</param>
		public void ParseToken(string token)
			{
			// String.Trim returns a new string, so this call leaves the token unchanged. Leading
			// or trailing spaces reach the checks below as they are.
			token.Trim();
			// An empty token only trips this assert in debug builds. In release builds token[0]
			// then throws IndexOutOfRangeException, and TryParseToken turns that into an error
			// message.
			Debug.Assert(token.Length > 0, "token.Length > 0");

			// '$' marks a reference to a data item given as a hex number. Every other token is
			// either a fixed keyword or a constant, and the order of the checks below matters.
			// "Date" and "Time" are compared for equality before the "Date:" and "Time:" prefix
			// checks. A token containing "." is only taken as a double after every prefixed form
			// has been ruled out.
			if (token[0] == '$')
				{
				int parsedToken;
				bool parseResult = int.TryParse(token.Substring(1), System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.InvariantInfo, out parsedToken);
				Debug.Assert(parseResult, "parseResult == true");

				this._DiSubType = DISubTypes.None;
				// Bits 20-27 of the stored token hold the DITypes value and bits 0-19 hold the
				// index. For example 0x0320000A gives type 0x32 and index 10.
				this._DiType = (DITypes)((parsedToken & 0x0FF00000) >> 20);
				this._LogicalIndex = parsedToken & 0x000FFFFF;
				// An index at or above DeletedOffset (0x8000) means the item was marked deleted.
				// Such an index is not looked up in the project, because no data item exists at
				// that number.
				if (this._LogicalIndex < DeletedOffset)
					{
					// We need to retrieve the sub-type of the token from the Project UID lookup table.
					DataItem dataItem;
					switch (this._DiType)
						{
						case DITypes.DIDISCRETEOUTPUT:
							dataItem = this._Project.GetDataItem(this._DiType, this._LogicalIndex);
							Debug.Assert(dataItem != null, "dataItem != null");
							this._DiSubType = dataItem.SubType;
							break;

						case DITypes.DISFCREGISTER:
						case DITypes.DITIMERTT:
						case DITypes.DITIMERRC:
						case DITypes.DITIMERDN:
						case DITypes.DITIMERCV:
						case DITypes.DIHSCTT:
						case DITypes.DIHSCRC:
						case DITypes.DIHSCDN:
						case DITypes.DIHSCCV:
							dataItem = this._Project.GetDataItem(this._DiType, this._LogicalIndex);
							Debug.Assert(dataItem != null, "dataItem != null");
							this._DiSubType = dataItem.SubType;
							break;

						case DITypes.DITMRCNTR:
							this._DiType = DITypes.DITMRCNTR;
							// For a timer the stored index packs the item number and the field
							// together as index * TCFieldCount + field slot. Here the slot is
							// shifted up by one before casting to TCFields. With a stored 13 this
							// gives field (13 % 4) + 1 = 2 and item 3.
							this._TCField = (TCFields)((this._LogicalIndex % TCFieldCount) + 1);
							this._LogicalIndex /= TCFieldCount;
							dataItem = this._Project.GetDataItem(this._DiType, this._LogicalIndex);
							Debug.Assert(dataItem != null, "dataItem != null");
							this._DiSubType = dataItem.SubType;
							break;

						case DITypes.DIHSC:
							this._DiType = DITypes.DIHSC;
							this._DiType = DITypes.DIHSC;
							// The HSC branch casts the remainder without the +1 used for timers,
							// so the two types map slots to TCFields differently. Keep this in
							// step with whatever wrote the packed index.
							this._TCField = (TCFields)(this._LogicalIndex % TCFieldCount);
							this._LogicalIndex /= TCFieldCount;
							dataItem = this._Project.GetDataItem(this._DiType, this._LogicalIndex);
							Debug.Assert(dataItem != null, "dataItem != null");
							this._DiSubType = dataItem.SubType;
							break;

						case DITypes.DIMESSAGE:
							dataItem = this._Project.GetDataItem(this._DiType, this._LogicalIndex);
							Debug.Assert(dataItem != null, "dataItem != null");
							this._DiSubType = dataItem.SubType;
							break;

						case DITypes.DICURDATE:
							break;
						case DITypes.DICURTIME:
							break;
						case DITypes.DICURDOW:
							break;
						case DITypes.DICURDOM:
							break;
						case DITypes.DICURDOY:
							break;
						case DITypes.DIPARAMETER:
							break;
						case DITypes.DINULL:
							break;
						case DITypes.DIDISCRETEINPUT:
							break;
						case DITypes.DINODE:
							break;
						case DITypes.DIFLAG:
							break;
						case DITypes.DISTEP:
							break;
						case DITypes.DISTATUS:
							break;
						case DITypes.DISFCFLAG:
							break;
						}
					}
				else
					{
					// See if this is a deleted ITEM and mark it as deleted.
					this._DiSubType = DISubTypes.Deleted;

					// TC items are different - they need to be unwrapped using the number of TC fields to get the correct index
					if (this._DiType == DITypes.DITMRCNTR)
						{
						// The deleted offset has to come off before unpacking and go back on
						// afterwards. Otherwise the modulo and the division would act on 0x8000 as
						// well, and IsDeleted would no longer hold.
						this._LogicalIndex -= DeletedOffset;
						// This timer path uses no +1, unlike the timer path above it for live
						// items.
						this._TCField = (TCFields)(this._LogicalIndex % TCFieldCount);
						this._LogicalIndex /= TCFieldCount;
						this._LogicalIndex += DeletedOffset;
						}
					}
				}
			else if (token == TokenCurrentDate)
				{
				this._DiType = DITypes.DICURDATE;
				this._DiSubType = DISubTypes.Date;
				}
			else if (token == TokenCurrentTime)
				{
				this._DiType = DITypes.DICURTIME;
				this._DiSubType = DISubTypes.Time;
				}
			else if (token == TokenCurrentDOW)
				{
				this._DiType = DITypes.DICURDOW;
				this._DiSubType = DISubTypes.DayOfWeek;
				}
			else if (token == TokenCurrentDOM)
				{
				this._DiType = DITypes.DICURDOM;
				this._DiSubType = DISubTypes.Integer;
				}
			else if (token == TokenCurrentDOY)
				{
				this._DiType = DITypes.DICURDOY;
				this._DiSubType = DISubTypes.Integer;
				}
			else if (token.StartsWith(TokenConstantDate))
				{
				bool parseResult = this.ParseAndCheckDateToken(token, ref this._Value);
				Debug.Assert(parseResult, "parseResult == true");
				this._DiType = DITypes.DICONSTANT;
				this._DiSubType = DISubTypes.Date;
				}
			else if (token.StartsWith(TokenConstantTime))
				{
				bool parseResult = this.ParseAndCheckTimeToken(token, ref this._Value);
				Debug.Assert(parseResult, "parseResult == true");
				this._DiType = DITypes.DICONSTANT;
				this._DiSubType = DISubTypes.Time;
				}
			else if (token.StartsWith(TokenConstantDOW))
				{
				// The stored day-of-week token is always "DOW:" followed by a single digit, 0 to
				// 6.
				Debug.Assert(token.Length == 5, "token.Length == 5");
				bool parseResult = ParseAndLimitCheckInteger(token.Substring(4), 0, 6);
				Debug.Assert(parseResult, "parseResult == true");
				this._DiType = DITypes.DICONSTANT;
				this._DiSubType = DISubTypes.DayOfWeek;
				this._Value = token.Substring(TokenConstantDOW.Length); ;
				}
			else if (token.StartsWith(TokenConstantHMS))
				{
				// The stored HMS token is "HMS:" plus "HH:mm:ss", 12 characters in all.
				Debug.Assert(token.Length == 12, "token.Length == 12");
				bool parseResult = ParseAndFormatHMS(token.Substring(TokenConstantHMS.Length), ref this._Value);
				Debug.Assert(parseResult, "parseResult == true");
				this._DiType = DITypes.DICONSTANT;
				this._DiSubType = DISubTypes.HrsMinSec;
				}
			else if (token.StartsWith(TokenConstantSec))
				{
				double parsedDouble;
				bool parseResult = double.TryParse(token.Substring(4), System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out parsedDouble);
				Debug.Assert(parseResult, "parseResult == true");
				this._DiType = DITypes.DICONSTANT;
				this._DiSubType = DISubTypes.MSec;
				this._Value = token.Substring(TokenConstantSec.Length);
				}
			else if (token.Contains("."))
				{
				double parsedDouble;
				bool parseResult = double.TryParse(token, System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out parsedDouble);
				Debug.Assert(parseResult, "parseResult == true");
				// A token containing "." becomes READDOUBLE. GetToken has no case for that type
				// and throws on it.
				this._DiType = DITypes.DIFIXEDDOUBLE;
				this._Value = token;
				}
			else
				{
				int parsedToken;
				bool parseResult = int.TryParse(token, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out parsedToken);
				Debug.Assert(parseResult, "parseResult == true");
				this._DiType = DITypes.DICONSTANT;
				this._DiSubType = DISubTypes.Integer;
				this._Value = token;
				}
			}

		/// <summary>
		/// This is a reverse function of Parse above.  This converts the current data described by the 
		/// operand data to it's serialized/parsable token form for storage to a file or memory.
		/// </summary>
		/// <returns>Token form of operand - for saving to disk or memory stream.</returns>
		public string GetToken()
			{
			switch (this._DiType)
				{
				case DITypes.DINULL:
					return string.Empty;

				case DITypes.DIDISCRETEINPUT:
				case DITypes.DIFLAG:
				case DITypes.DIDISCRETEOUTPUT:
				case DITypes.DISFCFLAG:
				case DITypes.DISTAGE:
				case DITypes.DISTEP:
				case DITypes.DISFCREGISTER:
				case DITypes.DIMESSAGE:
					// "$3" followed by seven hex digits holds (type << 20) + index. For example
					// DIREGISTER with index 10 and type value 0x32 gives "$332000A". ParseToken
					// reads this back by masking with 0x0FF00000 and 0x000FFFFF.
					return string.Format("$3{0:X7}", ((int)this._DiType << 20) + this._LogicalIndex);

				case DITypes.DITIMERTT:
				case DITypes.DITIMERRC:
				case DITypes.DITIMERDN:
				case DITypes.DITIMERCV:
				case DITypes.DIHSCTT:
				case DITypes.DIHSCRC:
				case DITypes.DIHSCDN:
				case DITypes.DIHSCCV:
					return string.Format("$3{0:X7}", ((int)this._DiType << 20) + this._LogicalIndex);

				case DITypes.DITMRCNTR:
					switch (this._TCField)
						{
						// Each timer field has its own fixed type code in bits 20-27 (0x70 to
						// 0x73), with the raw item index below it. This is the expanded per-field
						// form, not the index * 4 packing that ParseToken unwraps for DITIMER.
						case TCFields.TT:
							return string.Format("$3{0:X7}", 0x07000000 + this._LogicalIndex);
						case TCFields.RC:
							return string.Format("$3{0:X7}", 0x07100000 + this._LogicalIndex);
						case TCFields.DN:
							return string.Format("$3{0:X7}", 0x07200000 + this._LogicalIndex);
						case TCFields.CV:
							return string.Format("$3{0:X7}", 0x07300000 + this._LogicalIndex);
						default:
							Debug.Fail("Invalid T/C field type.");
							throw new Exception("Invalid T/C field type.");
						}

				case DITypes.DIHSC:
					switch (this.TCField)
						{
						// HSC fields use the type codes 0x74 to 0x77 with the raw index. Changing
						// these constants breaks tokens that have already been stored.
						case TCFields.TT:
							return string.Format("$3{0:X7}", 0x07400000 + this._LogicalIndex);
						case TCFields.RC:
							return string.Format("$3{0:X7}", 0x07500000 + this._LogicalIndex);
						case TCFields.DN:
							return string.Format("$3{0:X7}", 0x07600000 + this._LogicalIndex);
						case TCFields.CV:
							return string.Format("$3{0:X7}", 0x07700000 + this._LogicalIndex);
						default:
							Debug.Fail("Invalid HSC field type.");
							throw new Exception("Invalid HSC field type.");
						}

				case DITypes.DICURDATE:
					return TokenCurrentDate;

				case DITypes.DICURTIME:
					return TokenCurrentTime;

				case DITypes.DICURDOW:
					return TokenCurrentDOW;

				case DITypes.DICURDOM:
					return TokenCurrentDOM;

				case DITypes.DICURDOY:
					return TokenCurrentDOY;

				case DITypes.DICONSTANT:
					switch (this.DiSubType)
						{
						case DISubTypes.Integer:
							return this._Value;

						// The token is "Date:yyyy-MM-dd" plus three y/n ignore flags in Year,
						// Month, Day order, 18 characters in all. ParseAndCheckDateToken expects
						// the same length and positions. The Substring offsets assume _Value is
						// exactly "yyyy-MM-dd".
						case DISubTypes.Date:
							StringBuilder dateStr = new StringBuilder(10);
							dateStr.Append(TokenConstantDate);
							dateStr.Append(this.Value.Substring(0, 4));
							dateStr.Append('-');
							dateStr.Append(this.Value.Substring(5, 2));
							dateStr.Append('-');
							dateStr.Append(this.Value.Substring(8, 2));
							dateStr.Append(this.IsIgnoreFlagSet(IgnoreFields.Year) ? "y" : "n");
							dateStr.Append(this.IsIgnoreFlagSet(IgnoreFields.Month) ? "y" : "n");
							dateStr.Append(this.IsIgnoreFlagSet(IgnoreFields.Day) ? "y" : "n");
							return dateStr.ToString();

						// The token is "Time:HH:mm:ss" plus y/n flags in Hour, Minute, Second
						// order, 16 characters in all, as ParseAndCheckTimeToken expects.
						case DISubTypes.Time:
							StringBuilder timeStr = new StringBuilder(8);
							timeStr.Append(TokenConstantTime);
							timeStr.Append(this.Value.Substring(0, 2));
							timeStr.Append(':');
							timeStr.Append(this.Value.Substring(3, 2));
							timeStr.Append(':');
							timeStr.Append(this.Value.Substring(6, 2));
							timeStr.Append(this.IsIgnoreFlagSet(IgnoreFields.Hour) ? "y" : "n");
							timeStr.Append(this.IsIgnoreFlagSet(IgnoreFields.Minute) ? "y" : "n");
							timeStr.Append(this.IsIgnoreFlagSet(IgnoreFields.Second) ? "y" : "n");
							return timeStr.ToString();

						case DISubTypes.DayOfWeek:
							return TokenConstantDOW + this._Value;

						case DISubTypes.HrsMinSec:
							return TokenConstantHMS + this._Value;

						case DISubTypes.MSec:
							return TokenConstantSec + this._Value;

						default:
							throw new Exception("ExpressionOperand.GetToken: Invalid subtype in DICONSTANT operand!");
						}

				default:
					throw new Exception("ExpressionOperand.GetToken: Invalid type of operand!");
				}
			}

		/// <summary>
		/// Get the useful value of the constant's value field.
		/// </summary>
		/// <returns>The useful value of the constant operand.</returns>
		/// <exception cref="System.Exception">Thrown if the constant type is not Integer.</exception>
		public int GetIntegerValue()
			{
			Debug.Assert(this._DiType == DITypes.DICONSTANT && this._DiSubType == DISubTypes.Integer, "_DiType == DITypes.DICONSTANT && _DiSubType == DISubTypes.Integer");

			int iValue = 0;

			if (!int.TryParse(this._Value, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out iValue))
				throw new Exception(string.Format("ExpressionOperand.GetIntegerValue - Error while converting value to integer!"));

			return iValue;
			}

		/// <summary>
		/// Get the useful value of the constant's value field.
		/// </summary>
		/// <returns>The useful value of the constant operand.</returns>
		/// <exception cref="System.Exception">Thrown if the constant type is not DayOfWeek.</exception>
		public int GetDayOfWeekValue()
			{
			Debug.Assert(this._DiType == DITypes.DICONSTANT && this._DiSubType == DISubTypes.DayOfWeek, "_DiType == DITypes.DICONSTANT && _DiSubType == DISubTypes.DayOfWeek");

			if (this._Value.Length == 0)
				return -1;

			int iValue = 0;

			if (!int.TryParse(this._Value, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out iValue))
				throw new Exception(string.Format("ExpressionOperand.GetDayOfWeekValue - Error while converting FormattedValue to integer!"));

			return iValue;
			}

		/// <summary>
		/// Get the useful value of the constant's value field.
		/// </summary>
		/// <returns>The useful value of the constant operand.</returns>
		/// <exception cref="System.Exception">Thrown if the constant type is not Date or Time.</exception>
		public DateTime GetDateTimeValue()
			{
			Debug.Assert(this._DiType == DITypes.DICONSTANT && (this._DiSubType == DISubTypes.Date || this._DiSubType == DISubTypes.Time), "_DiType == DITypes.DICONSTANT && (_DiSubType == DISubTypes.Date || _DiSubType == DISubTypes.Time");

			DateTime parsedDateTime;

			if (this._DiSubType == DISubTypes.Date)
				{
				if (!DateTime.TryParseExact(this._Value, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out parsedDateTime))
					throw new Exception("ExpressionOperand.GetDateTimeValue - Invalid Date constant in Operand!");
				}
			else
				{
				if (!DateTime.TryParseExact(this._Value, "HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out parsedDateTime))
					throw new Exception("ExpressionOperand.GetDateTimeValue - Invalid Time constant in Operand!");
				}

			return parsedDateTime;
			}

		/// <summary>
		/// Get the useful value of the constant's value field.
		/// </summary>
		/// <returns>Integer value in internal form of the HrsMinSec value.</returns>
		/// <exception cref="System.Exception">Thrown if the constant type is not HrsMinSec.</exception>
		public int GetHrsMinSecValue()
			{
			Debug.Assert(this._DiType == DITypes.DICONSTANT && this._DiSubType == DISubTypes.HrsMinSec, "_DiType == DITypes.DICONSTANT && _DiSubType == DISubTypes.HrsMinSec");

			try
				{
				// The value is packed as hours << 16 | minutes << 8 | seconds. For example
				// "01:02:03" gives 0x010203.
				return (int.Parse(this.Value.Substring(0, 2), System.Globalization.NumberFormatInfo.InvariantInfo) << 16) |
					(int.Parse(this.Value.Substring(3, 2), System.Globalization.NumberFormatInfo.InvariantInfo) << 8) |
					(int.Parse(this.Value.Substring(6, 2), System.Globalization.NumberFormatInfo.InvariantInfo));
				}
			catch
				{
				throw new Exception(string.Format("ExpressionOperand.GetHrsMinSecValue - Invalid HrsMinSec constant in Operand!"));
				}
			}

		/// <summary>
		/// Get the useful value of the constant's value field.
		/// </summary>
		/// <returns>Integer value in mSec (float x 1000) of the Secs value.</returns>
		/// <exception cref="System.Exception">Thrown if the constant type is not Milliseconds.</exception>
		public int GetMSecValue()
			{
			Debug.Assert(this._DiType == DITypes.DICONSTANT && this._DiSubType == DISubTypes.MSec, "_DiType == DITypes.DICONSTANT && _DiSubType == DISubTypes.MSec");

			double mSecValue;
			if (!double.TryParse(this._Value, System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out mSecValue))
				throw new Exception(string.Format("ExpressionOperand.GetHrsMinSecValue - Invalid HrsMinSec constant in Operand!"));

			// The cast truncates toward zero, so "1.0005" gives 1000 and not 1001.
			return (int)(mSecValue * 1000);
			}

		/// <summary>
		/// Set the useful value of the constant's value field.
		/// </summary>
		/// <param name="valueBytes">Array of 4 bytes containing the little-endian value of the current item.</param>
		/// <exception cref="System.Exception">Thrown if the constant type is not Integer.</exception>
		public void SetIntegerValue(byte[] valueBytes)
			{
			// The four bytes are combined little-endian. A byte 3 of 0x80 or more makes the result
			// negative.
			int iValue = valueBytes[0] + (valueBytes[1] << 8) + (valueBytes[2] << 16) + (valueBytes[3] << 24);
			this._Value = iValue.ToString();
			}

		/// <summary>
		/// Set the useful value of the constant's value field.
		/// </summary>
		/// <param name="valueBytes">Array of 4 bytes containing the little-endian value of the current item.</param>
		/// <exception cref="System.Exception">Thrown if the constant type is not Date.</exception>
		public void SetDateValue(byte[] valueBytes)
			{
			// 0xFF in a date byte means "ignore this field". The caller's array is modified in
			// place, with that byte set to 1 so the date stays valid.
			if (valueBytes[0] == 0xFF)
				{
				this._Ignores |= IgnoreFields.Day;
				valueBytes[0] = 1;
				}
			if (valueBytes[1] == 0xFF)
				{
				this._Ignores |= IgnoreFields.Month;
				valueBytes[1] = 1;
				}
			if (valueBytes[2] == 0xFF && valueBytes[3] == 0xFF)
				{
				this._Ignores |= IgnoreFields.Year;
				valueBytes[2] = 2000 & 0xFF;
				valueBytes[3] = 2000 >> 8;
				}

			// Bytes 2 and 3 hold the whole year, low byte first, as the Compare and Move blocks
			// write it, for example "2024-05-01". An ignored year reads as 2000, the placeholder
			// ParseAndCheckDateToken stores for "****".
			this._Value = string.Format("{0:d4}-{1:d2}-{2:d2}", valueBytes[2] + (valueBytes[3] << 8), valueBytes[1], valueBytes[0]);
			}

		/// <summary>
		/// Set the useful value of the constant's value field.
		/// </summary>
		/// <param name="valueBytes">Array of 4 bytes containing the little-endian value of the current item.</param>
		/// <exception cref="System.Exception">Thrown if the constant type is not Time.</exception>
		public void SetTimeValue(byte[] valueBytes)
			{
			// 0xFF in a time byte marks a wildcard. The byte is reset to 0 in the caller's array.
			if (valueBytes[0] == 0xFF)
				{
				this._Ignores |= IgnoreFields.Second;
				valueBytes[0] = 0;
				}
			if (valueBytes[1] == 0xFF)
				{
				this._Ignores |= IgnoreFields.Minute;
				valueBytes[1] = 0;
				}
			if (valueBytes[2] == 0xFF)
				{
				this._Ignores |= IgnoreFields.Hour;
				valueBytes[2] = 0;
				}

			this._Value = string.Format("{0:d2}:{1:d2}:{2:d2}", valueBytes[2], valueBytes[1], valueBytes[0]);
			}

		/// <summary>
		/// Set the useful value of the constant's value field.
		/// </summary>
		/// <param name="valueBytes">Array of 1 byte containing the value to set.</param>
		/// <exception cref="System.Exception">Thrown if the constant type is not DayOfWeek.</exception>
		public void SetDayOfWeekValue(byte[] valueBytes)
			{
			this._Value = valueBytes[0].ToString();
			}

		/// <summary>
		/// Set the useful value of the constant's value field.
		/// </summary>
		/// <param name="valueBytes">Array of 4 bytes containing the little-endian value of the current item.</param>
		/// <exception cref="System.Exception">Thrown if the constant type is not HrsMinSec.</exception>
		public void SetHrsMinSecValue(byte[] valueBytes)
			{
			// The bytes are in order 0 = seconds, 1 = minutes, 2 = hours. This is the reverse of
			// the packing in GetHrsMinSecValue.
			this._Value = string.Format("{0:d2}:{1:d2}:{2:d2}", valueBytes[2], valueBytes[1], valueBytes[0]);
			}

		/// <summary>
		/// Set the useful value of the constant's value field.
		/// </summary>
		/// <param name="valueBytes">Array of 4 bytes containing the little-endian value of the current item.</param>
		/// <exception cref="System.Exception">Thrown if the constant type is not MSec.</exception>
		public void SetMSecValue(byte[] valueBytes)
			{
			int iValue = valueBytes[0] + (valueBytes[1] << 8) + (valueBytes[2] << 16) + (valueBytes[3] << 24);
			// A whole number of milliseconds is written as seconds with three decimals. For
			// example 1500 gives "1.500". A negative input gives mixed signs, such as "-1.-500".
			this._Value = string.Format("{0}.{1:D03}", iValue / 1000, iValue % 1000);
			}

		/// <summary>
		/// Compare the sub-type fields of two expression operands to see if they are the same.
		/// </summary>
		/// <param name="op1">First Expression Operand.</param>
		/// <param name="op2">Second Expression Operand.</param>
		/// <returns>True if the operand sub-types are the same; False otherwise.</returns>
		public static bool SubTypeMatch(ExpressionOperand op1, ExpressionOperand op2)
			{
			return op1.DiSubType == op2.DiSubType;
			}

		#endregion

		#region Private and Protected Methods

			#region Token Parsing Methods

			/// <summary>
			/// Parse and check the Date constant operand value for a valid format and set any parameter ignore fields that are to be wildcards.
			/// </summary>
			/// <param name="token">The date constant operand token string.</param>
			/// <param name="value">Formatted date string in "yyyy-MM-dd" - used for comparisons.</param>
			/// <returns>True if string is a valid format; False otherwise.</returns>
			private bool ParseAndCheckDateToken(string token, ref string value)
				{
				// There are two accepted lengths. 15 is "Date:" plus "yyyy-MM-dd" with no flags,
				// and 18 adds the three y/n flags. A field of asterisks sets the matching ignore
				// flag and fills in a placeholder, so "****" stores the year as 2000.
				if (token.Length != 15 && token.Length != 18)
					return false;

				string tokenVal;
				StringBuilder valueB = new StringBuilder(10);

				tokenVal = token.Substring(5, 4);
				if (tokenVal == "****")
					{
					this._Ignores |= IgnoreFields.Year;
					valueB.Append("2000");
					}
				else if (ParseAndLimitCheckInteger(tokenVal, 2000, 2254))
					valueB.Append(tokenVal);
				else
					return false;
				valueB.Append("-");

				tokenVal = token.Substring(10, 2);
				if (tokenVal == "**")
					{
					this._Ignores |= IgnoreFields.Month;
					valueB.Append("01");
					}
				else if (ParseAndLimitCheckInteger(tokenVal, 1, 12))
					valueB.Append(tokenVal);
				else
					return false;
				valueB.Append("-");

				tokenVal = token.Substring(13, 2);
				if (tokenVal == "**")
					{
					this._Ignores |= IgnoreFields.Day;
					valueB.Append("01");
					}
				else if (ParseAndLimitCheckInteger(tokenVal, 1, 31))
					valueB.Append(tokenVal);
				else
					return false;

				value = valueB.ToString();

				// The trailing flags are ORed into the ignore flags already set by the asterisk
				// fields. A field can be ignored through either mechanism, and neither one clears
				// the other.
				if (token.Length == 18)
					{
					if (token[15] == 'y')
						this._Ignores |= IgnoreFields.Year;
					if (token[16] == 'y')
						this._Ignores |= IgnoreFields.Month;
					if (token[17] == 'y')
						this._Ignores |= IgnoreFields.Day;
					}

				return true;
				}

			/// <summary>
			/// Parse and check the Time constant operand value for a valid format and set any parameter ignore fields that are to be wildcards.
			/// </summary>
			/// <param name="token">The time constant operand token string.</param>
			/// <param name="value">Formatted time string in "HH:mm:ss" - used for comparisons.</param>
			/// <returns>True if string is a valid format; False otherwise.</returns>
			private bool ParseAndCheckTimeToken(string token, ref string value)
				{
				// The accepted lengths are 13 ("Time:HH:mm:ss") and 16 (with three y/n flags).
				// Positions 5, 8 and 11 are the hour, minute and second fields.
				if (token.Length != 13 && token.Length != 16)
					return false;

				string tokenVal;
				StringBuilder valueB = new StringBuilder();

				tokenVal = token.Substring(5, 2);
				if (tokenVal == "**")
					{
					this._Ignores |= IgnoreFields.Hour;
					valueB.Append("00");
					}
				else if (ParseAndLimitCheckInteger(tokenVal, 0, 23))
					valueB.Append(tokenVal);
				else
					return false;
				valueB.Append(":");

				tokenVal = token.Substring(8, 2);
				if (tokenVal == "**")
					{
					this._Ignores |= IgnoreFields.Minute;
					valueB.Append("00");
					}
				else if (ParseAndLimitCheckInteger(tokenVal, 0, 59))
					valueB.Append(tokenVal);
				else
					return false;
				valueB.Append(":");

				tokenVal = token.Substring(11, 2);
				if (tokenVal == "**")
					{
					this._Ignores |= IgnoreFields.Second;
					valueB.Append("00");
					}
				else if (ParseAndLimitCheckInteger(tokenVal, 0, 59))
					valueB.Append(tokenVal);
				else
					return false;

				value = valueB.ToString();

				if (token.Length == 16)
					{
					if (token[13] == 'y')
						this._Ignores |= IgnoreFields.Hour;
					if (token[14] == 'y')
						this._Ignores |= IgnoreFields.Minute;
					if (token[15] == 'y')
						this._Ignores |= IgnoreFields.Second;
					}

				return true;
				}

			/// <summary>
			/// Parse a string containing an expression that should be an integer and verify that it is within range.
			/// </summary>
			/// <param name="value">String to check.</param>
			/// <param name="minVal">Minimum value.</param>
			/// <param name="maxVal">Maximum value.</param>
			/// <returns>True if the string is an integer within the range; False otherwise.</returns>
			private bool ParseAndLimitCheckInteger(string value, int minVal, int maxVal)
				{
				int parsedResult;
				if (!int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out parsedResult))
					return false;

				return (parsedResult >= minVal) && (parsedResult <= maxVal);
				}

			/// <summary>
			/// Parse and check a Hours:Minutes:Seconds value.
			/// </summary>
			/// <param name="value">String to parse.</param>
			/// <param name="newValue">Receives the converted, normalized string with leading zeros and 
			/// seconds, minutes and hours stuck into the correct spots.</param>
			/// <returns>True if the value is valid; False otherwise.</returns>
			private bool ParseAndFormatHMS(string value, ref string newValue)
				{
				// From one to three colon-separated parts are accepted, and the leading unit may
				// run up to 99. For example "90" means 0:00:90, "5:30" means 0:05:30, and
				// "1:02:03" means 01:02:03.
				string[] sValues = value.Split(':');

				int hrs = 0, min = 0, sec = 0;
				switch (sValues.Length)
					{
					case 1:
						if (!int.TryParse(sValues[0], System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out sec))
							return false;
						if (sec < 0 || sec > 99)
							return false;
						break;

					case 2:
						if (!int.TryParse(sValues[0], System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out min) ||
							!int.TryParse(sValues[1], System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out sec))
							return false;
						if (min < 0 || min > 99 || sec < 0 || sec > 59)
							return false;
						break;

					case 3:
						if (!int.TryParse(sValues[0], System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out hrs) ||
							!int.TryParse(sValues[1], System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out min) ||
							!int.TryParse(sValues[2], System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out sec))
							return false;
						// Only the first non-zero unit may go above its normal limit, up to 99.
						// For example 0:75:10 is accepted, but 1:75:10 is rejected.
						if (hrs != 0)
							{
							if (hrs < 0 || hrs > 99 || min < 0 || min > 59 || sec < 0 || sec > 59)
								return false;
							}
						else if (min != 0)
							{
							if (min < 0 || min > 99 || sec < 0 || sec > 59)
								return false;
							}
						else
							{
							if (sec < 0 || sec > 99)
								return false;
							}
						break;

					default:
						return false;
					}

				// The result is written to _Value directly, not only through newValue. Callers
				// that pass ref this._Value get the same string either way.
				this._Value = string.Format("{0:d2}:{1:d2}:{2:d2}", hrs, min, sec);

				return true;
				}
			#endregion	// Token Parsing Methods

		#endregion
		}
	}
