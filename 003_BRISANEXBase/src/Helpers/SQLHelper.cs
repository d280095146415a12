using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PostSharp.Aspects;

namespace BRISANEX.Base.Helpers
{
    /// <summary>
    ///     Helper methods for common SQL operations.
    /// </summary>
    public static class SQLHelper
    {
        /// <summary>
        /// Adds a parameter to a SQL statement.
        /// </summary>
        /// <param name="name">
        /// The name of the parameter.
        /// </param>
        /// <param name="type">
        /// The SQL parameter type.
        /// </param>
        /// <param name="value">
        /// The value for the parameter.
        /// </param>
        /// <param name="parameters">
        /// The parameter list to append to.
        /// </param>
        [LogAspect.ExceptionAndFlowAspect]
        [PerformanceAspect.Timing]
        public static void AddParameter(string name, SqlDbType type, object value, List<SqlParameter> parameters)
        {
            var param = new SqlParameter();
            param.ParameterName = name;
            param.SqlDbType = type;
            param.Direction = ParameterDirection.Input;
            param.Value = value;
            parameters.Add(param);
        }
    }
}
