/*
 * These xUnit tests check MaterialUnit's lookups against a live MySQL database. xUnit builds a new
 * instance for each test, so each test opens its own connection, clears the four tables and then
 * inserts only the rows it needs through positional parameters. The connection comes from
 * CDBUtil.EstablishConnection, so POSMYSQL_CONNECTION must point at that database. Dispose closes
 * the connection after each test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;
using Xunit;

namespace CountStock.Tests
{
    // Runs against the countstock database that db/setup.sh makes; each test writes the rows it reads.
    public class MaterialUnitTests : IDisposable
    {
        private CDBUtil _dbUtil;
        private MySqlConnection _conn;
        private MaterialUnit _materialUnit;

        public MaterialUnitTests()
        {
            _dbUtil = new CDBUtil();
            _conn = _dbUtil.EstablishConnection();
            _materialUnit = new MaterialUnit(_dbUtil, _conn);
            // The tables are cleared before each test rather than after it, so rows left behind by
            // a test that failed midway cannot leak into the next test.
            Write("DELETE FROM materials; DELETE FROM unitsmall; DELETE FROM unitlarge; DELETE FROM unitratio");
        }
        public void Dispose()
        {
            _conn.Close();
        }

        private void Write(string sql, params object[] values)
        {
            MySqlCommand cmd = new MySqlCommand(sql, _conn);
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            }
            cmd.ExecuteNonQuery();
        }

        [Fact]
        public void GetUnitSmallID_ReturnsTheMaterialsSmallUnit()
        {
            Write("INSERT INTO materials VALUES (@p0, @p1), (@p2, @p3)", 1, 3, 2, 4);
            Assert.Equal(3, _materialUnit.GetUnitSmallID(1));
        }

        [Fact]
        public void GetUnitSmallID_IsZeroWithoutRowOrWithNull()
        {
            // A NULL small unit and a material that does not exist must both give 0, not throw.
            Write("INSERT INTO materials VALUES (@p0, @p1)", 2, DBNull.Value);
            Assert.Equal(0, _materialUnit.GetUnitSmallID(2));
            Assert.Equal(0, _materialUnit.GetUnitSmallID(99));
        }

        [Fact]
        public void GetUnitRatio_ReturnsNamedConversionsOfTheSmallUnit_AndClosesTheConnection()
        {
            Write("INSERT INTO materials VALUES (@p0, @p1)", 1, 3);
            Write("INSERT INTO unitsmall VALUES (@p0, @p1), (@p2, @p3)", 3, "gram", 4, "piece");
            Write("INSERT INTO unitlarge VALUES (@p0, @p1), (@p2, @p3)", 7, "kilogram", 8, "sack");
            // 9 has no unitlarge row and 4 is another small unit: neither comes back.
            Write("INSERT INTO unitratio VALUES (@p0, @p1, @p2, @p3), (@p4, @p5, @p6, @p7), (@p8, @p9, @p10, @p11), (@p12, @p13, @p14, @p15)",
                7, 3, 2, 1000, 8, 3, 1, 25000, 9, 3, 1, 5, 7, 4, 1, 12);

            List<MaterialUnit> units = _materialUnit.GetUnitRatio(1);

            // Sorting makes the check independent of the query's row order. The row 7, 3, 2, 1000
            // becomes "3 gram 7 kilogram 2 1000", which shows that unitratio holds the large id,
            // the small id, then UnitLargeRatio and UnitSmallRatio.
            Assert.Equal(new[] { "3 gram 7 kilogram 2 1000", "3 gram 8 sack 1 25000" },
                units.Select(u => u.UnitSmallId + " " + u.UnitSmallName + " " + u.UnitLargeId + " "
                    + u.UnitLargeName + " " + u.UnitLargeRatio + " " + u.UnitSmallRatio).OrderBy(s => s));
            Assert.All(units, u => Assert.Equal("", u.UnitSmallGroup));
            // After a successful GetUnitRatio, the shared connection is expected to be closed.
            Assert.Equal(ConnectionState.Closed, _conn.State);
        }

        [Fact]
        public void GetUnitRatio_IsEmptyWithoutConversions()
        {
            Write("INSERT INTO materials VALUES (@p0, @p1)", 1, 3);
            // Conversions are found only through unitratio rows, so a material with none gives an
            // empty list.
            Assert.Empty(_materialUnit.GetUnitRatio(1));
        }

        [Fact]
        public void GetUnitRatio_ClosesTheReaderWhenARowFailsToConvert()
        {
            Write("INSERT INTO materials VALUES (@p0, @p1)", 1, 3);
            Write("INSERT INTO unitsmall VALUES (@p0, @p1)", 3, "gram");
            Write("INSERT INTO unitlarge VALUES (@p0, @p1)", 7, "kilogram");
            // The NULL ratio makes this row fail to convert, which must surface as
            // InvalidCastException.
            Write("INSERT INTO unitratio VALUES (@p0, @p1, @p2, @p3)", 7, 3, DBNull.Value, 1000);

            Assert.Throws<InvalidCastException>(() => _materialUnit.GetUnitRatio(1));
            // This lookup succeeds only if GetUnitRatio released its reader even though it threw.
            Assert.Equal(3, _materialUnit.GetUnitSmallID(1));
        }
    }
}
