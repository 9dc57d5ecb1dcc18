// Stand-in for the maker's ZENVAFEN.Core, which cannot be had: runs the given SQL on SQLite.

using System.Data;
using System.Data.SQLite;

using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.Core
{
    /// <summary>
    /// Keeps one SQLite connection open for its whole life; it serves nested readers.
    /// </summary>
    public class Database : IDatabase
    {
        private readonly SQLiteConnection _connection;

        /// <summary>
        /// Opens the connection, for example from "Data Source=sample.db".
        /// </summary>
        public Database(string connectionString)
        {
            _connection = new SQLiteConnection(connectionString);
            _connection.Open();
        }

        public IDataReader ExecuteReader(string commandText, params object[] parameters)
        {
            var command = new SQLiteCommand(commandText, _connection);
            foreach (object parameter in parameters)
            {
                command.Parameters.Add(new SQLiteParameter { Value = parameter });
            }
            return command.ExecuteReader();
        }
    }
}
