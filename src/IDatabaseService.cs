using System.Collections.Generic;

/// <summary>
/// Class to communicate with the SQLite database
/// </summary>
public interface IDatabaseService
{
	/// <summary>
	/// Initializes the service.
	/// </summary>
	/// <param name="dbFilename">Database filename.</param>
	/// <returns><c>true</c>, if initialization was successful, <c>false</c> otherwise.</returns>
	bool Init(string dbFilename);

	/// <summary>
	/// Executes a query that will have a return value.
	/// </summary>
	/// <param name="sql">SQL.</param>
	/// <returns>A <see cref="List<object>"/> containing the queried data.</returns>
	List<object[]> ExecuteQuery(string sql);

	/// <summary>
	/// Executes a non query.
	/// </summary>
	/// <param name="sql">SQL.</param>
	void ExecuteNonQuery(string sql);

	/// <summary>
	/// Closes the connection if still open.
	/// </summary>
	void CloseConnection();
}
