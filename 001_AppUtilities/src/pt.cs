namespace AppUtilities {
    /// <summary>
    /// User is 0 and Project is 1. Their order sets these values.
    /// </summary>
    public enum pt {
        // <summary>
        // User level properties
        // </summary>
        User,


        // <summary>
        // Project level properties
        // </summary>
        Project
    }
}
