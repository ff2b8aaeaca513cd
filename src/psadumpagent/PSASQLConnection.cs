using System.Text.RegularExpressions;
using MySqlConnector;

namespace psadumpagent
{
    /// <summary>
    /// The panel database.
    /// </summary>
    public class PSASQLConnection
    {
        private readonly string m_connectionString;

        public PSASQLConnection(string connectionString)
        {
            m_connectionString = connectionString;
        }

        /// <summary>
        /// Each '?' or ? in the text is the next of args, passed as a parameter. All rows are read
        /// before the reader closes, so a query may run while another's record set is walked.
        /// </summary>
        public PSASQLRecordSet query(string sql, params object[] args)
        {
            int index = 0;
            using (var connection = new MySqlConnection(m_connectionString))
            using (var command = new MySqlCommand(Regex.Replace(sql, @"'\?'|\?", m => "@p" + index++), connection))
            {
                for (int i = 0; i < args.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, args[i]);
                }
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    return new PSASQLRecordSet(reader);
                }
            }
        }
    }
}
