namespace DataAccessLayer
{
    /// <summary>Kinds of data access layer that DALConnectionManager.Open can create.</summary>
    public enum DALTypes
    {
        XML
    }
}
