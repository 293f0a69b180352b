using System;
using System.Collections.Generic;

namespace OBRERIX.CW.SharedLibrary
{
    /// <summary>
    /// Constant tables read by column header. A table is tab-separated text whose first line names
    /// the columns; empty lines and lines starting with '#' are skipped. Rows are keyed by the
    /// "編號" (ID) column, or by the first column when there is none.
    /// </summary>
    public class ConstantData
    {
        public static Action<string> OnErrorEvent;

        private Dictionary<string, Table> m_Tables = new Dictionary<string, Table>();

        protected virtual string GetTableData(string tableName)
        {
            return null;
        }

        /// <summary>
        /// Parsed once per name. Null for a null or empty name, and for no text or the text "null".
        /// </summary>
        public Table GetTable(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                return null;
            }
            Table table;
            if (m_Tables.TryGetValue(tableName, out table))
            {
                return table;
            }
            string text = GetTableData(tableName);
            if (string.IsNullOrEmpty(text) || text == "null")
            {
                return null;
            }
            table = new Table(tableName, text);
            m_Tables[tableName] = table;
            return table;
        }

        private static void Error(string message)
        {
            if (OnErrorEvent != null)
            {
                OnErrorEvent(message);
            }
        }

        public class Table
        {
            public Dictionary<int, Row> Rows = new Dictionary<int, Row>();

            public Table(string tableName, string text)
            {
                string[] header = null;
                int keyColumn = 0;
                string[] lines = text.Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].TrimEnd('\r');
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    string[] cells = line.Split('\t');
                    if (header == null)
                    {
                        header = cells;
                        keyColumn = Math.Max(0, Array.IndexOf(header, "編號"));
                        continue;
                    }
                    int id;
                    if (keyColumn >= cells.Length || !int.TryParse(cells[keyColumn], out id) || Rows.ContainsKey(id))
                    {
                        Error(string.Format("{0}: bad or repeated ID in line {1}", tableName, i + 1));
                        continue;
                    }
                    Rows.Add(id, new Row(header, cells));
                }
            }
        }

        public class Row
        {
            private Dictionary<string, string> m_Cells = new Dictionary<string, string>();

            public Row(string[] header, string[] cells)
            {
                for (int i = 0; i < header.Length && i < cells.Length; i++)
                {
                    m_Cells[header[i]] = cells[i];
                }
            }

            public string GetData(string column)
            {
                return GetData(column, null);
            }

            /// <summary>
            /// The default stands for a missing or blank cell.
            /// </summary>
            public string GetData(string column, string defaultValue)
            {
                string value;
                if (m_Cells.TryGetValue(column, out value) && value.Trim().Length > 0)
                {
                    return value;
                }
                return defaultValue;
            }
        }
    }
}
