/*
 * Two enums name the kinds of flowchart object and of ladder-diagram element, each counting up
 * from zero.
 */
namespace AppUtilities {
    public enum FlowChartObjectTypes {
        None,
        Block,
        Connection,
        Connector,
        Note,
        Row,
        Column,
        Rung,

        // Another name callers use for None (same value).
        Unknown = None
    }

    /// <summary>
    /// Rung is 0 here but 7 in FlowChartObjectTypes, so casting one enum to the other by value does
    /// not keep the name.
    /// </summary>
    public enum LDE_ElementTypes {
        Rung,
        DecisionContact,
        CompareContact,
        ControlCoil,
        MessageCoil,
        MoveCoil,
        VertBar,
        HorzBar
    }
}
