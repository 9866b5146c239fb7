/*
 * Reads and extends dictionary tables of a SQL Server database through the shared _connection
 * field. The list readers run one SELECT, fill a DataTable through SqlDataAdapter and map each row
 * to a model, putting the row key into partner_id, partnerh_id, serviceId or PaketId. The
 * get-or-add methods first look a row up by its code and return its key. When the row is missing,
 * they read MAX of the key column, insert a row keyed MAX+1 and return that key; for Accmdmentype
 * and Rooms they also write the new key into the matching Key_ table. Fill opens and closes a
 * closed connection on its own, but ExecuteNonQuery needs _connection already open. The
 * Task-returning methods run their commands synchronously, so the task they return is already
 * complete.
 */
using QuaneTia.Extentions;
using QuaneTia.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace QuaneTia
{
    public partial class SqlHelper
    {
        /// <summary>
        /// Returns the ra_key of the Rates row whose RA_CODE is '$', inserting a US Dollar row
        /// first when there is none.
        /// </summary>
        public async Task<int>  AddMasterUSDAsync()
        {
            // TOP 1 takes a single matching row, so when several rows share the '$' code the
            // returned key comes from whichever row the server reads first.
            SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("Select TOP 1 * from [dbo].[Rates] Where [RA_CODE] ='$'", _connection));
            DataTable dt = new DataTable();
            da.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                // A NULL ra_key becomes an empty string through ToString, and int.Parse then
                // throws instead of returning.
                return int.Parse(dt.Rows[0]["ra_key"].ToString());
            }
            // The MAX query always gives one row; on an empty Rates table that row holds NULL,
            // which ToString turns into an empty string.
            da = new SqlDataAdapter(new SqlCommand("Select Max([ra_key]) from [dbo].[Rates]", _connection));
            dt = new DataTable();
            da.Fill(dt);
            // The seed is 1, not 0, so an empty table gives the new row key 2. When MAX is 7, the
            // new key is 8.
            int maxID = 1;
            if (dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0][0].ToString()))
            {
                maxID = int.Parse(dt.Rows[0][0].ToString());
            }
            string query1 = "INSERT INTO [dbo].[Rates]([RA_CODE], [RA_NAME], [RA_ISOCode], [RA_National], [ra_key], [RA_ShowInSearch]) VALUES(@RA_CODE, @RA_NAME, @RA_ISOCode, @RA_National, @ra_key, @RA_ShowInSearch)";
            using (SqlCommand myCommand1 = new SqlCommand(query1, _connection))
            {
                myCommand1.Parameters.AddWithValue("@RA_CODE", "$");
                myCommand1.Parameters.AddWithValue("@RA_NAME", "US Dollar");
                myCommand1.Parameters.AddWithValue("@RA_ISOCode", "USD");
                myCommand1.Parameters.AddWithValue("@RA_National", 0);
                // The key is computed here rather than by the database, and the method returns the
                // same maxID + 1 that is written.
                myCommand1.Parameters.AddWithValue("@ra_key", maxID + 1);
                myCommand1.Parameters.AddWithValue("@RA_ShowInSearch", 1);
                myCommand1.ExecuteNonQuery();
               
            }
            return maxID+1;
        }
        /// <summary>
        /// Lists every RoomsCategory row, sorted by name, through the shared row reader.
        /// </summary>
        public async Task<List<RoomCategoryEx>> GetMasterRoomsAsync()
        {
            
            return ReadMasterRoomCategories(new SqlCommand("Select [RC_KEY], [RC_NAME] from [dbo].[RoomsCategory] Order By [RC_NAME] Asc;", _connection));
        }
        /// <summary>
        /// The room categories of a RoomsCategory query (RC_KEY, RC_NAME), the key in partner_id.
        /// </summary>
        private List<RoomCategoryEx> ReadMasterRoomCategories(SqlCommand selectCmd)
        {
            // Fill runs the query and opens and closes _connection itself if it is closed.
            SqlDataAdapter da = new SqlDataAdapter(selectCmd);
            DataTable dt = new DataTable();
            da.Fill(dt);
            List<RoomCategoryEx> Result = new();
            // There is no empty check here: a query with no rows falls through the loop and
            // returns an empty list.
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                var dr = dt.Rows[i];
                Result.Add(new RoomCategoryEx()
                {
                    roomcategoryname = dr["RC_NAME"].ToString(),
                   partner_id = int.Parse(dr["RC_KEY"].ToString())
                });
            }
            return Result;
        }
        /// <summary>
        /// Hotels the partner has hotel prices for in tbl_Costs (CS_CODE = HD_KEY).
        /// </summary>
        public async Task<List<HotelEx>> GetMasterPartnerHotelsAsync(int partner)
        {
            // DISTINCT is needed because one hotel can appear in many tbl_Costs rows for the same
            // partner, and the join would repeat it once per cost row.
            SqlCommand selectCmd = new SqlCommand("Select distinct hd.[HD_KEY], hd.[HD_NAME], hd.[HD_NAMELAT] from [dbo].[HotelDictionary] hd" +
                " inner join [dbo].[tbl_Costs] cs on cs.[CS_CODE] = hd.[HD_KEY] Where cs.[CS_SVKEY] = @svkey and cs.[CS_PRKEY] = @partner" +
                " Order By hd.[HD_NAME] Asc;", _connection);
            // The service key is fixed to 3, the same filter GetMasterTypicalRoomsAsync uses on
            // tbl_Costs.
            selectCmd.Parameters.AddWithValue("@svkey", 3);
            selectCmd.Parameters.AddWithValue("@partner", partner);
            SqlDataAdapter da = new SqlDataAdapter(selectCmd);
            DataTable dt = new DataTable();
            da.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                List<HotelEx> Result = new();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    var dr = dt.Rows[i];
                    Result.Add(new HotelEx()
                    {
                        hotelname = string.IsNullOrEmpty(dr["HD_NAME"].ToString()) ? dr["HD_NAMELAT"].ToString() : dr["HD_NAME"].ToString(),
                        partner_id = int.Parse(dr["HD_KEY"].ToString())
                    });
                }
                return Result;
            }
            // With no matching cost rows the caller gets a new empty list, never null.
            return new List<HotelEx>();
        }
        /// <summary>
        /// Room categories priced for the hotel: tbl_Costs CS_SUBCODE1 = HotelRooms HR_KEY, HR_RCKEY = RC_KEY.
        /// </summary>
        public async Task<List<RoomCategoryEx>> GetMasterTypicalRoomsAsync(int hotel)
        {
            // DISTINCT collapses the many cost rows and hotel rooms that point to one category, so
            // each RC_KEY appears once.
            SqlCommand selectCmd = new SqlCommand("Select distinct rc.[RC_KEY], rc.[RC_NAME] from [dbo].[tbl_Costs] cs" +
                " inner join [dbo].[HotelRooms] hr on hr.[HR_KEY] = cs.[CS_SUBCODE1] inner join [dbo].[RoomsCategory] rc on rc.[RC_KEY] = hr.[HR_RCKEY]" +
                " Where cs.[CS_SVKEY] = @svkey and cs.[CS_CODE] = @hotel Order By rc.[RC_NAME] Asc;", _connection);
            selectCmd.Parameters.AddWithValue("@svkey", 3);
            selectCmd.Parameters.AddWithValue("@hotel", hotel);
            // The shared reader is reused, so keys land in partner_id just as they do for
            // GetMasterRoomsAsync.
            return ReadMasterRoomCategories(selectCmd);
        }
        /// <summary>
        /// Reads the Rooms table, not RoomsCategory, into RoomCategoryEx objects. The key goes into
        /// partnerh_id rather than partner_id, which keeps these rows apart from category rows.
        /// </summary>
        public async Task<List<RoomCategoryEx>> GetMasterhRoomsAsync()
        {

            SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("Select [RM_KEY], [RM_CODE], [RM_NAME] from [dbo].[Rooms] Order By [RM_KEY] Asc;", _connection));
            DataTable dt = new DataTable();
            da.Fill(dt);

            if (dt.Rows.Count > 0)
            {
                List<RoomCategoryEx> Result = new();
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    var dr = dt.Rows[i];
                    Result.Add(new RoomCategoryEx()
                    {
                        roomcategoryname = dr["RM_NAME"].ToString() + " (" + dr["RM_CODE"].ToString() + ")",
                        partnerh_id = int.Parse(dr["RM_KEY"].ToString())
                    });
                }
                return Result;
            }
            return new List<RoomCategoryEx>();
        }
        /// <summary>
        /// Lists CategoriesOfHotel rows by Latin name. COH_Id becomes partner_id.
        /// </summary>
        public async Task<List<HotelCategory>> GetMasterStarsAsync()
        {

            SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("Select [COH_NameLat], [COH_Id] from [dbo].[CategoriesOfHotel] Order By [COH_NameLat] Asc;", _connection));
            DataTable dt = new DataTable();
            da.Fill(dt);

            if (dt.Rows.Count > 0)
            {
                List<HotelCategory> Result = new();
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    var dr = dt.Rows[i];
                    Result.Add(new HotelCategory()
                    {
                        Name = dr["COH_NameLat"].ToString(),
                        partner_id = int.Parse(dr["COH_Id"].ToString())
                    });
                }
                return Result;
            }
            return new List<HotelCategory>();
        }
        /// <summary>
        /// Lists Accmdmentype rows in key order.
        /// </summary>
        public async Task<List<HPlacement>> GetMasterPlacementsAsync()
        {

            SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("Select [AC_KEY], [AC_CODE], [AC_NAME] from [dbo].[Accmdmentype] Order By [AC_KEY] Asc;", _connection));
            DataTable dt = new DataTable();
            da.Fill(dt);

            if (dt.Rows.Count > 0)
            {
                List<HPlacement> Result = new();
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    var dr = dt.Rows[i];
                    Result.Add(new HPlacement()
                    {
                        Placement = dr["AC_CODE"].ToString() + "(" + dr["AC_NAME"].ToString() + ")",
                        partner_id = int.Parse(dr["AC_KEY"].ToString())
                    });
                }
                return Result;
            }
            return new List<HPlacement>();
        }
        /// <summary>
        /// Returns the Accmdmentype key for the placement code that contract.GetRoomPlacement
        /// builds from min and max. When no row has that code yet, it inserts one built from the
        /// contract's adult and child counts. The place argument is not read.
        /// </summary>
        public async Task<int> GetMasterPlacementId(ContractEx contract, int? min, int? max, HPlacement place)
        {


            var name = contract.GetRoomPlacement(min, max);

            SqlCommand selectCmd = new SqlCommand("Select TOP 1 * from [dbo].[Accmdmentype] Where [AC_CODE] = @AC_CODE;", _connection);
            // A null code is looked up as an empty string.
            selectCmd.Parameters.AddWithValue("@AC_CODE", name ?? string.Empty);
            SqlDataAdapter da = new SqlDataAdapter(selectCmd);
            DataTable dt = new DataTable();
            da.Fill(dt);
            // The seed is 0, so on an empty table the first inserted key is 1. AddMasterUSDAsync
            // and AddMasterPaketAsync start at 1 instead.
            int maxPlaceId = 0;
            if (dt.Rows.Count > 0)
            {
                 maxPlaceId = int.Parse(dt.Rows[0]["AC_KEY"].ToString());
                return maxPlaceId;
            }
            da = new SqlDataAdapter(new SqlCommand("Select Max([AC_KEY]) from [dbo].[Accmdmentype]", _connection));
            dt = new DataTable();
            da.Fill(dt);
            
            if (dt.Rows.Count > 0)
            {
                var dr = dt.Rows[0];
                // MAX over an empty table returns one row holding NULL. The check keeps the 0 seed
                // in that case instead of letting int.Parse throw.
                if (!string.IsNullOrEmpty(dr[0].ToString()))
                {
                    maxPlaceId = int.Parse(dr[0].ToString());
                }
            }
            string query = "INSERT INTO [dbo].[Accmdmentype](AC_KEY,AC_CODE,AC_NAME,AC_MAIN,AC_AGEFROM,AC_AGETO,AC_UPDATEDATE,AC_NAMELAT,AC_PERROOM,AC_NADMAIN,AC_NCHMAIN,AC_NADEXTRA,AC_NCHEXTRA,AC_ChAgeMain,AC_ChAgeExtra) VALUES"+
                "(@AC_KEY,@AC_CODE,@AC_NAME,@AC_MAIN,@AC_AGEFROM,@AC_AGETO,@AC_UPDATEDATE,@AC_NAMELAT,@AC_PERROOM,@AC_NADMAIN,@AC_NCHMAIN,@AC_NADEXTRA,@AC_NCHEXTRA,@AC_ChAgeMain,@AC_ChAgeExtra)";

            // The child age list stays "[]" when there are no children.
            string AC_ChAgeExtra = "[]";
            
            if (contract.ChildCount()>0)
            {
                // Builds one JSON object per child, all with the same AgeFrom and AgeTo taken from
                // min and max, written as strings. With 2 children, min 2 and max 11 the result is
                // [{"AgeFrom":"2","AgeTo":"11"},{"AgeFrom":"2","AgeTo":"11"}]. A null min or max
                // goes through Convert.ToInt32(object) and becomes 0.
                for (int i = 1;i<= contract.ChildCount(); i++)
                {
                        if (i == 1)
                        {
                            AC_ChAgeExtra = "[" + $"{{\"AgeFrom\":\"{Convert.ToInt32(min)}\",\"AgeTo\":\"{Convert.ToInt32(max)}\"}}";
                        }
                        else
                        {
                            AC_ChAgeExtra = AC_ChAgeExtra + $",{{\"AgeFrom\":\"{Convert.ToInt32(min)}\",\"AgeTo\":\"{Convert.ToInt32(max)}\"}}";
                        }
                }
                // The closing bracket is added once after the loop, because the first element
                // opened the array and later ones only append ",{...}".
                AC_ChAgeExtra = AC_ChAgeExtra + "]";
            }
            using var cmd = new SqlCommand(query, _connection);
            cmd.Parameters.AddWithValue("@AC_KEY", maxPlaceId + 1);
            cmd.Parameters.AddWithValue("@AC_CODE", name);
            cmd.Parameters.AddWithValue("@AC_NAME", name);
            cmd.Parameters.AddWithValue("@AC_MAIN", 1);
            // The age range is written only when there are children; otherwise both age columns
            // are stored as NULL.
            cmd.Parameters.AddWithValue("@AC_AGEFROM", contract.ChildCount() > 0 ? Convert.ToInt32(min) : DBNull.Value);
            cmd.Parameters.AddWithValue("@AC_AGETO", contract.ChildCount() > 0 ? Convert.ToInt32(max) : DBNull.Value);
            cmd.Parameters.AddWithValue("@AC_UPDATEDATE", DateTime.Now);
            cmd.Parameters.AddWithValue("@AC_NAMELAT", name);
            cmd.Parameters.AddWithValue("@AC_PERROOM", 1);
            cmd.Parameters.AddWithValue("@AC_NADMAIN", Convert.ToInt32(contract.adult));
            // NCHMAIN is always 0 and NCHEXTRA gets the child count, so every child is recorded as
            // an extra place, while adult fills the main places and adult_exb the extra ones.
            cmd.Parameters.AddWithValue("@AC_NCHMAIN", 0);
            cmd.Parameters.AddWithValue("@AC_NADEXTRA", Convert.ToInt32(contract.adult_exb));
            cmd.Parameters.AddWithValue("@AC_NCHEXTRA", Convert.ToInt32(contract.ChildCount()));
            cmd.Parameters.AddWithValue("@AC_ChAgeMain", "[]");
            cmd.Parameters.AddWithValue("@AC_ChAgeExtra", AC_ChAgeExtra);
            cmd.ExecuteNonQuery();


            // After the insert, the new key is written into the ID of one row of Key_Accmdmentype.
            // This UPDATE has no WHERE clause and changes a single row, whatever that table holds.
            using var cmd2 = new SqlCommand("UPDATE TOP (1) [dbo].[Key_Accmdmentype] SET ID=@ID", _connection);
            cmd2.Parameters.AddWithValue("@ID", maxPlaceId + 1);
            cmd2.ExecuteNonQuery();



            return maxPlaceId + 1;
        }

        /// <summary>
        /// Does the same lookup-or-insert as GetMasterPlacementId, but takes a Price and runs
        /// synchronously. Any exception inside turns into a return value of 0.
        /// </summary>
        public int GetMasterAutoPlacementId(Price contract, int? min, int? max)
        {
            try
            {
                var name = contract.GetRoomPlacement(min, max);
                SqlCommand cmd = new SqlCommand();


                SqlCommand selectCmd = new SqlCommand("Select TOP 1 * from [dbo].[Accmdmentype] Where [AC_CODE] = @AC_CODE;", _connection);
                selectCmd.Parameters.AddWithValue("@AC_CODE", name ?? string.Empty);
                SqlDataAdapter da = new SqlDataAdapter(selectCmd);
                DataTable dt = new DataTable();
                da.Fill(dt);
                int maxPlaceId = 0;
                // An existing code returns its key at once, so the insert and the Key_ update
                // below run only for new codes.
                if (dt.Rows.Count > 0)
                {
                    maxPlaceId = int.Parse(dt.Rows[0]["AC_KEY"].ToString());
                    return maxPlaceId;
                }
                da = new SqlDataAdapter(new SqlCommand("Select Max([AC_KEY]) from [dbo].[Accmdmentype]", _connection));
                dt = new DataTable();
                da.Fill(dt);

                // As in GetMasterPlacementId, a NULL MAX from an empty table leaves the seed at 0,
                // so the first new key is 1.
                if (dt.Rows.Count > 0)
                {
                    var dr = dt.Rows[0];
                    if (!string.IsNullOrEmpty(dr[0].ToString()))
                    {
                        maxPlaceId = int.Parse(dr[0].ToString());
                    }
                }
                string query = "INSERT INTO [dbo].[Accmdmentype](AC_KEY,AC_CODE,AC_NAME,AC_MAIN,AC_AGEFROM,AC_AGETO,AC_UPDATEDATE,AC_NAMELAT,AC_PERROOM,AC_NADMAIN,AC_NCHMAIN,AC_NADEXTRA,AC_NCHEXTRA,AC_ChAgeMain,AC_ChAgeExtra) VALUES" +
                    "(@AC_KEY,@AC_CODE,@AC_NAME,@AC_MAIN,@AC_AGEFROM,@AC_AGETO,@AC_UPDATEDATE,@AC_NAMELAT,@AC_PERROOM,@AC_NADMAIN,@AC_NCHMAIN,@AC_NADEXTRA,@AC_NCHEXTRA,@AC_ChAgeMain,@AC_ChAgeExtra)";

                string AC_ChAgeExtra = "[]";
                // The child age JSON is built exactly as in GetMasterPlacementId: one identical
                // AgeFrom/AgeTo object per child, and "[]" when there are none.
                if (contract.ChildCount() > 0)
                {
                    for (int i = 1; i <= contract.ChildCount(); i++)
                    {
                        if (i == 1)
                        {
                            AC_ChAgeExtra = "[" + $"{{\"AgeFrom\":\"{Convert.ToInt32(min)}\",\"AgeTo\":\"{Convert.ToInt32(max)}\"}}";
                        }
                        else
                        {
                            AC_ChAgeExtra = AC_ChAgeExtra + $",{{\"AgeFrom\":\"{Convert.ToInt32(min)}\",\"AgeTo\":\"{Convert.ToInt32(max)}\"}}";
                        }
                    }
                    AC_ChAgeExtra = AC_ChAgeExtra + "]";
                }
                using var cmd3 = new SqlCommand(query, _connection);
                cmd3.Parameters.AddWithValue("@AC_KEY", maxPlaceId + 1);
                cmd3.Parameters.AddWithValue("@AC_CODE", name);
                cmd3.Parameters.AddWithValue("@AC_NAME", name);
                cmd3.Parameters.AddWithValue("@AC_MAIN", 1);
                cmd3.Parameters.AddWithValue("@AC_AGEFROM", contract.ChildCount() > 0 ? Convert.ToInt32(min) : DBNull.Value);
                cmd3.Parameters.AddWithValue("@AC_AGETO", contract.ChildCount() > 0 ? Convert.ToInt32(max) : DBNull.Value);
                cmd3.Parameters.AddWithValue("@AC_UPDATEDATE", DateTime.Now);
                cmd3.Parameters.AddWithValue("@AC_NAMELAT", name);
                cmd3.Parameters.AddWithValue("@AC_PERROOM", 1);
                cmd3.Parameters.AddWithValue("@AC_NADMAIN", Convert.ToInt32(contract.adult));
                cmd3.Parameters.AddWithValue("@AC_NCHMAIN", 0);
                cmd3.Parameters.AddWithValue("@AC_NADEXTRA", Convert.ToInt32(contract.adult_exb));
                cmd3.Parameters.AddWithValue("@AC_NCHEXTRA", Convert.ToInt32(contract.ChildCount()));
                cmd3.Parameters.AddWithValue("@AC_ChAgeMain", "[]");
                cmd3.Parameters.AddWithValue("@AC_ChAgeExtra", AC_ChAgeExtra);
                cmd3.ExecuteNonQuery();


                // If this update throws after the insert succeeded, the catch still returns 0
                // while the new Accmdmentype row stays in the table.
                using var cmd2 = new SqlCommand("UPDATE TOP (1) [dbo].[Key_Accmdmentype] SET ID=@ID", _connection);
                cmd2.Parameters.AddWithValue("@ID", maxPlaceId + 1);
                cmd2.ExecuteNonQuery();




                return maxPlaceId + 1;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Returns the Rooms key whose RM_CODE equals rtype.roomcategoryname. When the code is
        /// missing, it inserts a Rooms row with that text and updates Key_Rooms.
        /// </summary>
        public async Task<int> GetMasterAutoRoomsId(RoomType rtype)
        {
            SqlCommand selectCmd = new SqlCommand("Select TOP 1 * from [dbo].[Rooms] Where [RM_CODE] = @RM_CODE;", _connection);
            // A null category name is looked up as an empty string.
            selectCmd.Parameters.AddWithValue("@RM_CODE", rtype.roomcategoryname ?? string.Empty);
            SqlDataAdapter da = new SqlDataAdapter(selectCmd);
            DataTable dt = new DataTable();
            da.Fill(dt);
            int maxRoomId = 0;
            if (dt.Rows.Count > 0)
            {
                maxRoomId = int.Parse(dt.Rows[0]["RM_KEY"].ToString());
                return maxRoomId;
            }
            da = new SqlDataAdapter(new SqlCommand("Select MAX([RM_KEY]) from [dbo].[Rooms]", _connection));
            dt = new DataTable();
            da.Fill(dt);

            // On an empty Rooms table the NULL MAX keeps the 0 seed, so the first inserted RM_KEY
            // is 1.
            if (dt.Rows.Count > 0)
            {
                var dr = dt.Rows[0];
                if (!string.IsNullOrEmpty(dr[0].ToString()))
                {
                    maxRoomId = int.Parse(dr[0].ToString());
                }
            }

            string query = "INSERT INTO [dbo].[Rooms](RM_KEY, RM_CODE, RM_NAME, RM_QUOTA, RM_HCKEY, RM_TYPE, RM_SINGLE, RM_MEMO, RM_EXTRABED, RM_VIEWTOUR, RM_STOP, RM_UPDATEDATE, RM_NAMELAT, RM_NameLatPrint, RM_AntiRelease) VALUES"+
                "(@RM_KEY, @RM_CODE, @RM_NAME, @RM_QUOTA, @RM_HCKEY, @RM_TYPE, @RM_SINGLE, @RM_MEMO, @RM_EXTRABED, @RM_VIEWTOUR, @RM_STOP, @RM_UPDATEDATE, @RM_NAMELAT, @RM_NameLatPrint, @RM_AntiRelease)";
            using var cmd = new SqlCommand(query, _connection);
            cmd.Parameters.AddWithValue("@RM_KEY", maxRoomId + 1);
            // The same category text fills code, name, memo and both Latin name columns. The
            // numeric columns get fixed values; only RM_VIEWTOUR is 1.
            cmd.Parameters.AddWithValue("@RM_CODE", rtype.roomcategoryname);
            cmd.Parameters.AddWithValue("@RM_NAME", rtype.roomcategoryname);
            cmd.Parameters.AddWithValue("@RM_QUOTA", 0);
            cmd.Parameters.AddWithValue("@RM_HCKEY", 0);
            cmd.Parameters.AddWithValue("@RM_TYPE", 0);
            cmd.Parameters.AddWithValue("@RM_SINGLE", 0);
            cmd.Parameters.AddWithValue("@RM_MEMO", rtype.roomcategoryname);
            cmd.Parameters.AddWithValue("@RM_EXTRABED", 0);
            cmd.Parameters.AddWithValue("@RM_VIEWTOUR", 1);
            cmd.Parameters.AddWithValue("@RM_STOP", 0);
            cmd.Parameters.AddWithValue("@RM_UPDATEDATE", DateTime.Now);
            cmd.Parameters.AddWithValue("@RM_NAMELAT", rtype.roomcategoryname);
            cmd.Parameters.AddWithValue("@RM_NameLatPrint", rtype.roomcategoryname);
            cmd.Parameters.AddWithValue("@RM_AntiRelease", 0);
            cmd.ExecuteNonQuery();

            // Writes the new RM_KEY into the ID of one row of Key_Rooms, as the placement methods
            // do for Key_Accmdmentype.
            using var cmd2 = new SqlCommand("UPDATE TOP (1)  [dbo].[Key_Rooms] SET ID=@ID", _connection);
            cmd2.Parameters.AddWithValue("@ID", maxRoomId + 1);
            cmd2.ExecuteNonQuery();

            return maxRoomId + 1;
           
        }
        /// <summary>
        /// Does the same lookup-or-insert as GetMasterAutoRoomsId, but takes the room text from
        /// contract.GetRoomType().roomcategoryname.
        /// </summary>
        public async Task<int> GetMasterRoomsId(ContractEx contract)
        {

            SqlCommand selectCmd = new SqlCommand("Select TOP 1 * from [dbo].[Rooms] Where [RM_CODE] = @RM_CODE;", _connection);
            // GetRoomType is called again for every parameter below, so each text column gets
            // whatever that call returns at that moment.
            selectCmd.Parameters.AddWithValue("@RM_CODE", contract.GetRoomType().roomcategoryname ?? string.Empty);
            SqlDataAdapter da = new SqlDataAdapter(selectCmd);
            DataTable dt = new DataTable();
            da.Fill(dt);
            int maxRoomId = 0;
            if (dt.Rows.Count > 0)
            {
                maxRoomId = int.Parse(dt.Rows[0]["RM_KEY"].ToString());
                return maxRoomId;
            }
            da = new SqlDataAdapter(new SqlCommand("Select MAX([RM_KEY]) from [dbo].[Rooms]", _connection));
            dt = new DataTable();
            da.Fill(dt);

            // When the MAX row holds NULL, maxRoomId stays 0 and the new key is 1.
            if (dt.Rows.Count > 0)
            {
                var dr = dt.Rows[0];
                if (!string.IsNullOrEmpty(dr[0].ToString())) {
                    maxRoomId = int.Parse(dr[0].ToString());
                }
            }
            string query = "INSERT INTO [dbo].[Rooms](RM_KEY, RM_CODE, RM_NAME, RM_QUOTA, RM_HCKEY, RM_TYPE, RM_SINGLE, RM_MEMO, RM_EXTRABED, RM_VIEWTOUR, RM_STOP, RM_UPDATEDATE, RM_NAMELAT, RM_NameLatPrint, RM_AntiRelease) VALUES" +
                "(@RM_KEY, @RM_CODE, @RM_NAME, @RM_QUOTA, @RM_HCKEY, @RM_TYPE, @RM_SINGLE, @RM_MEMO, @RM_EXTRABED, @RM_VIEWTOUR, @RM_STOP, @RM_UPDATEDATE, @RM_NAMELAT, @RM_NameLatPrint, @RM_AntiRelease)";
            using var cmd = new SqlCommand(query, _connection);
            cmd.Parameters.AddWithValue("@RM_KEY", maxRoomId + 1);
            cmd.Parameters.AddWithValue("@RM_CODE", contract.GetRoomType().roomcategoryname);
            cmd.Parameters.AddWithValue("@RM_NAME", contract.GetRoomType().roomcategoryname);
            cmd.Parameters.AddWithValue("@RM_QUOTA", 0);
            cmd.Parameters.AddWithValue("@RM_HCKEY", 0);
            cmd.Parameters.AddWithValue("@RM_TYPE", 0);
            cmd.Parameters.AddWithValue("@RM_SINGLE", 0);
            cmd.Parameters.AddWithValue("@RM_MEMO", contract.GetRoomType().roomcategoryname);
            cmd.Parameters.AddWithValue("@RM_EXTRABED", 0);
            cmd.Parameters.AddWithValue("@RM_VIEWTOUR", 1);
            cmd.Parameters.AddWithValue("@RM_STOP", 0);
            cmd.Parameters.AddWithValue("@RM_UPDATEDATE", DateTime.Now);
            cmd.Parameters.AddWithValue("@RM_NAMELAT", contract.GetRoomType().roomcategoryname);
            cmd.Parameters.AddWithValue("@RM_NameLatPrint", contract.GetRoomType().roomcategoryname);
            cmd.Parameters.AddWithValue("@RM_AntiRelease", 0);
            cmd.ExecuteNonQuery();

            // The new key is written into Key_Rooms only after the Rooms insert has run.
            using var cmd2 = new SqlCommand("UPDATE TOP (1)  [dbo].[Key_Rooms] SET ID=@ID", _connection);
            cmd2.Parameters.AddWithValue("@ID", maxRoomId + 1);
            cmd2.ExecuteNonQuery();

            return maxRoomId + 1;
        }
        /// <summary>
        /// Lists tbl_TurList rows whose TL_CNKEY equals id, mapping TL_NAME and TL_KEY into
        /// spoType.
        /// </summary>
        public async Task<List<spoType>> GetMasterTHAPaketsAsync(int id)
        {

            SqlCommand selectCmd = new SqlCommand("Select [TL_CNKEY], [TL_KEY], [TL_NAME] from [dbo].[tbl_TurList]" +
                " where [TL_CNKEY] = @TL_CNKEY Order By [TL_NAME] Asc;", _connection);
            selectCmd.Parameters.AddWithValue("@TL_CNKEY", id);
            SqlDataAdapter da = new SqlDataAdapter(selectCmd);
            DataTable dt = new DataTable();
            da.Fill(dt);

            if (dt.Rows.Count > 0)
            {
                List<spoType> Result = new();
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    var dr = dt.Rows[i];
                    Result.Add(new spoType()
                    {
                        Name = dr["TL_NAME"].ToString(),
                      partner_id = int.Parse(dr["TL_KEY"].ToString())
                    });
                }
                return Result;
            }
            return new List<spoType>();
        }
        /// <summary>
        /// Lists SPOTypes rows in id order, using the Latin name as Name.
        /// </summary>
        public async Task<List<spoType>> GetMasterSpoAsync()
        {

            SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("Select [ST_Id], [ST_NameLat] from [dbo].[SPOTypes] Order By [ST_Id] Asc;", _connection));
            DataTable dt = new DataTable();
            da.Fill(dt);

            if (dt.Rows.Count > 0)
            {
                List<spoType> Result = new();
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    var dr = dt.Rows[i];
                    Result.Add(new spoType()
                    {
                        Name = dr["ST_NameLat"].ToString(),
                        partner_id = int.Parse(dr["ST_Id"].ToString())
                    });
                }
                return Result;
            }
            return new List<spoType>();
        }
        /// <summary>
        /// Lists only Seasons rows with SN_IsActive = 1, in id order.
        /// </summary>
        public async Task<List<spoType>> GetMasterSeasonsAsync()
        {

            SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("Select [SN_Id], [SN_Name], [SN_IsActive] from [dbo].[Seasons] where [SN_IsActive] = 1 Order By [SN_Id] Asc;", _connection));
            DataTable dt = new DataTable();
            da.Fill(dt);

            if (dt.Rows.Count > 0)
            {
                List<spoType> Result = new();
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    var dr = dt.Rows[i];
                    Result.Add(new spoType()
                    {
                        Name = dr["SN_Name"].ToString(),
                        partner_id = int.Parse(dr["SN_Id"].ToString())
                    });
                }
                return Result;
            }
            return new List<spoType>();
        }
        /// <summary>
        /// Renames the tbl_TurList row keyed by data.PaketId to data.paketName and data.paketLName.
        /// When no row has that key, nothing is written and the call returns quietly.
        /// </summary>
        public void SaveMasterPaket(UploadSettings data)
        {
            SqlCommand selectCmd = new SqlCommand("Select TOP 1 *  from [dbo].[tbl_TurList]" +
                " where [TL_KEY] = @TL_KEY;", _connection);
            selectCmd.Parameters.AddWithValue("@TL_KEY", data.PaketId);
            SqlDataAdapter da = new SqlDataAdapter(selectCmd);
            DataTable dt = new DataTable();
            da.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                var dr = dt.Rows[0];
                using (var cmd = new SqlCommand("UPDATE [dbo].[tbl_TurList] SET TL_NAME=@TL_NAME, TL_NameLat=@TL_NameLat where TL_KEY=@TL_KEY", _connection))
                {
                    cmd.Parameters.AddWithValue("@TL_NAME", data.paketName);
                    cmd.Parameters.AddWithValue("@TL_NameLat", data.paketLName);
                    // The key is typed explicitly as Int and filled from the fetched row, which
                    // carries the same TL_KEY that was searched for.
                    cmd.Parameters.Add("@TL_KEY", SqlDbType.Int);
                    cmd.Parameters["@TL_KEY"].Value = int.Parse(dr["TL_KEY"].ToString()); 
                    cmd.ExecuteNonQuery();
                }
            }
        }
        /// <summary>
        /// Inserts a new tbl_TurList row under TL_CNKEY cId with generated names, and returns its
        /// key.
        /// </summary>
        public async Task<int> AddMasterPaketAsync(int cId)
        {
            SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("Select Max([TL_KEY]) from [dbo].[tbl_TurList]", _connection));
            DataTable dt = new DataTable();
            da.Fill(dt);
            // The seed is 1, so on an empty table the new package gets key 2.
            int maxPaketId = 1;
            if (dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0][0].ToString()))
            {
                maxPaketId = int.Parse(dt.Rows[0][0].ToString());
            }
            string query1 = "INSERT INTO [dbo].[tbl_TurList]([TL_CNKEY], [TL_KEY], [TL_NAME], [TL_NameLat], [TL_DESCRIPTION], [TL_NDAY], [TL_TIP], [TL_RATE], [TL_Attribute], [TL_CalculationAction]) VALUES(@TL_CNKEY, @TL_KEY, @TL_NAME, @TL_NameLat, @TL_DESCRIPTION, @TL_NDAY, @TL_TIP, @TL_RATE, @TL_Attribute, @TL_CalculationAction)";
            using (var cmd1 = new SqlCommand(query1, _connection))
            {
                cmd1.Parameters.AddWithValue("@TL_CNKEY", cId);
                cmd1.Parameters.AddWithValue("@TL_KEY", maxPaketId+1);
                cmd1.Parameters.AddWithValue("@TL_CalculationAction", -1);
                cmd1.Parameters.AddWithValue("@TL_Attribute", -1);
                // DateTime.Now is read separately for each of the three texts, so they can show
                // different minutes if the clock ticks between the calls.
                cmd1.Parameters.AddWithValue("@TL_NAME", "QuaneTia (Авто пакет:"+DateTime.Now.ToString("dd.MM.yy:HH:mm")+")");
                cmd1.Parameters.AddWithValue("@TL_NameLat", "QuaneTia_Auto_Paket_" + DateTime.Now.ToString("dd.MM.yy:HH:mm"));
                cmd1.Parameters.AddWithValue("@TL_DESCRIPTION", "QuaneTia AutoPaket: (" + DateTime.Now.ToString("dd.MM.yy:HH:mm") +")");
                cmd1.Parameters.AddWithValue("@TL_NDAY", -1);
                cmd1.Parameters.AddWithValue("@TL_TIP", -1);
                // The rate code "$" is the RA_CODE that AddMasterUSDAsync ensures exists in Rates.
                cmd1.Parameters.AddWithValue("@TL_RATE", "$");
                cmd1.ExecuteNonQuery();
            }
                return maxPaketId + 1;
        }
        /// <summary>
        /// Lists only Service rows whose SV_StdKey is not NULL, mapping SV_NAME and SV_KEY.
        /// </summary>
        public async Task<List<Service>> GetMasterServicesAsync()
        {
            SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("Select [SV_KEY], [SV_NAME], [SV_StdKey] from [dbo].[Service] where [SV_StdKey] IS NOT NULL Order By [SV_KEY] Asc;", _connection));
            DataTable dt = new DataTable();
            da.Fill(dt);

            if (dt.Rows.Count > 0)
            {
                List<Service> Result = new();
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    var dr = dt.Rows[i];
                    Result.Add(new Service()
                    {
                        serviceName = dr["SV_NAME"].ToString(),
                        serviceId = int.Parse(dr["SV_KEY"].ToString())
                    });
                }
                return Result;
            }
            return new List<Service>();
        }
        /// <summary>
        /// The result type depends on the data, so callers must check which type came back. When
        /// cId has packages, it returns a List&lt;UploadSettings&gt;. When it has none, it creates
        /// an automatic package and returns that package's int key instead.
        /// </summary>
        public async Task<object> GetMasterPaketsAsync(int cId)
        {

            SqlCommand selectCmd = new SqlCommand("Select [TL_CNKEY], [TL_KEY], [TL_NAME], [TL_NameLat], [TL_DESCRIPTION] from [dbo].[tbl_TurList]" +
                " where [TL_CNKEY] = @TL_CNKEY Order By [TL_NAME] Asc;", _connection);
            selectCmd.Parameters.AddWithValue("@TL_CNKEY", cId);
            SqlDataAdapter da = new SqlDataAdapter(selectCmd);
            DataTable dt = new DataTable();
            da.Fill(dt);

            if (dt.Rows.Count > 0)
            {
                // Only name, Latin name and key are copied into each entry; TL_CNKEY and
                // TL_DESCRIPTION are selected but not mapped.
                List<UploadSettings> Result = new();
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    var dr = dt.Rows[i];
                    Result.Add(new UploadSettings()
                    {
                        paketName = dr["TL_NAME"].ToString(),
                        paketLName = dr["TL_NameLat"].ToString(),
                        PaketId = int.Parse(dr["TL_KEY"].ToString())
                    });
                }
                return Result;
            }
            // A call for a cId with no packages writes a row, so calling it twice in a row gives a
            // key first and a one-item list the second time.
            return await  AddMasterPaketAsync(cId);
        }
    }
}
