/*
 * Writes hotel pricing data into SQL Server tables through the shared _connection. It saves a
 * special night offer as one Specials row with its dates, history and relation rows. It looks up
 * or creates Rooms, HotelRooms and Accmdmentype rows and inserts tbl_Costs rows. The
 * lookup-or-create methods return the key of the first matching row, or else insert a row keyed
 * one above the table's current maximum and return that key. Rooms and HotelRooms also store the
 * new key in their Key_ table. Each method catches every exception and returns false, 0 or null in
 * place of throwing.
 */
using QuaneTia.Extentions;
using QuaneTia.Models;
using System.Data.SqlClient;
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading.Tasks;

namespace QuaneTia
{
    public partial class SqlHelper
    {
        /// <summary>
        /// публикация новой спецпредложенмя
        /// </summary>
        /// <param name="_offer"></param>
        /// <param name="name"></param>
        /// <param name="coId"></param>
        /// <returns></returns>
        public async Task<bool> SaveSpecialNightOffer(Models.Contract Contract, CostOffer _offer, string name, int coId)
        {
            // Writes one special offer and then its dates, history and three relation rows. All of
            // them depend on the identity returned by the first insert. Any exception at any step
            // makes the method return false. The rows share one transaction, so a failed step
            // removes the rows written before it.
            try
            {
                using SqlTransaction transaction = _connection.BeginTransaction();
                // Holds the identity of the new Specials row. Each of the five later inserts uses
                // it as its key, so the Specials insert has to run first.
                int specialId = 0;
                // The trailing SELECT SCOPE_IDENTITY() makes ExecuteScalarAsync return the
                // identity of the row just inserted, in the same round trip. It comes back as a
                // decimal, which is why Convert.ToInt32 wraps the result.
                string query = "INSERT INTO [dbo].[Specials]([SP_Name], [SP_Type], [SP_IsActive], [SP_DateActive], [SP_Content], [SP_CreateDate], [SP_ShowOnline]) VALUES(@SP_Name, @SP_Type, @SP_IsActive, @SP_DateActive, @SP_Content, @SP_CreateDate, @SP_ShowOnline); SELECT SCOPE_IDENTITY();";
                // The content XML is built from Contract.Spo.BonusNote before any command runs. A
                // null Spo throws here, and the method ends in false with nothing written.
                var content = CreateXml(Contract.Spo.BonusNote);
                using (SqlCommand command = new SqlCommand(query, _connection, transaction))
                {
                    // The name joins three parts with "=>": a name "Summer" and contract_id 15
                    // give "Summer=>15=>BonusNight".
                    command.Parameters.AddWithValue("@SP_Name", $"{name}=>{Contract.contract_id}=>BonusNight");
                    // SP_Type is fixed at 2, and the active and show-online flags at 1. The two
                    // DateTime.Now reads for DateActive and CreateDate are taken separately, so
                    // they can differ by a few ticks.
                    command.Parameters.AddWithValue("@SP_Type", 2);
                    command.Parameters.AddWithValue("@SP_IsActive", 1);
                    command.Parameters.AddWithValue("@SP_DateActive", DateTime.Now);
                    command.Parameters.AddWithValue("@SP_Content", content);
                    command.Parameters.AddWithValue("@SP_CreateDate", DateTime.Now);
                    command.Parameters.AddWithValue("@SP_ShowOnline", 1);
                    specialId = Convert.ToInt32(await command.ExecuteScalarAsync());
                }
                query = "INSERT INTO [dbo].[SpecialsDates]([SD_SpecialKey], [SD_DateFrom], [SD_AddCostContent], [SD_DateTo], [SD_CheckInDateFrom], [SD_CheckInDateTo], [SD_SellDateFrom], [SD_SellDateTo]) VALUES(@SD_SpecialKey, @SD_DateFrom, @SD_AddCostContent, @SD_DateTo, @SD_CheckInDateFrom, @SD_CheckInDateTo, @SD_SellDateFrom, @SD_SellDateTo); SELECT SCOPE_IDENTITY();";
                using (SqlCommand command = new SqlCommand(query, _connection, transaction))
                {
                    command.Parameters.AddWithValue("@SD_SpecialKey", specialId);
                    // The date range spans all room contracts: the earliest startseason and the
                    // latest endseason. For example, rooms running 1 Jun–31 Aug and 15 May–30 Jun
                    // give 15 May to 31 Aug. If RoomContracts is empty and the date type is
                    // non-nullable, Min throws and the method returns false.
                    command.Parameters.AddWithValue("@SD_DateFrom", Contract.RoomContracts.Min(x => x.startseason));
                    command.Parameters.AddWithValue("@SD_AddCostContent", DBNull.Value);
                    command.Parameters.AddWithValue("@SD_DateTo", Contract.RoomContracts.Max(x => x.endseason));
                    command.Parameters.AddWithValue("@SD_CheckInDateFrom", DBNull.Value);
                    command.Parameters.AddWithValue("@SD_CheckInDateTo", DBNull.Value);
                    // The sell window is the SPO booking period. The check-in window and the
                    // added-cost content are stored as NULL.
                    command.Parameters.AddWithValue("@SD_SellDateFrom", Contract.Spo.BOOKINGPERIODSTART);
                    command.Parameters.AddWithValue("@SD_SellDateTo", Contract.Spo.BOOKINGPERIODEND);
                    var sdo = Convert.ToInt32(await command.ExecuteScalarAsync());
                }
                query = "INSERT INTO [dbo].[SpecialsHistory]([SH_SpecialKey], [SH_SpecialSnapshot], [SH_UserName], [SH_CreateDate]) VALUES(@SH_SpecialKey, @SH_SpecialSnapshot, @SH_UserName, @SH_CreateDate); SELECT SCOPE_IDENTITY();";
                // The history row stores a snapshot built from the contract, the offer and coId,
                // under the user name "QuaneTia".
                var snapshot = CreateSnSH(Contract, _offer, coId);
                using (SqlCommand command = new SqlCommand(query, _connection, transaction))
                {
                    command.Parameters.AddWithValue("@SH_SpecialKey", specialId);
                    command.Parameters.AddWithValue("@SH_SpecialSnapshot", snapshot);
                    command.Parameters.AddWithValue("@SH_UserName", "QuaneTia");
                    command.Parameters.AddWithValue("@SH_CreateDate", DateTime.Now);
                    await command.ExecuteScalarAsync();
                }
                // One query text serves all three relation rows. Each row gets its own command
                // with fresh parameters, and each links specialId to a different key: entity type
                // 2 with the offer's CO_PKKey, 7 with coId, and 1 with the offer's CO_PartnerKey.
                query = "INSERT INTO [dbo].[SpecialsRelations]([SPR_SpecialKey], [SPR_EntityKey], [SPR_EntityType]) VALUES(@SPR_SpecialKey, @SPR_EntityKey, @SPR_EntityType); SELECT SCOPE_IDENTITY();";
                using (SqlCommand command = new SqlCommand(query, _connection, transaction))
                {
                    command.Parameters.AddWithValue("@SPR_SpecialKey", specialId);
                    command.Parameters.AddWithValue("@SPR_EntityKey", _offer.CO_PKKey);
                    command.Parameters.AddWithValue("@SPR_EntityType", 2);
                    await command.ExecuteScalarAsync();
                }
                using (SqlCommand command = new SqlCommand(query, _connection, transaction))
                {
                    command.Parameters.AddWithValue("@SPR_SpecialKey", specialId);
                    command.Parameters.AddWithValue("@SPR_EntityKey", coId);
                    command.Parameters.AddWithValue("@SPR_EntityType", 7);
                    await command.ExecuteScalarAsync();
                }
                using (SqlCommand command = new SqlCommand(query, _connection, transaction))
                {
                    command.Parameters.AddWithValue("@SPR_SpecialKey", specialId);
                    command.Parameters.AddWithValue("@SPR_EntityKey", _offer.CO_PartnerKey);
                    command.Parameters.AddWithValue("@SPR_EntityType", 1);
                    await command.ExecuteScalarAsync();
                }
                // Commit runs only after all six inserts succeed. So true is returned only when
                // every row has been committed together.
                transaction.Commit();
                return true;
            }
            catch { return false; }
        }
        /// <summary>
        /// Добавляем инфо в Rooms или берем id найденного
        /// </summary>
        /// <param name="rtype"></param>
        /// <returns></returns>
        public async Task<int> InstRoomType(RoomType rtype)
        {
            // Matches a Rooms row by RM_CODE alone. A match returns its RM_KEY unchanged.
            // Otherwise a new row is inserted with the next key, and that key is returned.
            try
            {
                SqlCommand selectCommand = new SqlCommand("Select TOP 1 * from [dbo].[Rooms] Where [RM_CODE] = @RM_CODE", _connection);
                // A null roomcategoryname is searched for as an empty string.
                selectCommand.Parameters.AddWithValue("@RM_CODE", rtype.roomcategoryname ?? string.Empty);
                SqlDataAdapter sde = new SqlDataAdapter(selectCommand);
                DataTable dg = new DataTable();
                sde.Fill(dg);
                int rrm_key = 0;
                if (dg.Rows.Count > 0)
                {
                    // The key is read through ToString and int.Parse, so a non-integer RM_KEY
                    // throws and the method returns 0.
                    rrm_key = int.Parse(dg.Rows[0]["RM_KEY"].ToString());
                    return rrm_key;
                }
                else
                {
                    // MAX over an empty table still returns one row, holding DBNull. Its ToString
                    // is empty, so rrm_key stays 0 and the first key becomes 1. A current maximum
                    // of 41 gives a new key of 42.
                    SqlDataAdapter sd = new SqlDataAdapter(new SqlCommand($"Select Max([RM_KEY]) from [dbo].[Rooms]", _connection));
                    dg = new DataTable();
                    sd.Fill(dg);
                    if (dg.Rows.Count > 0)
                    {
                        var row_ = dg.Rows[0];
                        if (!string.IsNullOrEmpty(row_[0].ToString()))
                            rrm_key = int.Parse(row_[0].ToString());
                    }
                    using (var comm = new SqlCommand("INSERT INTO [dbo].[Rooms](RM_KEY,RM_CODE,RM_NAME,RM_NAMELAT,RM_NPLACES,RM_CREATOR,RM_UPDATEDATE) VALUES(@RM_KEY,@RM_CODE,@RM_NAME,@RM_NAMELAT,@RM_NPLACES,@RM_CREATOR,@RM_UPDATEDATE)", _connection))
                    {
                        // The inserted key is always rrm_key + 1, the same value later written to
                        // Key_Rooms and returned. RM_NPLACES takes the adult count, and RM_CREATOR
                        // is 0.
                        comm.Parameters.AddWithValue("@RM_KEY", rrm_key + 1);
                        comm.Parameters.AddWithValue("@RM_CODE", rtype.roomcategoryname);
                        comm.Parameters.AddWithValue("@RM_NAME", rtype.name_lat);
                        comm.Parameters.AddWithValue("@RM_NAMELAT", rtype.name_origin);
                        comm.Parameters.AddWithValue("@RM_NPLACES", rtype.adult);
                        comm.Parameters.AddWithValue("@RM_CREATOR", 0);
                        comm.Parameters.AddWithValue("@RM_UPDATEDATE", DateTime.Now);
                        comm.ExecuteNonQuery();
                    }
                    // Writes the new key into the ID column of one Key_Rooms row. This runs only
                    // after the Rooms insert succeeds.
                    using (var comm = new SqlCommand("UPDATE TOP (1) [dbo].[Key_Rooms] SET ID=@ID", _connection))
                    {
                        comm.Parameters.AddWithValue("@ID", rrm_key + 1);
                        comm.ExecuteNonQuery();
                    }
                    // Returns the key that was just inserted, not a re-read from the table.
                    return rrm_key + 1;
                }
            }
            catch (Exception)
            {
                // Any failure, whether in the lookup, the max query or either write, gives 0.
                return 0;
            }
        }
        /// <summary>
        /// Добавляем инфо в HotelRooms или берем id найденного
        /// </summary>
        /// <param name="rtype"></param>
        /// <returns></returns>
        public async Task<int> InstRoomType(RoomType rtype, int? min, int? max, RoomCategoryEx room, HPlacement plc)
        {
            // Looks for a HotelRooms row matching an age range plus three keys the caller already
            // holds: rtype.master_id, room.partner_id and plc.partner_id. A hit returns its
            // HR_KEY. A miss inserts a new row with the next key.
            try
            {
                SqlCommand selectCommand = new SqlCommand("Select TOP 1 * from [dbo].[HotelRooms] " +
                    " Where" +
                    " [HR_AGEFROM] = @HR_AGEFROM AND [HR_AGETO] = @HR_AGETO AND" +
                    " [HR_RMKEY] = @HR_RMKEY AND [HR_RCKEY] = @HR_RCKEY AND [HR_ACKEY] = @HR_ACKEY;", _connection);
                // Convert.ToInt32 turns a null int? into 0. So min null and max 12 search for ages
                // 0 to 12, and the insert below stores the same values.
                selectCommand.Parameters.AddWithValue("@HR_AGEFROM", Convert.ToInt32(min));
                selectCommand.Parameters.AddWithValue("@HR_AGETO", Convert.ToInt32(max));
                selectCommand.Parameters.AddWithValue("@HR_RMKEY", rtype.master_id);
                selectCommand.Parameters.AddWithValue("@HR_RCKEY", room.partner_id);
                selectCommand.Parameters.AddWithValue("@HR_ACKEY", plc.partner_id);
                SqlDataAdapter sde = new SqlDataAdapter(selectCommand);
                DataTable dg = new DataTable();
                sde.Fill(dg);
                int rrm_key = 0;
                if (dg.Rows.Count > 0)
                {
                    // HR_KEY is parsed from its string form, as in the Rooms lookup.
                    rrm_key = int.Parse(dg.Rows[0]["HR_KEY"].ToString());
                    return rrm_key;
                }
                else
                {
                    // The new key is Max(HR_KEY) + 1. An empty table yields DBNull, so rrm_key
                    // stays 0 and the new key is 1.
                    SqlDataAdapter sd = new SqlDataAdapter(new SqlCommand($"Select Max([HR_KEY]) from [dbo].[HotelRooms]", _connection));
                    dg = new DataTable();
                    sd.Fill(dg);
                    if (dg.Rows.Count > 0)
                    {
                        var row_ = dg.Rows[0];
                        if (!string.IsNullOrEmpty(row_[0].ToString()))
                            rrm_key = Convert.ToInt32(row_[0].ToString());
                    }
                    using (var comm = new SqlCommand("INSERT INTO [dbo].[HotelRooms](HR_KEY,HR_RMKEY,HR_RCKEY,HR_MAIN,HR_AGEFROM,HR_AGETO,HR_ACKEY) VALUES(@HR_KEY,@HR_RMKEY,@HR_RCKEY,@HR_MAIN,@HR_AGEFROM,@HR_AGETO,@HR_ACKEY)", _connection))
                    {
                        comm.Parameters.AddWithValue("@HR_KEY", rrm_key + 1);
                        comm.Parameters.AddWithValue("@HR_RMKEY", rtype.master_id);
                        comm.Parameters.AddWithValue("@HR_RCKEY", room.partner_id);
                        // Every row inserted here is marked HR_MAIN = 1. Its key columns repeat
                        // the lookup values, so a repeat call with the same arguments finds this
                        // row.
                        comm.Parameters.AddWithValue("@HR_MAIN", 1);
                        comm.Parameters.AddWithValue("@HR_AGEFROM", Convert.ToInt32(min));
                        comm.Parameters.AddWithValue("@HR_AGETO", Convert.ToInt32(max));
                        comm.Parameters.AddWithValue("@HR_ACKEY", plc.partner_id);
                        comm.ExecuteNonQuery();
                    }
                    // Records the new key in one row of Key_HotelRooms, after the HotelRooms
                    // insert.
                    using (var comm = new SqlCommand("UPDATE TOP (1) [dbo].[Key_HotelRooms] SET ID=@ID", _connection))
                    {
                        comm.Parameters.AddWithValue("@ID", rrm_key + 1);
                        comm.ExecuteNonQuery();
                    }
                    // Returns the inserted key; 0 comes back on any exception.
                    return rrm_key + 1;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Добавляем цены в tbl_Costs
        /// </summary>
        public async Task<int?> InstCosts(CostOffer offer, int hotelId, int HR_KEY, ContractEx contract)
        {
            // Inserts one tbl_Costs row per call, without any lookup, and returns the row's
            // identity through SCOPE_IDENTITY. Any exception returns null. The hotel key,
            // HotelRooms key and pansion id become CS_CODE, CS_SUBCODE1 and CS_SUBCODE2.
            try
            {
                using (var comm = new SqlCommand("INSERT INTO [dbo].[tbl_Costs]([CS_SVKEY],[CS_CODE],[CS_SUBCODE1],[CS_SUBCODE2]," +
                "[CS_PRKEY],[CS_PKKEY],[CS_DATE],[CS_DATEEND],[CS_COSTNETTO],[CS_COST],[CS_CREATOR],[CS_RATE],[CS_BYDAY],[CS_CHECKINDATEBEG],[CS_CHECKINDATEEND]" +
                ",[CS_LONGMIN],[CS_UPDUSER],[CS_COID],[CS_AgeMin],[CS_AgeMax],[CS_TYPE],[CS_LONG],[CS_UPDDATE],[CS_DISCOUNT]) VALUES" +
                "(@CS_SVKEY,@CS_CODE,@CS_SUBCODE1,@CS_SUBCODE2,@CS_PRKEY,@CS_PKKEY,@CS_DATE,@CS_DATEEND,@CS_COSTNETTO,@CS_COST,@CS_CREATOR,@CS_RATE,@CS_BYDAY," +
                "@CS_CHECKINDATEBEG,@CS_CHECKINDATEEND,@CS_LONGMIN,@CS_UPDUSER,@CS_COID,@CS_AgeMin,@CS_AgeMax,@CS_TYPE,@CS_LONG,@CS_UPDDATE,@CS_DISCOUNT); SELECT SCOPE_IDENTITY();", _connection))
                {
                    // Parameters are added in a different order from the column list. SqlClient
                    // binds them by name, so the order does not matter.
                    comm.Parameters.AddWithValue("@CS_UPDDATE", DateTime.Now);
                    comm.Parameters.AddWithValue("@CS_SVKEY", offer.CO_SVKey);
                    comm.Parameters.AddWithValue("@CS_COID", offer.CO_Id);
                    comm.Parameters.AddWithValue("@CS_CODE", hotelId);
                    comm.Parameters.AddWithValue("@CS_SUBCODE1", HR_KEY);
                    comm.Parameters.AddWithValue("@CS_SUBCODE2", contract.PansionId);
                    comm.Parameters.AddWithValue("@CS_PRKEY", offer.CO_PartnerKey);
                    comm.Parameters.AddWithValue("@CS_PKKEY", offer.CO_PKKey);
                    comm.Parameters.AddWithValue("@CS_DATE", contract.startseason);
                    comm.Parameters.AddWithValue("@CS_DATEEND", contract.endseason);
                    // The price is rounded to two places and stored as both net and gross cost.
                    // Math.Round uses banker's rounding by default, so 10.125 becomes 10.12.
                    comm.Parameters.AddWithValue("@CS_COSTNETTO", Math.Round(contract.price, 2));
                    comm.Parameters.AddWithValue("@CS_COST", Math.Round(contract.price, 2));
                    comm.Parameters.AddWithValue("@CS_RATE", "$");
                    comm.Parameters.AddWithValue("@CS_CREATOR", 0);
                    // Without spoExs, CS_LONG is 365. Otherwise it is the booking period length in
                    // days, as a double: 1 Mar to 31 Mar gives 30. CS_LONGMIN likewise falls back
                    // to 1 or takes MINSTAYNIGHT.
                    comm.Parameters.AddWithValue("@CS_LONG", contract.spoExs == null ? 365 : (contract.spoExs.BOOKINGPERIODEND - contract.spoExs.BOOKINGPERIODSTART).TotalDays);
                    comm.Parameters.AddWithValue("@CS_LONGMIN", contract.spoExs == null ? 1 : contract.spoExs.MINSTAYNIGHT);
                    comm.Parameters.AddWithValue("@CS_TYPE", 1);
                    comm.Parameters.AddWithValue("@CS_BYDAY", 1);
                    // The check-in range is NULL without spoExs. Otherwise it reuses the booking
                    // period start and end.
                    comm.Parameters.AddWithValue("@CS_CHECKINDATEBEG", contract.spoExs == null ? DBNull.Value : Convert.ToDateTime(contract.spoExs.BOOKINGPERIODSTART));
                    comm.Parameters.AddWithValue("@CS_CHECKINDATEEND", contract.spoExs == null ? DBNull.Value : Convert.ToDateTime(contract.spoExs.BOOKINGPERIODEND));
                    comm.Parameters.AddWithValue("@CS_UPDUSER", "QuaneTia");
                    // The age limits are always NULL. The currency is "$", and the type, by-day
                    // and discount flags are all 1.
                    comm.Parameters.AddWithValue("@CS_AgeMin", DBNull.Value);
                    comm.Parameters.AddWithValue("@CS_AgeMax", DBNull.Value);
                    comm.Parameters.AddWithValue("@CS_DISCOUNT", 1);
                    // This runs synchronously. The decimal identity from SCOPE_IDENTITY is
                    // converted to int before it is returned.
                    return Convert.ToInt32(comm.ExecuteScalar());
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Добавляем информацию в AcoomdationType
        /// </summary>
        /// <param name="contract"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public async Task<int> InstRoomType(ContractEx contract, int? min, int? max)
        {
            // Finds an Accmdmentype row by age range and main occupancy. The adult count is adult
            // + adult_exb, and the child count is child + child_abf + child_exb. For example, 2
            // adults, 1 extra-bed adult and 1 child search for AC_NADMAIN 3 and AC_NCHMAIN 1.
            try
            {
                SqlCommand selectCommand = new SqlCommand("Select TOP 1 * from [dbo].[Accmdmentype] " +
                    "Where [AC_AGEFROM] = @AC_AGEFROM AND " +
                    "[AC_AGETO] = @AC_AGETO AND [AC_NADMAIN] = @AC_NADMAIN AND " +
                    "[AC_NCHMAIN] = @AC_NCHMAIN;", _connection);
                selectCommand.Parameters.AddWithValue("@AC_AGEFROM", Convert.ToInt32(min));
                selectCommand.Parameters.AddWithValue("@AC_AGETO", Convert.ToInt32(max));
                selectCommand.Parameters.AddWithValue("@AC_NADMAIN", contract.adult + contract.adult_exb);
                selectCommand.Parameters.AddWithValue("@AC_NCHMAIN", contract.child + contract.child_abf + contract.child_exb);
                SqlDataAdapter sde = new SqlDataAdapter(selectCommand);
                DataTable dg = new DataTable();
                sde.Fill(dg);
                int rrm_key = 0;
                if (dg.Rows.Count > 0)
                {
                    // AC_KEY is parsed from its string form and returned as is.
                    rrm_key = int.Parse(dg.Rows[0]["AC_KEY"].ToString());
                    return rrm_key;
                }
                else
                {
                    // Same next-key rule as the other lookups: Max(AC_KEY) + 1, or 1 when the
                    // table is empty.
                    SqlDataAdapter sd = new SqlDataAdapter(new SqlCommand($"Select Max([AC_KEY]) from [dbo].[Accmdmentype]", _connection));
                    dg = new DataTable();
                    sd.Fill(dg);
                    if (dg.Rows.Count > 0)
                    {
                        var row_ = dg.Rows[0];
                        if (!string.IsNullOrEmpty(row_[0].ToString()))
                            rrm_key = int.Parse(row_[0].ToString());
                    }
                    string instruction = "INSERT INTO [dbo].[Accmdmentype](AC_KEY,AC_CODE,AC_NAME,AC_MAIN,AC_AGEFROM,AC_AGETO,AC_UPDATEDATE," +
                        "AC_NAMELAT,AC_PERROOM,AC_NADMAIN,AC_NCHMAIN,AC_NADEXTRA,AC_NCHEXTRA,AC_NRealPlaces,AC_NMenExBed,AC_ChAgeMain) VALUES" +
                        "(@AC_KEY,@AC_CODE,@AC_NAME,@AC_MAIN,@AC_AGEFROM,@AC_AGETO,@AC_UPDATEDATE," +
                        "@AC_NAMELAT,@AC_PERROOM,@AC_NADMAIN,@AC_NCHMAIN,@AC_NADEXTRA,@AC_NCHEXTRA,@AC_NRealPlaces,@AC_NMenExBed,@AC_ChAgeMain)";
                    // One placement name, built from the contract and age range, fills AC_CODE,
                    // AC_NAME and AC_NAMELAT alike.
                    var nameRoomType = extentionsEtc.GetRoomPlacement(contract, min, max);
                    using (var comm = new SqlCommand(instruction, _connection))
                    {
                        comm.Parameters.AddWithValue("@AC_KEY", rrm_key + 1);
                        comm.Parameters.AddWithValue("@AC_CODE", nameRoomType);
                        comm.Parameters.AddWithValue("@AC_NAME", nameRoomType);
                        comm.Parameters.AddWithValue("@AC_MAIN", 1);
                        comm.Parameters.AddWithValue("@AC_AGEFROM", Convert.ToInt32(min));
                        comm.Parameters.AddWithValue("@AC_AGETO", Convert.ToInt32(max));
                        comm.Parameters.AddWithValue("@AC_UPDATEDATE", DateTime.Now);
                        comm.Parameters.AddWithValue("@AC_NAMELAT", nameRoomType);
                        comm.Parameters.AddWithValue("@AC_PERROOM", 1);
                        comm.Parameters.AddWithValue("@AC_NADMAIN", Convert.ToInt32(contract.adult + contract.adult_exb));
                        comm.Parameters.AddWithValue("@AC_NCHMAIN", Convert.ToInt32(contract.child + contract.child_abf + contract.child_exb));
                        comm.Parameters.AddWithValue("@AC_NADEXTRA", 0);
                        comm.Parameters.AddWithValue("@AC_NCHEXTRA", 0);
                        // Real places count adult + child without extra beds. Extra-bed places
                        // count adult_exb + child_exb. In the example above this gives 3 and 1,
                        // while AC_NADMAIN and AC_NCHMAIN stay 3 and 1.
                        comm.Parameters.AddWithValue("@AC_NRealPlaces", Convert.ToInt32(contract.adult) + Convert.ToInt32(contract.child));
                        comm.Parameters.AddWithValue("@AC_NMenExBed", Convert.ToInt32(contract.adult_exb) + Convert.ToInt32(contract.child_exb));
                        // Stores the age range as a one-element JSON array with the numbers as
                        // strings. Min 2 and max 12 give [{"AgeFrom":"2","AgeTo":"12"}], and a
                        // null bound becomes "0".
                        comm.Parameters.AddWithValue("@AC_ChAgeMain", $@"[{{""AgeFrom"":""{Convert.ToInt32(min)}"",""AgeTo"":""{Convert.ToInt32(max)}""}}]");
                        comm.ExecuteNonQuery();
                    }
                    // Unlike the Rooms and HotelRooms paths, no Key_ table is updated here. The
                    // returned key is simply the value used in the insert.
                    return rrm_key + 1;
                }
            }
            catch (Exception)
            {
                // Any failure returns 0, the same value the lookup would return for a row whose
                // AC_KEY is 0.
                return 0;
            }
        }
    }
}
