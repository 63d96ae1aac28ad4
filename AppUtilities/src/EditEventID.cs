#region


#endregion

namespace AppUtilities {
    /// <summary>
    /// Most values are fixed explicitly, but some members take the previous value plus one, so
    /// inserting a member mid-group shifts the codes after it.
    /// </summary>
    public enum EditEventID {
        // FCE file related events
        FCE_Open = 10,
        FCE_Opened = 20,
        FCE_OpenError = 21,
        FCE_OpenDetails = 22,
        FCE_Save = 30,


        // Edit events
        MoveEvent = 40,
        PasteEvent = 41,
        DeleteEvent = 42,
        RowInsertEvent = 43,
        RowDeleteEvent = 44,
        /// <summary>
        /// ReDoEvent takes 46, the next value after UnDoEvent.
        /// </summary>
        UnDoEvent = 45, ReDoEvent,

        // Validation events
        FCE_Validate = 90,
        FCE_Validated = 91,
        /// <summary>
        /// Validation error codes lie between ValidationEventsStart (1000) and ValidationEventsEnd
        /// (1999). FCE_Validate and FCE_Validated fall outside that range.
        /// </summary>
        ValidationEventsStart = 1000,

        // Cell field validation error events
        CellsBoundsError = 1100,
        CellIsNull = 1200,
        CellHasNullBlock = 1201,
        CellHasWrongBlock = 1202,
        BlockIsDeleted = 1203,
        CellHasMissingBlock = 1300,
        CellBlockIsDeleted = 1301,
        CellHasNullBlock2 = 1302,
        FCE_Cells_Error_ConnectorSegmentDetectedOnBlock = 1303,   // a block cell that also has a centre connector segment

        // FCE Connector validation events - General
        FCECon_NullSourceBlock = 1400,
        /// <summary>
        /// These follow on from 1400, so FCECon_InvalidDestAnchor is 1412. Adding more than 37
        /// members would run into 1450.
        /// </summary>
        FCECon_NullDestBlock,
        FCECon_NoBlkRightSource,
        FCECon_NoBlkBottomSource,
        FCECon_NoBlkLeftSource,
        FCECon_InvalidSourceAnchor,
        FCECon_DestBlockNull,
        FCECon_DestBlockDeleted,
        FCECon_DestAddressMismatch,
        FCECon_DestAnchorMismatch,
        FCECon_NoBlkTopDest,
        FCECon_NoBlkLeftDest,
        FCECon_InvalidDestAnchor,

        // FCE Connector validation events - Duplication
        DuplicateConnector = 1450,

        // FCE Connector validation events - List related
        MissingFCEConnector = 1500,
        /// <summary>
        /// This is 1501.
        /// </summary>
        ExtraFCEConnector,

        // FCE Connector Segment validation events - FCE Connector to Cell
        FCECon2Cell_EmptyStartCell = 1600,
        /// <summary>
        /// These take 1601 to 1603.
        /// </summary>
        FCECon2Cell_NoSegInStartCell,
        FCECon2Cell_EmptyEndCell,
        FCECon2Cell_NoSegInEndCell,

        // FCE Connector Segment validation events - Segment to FCE Connector
        Seg2FCECon_NoSegInStartCell = 1700,
        Seg2FCECon_NoSegInEndCell,

        // FCE Connector Segment validation events - FCE Connector to another Connector
        SharedSegPointsInFCEConnectors = 1800,
        SharedBlkAddrsInFCEConnectors,

        // FCE Connector Segment validation events - Cell Segment to FCE Connector
        CellSegmentNotInFCEConnectors,

        // FCE Connector Segment validation events - Individual segments
        FCECon_1SegNotLoopback = 1900,
        /// <summary>
        /// These run from 1901 to FCECon_SegLinkBroken at 1910.
        /// </summary>
        FCECon_LoopbackToDiffBlock,
        FCECon_LoopbackStartNotRight,
        FCECon_LoopbackEndNotTop,
        FCECon_LoopbackNot1Seg,
        FCECon_SegPointsNotInLine,
        FCECon_SegDirectionWrong,
        FCECon_SegPointsSame,
        FCECon_SegTooLong,
        FCECon_SegLinkDifferent,
        FCECon_SegLinkBroken,

        ValidationEventsEnd = 1999,

        // Other names callers use for the members above (same values).
        EditOp_FCEEditorStateValidate_Success = FCE_Validated,
        FCE_ValidateFCBlocksAgainstCells_BlockDeleted = BlockIsDeleted
    }
}
