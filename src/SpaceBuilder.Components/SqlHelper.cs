/*
 * Runs PostgreSQL commands through Npgsql, each call on its own newly opened connection that is
 * disposed before it returns, so separate calls share no transaction. Query and QueryOne map rows
 * through a caller-supplied function, Scalar and Execute return a single value or a row count, and
 * the IDataRecord extensions read columns with fixed substitutes for NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 数据库访问：SQL 中的 @p0、@p1 … 依次取 args 的值
    /// </summary>
    public static class SqlHelper
    {
        static NpgsqlCommand CreateCommand(NpgsqlConnection connection, string sql, object[] args)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < args.Length; i++)
                command.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
            return command;
        }

        static NpgsqlConnection Open()
        {
            NpgsqlConnection connection = new NpgsqlConnection(SBConfiguration.Instance().ConnectionString);
            connection.Open();
            return connection;
        }

        public static List<T> Query<T>(string sql, Func<IDataRecord, T> map, params object[] args)
        {
            List<T> list = new List<T>();
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = CreateCommand(connection, sql, args))
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                    list.Add(map(reader));
            }
            return list;
        }

        public static T QueryOne<T>(string sql, Func<IDataRecord, T> map, params object[] args) where T : class
        {
            // The whole result is read and only the first row is kept, so the SQL must order the
            // rows when more than one can match.
            List<T> list = Query(sql, map, args);
            return list.Count > 0 ? list[0] : null;
        }

        public static object Scalar(string sql, params object[] args)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = CreateCommand(connection, sql, args))
            {
                object o = command.ExecuteScalar();
                // ExecuteScalar gives null for no rows and DBNull for a NULL value; both become
                // null, so callers test one case.
                return o == DBNull.Value ? null : o;
            }
        }

        public static int Execute(string sql, params object[] args)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = CreateCommand(connection, sql, args))
                return command.ExecuteNonQuery();
        }

        public static string GetString(this IDataRecord record, string name)
        {
            object o = record[name];
            // The direct cast means a non-text column throws InvalidCastException instead of being
            // converted.
            return o == DBNull.Value ? string.Empty : (string)o;
        }

        public static int GetInt(this IDataRecord record, string name)
        {
            object o = record[name];
            // Convert.ToInt32 accepts smallint, integer and bigint columns, but a bigint beyond
            // the int range throws OverflowException.
            return o == DBNull.Value ? 0 : Convert.ToInt32(o);
        }

        public static bool GetBool(this IDataRecord record, string name)
        {
            object o = record[name];
            return o != DBNull.Value && (bool)o;
        }

        public static DateTime GetDate(this IDataRecord record, string name)
        {
            object o = record[name];
            // DateTime.MinValue stands for NULL; RssDocument uses the same value to leave out
            // pubDate.
            return o == DBNull.Value ? DateTime.MinValue : (DateTime)o;
        }
    }
}
