/*
 * Static helpers that convert between database values and .NET types, read optional columns, and
 * build SQL fragments. The FromDb overloads map null or DBNull to a caller-given default and cast
 * anything else. The ToDb overloads do the reverse, mapping a chosen sentinel value to DBNull. The
 * remaining methods read the first column of a result set into an array, truncate strings, check
 * and read reader columns by name, join id lists for IN clauses, and query a table's last update
 * time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;

namespace Ixrodex.BolUtils.Shared
{
    public static class DbHelper
    {
        public static bool FromDb(object value, bool valueIfNull)
        {
            if (value == null || value == DBNull.Value)
                return valueIfNull;
            else
                return (bool)value;
        }

        public static short FromDb(object value, short valueIfNull)
        {
            if (value == null || value == DBNull.Value)
                return valueIfNull;
            else
                return (short)value;
        }

        public static int FromDb(object value, int valueIfNull)
        {
            if (value == null || value == DBNull.Value)
                return valueIfNull;
            else
                return (int)value;
        }

        public static double FromDb(object value, double valueIfNull)
        {
            if (value == null || value == DBNull.Value)
                return valueIfNull;
            else
                return Convert.ToDouble(value);
        }

        public static decimal FromDb(object value, decimal valueIfNull)
        {
            if (value == null || value == DBNull.Value)
                return valueIfNull;
            else
                return Convert.ToDecimal(value);
        }

        public static DateTime FromDb(object value, DateTime valueIfNull)
        {
            if (value == null || value == DBNull.Value)
                return valueIfNull;
            else
                return (DateTime)value;
        }

        public static string FromDb(object value, string valueIfNull, bool emptyAsNull)
        {
            if (value == null || value == DBNull.Value)
                return valueIfNull;
            else
            {
                string str = (string)value;
                // With emptyAsNull set, "" also returns valueIfNull; for example, ("", "n/a",
                // true) gives "n/a".
                if (emptyAsNull && str.Length == 0)
                    return valueIfNull;
                else
                    return str;
            }
        }

        public static object ToDb(bool value)
        {
            return value;
        }

        /// <summary>
        /// Returns DBNull when value equals the sentinel; for example, ToDb(0, 0) gives DBNull,
        /// while ToDb(5, 0) returns 5 boxed.
        /// </summary>
        public static object ToDb(int value, int nullatingValue)
        {
            if (value == nullatingValue)
                return DBNull.Value;
            else
                return value;
        }

        public static object ToDb(double value, double nullatingValue)
        {
            if (value == nullatingValue)
                return DBNull.Value;
            else
                return value;
        }

        public static object ToDb(decimal value, decimal nullatingValue)
        {
            if (value == nullatingValue)
                return DBNull.Value;
            else
                return value;
        }

        public static object ToDb(DateTime value, DateTime nullatingValue)
        {
            if (value == nullatingValue)
                return DBNull.Value;
            else
                return value;
        }

        public static object ToDb(string value, string nullatingValue)
        {
            // Null and empty always map to DBNull, whatever nullatingValue is; otherwise only an
            // exact, case-sensitive match with the sentinel does.
            if (String.IsNullOrEmpty(value))
                return DBNull.Value;
            if (value == nullatingValue)
                return DBNull.Value;
            else
                return value;
        }

        /// <summary>
        /// Reads only the first result set and only column 0 of each row; every value must unbox to
        /// T, and an empty result gives an empty array.
        /// </summary>
        public static T[] ExecuteReaderAndMakeArray<T>(SqlCommand cmd)
        {
            List<T> ret = new List<T>();
            using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.SingleResult))
                if (dr.HasRows)
                    while (dr.Read())
                        ret.Add((T)dr[0]);
            return ret.ToArray();
        }

        public static string Truncate(string value, int maxLength)
        {
            // value must not be null; for example, "abcdef" with maxLength 3 gives "abc", and
            // shorter strings come back unchanged.
            if (value.Length > maxLength)
                return value.Substring(0, maxLength);
            else
                return value;
        }

        public static bool HasColumn(IDataReader rdr, string name)
        {
            // The name comparison is case-insensitive and culture-invariant, so "Nome" matches a
            // column named "NOME".
            for (int i = 0; i < rdr.FieldCount; i++)
                if (rdr.GetName(i).Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>
        /// Returns defValue both when the column is absent and when it holds DBNull; a present
        /// value must cast to T exactly.
        /// </summary>
        public static T SafeRead<T>(IDataReader rdr, string name, T defValue)
        {
            if (HasColumn(rdr, name))
            {
                if (rdr[name] == null || rdr[name] == DBNull.Value)
                    return defValue;
                else
                    return (T)rdr[name];
            }
            else
                return defValue;
        }

        public static string BuildIntListCriteria(ReadOnlyCollection<int> items)
        {
            // Joins the ids with commas and no quoting or spaces: [1, 2, 3] gives "1,2,3", and an
            // empty collection gives "".
            return String.Join(",", Array.ConvertAll<int, String>(new List<int>(items).ToArray(), Convert.ToString));
        }

        public static string BuildStrListCriteria(ReadOnlyCollection<string> items)
        {
            // Each element gets its single quotes doubled and is wrapped in quotes: ["a", "b'c"]
            // gives 'a','b''c'. A null element joins as empty, giving '', and an empty collection
            // also gives ''.
            return String.Format("'{0}'", String.Join("','", Array.ConvertAll<string, string>(new List<string>(items).ToArray(), s => s == null ? null : s.Replace("'", "''"))));
        }

        public static DateTime GetLastModifiedDateTimeByTable(string tableName, SqlConnection con)
        {
            // Takes the latest user update recorded in the index usage statistics for the named
            // table; the table name goes in as a parameter, not as concatenated text.
            string sql =
            @"
        SELECT Max(usages.last_user_update)
        FROM sys.dm_db_index_usage_stats AS usages WITH (NOLOCK)
        INNER JOIN sys.tables AS tables WITH (NOLOCK) ON tables.object_id = usages.object_id
        WHERE tables.name = @TableName";
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                cmd.Parameters.AddWithValue("@TableName", tableName);
                // MAX over no rows yields NULL, which arrives as DBNull, and FromDb turns both
                // null and DBNull into DateTime.MinValue.
                return DbHelper.FromDb(cmd.ExecuteScalar(), DateTime.MinValue);
            }
        }
    }
}
