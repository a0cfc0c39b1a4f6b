using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rows of a tab-separated table; cells are read by row and column.
/// </summary>
public class DataTable
{
    public List<string[]> rows = new List<string[]>();

    public string GetString(int row, int col)
    {
        string[] cells = rows[row];
        return col < cells.Length ? cells[col] : string.Empty;
    }

    public int GetInt(int row, int col)
    {
        int val;
        int.TryParse(GetString(row, col), out val);
        return val;
    }
}

public class TableFileReader
{
    /// <summary>
    /// Reads the tab-separated TextAsset at path; blank lines are skipped.
    /// </summary>
    public static DataTable ReadTableFileFromRes(string path)
    {
        DataTable table = new DataTable();
        TextAsset asset = Resources.Load(path) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("ReadTableFileFromRes: missing " + path);
            return table;
        }
        string[] lines = asset.text.TrimStart((char)0xFEFF).Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Trim().Length == 0)
                continue;
            table.rows.Add(line.Split('\t'));
        }
        return table;
    }
}
