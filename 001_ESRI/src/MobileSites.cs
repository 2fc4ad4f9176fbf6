/*
 * A DataTable preset with seven site columns: text for name, host, path, author and description, a
 * DateTime LastModified and a Guid SiteId. The constructor adds them, so each new instance starts
 * with this schema and no rows.
 */
using System;
using System.Data;

public class MobileSites : DataTable
{

	private string m_name = string.Empty;
	private string m_host = string.Empty;
	private string m_path = string.Empty;
	private string m_author = string.Empty;
	private string m_lastModified = string.Empty;
	private string m_description = string.Empty;

	public MobileSites()
	{

		Columns.Add("Name", System.Type.GetType("System.String"));
		Columns.Add("Host", System.Type.GetType("System.String"));
		Columns.Add("Path", System.Type.GetType("System.String"));
		Columns.Add("Author", System.Type.GetType("System.String"));
		Columns.Add("LastModified", System.Type.GetType("System.DateTime"));
		Columns.Add("Description", System.Type.GetType("System.String"));
		Columns.Add("SiteId", System.Type.GetType("System.Guid"));

	}
}
