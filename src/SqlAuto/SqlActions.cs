/*
 * Runs a SQL text query against SQL Server with user ID and password login, and returns the result
 * as a two-dimensional string grid indexed by row and then column. Both public static methods
 * follow the same path: build a connection string with SqlConnectionStringBuilder, open a
 * connection, fill a DataTable through a SqlDataAdapter, then copy each cell's ToString() into a
 * new String[rows, columns]. Progress, the comma-joined column names and every cell value are
 * logged through FileAuto.FileActions.WriteInAFile with the argument "blue". Exceptions raised
 * inside the try block are logged and turned into String[0, 0]. The two methods differ only in
 * what they log before connecting.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace SqlAuto
{
    public class SqlActions
    {
        /// <summary>
        /// Each call opens its own connection and disposes it in the using block, so calls share no
        /// state. The caller's sqlResultGlobal array is not written to; a new array is built and
        /// returned.
        /// </summary>
        public static String[,] RunASqlQuery(String sqlQuery, String server, String database, String sa, String password, String[,] sqlResultGlobal)
        {
            try
            {
                DataTable dt = new DataTable();
                // SqlConnectionStringBuilder quotes the values, so a ';' or '=' in them stays a value.
                String connectionString = new SqlConnectionStringBuilder { DataSource = server, InitialCatalog = database, UserID = sa, Password = password }.ToString();
                // Only the password is masked in this logged copy; server, database and user ID go
                // to the log as given.
                String loggedConnectionString = "Server="+server+";Database="+database+";User ID="+sa+";Password=*****;";
                FileAuto.FileActions.WriteInAFile(string.Format("Credentials {0}",loggedConnectionString), "blue");
            using (SqlConnection cn = new SqlConnection(connectionString))
            using (SqlCommand cmd = cn.CreateCommand())
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                cmd.CommandText = sqlQuery;
                cmd.CommandType = CommandType.Text;
                cn.Open();
                // Fill loads the first result set into dt. A statement that returns no result set
                // leaves dt with no columns, so the method then returns String[0, 0], the same
                // shape as a failure.
                da.Fill(dt);
                cn.Close();
            }

                if (dt.Rows.Count == 0)
                {
                    FileAuto.FileActions.WriteInAFile("Query returned does not have rows", "blue");
                    // Keeping the column count lets a caller tell an empty result from a failure:
                    // no rows from three columns gives String[0, 3], while an exception gives
                    // String[0, 0].
                    sqlResultGlobal = new String[0, dt.Columns.Count];
                }
                else
                {
                    FileAuto.FileActions.WriteInAFile("Query returns rows", "blue");          
                    var columnNames = dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
                    String header = string.Join(",", columnNames);
                    FileAuto.FileActions.WriteInAFile(string.Format("header{0}", header), "blue");
                    FileAuto.FileActions.WriteInAFile("Writing each row", "blue");
                    // foreach gives no index, so rowCounter supplies the first array index and
                    // follows the order of dt.Rows.
                    int rowCounter = 0;
                    sqlResultGlobal = new String[dt.Rows.Count, dt.Columns.Count];
                    foreach (DataRow dr in dt.Rows)
                    {
                        FileAuto.FileActions.WriteInAFile("Get each rows columns as a string (casting null into the nil (empty) string", "blue");
                        for (int colCounter = 0; colCounter < dt.Columns.Count; colCounter++)
                        {
                            // DBNull.ToString() gives an empty string, so SQL NULL and an empty
                            // string look the same in the grid. Other values use culture-sensitive
                            // ToString(), e.g. decimal 1.5 becomes "1,5" under a culture with a
                            // comma decimal separator.
                            sqlResultGlobal[rowCounter, colCounter] = dr[colCounter].ToString();
                            // In this log line, j is the row index and i the column index.
                            FileAuto.FileActions.WriteInAFile("j = " + rowCounter + " i = " + colCounter + " Value: " + sqlResultGlobal[rowCounter, colCounter], "blue");

                        }

                        rowCounter++;

                    }


                }

            }
            catch (Exception exception)
            {
                // Logging the whole exception keeps its message and stack trace; the caller only
                // sees the empty grid.
                FileAuto.FileActions.WriteInAFile("Exception " + exception, "blue");
                return new String[0, 0];
            }

         
            // When the query returns no rows, the grid has no rows; an exception yields
            // new String[0, 0].
            return sqlResultGlobal;
        }


        /// <summary>
        /// Same behaviour as RunASqlQuery, but each value is logged on its own line; both build
        /// the connection string with SqlConnectionStringBuilder.
        /// </summary>
        public static String[,] RunASqlQueryStringBuilder(String sqlQuery, String server, String database, String sa, String password, String[,] sqlResultGlobal)
        {
            try
            {
                // Each parameter, including the full query text, is logged on its own line before
                // the connection is tried, so a failing call still leaves its inputs in the log.
                FileAuto.FileActions.WriteInAFile(string.Format("sqlQuery: {0}", sqlQuery), "blue");
                FileAuto.FileActions.WriteInAFile(string.Format("server: {0}", server), "blue");
                FileAuto.FileActions.WriteInAFile(string.Format("database: {0}", database), "blue");
                FileAuto.FileActions.WriteInAFile(string.Format("sa: {0}", sa), "blue");
                FileAuto.FileActions.WriteInAFile("password: *****", "blue");

                DataTable dt = new DataTable();

                // Same properties as in RunASqlQuery, so both methods connect the same way for
                // equal arguments.
                var sqlConnectionStringBuilder = new SqlConnectionStringBuilder
                {
                    DataSource = server,
                    InitialCatalog = database,
                    Password = password,
                    UserID = sa
                };

                using (SqlConnection cn = new SqlConnection(sqlConnectionStringBuilder.ToString()))
                using (SqlCommand cmd = cn.CreateCommand())
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    cmd.CommandText = sqlQuery;
                    cmd.CommandType = CommandType.Text;
                    cn.Open();
                    da.Fill(dt);
                    cn.Close();
                }

                if (dt.Rows.Count == 0)
                {
                    FileAuto.FileActions.WriteInAFile("Query returned does not have rows", "blue");
                    // As in RunASqlQuery, the empty grid keeps the column count, unlike the
                    // String[0, 0] returned from the catch block.
                    sqlResultGlobal = new String[0, dt.Columns.Count];
                }
                else
                {
                    FileAuto.FileActions.WriteInAFile("Query returns rows", "blue");
                    var columnNames = dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
                    String header = string.Join(",", columnNames);
                    FileAuto.FileActions.WriteInAFile(string.Format("header{0}", header), "blue");
                    FileAuto.FileActions.WriteInAFile("Writing each row", "blue");
                    int rowCounter = 0;
                    sqlResultGlobal = new String[dt.Rows.Count, dt.Columns.Count];
                    foreach (DataRow dr in dt.Rows)
                    {
                        FileAuto.FileActions.WriteInAFile("Get each rows columns as a string (casting null into the nil (empty) string", "blue");
                        for (int colCounter = 0; colCounter < dt.Columns.Count; colCounter++)
                        {
                            // Same cell conversion as in RunASqlQuery: SQL NULL becomes an empty
                            // string.
                            sqlResultGlobal[rowCounter, colCounter] = dr[colCounter].ToString();
                            FileAuto.FileActions.WriteInAFile("j = " + rowCounter + " i = " + colCounter + " Value: " + sqlResultGlobal[rowCounter, colCounter], "blue");

                        }

                        rowCounter++;

                    }


                }

            }
            catch (Exception exception)
            {
                FileAuto.FileActions.WriteInAFile("Exception " + exception, "blue");
                // This also covers failures in the logging calls made before connecting, since
                // they sit inside the try.
                return new String[0, 0];
            }


            // As above, a query with no rows returns a grid with no rows.
            return sqlResultGlobal;
        }
    }
}
