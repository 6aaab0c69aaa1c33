namespace WelmeVio.HyperVDocumentor.Persistance
{
    /// <summary>
    /// Reads one property of the first object a query finds.
    /// </summary>
    public interface IConfigValueRetriever
    {
        string GetValue(string query, string property);
    }
}
