/*
 * Describes one source-to-destination pairing by type, subtype and field, and packs those six
 * values into a single ulong key so that pairings can be compared and searched as numbers.
 */
using System;

using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// Used to seach valid moves.
    /// </summary>
    [Serializable]
    public class MoveRule
    {
        #region Properties

        public DITypes FromType { get; set; }
        public DISubTypes FromSubType { get; set; }
        public TCFields FromField { get; set; }
        public DITypes ToType { get; set; }
        public DISubTypes ToSubType { get; set; }
        public TCFields ToField { get; set; }
        public bool Valid { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Each value gets its own byte position; for example, 2,1,0,3,1,0 gives 0x020100030100.
        /// Because the parts are added rather than masked, the lower five values must be below 256
        /// to stay in their own byte.
        /// </summary>
        public static ulong MakeKey(DITypes fromType, DISubTypes fromSubType, TCFields fromField, DITypes toType, DISubTypes toSubType, TCFields toField)
        {
            return ((ulong)fromType << 40) +
                   ((ulong)fromSubType << 32) +
                   ((ulong)fromField << 24) +
                   ((ulong)toType << 16) +
                   ((ulong)toSubType << 8) +
                   (ulong)toField;
        }

        public ulong MakeKey()
        {
            return MakeKey(FromType, FromSubType, FromField, ToType, ToSubType, ToField);
        }

        public static ulong MakeKey(ExpressionOperand fromOperand, ExpressionOperand toOperand)
        {
            return MakeKey(fromOperand.DiType, fromOperand.DiSubType, fromOperand.TCField, toOperand.DiType, toOperand.DiSubType, toOperand.TCField);
        }

        #endregion
    }
}
