/*
 * Loads a material's unit conversion ratios from MySQL. Main creates a CDBUtil, opens a connection
 * with it, passes both to a MaterialUnit and asks for the ratios of material 1. GetUnitRatio first
 * calls GetUnitSmallID on the shared connection to find the material's small unit. It then joins
 * unitratio with unitlarge and unitsmall on that id and returns one MaterialUnit per row. The
 * connection stays open between the two queries and is closed at the end of GetUnitRatio.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace CountStock
{
    class Main
    {
        private CDBUtil _dbUtil;
        private MySqlConnection _conn;


        public Main()
        {
            _dbUtil = new CDBUtil();
            // This connection is shared with MaterialUnit, which closes it after GetUnitRatio
            // reads its rows.
            _conn = _dbUtil.EstablishConnection();
        }
        public void main()
        {
            MaterialUnit materialUnit = new MaterialUnit(_dbUtil,_conn);
            materialUnit.GetUnitRatio(1);

        }
    }
    public class MaterialUnit
    {
        private CDBUtil _dbUtil;
        private MySqlConnection _conn;
        private int _unitSmallId;
        private string _unitSmallName, _unitSmallGroup, _unitLargeName;
        /// <summary>
        /// The ratio pair copies the two ratio columns of one unitratio row, relating a large unit
        /// to a small unit.
        /// </summary>
        private int _unitLargeId, _unitLargeRatio, _unitSmallRatio;

        public MaterialUnit()
        {
        }
        /// <summary>
        /// Used to build one result row; instances made this way have no utility or connection, so
        /// only the two-argument constructor prepares an instance for the query methods.
        /// </summary>
        public MaterialUnit(int unitSmallId, string unitSmallName, string unitSmallGroup, int unitLargeId, string unitLargeName, int unitLargeRatio, int unitSmallRatio)
        {
            UnitSmallId = unitSmallId;
            UnitSmallName = unitSmallName;
            UnitSmallGroup = unitSmallGroup;
            UnitLargeId = unitLargeId;
            UnitLargeName = unitLargeName;
            UnitLargeRatio = unitLargeRatio;
            UnitSmallRatio = unitSmallRatio;
        }

        /// <summary>
        /// Both query methods run on this utility and connection in turn.
        /// </summary>
        public MaterialUnit(CDBUtil dbUtil, MySqlConnection conn)
        {
            _dbUtil = dbUtil;
            _conn = conn;
        }
        public int UnitSmallId
        {
            get
            {
                return _unitSmallId;
            }
            set
            {
                _unitSmallId = value;
            }
        }
        public string UnitSmallName
        {
            get
            {
                return _unitSmallName;
            }
            set
            {
                _unitSmallName = value;
            }
        }
        public string UnitSmallGroup
        {
            get
            {
                return _unitSmallGroup;
            }
            set
            {
                _unitSmallGroup = value;
            }
        }
        public int UnitLargeId
        {
            get
            {
                return _unitLargeId;
            }
            set
            {
                _unitLargeId = value;
            }
        }
        public string UnitLargeName
        {
            get
            {
                return _unitLargeName;
            }
            set
            {
                _unitLargeName = value;
            }
        }
        public int UnitLargeRatio
        {
            get
            {
                return _unitLargeRatio;
            }
            set
            {
                _unitLargeRatio = value;
            }
        }
        public int UnitSmallRatio
        {
            get
            {
                return _unitSmallRatio;
            }
            set
            {
                _unitSmallRatio = value;
            }
        }

        /// <summary>
        /// Returns 0 when no row matches or the column is NULL. With several rows, the last
        /// non-NULL value read wins. Only the reader is closed, so the connection stays usable for
        /// the next query.
        /// </summary>
        public int GetUnitSmallID(int materialId) {
            int unitSmallId = 0;
            MySqlDataReader dbReader = _dbUtil.sqlRetrive("SELECT UnitSmallID FROM materials WHERE MaterialID=" + materialId,_conn);
         while (dbReader.Read()) {
             if (dbReader["UnitSmallID"] != DBNull.Value) {
                 unitSmallId = Convert.ToInt32(dbReader["UnitSmallID"]);
             }
                
         }
         dbReader.Close();
         return unitSmallId;
        }

        public List<MaterialUnit> GetUnitRatio(int materialId)
        {
            // A 0 from the lookup is not treated specially; the query then simply filters on
            // unitsmallid=0.
            int unitSmallId = GetUnitSmallID(materialId);
            // Each joined row pairs one large unit with the small unit; a row with UnitLargeRatio
            // 1 and UnitSmallRatio 12 becomes a MaterialUnit holding 1 and 12.
            MySqlDataReader dbReader = _dbUtil.sqlRetrive("SELECT a.UnitLargeID, a.UnitLargeName, b.UnitSmallID, b.UnitSmallName,  c.UnitLargeRatio, c.UnitSmallRatio  FROM unitratio c " +
             " JOIN unitlarge a  ON(c.UnitLargeID=a.UnitLargeID)  JOIN unitsmall b  ON (c.UnitSmallID=b.UnitSmallID) " +
                                                          "  WHERE c.unitsmallid=" + unitSmallId, _conn);
            List<MaterialUnit> materialUnit = new List<MaterialUnit>();
            try
            {
                while (dbReader.Read())
                {
                    // The group is left empty because the query does not select it; a NULL in a ratio
                    // or id column makes Convert.ToInt32 throw, and the reader is still closed.
                    materialUnit.Add(new MaterialUnit(Convert.ToInt32(dbReader["UnitSmallID"]), dbReader["UnitSmallName"].ToString(), "",
                        Convert.ToInt32(dbReader["UnitLargeID"]), dbReader["UnitLargeName"].ToString(), Convert.ToInt32(dbReader["UnitLargeRatio"]), Convert.ToInt32(dbReader["UnitSmallRatio"])));
                }
            }
            finally
            {
                // The finally block releases the reader even when a conversion throws partway
                // through the rows.
                dbReader.Close();
            }
            // Runs only when the loop finishes without an exception, so a failed row leaves the
            // connection open as the exception propagates.
            _conn.Close();
          return  materialUnit;
  
        }
    }
}
