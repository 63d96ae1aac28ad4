#region Using directives

using System;
using BusinessObjects;
using AppUtilities;

#endregion

namespace BusinessObjects
{
	/// <summary>
	/// Holds the status of a controller data item as it applies to the reference table.
	/// Specifically, forcing.
	/// </summary>
	public struct ControllerDataItemStatus
	{
		/// <summary>
		/// Value type: a copy taken from a list or array is independent of the stored element.
		/// </summary>
		public DITypes Type;

		/// <summary>
		/// only used for TC fields.
		/// </summary>
		public TCFields TCField;

		/// <summary>
		/// The data item index.
		/// </summary>
		public int Index;

		/// <summary>
		/// True when forced.
		/// </summary>
		public bool Forced;

		/// <summary>
		/// The result of the reference definition.
		/// </summary>
		public string Value;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="index">The index.</param>
		/// <param name="value">The value.</param>
		public ControllerDataItemStatus(DITypes type, int index, string value)
		{
			Type = type;
			// Both constructors set TCField to None. Assign it afterwards for TC fields.
			TCField = TCFields.None;
			Index = index;
			// This overload always leaves Forced false.
			Forced = false;
			Value = value;
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="index">The index.</param>
		/// <param name="forced">ture, if forced.</param>
		/// <param name="value">The value.</param>
		public ControllerDataItemStatus(DITypes type, int index, bool forced, string value)
		{
			Type = type;
			TCField = TCFields.None;
			Index = index;
			Forced = forced;
			Value = value;
		}
	}
}
