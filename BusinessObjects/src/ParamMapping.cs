/*
 * Pairs a subchart Parameter operand with the calling block's operand and a match state, and
 * separately pairs a block with one of its connections.
 */
using System;

namespace BusinessObjects
{
    public class BlockConnPair
    {
        public BlockBase Block;
        public Connection Connection;

        public BlockConnPair(BlockBase block, Connection connection)
        {
            Block = block;
            Connection = connection;
        }

        public override string ToString()
        {
            return string.Format("{0} Block, {1} Connection", Block.Type, Connection.ToString());
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// ParamMapping - Class (struct) to contain a mapping of subchart Parameter block to
    /// calling block operand.
    /// </summary>
    public class ParamMapping
    {
        /// <summary>
        /// Unknown is the first member, so it is also the default value of the enum.
        /// </summary>
        public enum MatchStates { Unknown, Match, Added, MismatchType };

        public ExpressionOperand Parameter;
        public ExpressionOperand Operand;
        public MatchStates MatchState;


        public ParamMapping(ExpressionOperand param, ExpressionOperand operand)
        {
            Parameter = param;
            Operand = operand;
            // Every mapping starts Unknown; nothing in this class sets the other states.
            MatchState = MatchStates.Unknown;
        }

        /// <summary>
        /// Orders mappings by their Parameter operands alone through
        /// ExpressionOperand.CompareByLID; its signature fits Comparison&lt;ParamMapping&gt;, so it
        /// can be passed to List.Sort.
        /// </summary>
        public static int CompareByParamLID(ParamMapping pm1, ParamMapping pm2)
        {
            return ExpressionOperand.CompareByLID(pm1.Parameter, pm2.Parameter);
        }


        public override string ToString()
        {
            return string.Format("{0} => {1} ({2})", Parameter.Logical_ID, Operand.LogicalID, MatchState.ToString());
        }
    } // end class ParamMapping
} // end namespace BusinessObjects
