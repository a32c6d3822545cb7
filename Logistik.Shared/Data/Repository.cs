using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Logistik.Data
{
    /// <summary>
    /// Reaches the database through ADO.NET: the provider is the providerName of the connection
    /// string LogistikDatabase, the connection string is that entry's or the one given. Values go
    /// in as parameters @p0, @p1, ...
    /// </summary>
    public abstract class Repository : IDisposable
    {
        private readonly DbConnection _connection;
        private readonly string _connectionString;

        protected Repository()
            : this(ConfigurationManager.ConnectionStrings["LogistikDatabase"].ConnectionString)
        {
        }

        protected Repository(string connectionString)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["LogistikDatabase"];
            _connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            _connectionString = connectionString;
        }

        protected DataTable Query(string sql, params object[] values)
        {
            using (DbCommand command = CreateCommand(sql, values))
            using (DbDataReader reader = command.ExecuteReader())
            {
                DataTable table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        protected object Scalar(string sql, params object[] values)
        {
            using (DbCommand command = CreateCommand(sql, values))
            {
                return command.ExecuteScalar();
            }
        }

        protected int Execute(string sql, params object[] values)
        {
            using (DbCommand command = CreateCommand(sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        private DbCommand CreateCommand(string sql, object[] values)
        {
            // The connection string is taken at first use, so a wrong one fails the call, not the
            // construction.
            if (_connection.State != ConnectionState.Open)
            {
                _connection.ConnectionString = _connectionString;
                _connection.Open();
            }

            DbCommand command = _connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = "p" + i;
                parameter.Value = values[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
