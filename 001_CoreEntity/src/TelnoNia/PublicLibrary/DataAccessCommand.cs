/*
 * Immutable text, parameter list and command type for one entry of ExecuteBatchCommands, which
 * skips entries with empty text and runs the rest in one shared transaction.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace TelnoNia.PublicLibrary
{
    /// <summary>
    /// 批量执行中的一条命令
    /// </summary>
    public class DataAccessCommand
    {
        public DataAccessCommand(string commandText, List<SqlParameter> parameters, CommandType commandType = CommandType.Text, bool isNeedTransaction = true)
        {
            CommandText = commandText;
            Parameters = parameters;
            CommandType = commandType;
        }

        public string CommandText { get; }
        public List<SqlParameter> Parameters { get; }
        public CommandType CommandType { get; }
    }
}
