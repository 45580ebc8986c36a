using System;
using System.IO;
using System.Text;
using Npgsql;

namespace Clarity.Tests.PathMigration
{
    /// <summary>
    /// The PostgreSQL test database (started by .ci/run): tables made from the schema file that
    /// ships with part 005, then filled by each test.
    /// </summary>
    static class SelvaTiaDb
    {
        public static readonly string Conn = Environment.GetEnvironmentVariable("CLARITY_TEST_PG")
            ?? "Host=127.0.0.1;Port=5432;Username=clarity;Password=clarity;Database=clarity_test";

        public static void Reset(string seedSql)
        {
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "selvatia.postgresql.sql"));
            Execute("DROP VIEW IF EXISTS \"CollatedProject\"; DROP TABLE IF EXISTS \"ServerProcess\", \"TaskSchedule\", \"FileFilter\", \"TaskActionParameter\", \"SystemSetting\", \"Project\";"
                + schema + seedSql);
        }

        public static void Execute(string sql)
        {
            using (var c = new NpgsqlConnection(Conn))
            {
                c.Open();
                using (var cmd = new NpgsqlCommand(sql, c)) cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// One line per row of the query, columns joined by " | ".
        /// </summary>
        public static string Rows(string sql)
        {
            var sb = new StringBuilder();
            using (var c = new NpgsqlConnection(Conn))
            {
                c.Open();
                using (var cmd = new NpgsqlCommand(sql, c))
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        for (int i = 0; i < r.FieldCount; i++) sb.Append(i == 0 ? "" : " | ").Append(r.GetValue(i));
                        sb.Append('\n');
                    }
                }
            }
            return sb.ToString();
        }
    }
}
