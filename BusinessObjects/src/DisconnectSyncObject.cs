namespace BusinessObjects
{
    /// <summary>
    /// This is a simple flag and member function to prevent more than one disconnect call from occurring.
    /// 
    /// When frmMain calls requests that the application disconnect, it does not block on the disconnect but
    /// immediately begins the tear down of the disconnected state. When/If the other path in the process is
    /// waiting for a message from the controller and it receives the DLY (Bring to blind: ending the dialog)
    /// it then calls Disconnect(). Both calls can preform the disconnect process resulting in a fatal exception
    /// to attempt to disable a control that is being torn down. This is a crude synchronization object
    /// that allows the teardown thread to take precidence over the Disconnect() method after the teardown thread
    /// finished processing. It requires Disconnect to block on processData() until a true is received but
    /// Disconnect() only is blocked occasionally. It is not the best soluiton to the problem, a complete
    /// solution would require critical sections and a state machine. This will solve this particular problem
    /// and minimize the risk of the solution.
    /// </summary>
    
    public class DisconnectSyncObject
    {
        /// <summary>
        /// Starts true. The field is a plain bool with no locking of its own, so all coordination
        /// is up to the callers that read and set it.
        /// </summary>
        public bool DisconnectProcessed = true;

        public DisconnectSyncObject()
	    {
	    }
    }
}
