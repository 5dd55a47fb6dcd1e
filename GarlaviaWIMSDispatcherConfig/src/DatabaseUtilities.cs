using System;
using System.Collections;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using log4net;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Creates a class that creates and manages the instance data.
    /// </summary>
    public class DatabaseUtilities
    {
        /// <summary>
        /// This class never opens or closes a connection itself. Every method works on a connection
        /// assigned through conn and checks that it is Open. Logger must be assigned before use,
        /// because the not-open branches and the error handlers call it without a null check.
        /// </summary>
        public ILog _logger = null;

        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>The logger.</value>
        public ILog Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        private SqlConnection _conn = null;

        private SqlTransaction _transaction = null;
        /// <summary>
        /// Gets or sets the conn.
        /// </summary>
        /// <value>The conn.</value>
        public SqlConnection conn
        {
            get { return _conn; }
            set { _conn = value; }
        }
        /// <summary>
        /// Gets or sets the transaction.
        /// </summary>
        /// <value>The transaction.</value>
        public SqlTransaction Transaction
        {
            get { return _transaction; }
            set { _transaction = value; }
        }
        /// <summary>
        /// Returns a value indicating whether the named table exists. Returns true if the connection is not open.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        /// 	<c>true</c> if [table exist] [the specified name]; otherwise, <c>false</c>.
        /// </returns>
        public bool TableExist(string name)
        {
            // Reporting true for a closed connection makes callers treat the table as existing, so
            // nothing is created.
            if (_conn != null && _conn.State == ConnectionState.Open)
            {
                //For a sql server cache an inforamational schema query will work just fine.  The 
                //information schema is saved in the sys.tables table.
                string SQL = "SELECT name FROM sys.tables WHERE name = @name ";
                //Create a command and connect it to the database connection
                using (SqlCommand Command = new SqlCommand())
                {
                    Command.Connection = _conn;
                    Command.CommandText = SQL;
                    // A null name becomes DBNull, and "name = NULL" matches no row, so the result is
                    // false.
                    Command.Parameters.Add(new SqlParameter("@name", (object)name ?? DBNull.Value));
                    // ExecuteScalar returns null when no row matches, and the cast lets null through.
                    // sys.tables lists user tables of the current database in every schema.
                    string result = (string)Command.ExecuteScalar();
                    if (result != null)//query returns nothing, easy way to see if table exists
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                Logger.Error("Connection not open in TableExist. ");
                return true;
            }
        }
        /// <summary>
        /// Performs the sql command to create a table in the current cache database.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="fields">An ArrayList populated with fields of type FieldSpec.</param>
        /// <returns>
        /// Boolean, true if the table created successfully, false if not.
        /// </returns>
        public bool AddTable(string tableName, ArrayList fields)
        {
            bool results = false;
            if (_conn != null && _conn.State == ConnectionState.Open)
            {
                // An existing table is left as it is and counts as success, even if its columns
                // differ from the fields given.
                if (!TableExist(tableName))
                {
                    //These fields should have the CREATE INDEX IN SQL performed on them.
                    ArrayList IndexFields = new ArrayList();
                    SqlTableCreator SQLCreator = new SqlTableCreator();
                    SQLCreator.Connection = _conn;
                    SQLCreator.DestinationTableName = tableName;
                    DataTable t = new DataTable();
                    //This creates an array of one element to store the primary key(s)
                    DataColumn[] PrimaryKeys = new DataColumn[1];
                    //Set the name of the datatable in SQL
                    t.TableName = tableName;
                    //Go through each of the fields that we need to add to our database
                    foreach (FieldSpec field in fields)
                    {
                        DataColumn col = t.Columns.Add(field.Name, field.Type);
                        //If we have a string or a varchar type, set the max field length
                        if (col.DataType == Type.GetType("System.String")) { col.MaxLength = field.Precision; }//varchar
                        // An empty DefaultValue means the column gets no default.
                        if (field.DefaultValue != string.Empty) { col.DefaultValue = field.DefaultValue; }
                        //If the field is an identity field (auto increment), set the appropriate flags
                        if (field.Identity)
                        {
                            // An identity column starts at 1 and grows by 1.
                            col.AutoIncrement = true;
                            col.AutoIncrementSeed = 1;
                            col.AutoIncrementStep = 1;
                            //This is a primary key we have just created.
                            PrimaryKeys[0] = col;
                        }//if identity field
                        //Set whether or not the field will allow DBNull values
                        col.AllowDBNull = field.AllowNull;
                        //If we need to index this field, store it in our IndexFields array.
                        if (field.CreateIndex) { IndexFields.Add(field.Name); }
                    }//for each field
                    // The array has a single slot, so only the last identity field in the list
                    // becomes the primary key.
                    t.PrimaryKey = PrimaryKeys;
                    //Perform the table creation on the SQL server cache
                    //if we are able to perform the table creation, return true.
                    try
                    {
                        SQLCreator.CreateFromDataTable(t, IndexFields);
                    }
                    catch (Exception exe)
                    {
                        Logger.Error("Error in AddTable. Error Returned: " + exe.Message);
                        // Creation errors are rethrown, not returned as false. A false result from
                        // this method only ever means the connection was not open.
                        throw;
                    }
                    results = true;
                }
                else //if (TableExist(tableName))
                {
                    results = true;//Return true if the table exists
                }
            }//if connection open
            else
            {
                Logger.Error("Connection not open in AddTable. ");
            }
            return results;
        }//public bool AddTable(string tableName, ArrayList fields)
        /// <summary>
        /// Adds the record and returns the indent value created for it.  Implicit cast of string to object data type.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="data">Dictionary of string, object values.</param>
        /// <returns>int value for the new ident or -1 if error.</returns>
        public int AddRecord(string tableName, Dictionary<string, object> data)
        {
            string report = string.Empty;
            // The table name is trimmed and bracketed, but column names come from the dictionary
            // keys. scope_identity returns the identity generated by this insert in this batch,
            // cast to int, so identities must stay within the int range.
            string strAddQ = "INSERT INTO [" + tableName.Trim() + "] <fieldlist> VALUES <valuelist>; SELECT CAST(scope_identity() AS int);";
            int ID = -1;
            if (_conn != null && _conn.State == ConnectionState.Open)
            {
                //Create a command and connect it to the database connection
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = _conn;
                    //for each record in the dictionary, add 
                    //the appropriate field to the field list, value to the 
                    //value list, and the value to the command as a paramater.
                    string fieldlist = "(";
                    string valuelist = "(";
                    // Null values are left out, so those columns receive their default or NULL. At
                    // least one non-null value is required, otherwise the statement has no columns
                    // and the execute throws.
                    foreach (KeyValuePair<string, object> field in data)
                    {
                        //only add the non-null value fields to the insert statement
                        if (field.Value != null)
                        {
                            // Each key serves as both the column name and the parameter name, so
                            // keys must be valid parameter names. For example, {key:"a", value:5}
                            // gives "INSERT INTO [settings] ([key],[value]) VALUES
                            // (@key,@value);".
                            fieldlist += "[" + field.Key + "]" + ",";
                            valuelist += "@" + field.Key + ",";
                            command.Parameters.Add(new SqlParameter("@" + field.Key, field.Value));
                            report += field.Value.ToString() + ", ";
                        }
                    }
                    //strip off the last comma
                    fieldlist = fieldlist.Substring(0, fieldlist.Length - 1);
                    //strip off the last comma
                    valuelist = valuelist.Substring(0, valuelist.Length - 1);
                    //close braces for the insert values
                    fieldlist += ")";
                    valuelist += ")";
                    //insert the values into the SQL query
                    strAddQ = strAddQ.Replace("<fieldlist>", fieldlist);
                    strAddQ = strAddQ.Replace("<valuelist>", valuelist);
                    //Save the query to the command
                    command.CommandText = strAddQ;

                    //Execute the query and save the scope_identity in int form
                    try
                    {
                        // The unbox needs a non-null int. A table without an identity column
                        // yields NULL from scope_identity, and this cast then throws.
                        ID = (int)command.ExecuteScalar();
                    }
                    catch (Exception exe)
                    {
                        Logger.Error("Error in AddRecord. Error Returned: " + exe.Message);
                        throw;
                    }
                }//using (SqlCommand command = new SqlCommand())
            }
            else
            {
                Logger.Error("Connection not open in AddRecord. ");
            }
            //Return the ID to the function
            return ID;
        }
        /// <summary>
        /// Databases the full.  Returns TRUE if record count is greater than max records
        /// </summary>
        /// <param name="maxValue">The max value.</param>
        /// <returns></returns>
        public bool DatabaseFull(long maxValue)
        {
            // The count always covers the reading table only, whatever tableName the other methods
            // use.
            string strAddQ = "SELECT COUNT(*) FROM reading";
            bool result = false;
            if (_conn != null && _conn.State == ConnectionState.Open)
            {
                //Create a command and connect it to the database connection
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = _conn;
                    command.CommandText = strAddQ;
                    try
                    {
                        long recordCount;
                        object obj = command.ExecuteScalar();
                        // A maxValue of zero or less disables the limit. The comparison is strict,
                        // so with a max of 1000 a count of 1000 is not full and a count of 1001 is
                        // full.
                        if ((maxValue > 0) && (long.TryParse(obj.ToString(), out recordCount)))
                        {
                            result = (recordCount > maxValue);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    catch (Exception exe)
                    {
                        Logger.Error("Error in AddRecord. Error Returned: " + exe.Message);
                        throw;
                    }
                }//using (SqlCommand command = new SqlCommand())
            }
            else
            {
                Logger.Error("Connection not open in AddRecord. ");
            }
            return result;
        }
        /// <summary>
        /// Updates the record and returns the ID updated (if success).  Implicit cast of string to object data type.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="data">Dictionary of string, object values.</param>
        /// <returns>int value for the new or updated ident for success or -1 if error.</returns>
        public int UpdateRecord(string tableName, Dictionary<string, object> data)
        {
            // Stays "-1" unless the data holds an ID entry. Without one no statement runs and -1
            // is returned.
            string ID = "-1";
            string report = string.Empty;
            string strUpdate = "UPDATE [" + tableName.Trim() + "] SET <setList> WHERE [ID] = ";
            if (_conn != null && _conn.State == ConnectionState.Open)
            {
                //Create a command and connect it to the database connection
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = _conn;
                    //for each record in the dictionary, add the appropriate setting for the SET part of the alter query
                    string setList = string.Empty;
                    // Keys are matched to "ID" case-insensitively. Every other non-null entry
                    // becomes a SET assignment, and at least one is needed, otherwise the
                    // trailing-comma strip leaves an empty SET list.
                    foreach (KeyValuePair<string, object> field in data)
                    {
                        //ignore null values.
                        if (field.Value != null)
                        {
                            //We should not be changing the ID, it is the key.
                            if (field.Key.ToUpper() == "ID")
                            {
                                ID = field.Value.ToString();
                                report += field.Value.ToString() + ", ";
                            }
                            else
                            {
                                setList += "[" + field.Key.Trim() + "] = @" + field.Key.ToString() + ",";
                                command.Parameters.Add(new SqlParameter("@" + field.Key, field.Value));
                                report += field.Value.ToString() + ", ";
                            }
                        }
                    }
                    //continue forward if we have an ID
                    if (ID != "-1")
                    {
                        //remove the last "," out of the string
                        setList = setList.Substring(0, setList.Length - 1);
                        ////Create the statement
                        strUpdate = strUpdate.Replace("<setList>", setList);
                        // The ID is appended as text rather than as a parameter, so it must be an
                        // integer value.
                        strUpdate += ID;
                        //Assign it to the connection
                        command.CommandText = strUpdate;
                        //Execute the query
                        try
                        {
                            // The scalar result of an UPDATE is ignored. The return value does not
                            // say whether any row changed.
                            command.ExecuteScalar();
                        }
                        catch (Exception exe)
                        {
                            Logger.Error("Error in UpdateRecord. Error Returned: " + exe.Message);
                            throw;
                        }
                    }//record has an ID
                    else// no ID value
                    {
                        Logger.Error("Error in UpdateRecord. ID is null or empty");
                    }
                }//using (SqlCommand command = new SqlCommand())
            }
            else
            {
                Logger.Error("Connection not open in UpdateRecord. ");
            }
            // Returns the ID taken from the input, not the number of rows affected.
            return int.Parse(ID);
        }
        /// <summary>
        /// Used to retrieve an int ID of a record that has been saved in table tableName with the fields and values represented in the Dictionary 
        /// of strings and corresponding objects.  Returns -1 if error.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="where">The where.</param>
        /// <returns>int value for the new ident or -1 if error.</returns>
        public int RetreiveRecordID(string tableName, Dictionary<string, object> where)
        {
            //Our return value
            string report = string.Empty;
            int iRetVal = -1;
            // Non-null entries are joined with AND, and null entries are skipped rather than
            // turned into IS NULL. With no usable entry the WHERE clause is empty and the execute
            // throws.
            string strQ = "SELECT ID FROM [" + tableName.Trim() + "] WHERE <valuelist>;";
            if (_conn != null && _conn.State == ConnectionState.Open)
            {

                //Create a command and connect it to the database connection
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = _conn;
                    //for each record in the dictionary, 
                    //the appropriate field is added to the value list, 
                    //and the value to the command as a paramater.
                    //This is the where clause for our query.
                    string valuelist = string.Empty;
                    foreach (KeyValuePair<string, object> field in where)
                    {
                        //only add the non-null value fields to the insert statement
                        if (field.Value != null)
                        {
                            //add the "AND" (if not the first "where" record) and surround the parameter in brackets
                            valuelist += (valuelist == string.Empty ? " [" : " AND [") + field.Key + "] = @" + field.Key;
                            //Add the parameter to the command
                            command.Parameters.Add(new SqlParameter("@" + field.Key, field.Value));
                            //update our report
                            report += field.Value.ToString() + ", ";
                        }
                    }
                    //insert the values into the SQL query
                    strQ = strQ.Replace("<valuelist>", valuelist);
                    //Save the query to the command
                    command.CommandText = strQ;
                    command.CommandType = CommandType.Text;

                    //Execute the query and save the returned ID
                    object returnObj = null;
                    try
                    {
                        // When several rows match, ExecuteScalar returns the ID from the first
                        // row, in an unspecified order. When no row matches, it returns null.
                        returnObj = command.ExecuteScalar();
                    }
                    catch (Exception exe)
                    {
                        Logger.Error("Error in RetreiveRecordID. Error Returned: " + exe.Message);
                        throw;
                    }
                    //Convert the returnObj into our int ID result
                    if (returnObj == null) { iRetVal = -1; }
                    else
                    {
                        int TryValue;
                        // The ID columns created by CreateCache are Int64. An ID above the int
                        // range, or a DBNull, fails TryParse and gives -1.
                        if (int.TryParse(returnObj.ToString(), out TryValue))
                        { iRetVal = TryValue; }
                        else
                        { iRetVal = -1; }
                    }//else valid ID value returned
                }//using (SqlCommand command = new SqlCommand())
            }
            else
            {
                Logger.Error("Connection not open in RetreiveRecordID. ");
            }
            //Return the ID to the function
            return iRetVal;
        }
        /// <summary>
        /// The key used to read and set the max reading record amount in the local miscellaneous cache.
        /// </summary>
        private string maxReadingKEYValue = "maxReadingRecords";
        /// <summary>
        /// Saves the max reading records to the local miscellaneous cache.
        /// </summary>
        /// <param name="max">The max.</param>
        /// <returns></returns>
        public bool SaveMaxReadingRecords(long max)
        {
            // Any exception, including one rethrown by the helpers or a null conn, ends in false.
            // The helper shares this connection but not Transaction.
            int ID = -1;
            bool retVal = false;

            try
            {
                if (this.conn.State == ConnectionState.Open)
                {
                    DatabaseUtilities SettingsDB = new DatabaseUtilities();
                    SettingsDB.conn = this.conn;
                    SettingsDB.Logger = this.Logger;
                    Dictionary<string, object> Where = new Dictionary<string, object>();
                    Where.Add("key", this.maxReadingKEYValue);
                    // The lookup runs before "value" is added, so it matches on the key alone and
                    // an existing setting is found whatever its stored value.
                    ID = SettingsDB.RetreiveRecordID("settings", Where);

                    // The same dictionary is reused. The insert writes key and value, and the
                    // update sets both again by ID.
                    Where.Add("value", max);

                    if (ID == -1)
                    {
                        // AddRecord returns -1 only when the connection is closed, so any other
                        // result counts as success.
                        ID = SettingsDB.AddRecord("settings", Where);
                        if (ID > -1) { retVal = true; }
                    }
                    else
                    {
                        Where.Add("ID", ID);
                        // UpdateRecord hands back the ID that was passed in.
                        ID = SettingsDB.UpdateRecord("settings", Where);
                        if (ID > -1) { retVal = true; }
                    }
                }
            }
            catch (Exception)
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// Gets the max reading records from the local miscellaneous cache.
        /// </summary>
        /// <returns>Returns -1 if error.</returns>
        public long GetMaxReadingRecords()
        {
            long ID = -1;
            try
            {
                if (this.conn.State == ConnectionState.Open)
                {
                    // The value is stored as text, for example "5000", and parsed back to a long.
                    // A missing row or unparsable text gives -1.
                    string strQ = "SELECT Value FROM settings WHERE [key] = '" + this.maxReadingKEYValue + "' ";
                    //Create a command and connect it to the database connection
                    using (SqlCommand command = new SqlCommand())
                    {
                        command.Connection = _conn;
                        //Save the query to the command
                        command.CommandText = strQ;
                        command.CommandType = CommandType.Text;

                        //Execute the query and save the returned value
                        object returnObj = command.ExecuteScalar();

                        //Convert the returnObj into our long result
                        if (returnObj == null)
                        { ID = -1; }
                        else if (!long.TryParse(returnObj.ToString(), out ID))
                        { ID = -1; }
                    }
                }
            }
            catch (Exception)
            {
                //ignore errors
                ID = -1;
            }
            return ID;
        }
        /// <summary>
        /// Gets the new batch number.
        /// </summary>
        /// <value>The new batch number.</value>
        public string NewBatchNumber
        {
            get
            {
                // A new GUID in 36-character "D" format on every read, which fits the 80-character
                // batchNumber column.
                return System.Guid.NewGuid().ToString();
            }
        }
        /// <summary>
        /// Creates the SQL Server cache tables.
        /// </summary>
        /// <returns>Returns a value indicating whether the tables were created successfully (TRUE) or not (FALSE).</returns>
        public bool CreateCache()
        {
            // Tables are created in order and creation stops at the first false. AddTable rethrows
            // creation errors, so tables made before a failure remain. Running this again is
            // harmless because existing tables count as success.
            bool results = false;
            ArrayList fields = new ArrayList();
            //settings
            //ID
            fields.Add(new FieldSpec("ID", "System.Int64", 0, "", true, false, false));
            //key (name of setting
            fields.Add(new FieldSpec("key", "System.String", 80, "", false, false, true));
            //value of setting (string representation)
            fields.Add(new FieldSpec("value", "System.String", 255, "", false, false, true));

            if (AddTable("settings", fields))
            {
                fields.Clear();
                //profile
                //ID
                fields.Add(new FieldSpec("ID", "System.Int64", 0, "", true, false, false));
                //Profile name to link to config file
                fields.Add(new FieldSpec("uniqueName", "System.String", 80, "", false, false, true));
                if (AddTable("profile", fields))
                {
                    fields.Clear();
                    //server
                    //ID
                    fields.Add(new FieldSpec("ID", "System.Int64", 0, "", true, false, false));
                    //Profile
                    fields.Add(new FieldSpec("ProfileFK", "System.Int64", 0, "", false, false, true));
                    //Server Name (unique key per profile)
                    fields.Add(new FieldSpec("name", "System.String", 255, "", false, false, true));
                    //Description (not required)
                    fields.Add(new FieldSpec("description", "System.String", 255, "", false, false, false));
                    if (AddTable("server", fields))
                    {
                        fields.Clear();
                        //tag
                        //ID
                        fields.Add(new FieldSpec("ID", "System.Int64", 0, "", true, false, false));
                        //Server FK
                        fields.Add(new FieldSpec("ServerFK", "System.Int64", 0, "", false, false, true));
                        //Tag Name (unique key per profile)
                        fields.Add(new FieldSpec("tag", "System.String", 255, "", false, false, true));
                        //Description (not required)
                        fields.Add(new FieldSpec("description", "System.String", 255, "", false, false, false));
                        if (AddTable("tag", fields))
                        {
                            fields.Clear();
                            //batch
                            //Batch identifier
                            fields.Add(new FieldSpec("ID", "System.Int64", 0, "", true, false, false));
                            //batchNumber
                            fields.Add(new FieldSpec("batchNumber", "System.String", 80, "", false, false, true));
                            //datetime of creation
                            fields.Add(new FieldSpec("dateStamp", "System.DateTime", 0, "", false, false, true));
                            if (AddTable("batch", fields))
                            {
                                fields.Clear();
                                //reading
                                //ID
                                fields.Add(new FieldSpec("ID", "System.Int64", 0, "", true, false, false));
                                //Tag
                                fields.Add(new FieldSpec("tagFK", "System.Int64", 0, "", false, false, true));
                                //Batch
                                fields.Add(new FieldSpec("batchFK", "System.Int64", 0, "", false, false, true));
                                //tag value timestamp
                                fields.Add(new FieldSpec("dateStamp", "System.DateTime", 0, "", false, false, true));
                                //reading
                                fields.Add(new FieldSpec("reading", "System.Double", 0, "", false, false, false));
                                // True only when all six tables exist.
                                results = AddTable("reading", fields);
                            }
                        }//if (AddTable("tag", fields))
                    }//if (AddTable("server", fields))
                }//if (AddTable("profile", fields))
            }//if (AddTable("settings", fields))

            return results;
        }
        /// <summary>
        /// Creates the additional info tables.
        /// </summary>
        /// <returns>returns True or False.</returns>
        private bool CreateAdditionalInfoTables()
        {
            // The element table is created before value, and value before attribute. These tables
            // use Int32 IDs, while the tables in CreateCache use Int64.
            bool results = false;
            ArrayList fields = new ArrayList();

            fields.Clear();
            //element
            //ID
            fields.Add(new FieldSpec("ID", "System.Int32", 0, "", true, false, false));
            //Name
            fields.Add(new FieldSpec("Name", "System.String", 30, "", false, false, true));
            if (AddTable("element", fields))
            {
                fields.Clear();
                //value
                //ID
                fields.Add(new FieldSpec("ID", "System.Int32", 0, "", true, false, false));
                //element foreign key
                fields.Add(new FieldSpec("ElementFK", "System.Int32", 0, "", false, false, true));
                //reading foreign key
                fields.Add(new FieldSpec("ReadingFK", "System.Int32", 0, "", false, true, true));
                //parent attribute foreign key
                fields.Add(new FieldSpec("ParentAttributeFK", "System.Int32", 0, "", false, false, true));
                //value
                fields.Add(new FieldSpec("Value", "System.String", 25, "", false, false, true));
                if (AddTable("value", fields))
                {
                    fields.Clear();
                    //attribute
                    //ID
                    fields.Add(new FieldSpec("ID", "System.Int32", 0, "", true, false, false));
                    //value foreign key
                    fields.Add(new FieldSpec("ValueFK", "System.Int32", 0, "", false, false, true));
                    //Key         string
                    fields.Add(new FieldSpec("Key", "System.String", 50, "", false, false, true));
                    //Value        string
                    fields.Add(new FieldSpec("Value", "System.String", 50, "", false, false, true));
                    results = AddTable("attribute", fields);
                }//if (AddTable("value", fields))
            }//if (AddTable("element", fields))

            //If any of the SQL creations failed, 
            if (results) { return true; } else { return false; }
        }
        /// <summary>
        /// Formats for insert to cache, will allow ONLY bool, datetime, short, int, long, decimal, single, double, string
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        private string FormatForInsert(object data)
        {
            string retVal = string.Empty;
            // data must not be null, because GetType is called on it. Boolean values become
            // lowercase "true" or "false", and DBNull becomes an empty quoted literal rather than
            // NULL.
            switch (System.Type.GetTypeCode(data.GetType()))
            {
                case TypeCode.Boolean:
                    retVal = ((bool)data == true) ? "true" : "false";
                    break;
                case TypeCode.DateTime:
                    DateTime val = (DateTime)data;
                    // Uses the current culture's short date and time, so seconds are dropped and
                    // the format varies by machine locale.
                    retVal = (val.ToShortDateString() + " " + val.ToShortTimeString());
                    break;
                case TypeCode.DBNull:
                    retVal = "''";
                    break;
                case TypeCode.Decimal:
                    // Numbers also use the current culture, which may use a comma as the decimal
                    // separator.
                    retVal = data.ToString();
                    break;
                case TypeCode.Double:
                    retVal = data.ToString();
                    break;
                case TypeCode.Int16:
                    retVal = data.ToString();
                    break;
                case TypeCode.Int32:
                    retVal = data.ToString();
                    break;
                case TypeCode.Int64:
                    retVal = data.ToString();
                    break;
                case TypeCode.Single:
                    retVal = data.ToString();
                    break;
                case TypeCode.String:
                    //We say data as a string to get here, but a mysql insert requires us to 
                    //replace any quotes in the string with a grave, since we use a comma
                    //for the string separator, we have to replace that character as well.
                    // The replacements change the stored text and cannot be undone. For example,
                    // "a,b's" is stored as 'a;b`s'.
                    string insertfield = ((string)data).Replace("\'", "`");
                    insertfield = insertfield.Replace(",", ";");
                    //MySql wants the return value surrounded by quotes.
                    retVal = "'" + insertfield + "'";
                    break;
                default:
                    Logger.Info("Error in FormatForInsert, type not found: " + System.Type.GetTypeCode(data.GetType()).ToString());
                    retVal = "''";
                    break;
            }
            return retVal;
        }
  }//class
}//namespace
