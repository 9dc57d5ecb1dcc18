// Stand-in for the maker's ZENVAFEN.Core, which cannot be had: only the member that the model calls.

using System.Data;

namespace ZENVAFEN.Core.Interfaces
{
    /// <summary>
    /// A database that the model reads from; "?" placeholders are bound by position.
    /// </summary>
    public interface IDatabase
    {
        IDataReader ExecuteReader(string commandText, params object[] parameters);
    }
}
