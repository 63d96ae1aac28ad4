/*
 * Represents a cell in the chart's row and column grid as a small value type with value equality
 * on Row and Col, row-major ordering for sorted collections, and text forms for debugging and
 * display. BlockAddress.None, the cell (-1,-1), stands for no address. The text forms read the
 * grid limits from App.Product, column labels from FlowChart_Resources.DebugColIDs and the first
 * shown row number from App.FirstRow. ConnectorPoint ties such a cell to an anchor and a line
 * type.
 */
using System;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// Because this is a struct with public fields, assigning it copies both numbers, and changing
    /// Row or Col on a copy leaves the original untouched.
    /// </summary>
    public struct BlockAddress : IComparable
    {
        public int Row;
        public int Col;

        public BlockAddress(int newRow, int newCol)
        {
            Row = newRow;
            Col = newCol;
        }
        public BlockAddress(BlockAddress blockaddress)
        {
            Row = blockaddress.Row;
            Col = blockaddress.Col;
        }
        public void SetRowCol(int row, int col)
        {
            Row = row; 
            Col = col;
        }


        public override string ToString()
        {
            // The sentinel is checked first so that (-1,-1) prints as -none- rather than falling
            // into the out-of-range ?? form.
            if (this == BlockAddress.None)
                return String.Format("-none-");

            // Columns above MaxColIndex but not above 255 are still labelled; within range the
            // label is the column ID and the shown row, Row + App.FirstRow, followed by the raw
            // indices in brackets.
            if (Col >= 0 && Col <= 255)
            {
                if ((Row >= 0) && (Row <= App.Product.MaxRowIndex))
                {
                    if (Col <= App.Product.MaxColIndex)
                    {
                        return String.Format("{0}{1}[{2},{3}]", FlowChart_Resources.DebugColIDs[Col], Row + App.FirstRow, Row, Col);
                    }
                    else
                    {
                        // Wide columns are split into a group and a column within the group: for
                        // Col 12 this prints 2: then DebugColIDs[2], since 12/5 is 2 and 12%5 is
                        // 2.
                        return string.Format("{0}:{1}{2}[{3},{4}]", Col/5, FlowChart_Resources.DebugColIDs[Col%5], Row + App.FirstRow, Row, Col);
                    }
                }
                else
                    return string.Format("??[{0},{1}]", Row, Col);
            }
            else
            {
                return string.Format("??[{0},{1}]", Row, Col);
            }
        }// end ToString
        
        public string ToDisplayString()
        {
            // Unlike ToString this has no special case for None and no wide-column form; anything
            // outside the product grid, None included, gives ??.
            if (Col >= 0 && Col <= App.Product.MaxColIndex)
            {
                if ((Row >= 0) && (Row <= App.Product.MaxRowIndex))
                {
                    return String.Format("{0}{1}", FlowChart_Resources.DebugColIDs[Col], Row + App.FirstRow);
                }
            }
            return string.Format("??");
        }


        /// <summary>
        /// overriding Equals function
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // If parameter is null or wrong type, return false.
            if (obj == null || this.GetType() != obj.GetType())
                return false;

            // Only Row and Col are compared, so two separately built addresses for the same cell
            // are equal.
            return (Row == ((BlockAddress)obj).Row) && (Col == ((BlockAddress)obj).Col);
        }


        /// <summary>
        /// overriding GetHashCode function
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


       

        /// <summary>
        /// overriding equal condition
        /// </summary>
        /// <param name="C1"></param>
        /// <param name="C2"></param>
        /// <returns></returns>
        public static bool operator ==(BlockAddress C1, BlockAddress C2)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(C1, C2))
                return true;

            // If one is null, but not both, return false.
            if (((object)C1 == null) )
                return false;

            return C1.Equals(C2);
        }
        
        
        /// <summary>
        /// overriding unequal condition
        /// </summary>
        /// <param name="C1"></param>
        /// <param name="C2"></param>
        /// <returns></returns>
        public static bool operator !=(BlockAddress C1, BlockAddress C2)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(C1, C2))
                return true;

            // If one is null, but not both, return false.
            if (((object)C1 == null))
                return false;

            return !C1.Equals(C2);
        }

        /// <summary>
        /// Adds component-wise, which lets an address serve as an offset: (2,3) + (1,-1) gives
        /// (3,2).
        /// </summary>
        public static BlockAddress operator +(BlockAddress b1, BlockAddress b2)
        {
            return new BlockAddress(b1.Row + b2.Row, b1.Col + b2.Col);
        }


        public int CompareTo(object obj)
        {
            // Unboxes obj, so anything that is not a BlockAddress throws instead of comparing.
            return Compare(this, (BlockAddress)obj);
        }

        public static BlockAddress None
        {
            // A fresh (-1,-1) is built on each read; being a value, it compares equal to every
            // other None.
            get { return new BlockAddress(-1, -1); }
        }

        public static int Compare(BlockAddress address1, BlockAddress address2)
        {
            // Row-major: rows decide first and columns only break ties, so (1,5) sorts before
            // (2,0), and (2,0) before (2,3).
            if (address1.Row == address2.Row)
            { // Address rows are equal.
                return address1.Col.CompareTo(address2.Col);
            }
            else
            {
                return address1.Row.CompareTo(address2.Row);
            }
        } // end Compare
    } // end struct BlockAddress


    /// <summary>
    /// Pairs a grid cell with the anchor on that cell and the line type; Row and Col just read
    /// through to Address.
    /// </summary>
    public struct ConnectorPoint
    {
        public BlockAddress Address;
        public Anchors Anchor;
        public LineTypes Type;

        public int Row { get { return Address.Row; } }
        public int Col { get { return Address.Col; } }

        public ConnectorPoint(BlockAddress newAddress, Anchors newAnchor, LineTypes newType) {
            Address = new BlockAddress(newAddress);
            Anchor = newAnchor;
            Type = newType;
        }
        public ConnectorPoint(ConnectorPoint orgConnectorPoint)
        {
            Address = new BlockAddress(orgConnectorPoint.Row, orgConnectorPoint.Col);
            Anchor = orgConnectorPoint.Anchor;
            Type = orgConnectorPoint.Type;
        }

        public override string ToString()
        {
            return string.Format("{0} : {1} : {2}", Address.ToString(), Anchor.ToString(), Type.ToString());
        }
    }
}
