/*
 * Wraps one SQLite connection to a file in the Plugins folder under Application.dataPath. Init
 * records the file name and opens the connection, so it must run before any query. Each query
 * calls OpenDbConnection first, which reopens the same connection if it has been closed.
 * ExecuteQuery copies every row into an object array and only logs SQL errors. ExecuteNonQuery
 * logs SQL errors and then rethrows them.
 */
using System.Collections.Generic;
using System;
using Mono.Data.Sqlite;
using UnityEngine;

class SqlLiteDatabaseServiceImpl : IDatabaseService
{
    private SqliteConnection m_dbcon = null;
    private string m_dbFilename;

    public SqlLiteDatabaseServiceImpl()
    { }

    public bool Init(string dbFilename)
    {
        m_dbFilename = dbFilename;
        return OpenDbConnection();
    }

    private bool OpenDbConnection()
    {
        string filepath = Application.dataPath + "/Plugins/" + m_dbFilename;
        Debug.Log("loading dictionary from " + filepath);
        try
        {
            // The connection is created once and reused. A later Init with another file name
            // changes the logged name but keeps using the first file.
            if (m_dbcon == null)
                m_dbcon = new SqliteConnection("URI=file:" + filepath);

            if (m_dbcon.State != System.Data.ConnectionState.Open)
                m_dbcon.Open();

            // True is returned only when the state is Open or Connecting. A failure to open
            // surfaces as the rethrown exception below, not as false.
            if (m_dbcon.State == System.Data.ConnectionState.Open || m_dbcon.State == System.Data.ConnectionState.Connecting)
            {
                Debug.Log("Database connection to dictionary " + m_dbFilename + " is open");
                return true;
            }

        }
        catch (Exception exception)
        {
            Debug.Log("Error loading dictionary from " + filepath);
            Debug.Log(exception.ToString());
            throw;
        }

        return false;
    }

    public void CloseConnection()
    {
        if (m_dbcon != null)
            m_dbcon.Close();
    }

    /// <summary>
    /// Executes the query.
    /// </summary>
    /// <returns>
    /// A list of object arrays. Each object array is a database row containing all of the field values determined by the sql expression.
    /// </returns>
    /// <param name='sql'>
    /// Must be Sql Lite compatible
    /// </param>
    public List<object[]> ExecuteQuery(string sql)
    {
        Debug.Log(sql);
        // The result is not checked. An exception from opening propagates to the caller before any
        // command is created.
        OpenDbConnection();
        SqliteCommand dbcmd = m_dbcon.CreateCommand();
        dbcmd.CommandType = System.Data.CommandType.Text;
        List<object[]> dbResult = new List<object[]>();

        dbcmd.CommandText = sql;
        try
        {
            // Failures while executing or reading are logged and swallowed. The caller then gets
            // the rows read before the error, which may be an empty list.
            SqliteDataReader reader = dbcmd.ExecuteReader();

            while (reader.Read())
            {
                // Each row gets its own array, sized to the column count, so stored rows never
                // share storage. GetValues fills it in column order.
                object[] dbRow = new object[reader.FieldCount];
                reader.GetValues(dbRow);
                dbResult.Add(dbRow);
            }
            reader.Close();
        }
        catch (Exception ex)
        {
            Debug.Log("ERROR: SQL command " + sql + " failed! " + ex.Message);
        }
        dbcmd.Dispose();

        return dbResult;
    }

    /// <summary>
    /// Executes the non query.
    /// </summary>
    /// <param name='sql'>
    /// Must be Sql Lite compatible
    /// </param>
    public void ExecuteNonQuery(string sql)
    {
        Debug.Log(sql);
        OpenDbConnection();
        SqliteCommand dbcmd = m_dbcon.CreateCommand();
        dbcmd.CommandType = System.Data.CommandType.Text;
        dbcmd.CommandText = sql;
        try
        {
            int rowsAffected = dbcmd.ExecuteNonQuery();
            dbcmd.Dispose();
        }
        catch (Exception ex)
        {
            Debug.Log("ERROR: SQL command " + sql + " failed! " + ex.Message);
            // Unlike ExecuteQuery, this rethrows, so callers of a non-query see the failure.
            throw;
        }
    }
}
