using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Creates a SQL Server table, and its indexes, from the columns of a DataTable.
    /// </summary>
    public class SqlTableCreator
    {
        private SqlConnection _connection = null;
        private string _destinationTableName = string.Empty;

        /// <summary>
        /// Gets or sets the open connection the table is created on.
        /// </summary>
        public SqlConnection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        /// <summary>
        /// Gets or sets the name of the table to create.
        /// </summary>
        public string DestinationTableName
        {
            get { return _destinationTableName; }
            set { _destinationTableName = value; }
        }

        /// <summary>
        /// Creates the table from the columns of the DataTable (type, length, identity, nulls,
        /// default, primary key), then an index on each of the index fields.
        /// </summary>
        /// <param name="table">The columns of the table</param>
        /// <param name="indexFields">The names of the columns to index</param>
        /// <returns>The result of the CREATE TABLE statement</returns>
        public object CreateFromDataTable(DataTable table, ArrayList indexFields)
        {
            object result = ExecuteNonQuery(GetCreateSQL(_destinationTableName, table));
            foreach (string field in indexFields)
            {
                ExecuteNonQuery("CREATE INDEX [IX_" + _destinationTableName + "_" + field + "] ON [" + _destinationTableName + "] ([" + field + "])");
            }
            return result;
        }

        /// <summary>
        /// Builds the CREATE TABLE statement of a DataTable.
        /// </summary>
        private static string GetCreateSQL(string tableName, DataTable table)
        {
            StringBuilder sql = new StringBuilder("CREATE TABLE [" + tableName + "] (");
            foreach (DataColumn column in table.Columns)
            {
                sql.Append("[" + column.ColumnName + "] " + SQLGetType(column));
                if (column.AutoIncrement)
                {
                    sql.Append(" IDENTITY(" + column.AutoIncrementSeed + "," + column.AutoIncrementStep + ")");
                }
                sql.Append(column.AllowDBNull ? " NULL" : " NOT NULL");
                if (column.DefaultValue != DBNull.Value)
                {
                    sql.Append(" DEFAULT '" + column.DefaultValue.ToString().Replace("'", "''") + "'");
                }
                sql.Append(", ");
            }
            if (table.PrimaryKey.Length > 0)
            {
                sql.Append("CONSTRAINT [PK_" + tableName + "] PRIMARY KEY (");
                foreach (DataColumn key in table.PrimaryKey)
                {
                    sql.Append("[" + key.ColumnName + "], ");
                }
                sql.Length -= 2;
                sql.Append("), ");
            }
            sql.Length -= 2;
            sql.Append(")");
            return sql.ToString();
        }

        /// <summary>
        /// Gives the SQL Server type of a column.
        /// </summary>
        private static string SQLGetType(DataColumn column)
        {
            switch (Type.GetTypeCode(column.DataType))
            {
                case TypeCode.Boolean:
                    return "bit";
                case TypeCode.Byte:
                    return "tinyint";
                case TypeCode.Int16:
                    return "smallint";
                case TypeCode.Int32:
                    return "int";
                case TypeCode.Int64:
                    return "bigint";
                case TypeCode.Single:
                    return "real";
                case TypeCode.Double:
                    return "float";
                case TypeCode.Decimal:
                    return "decimal(18, 4)";
                case TypeCode.DateTime:
                    return "datetime";
                case TypeCode.String:
                case TypeCode.Char:
                    return (column.MaxLength > 0 && column.MaxLength <= 4000) ? "nvarchar(" + column.MaxLength + ")" : "nvarchar(max)";
                default:
                    throw new NotSupportedException("No SQL Server type for column " + column.ColumnName + " of type " + column.DataType);
            }
        }

        private object ExecuteNonQuery(string sql)
        {
            using (SqlCommand command = new SqlCommand(sql, _connection))
            {
                return command.ExecuteNonQuery();
            }
        }
    }
}
