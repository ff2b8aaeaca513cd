/*
 * Copies every row of a data reader into memory at construction, with case-insensitive column
 * names, then walks the rows with a cursor. This lets the reader and its connection close before
 * any row is read.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;

namespace psadumpagent
{
    /// <summary>
    /// Rows of one query, walked with next().
    /// </summary>
    public class PSASQLRecordSet : IDisposable
    {
        private readonly List<Dictionary<string, object>> m_rows = new List<Dictionary<string, object>>();
        /// <summary>
        /// Starts before the first row, so next() must be called once before any column is read.
        /// </summary>
        private int m_current = -1;

        public PSASQLRecordSet(DbDataReader reader)
        {
            while (reader.Read())
            {
                var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[reader.GetName(i)] = reader.GetValue(i);
                }
                m_rows.Add(row);
            }
        }

        public bool next()
        {
            // With two rows, next() returns true, true, then false; the cursor keeps rising past
            // the end.
            return ++m_current < m_rows.Count;
        }

        /// <summary>
        /// The column's value as text; SQL NULL gives null.
        /// </summary>
        public string this[string column]
        {
            get
            {
                object value = m_rows[m_current][column];
                return value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public int getInt32(string column)
        {
            return Convert.ToInt32(m_rows[m_current][column], CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
        }
    }
}
