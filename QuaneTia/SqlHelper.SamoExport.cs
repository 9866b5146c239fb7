/*
 * Reads lookup lists from a SQL Server database over the shared _connection, writes contract
 * prices into its hotelpr table, and adds missing city, hotel and room-category rows to a second
 * set of dictionary tables. SendSamoCostsAsync walks cities, hotels, rooms and contracts. It links
 * each room and contract back to its parents, then passes every loaded contract to
 * AddSamoCostOfferAsync, which reads hotel and room ids through those links. The placement and
 * SPO-type lists it needs come from the Get methods above it. The dictionary insert methods take
 * the next key as the column maximum plus one and then store that key in a matching key table.
 */
using QuaneTia.Models;
using Microsoft.IdentityModel.Tokens;
using System.Data;
using System.Data.SqlClient;

namespace QuaneTia
{
    public partial class SqlHelper
    {
        #region Master to SyncModule

        /// <summary>
        /// Get Placements From Mastergonline
        /// </summary>
        /// <returns></returns>
        public async Task<List<HPlacement>> GetSamoPlacementsAsync()
        {
            // The connection is opened only when it is not already open, and this method does not
            // close it, so later calls reuse the same open connection.
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            // The adapter reads every htplace row into memory in one Fill call, sorted by name.
            var places_adapter = new SqlDataAdapter(new SqlCommand("Select [inc]," + "[name]," + "[lname]" + " from [htplace] Order By [name] Asc;", _connection));
            DataTable places = new DataTable();
            places_adapter.Fill(places);

            // An empty table gives a new empty list, so callers get an empty list rather than
            // null.
            if (places.Rows.Count > 0)
            {
                List<HPlacement> placements = new List<HPlacement>();
                for (int r = 0; r < places.Rows.Count; r++)
                {
                    DataRow dr = places.Rows[r];
                    // A NULL column becomes an empty string through ToString, so both a NULL and
                    // an empty name fall back to lname. For example, name "" with lname "Sea view"
                    // gives Placement "Sea view". A NULL or non-numeric inc makes int.Parse throw,
                    // and the exception reaches the caller.
                    placements.Add(new HPlacement
                    {
                        Placement = dr["name"].ToString().IsNullOrEmpty()
                                ? dr["lname"].ToString()
                                : dr["name"].ToString(),
                        partner_id = int.Parse(dr["inc"].ToString())
                    });
                }
                return placements;
            }
            return new List<HPlacement>();
        }

        /// <summary>
        /// Get Spo For Master
        /// </summary>
        /// <returns></returns>
        public async Task<List<spoType>> GetSamoSpoAsync()
        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();
            // Same read-and-map pattern as GetSamoPlacementsAsync, here over the spotype table,
            // with name falling back to Lname.
            var spos_adapter = new SqlDataAdapter(new SqlCommand("Select " + " [Inc]," + "[Name]," + "[Lname]" + " from [spotype] Order By [Name] Asc;", _connection));
            DataTable spos = new DataTable();
            spos_adapter.Fill(spos);
            if (spos.Rows.Count > 0)
            {
                List<spoType> SPOS = new List<spoType>();
                for (int r = 0; r < spos.Rows.Count; r++)
                {
                    DataRow dr = spos.Rows[r];
                    SPOS.Add(new spoType
                    {
                        Name = dr["Name"].ToString().IsNullOrEmpty()
                                ? dr["Lname"].ToString()
                                : dr["Name"].ToString(),
                        partner_id = int.Parse(dr["Inc"].ToString())
                    });
                }
                return SPOS;
            }
            return new List<spoType>();
        }

        /// <summary>
        /// Get SPO sale types
        /// </summary>
        /// <returns></returns>
        public async Task<List<spoType>> GetSamoSposAsync()
        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();
            // Differs from GetSamoSpoAsync only in reading the spostype table. Both return spoType
            // lists, so callers tell the two apart only by which method filled them.
            var spos_adapter = new SqlDataAdapter(new SqlCommand("Select " + " [inc]," + "[name]," + "[lname]" + " from [spostype] Order By [name] Asc;", _connection));
            DataTable spos = new DataTable();
            spos_adapter.Fill(spos);
            if (spos.Rows.Count > 0)
            {
                List<spoType> SPOS = new List<spoType>();
                for (int r = 0; r < spos.Rows.Count; r++)
                {
                    DataRow dr = spos.Rows[r];
                    SPOS.Add(new spoType
                    {
                        Name = dr["name"].ToString().IsNullOrEmpty()
                                ? dr["lname"].ToString()
                                : dr["name"].ToString(),
                        partner_id = int.Parse(dr["inc"].ToString())
                    });
                }
                return SPOS;
            }
            return new List<spoType>();
        }

        /// <summary>
        /// Get rooms
        /// </summary>
        /// <returns></returns>
        public async Task<List<RoomCategoryEx>> GetSamohRoomsAsync()
        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();
            // Rooms with inc of 1 or below are left out, and the rest are sorted by inc rather
            // than by name.
            var places_adapter = new SqlDataAdapter(new SqlCommand("Select " + "[inc], " + "[name], " + "[lname]" + " from [room] Where [inc] > 1 Order By [inc] Asc;", _connection));
            DataTable places = new DataTable();
            places_adapter.Fill(places);
            if (places.Rows.Count > 0)
            {
                List<RoomCategoryEx> placements = new List<RoomCategoryEx>();
                for (int r = 0; r < places.Rows.Count; r++)
                {
                    DataRow dr = places.Rows[r];
                    // The display name joins both columns. For example, name "Standard" with lname
                    // "STD" gives "Standard (STD)", and an empty lname still gives "Standard ()".
                    // The id goes into partnerh_id, not partner_id.
                    placements.Add(new RoomCategoryEx
                    {
                        roomcategoryname = dr["name"].ToString() + " (" + dr["lname"].ToString() + ")",
                        partnerh_id = int.Parse(dr["inc"].ToString())
                    });
                }
                return placements;
            }
            return new List<RoomCategoryEx>();
        }

        /// <summary>
        /// Send contract costs to samo
        /// </summary>
        public async Task<bool> SendSamoCostsAsync(AppDbContext context, List<CityEx> data,
            SSettings settings, List<HPlacement> plc, List<spoType> spotypes)
        {
            // The three counters are 1-based positions within the current parent list. They are
            // reset after each inner loop ends, so every hotel and room percentage restarts for
            // its own parent.
            int curcity = 0;
            int curhot = 0;
            int curroom = 0;
            // Starts true and can only turn false, so one failed price row marks the whole run
            // incomplete without stopping it.
            bool complete = true;
            try
            {
                foreach (var city in data)
                {
                    // For example, the second of four cities reports 2 * 100.0 / 4 = 50.0 percent.
                    curcity++;
                    foreach (var hotel in city.Hotels)
                    {
                        curhot++;
                        foreach (var room in hotel.RoomCategoryEx)
                        {
                            curroom++;
                            // The progress window shows where the export is: city, hotel and room
                            // of their lists, as percentages.
                            Update?.Invoke($"{city.cityname} / {hotel.hotelname} / {room.roomcategoryname}",
                                curcity * 100.0 / data.Count, curhot * 100.0 / city.Hotels.Count, curroom * 100.0 / hotel.RoomCategoryEx.Count);

                            // These back-links must be set before AddSamoCostOfferAsync runs,
                            // because it reads the hotel and room ids through
                            // contract.RoomCategoryEx.HotelEx.
                            room.HotelEx = hotel;
                            foreach (var contract in room.ContractEx)
                            {
                                contract.RoomCategoryEx = room;
                                // Contracts with isLoad false are skipped. They are not counted
                                // and do not affect the result.
                                if (contract.isLoad)
                                {
                                    // A contract with no meal takes settings.mealId. If that is
                                    // also null, the contract is skipped without clearing
                                    // complete.
                                    if (!contract.PansionId.HasValue)
                                        contract.PansionId = settings.mealId;
                                    if (contract.PansionId.HasValue)
                                    {
                                        // The export's room holds its SAMO room id in partner_id.
                                        // AddSamoCostOfferAsync reads it back through
                                        // contract.RoomCategoryEx.partner_id for the price row's
                                        // room column.
                                        // null is a price row that failed to be written. The run
                                        // goes on, and then reports that not all data went over.
                                        if (await AddSamoCostOfferAsync(context, contract, spotypes, settings, plc,
                                            hotel.partner_id.Value, room.partner_id.Value) == null)
                                            complete = false;
                                    }
                                }
                            }
                        }
                        // Resetting here makes the next hotel's room percentage start from its
                        // first room.
                        curroom = 0;
                    }
                    curhot = 0;
                }
                return complete;
            }
            catch (Exception ex)
            {
                // Any exception ends the whole run with false, including a null hotel or room
                // partner_id, where .Value throws. Price rows already written before that point
                // stay in the database.
                return false;
            }
        }

        /// <summary>
        /// Send only one Cost. Returns the row's inc, 0 when nothing is written for it, or null when
        /// writing it failed.
        /// </summary>
        /// <returns></returns>
        public async Task<int?> AddSamoCostOfferAsync(AppDbContext context, ContractEx contract, List<spoType> spotypes,
            SSettings settings, List<HPlacement> plc, int h_id, int r_id)
        {
            try
            {

                // In the branch without an SPO, cspo is never changed and stays 0.
                int cspo = 0;
                // Placements are matched by name. If none matches, pl is null, the next line
                // throws, and the outer catch returns null.
                var pl = plc.FirstOrDefault(x => x.Placement == contract.HPlacement);

                // A partner_id of 0 means the placement has no id in the target yet, so
                // GetHotelPlaceIdAsync supplies one. pl is the same object held in plc, so later
                // contracts in the same run see the new id without asking again.
                if (pl.partner_id == 0)
                {
                    pl.partner_id =
                        await GetHotelPlaceIdAsync(settings.rootId,
                            contract, contract.RoomCategoryEx.HotelEx, contract.HPlacement);

                    // Saving the placement to the local context keeps the found id for later runs.
                    // A save failure throws to the outer catch, which returns null.
                    context.HPlacements.Update(pl);
                    context.SaveChanges();
                }

                // There are two paths. With an SPO, a price row is keyed by hotel, room, SPO type,
                // current SPO and placement. Without one, it is keyed by hotel, room, spotype 1,
                // placement and the exact season dates.
                if (contract.spoExs != null)
                {
                    try
                    {
                        // The SPO kind is matched by name against spotypes. With no match the
                        // method returns 0: nothing is written, and SendSamoCostsAsync does not
                        // count that as a failure.
                        var sptype = spotypes.FirstOrDefault(x => x.Name == contract.spoExs.SPO_KIND);
                        if (sptype == null) return 0;
                        // cspo comes from GetSamoCurrentSpoAsync and is used both in the lookup
                        // and in the inserted row.
                        cspo = await GetSamoCurrentSpoAsync(contract, spotypes, settings);

                        // The ids are written straight into the query text. TOP 1 means that when
                        // several rows match, only the first one returned is updated.
                        var search_hotelprice = string.Concat(
                            $"Select TOP 1 * from dbo.hotelpr where [hotel] = {contract.RoomCategoryEx.HotelEx.partner_id} ",
                            $" and [room] = {contract.RoomCategoryEx.partner_id} ",
                            $" and spotype = {sptype.partner_id} and spos = {cspo} ",
                            $" and htplace = {pl.partner_id}");

                        var hpadapter = new SqlDataAdapter(new SqlCommand(search_hotelprice, _connection));
                        DataTable hpdt = new DataTable();
                        hpadapter.Fill(hpdt);
                        // When a row already exists, only net and cnet change, both set to
                        // contract.price. Dates, meal and the other columns keep their stored
                        // values, and the existing inc is returned.
                        if (hpdt.Rows.Count > 0)
                        {
                            var r = hpdt.Rows[0];
                            using (SqlCommand cmd = new SqlCommand("UPDATE [hotelpr] " +
                                                                   "SET [net]=@net, [cnet]=@cnet " +
                                                                   "where [inc]=@inc", _connection))
                            {
                                cmd.Parameters.AddWithValue("@net", contract.price);
                                cmd.Parameters.AddWithValue("@cnet", contract.price);
                                cmd.Parameters.Add("@inc", SqlDbType.Int);
                                cmd.Parameters["@inc"].Value = int.Parse(r["inc"].ToString());
                                cmd.ExecuteNonQuery();
                            }
                            return Convert.ToInt32(int.Parse(r["inc"].ToString()));
                        }

                        // The INSERT and SELECT SCOPE_IDENTITY() run in one batch, so
                        // ExecuteScalar returns the identity created by this insert.
                        string qry =
                            "INSERT INTO [hotelpr](" +
                            "[hotel],[htplace],[datebeg],[dateend],[nights],[complete]," +
                            "[currency],[meal],[spotype],[spos],[rqdatebeg],[rqdateend],[cure]" +
                            ",[room],[pernight],[as_checkin],[net],[cnet],[author],[user],[adate],[edate],[usecontract]) " +
                            "VALUES(" +
                            "@hotel,@htplace,@datebeg,@dateend,@nights,@complete," +
                            "@currency,@meal,@spotype,@spos,@rqdatebeg,@rqdateend,@cure" +
                            ",@room,@pernight,@as_checkin,@net,@cnet,@author,@iuser,@adate,@edate,@usecontract); " +
                            "SELECT SCOPE_IDENTITY();";

                        // In this branch spoExs is already known to be non-null, so usecontract is
                        // written as 0.
                        int ucontract = 1;
                        if (contract.spoExs != null) ucontract = 0;

                        using (SqlCommand cmd = new SqlCommand(qry, _connection))
                        {
                            cmd.Parameters.AddWithValue("@hotel", contract.RoomCategoryEx.HotelEx.partner_id);
                            cmd.Parameters.AddWithValue("@htplace", pl.partner_id);
                            cmd.Parameters.AddWithValue("@datebeg", contract.startseason);
                            cmd.Parameters.AddWithValue("@dateend", contract.endseason);
                            // nights 1, complete 1, cure 1, pernight 0 and as_checkin 0 are fixed
                            // values for every row inserted here.
                            cmd.Parameters.AddWithValue("@nights", 1);
                            cmd.Parameters.AddWithValue("@complete", 1);
                            cmd.Parameters.AddWithValue("@currency", settings.currencyId);
                            // SendSamoCostsAsync has already filled PansionId. This fallback
                            // covers callers that have not.
                            cmd.Parameters.AddWithValue("@meal", contract.PansionId ?? settings.mealId);
                            cmd.Parameters.AddWithValue("@spotype", sptype.partner_id);
                            cmd.Parameters.AddWithValue("@spos", cspo);
                            // The SPO booking window goes into rqdatebeg and rqdateend, while the
                            // stay season goes into datebeg and dateend.
                            cmd.Parameters.AddWithValue("@rqdatebeg", contract.spoExs.BOOKINGPERIODSTART);
                            cmd.Parameters.AddWithValue("@rqdateend", contract.spoExs.BOOKINGPERIODEND);
                            cmd.Parameters.AddWithValue("@cure", 1);
                            cmd.Parameters.AddWithValue("@room", contract.RoomCategoryEx.partner_id);
                            cmd.Parameters.AddWithValue("@pernight", 0);
                            cmd.Parameters.AddWithValue("@as_checkin", 0);
                            cmd.Parameters.AddWithValue("@net", contract.price);
                            cmd.Parameters.AddWithValue("@cnet", contract.price);
                            cmd.Parameters.AddWithValue("@author", settings.rootId);
                            cmd.Parameters.AddWithValue("@iuser", settings.rootId);
                            // In this path adate and edate both take the current local time,
                            // unlike the path without an SPO.
                            cmd.Parameters.AddWithValue("@adate", DateTime.Now);
                            cmd.Parameters.AddWithValue("@edate", DateTime.Now);
                            cmd.Parameters.AddWithValue("@usecontract", ucontract);
                            var a = cmd.ExecuteScalar();
                            // SCOPE_IDENTITY returns a numeric value that arrives as a decimal,
                            // and Convert.ToInt32 turns it into the returned int.
                            return Convert.ToInt32(a);
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any failure in the SPO path, whether in the lookup, the update or the
                        // insert, returns null, which SendSamoCostsAsync counts as incomplete.
                        return null;
                    }
                }
                else
                {
                    try
                    {
                        // Nothing is written unless the placement has a positive id, and in that
                        // case the method returns 0.
                        if (pl.partner_id > 0)
                        {
                            // Without an SPO, a row matches only on spotype 1 and on season start
                            // and end written into the query as text with the pattern shown. A
                            // season change therefore finds no row and inserts a new one.
                            var search_hotelprice = string.Concat(
                            $"Select TOP 1 * from dbo.hotelpr where [hotel] = {contract.RoomCategoryEx.HotelEx.partner_id} ",
                            $" and [room] = {contract.RoomCategoryEx.partner_id} ",
                            $" and spotype = 1 and htplace = {pl.partner_id} and [datebeg] = '{contract.startseason.ToString("yyyy-dd-MM HH:mm:ss")}' " +
                            $"and [dateend] = '{contract.endseason.ToString("yyyy-dd-MM HH:mm:ss")}' "
                        );

                            var hpadapter = new SqlDataAdapter(new SqlCommand(search_hotelprice, _connection));
                            DataTable hpdt = new DataTable();
                            hpadapter.Fill(hpdt);
                            if (hpdt.Rows.Count > 0)
                            {
                                var r = hpdt.Rows[0];
                                using (SqlCommand cmd = new SqlCommand("UPDATE [hotelpr] " +
                                                                       "SET [net]=@net, [cnet]=@cnet " +
                                                                       "where [inc]=@inc", _connection))
                                {
                                    cmd.Parameters.AddWithValue("@net", contract.price);
                                    cmd.Parameters.AddWithValue("@cnet", contract.price);
                                    cmd.Parameters.Add("@inc", SqlDbType.Int);
                                    cmd.Parameters["@inc"].Value = int.Parse(r["inc"].ToString());
                                    cmd.ExecuteNonQuery();
                                }
                                return Convert.ToInt32(int.Parse(r["inc"].ToString()));
                            }

                            // This insert leaves out spos, rqdatebeg and rqdateend, so those
                            // columns get the table's default or NULL.
                            using (SqlCommand cmd = new SqlCommand(
                                "INSERT INTO [hotelpr]([hotel],[htplace],[datebeg],[dateend],[nights],[complete]" +
                                ",[currency],[meal],[spotype],[cure],[room],[pernight]," +
                                "[as_checkin],[net],[cnet],[author],[user],[adate],[edate],[usecontract]) " +
                                "VALUES(@hotel,@htplace,@datebeg,@dateend,@nights,@complete" +
                                ",@currency,@meal,@spotype,@cure,@room,@pernight,@as_checkin," +
                                "@net,@cnet,@author,@iuser,@adate,@edate,@usecontract); SELECT SCOPE_IDENTITY();", _connection))
                            {
                                cmd.Parameters.AddWithValue("@hotel", contract.RoomCategoryEx.HotelEx.partner_id);
                                cmd.Parameters.AddWithValue("@htplace", pl.partner_id);
                                cmd.Parameters.AddWithValue("@datebeg", contract.startseason);
                                cmd.Parameters.AddWithValue("@dateend", contract.endseason);
                                cmd.Parameters.AddWithValue("@nights", 1);
                                cmd.Parameters.AddWithValue("@complete", 1);
                                cmd.Parameters.AddWithValue("@currency", settings.currencyId);
                                cmd.Parameters.AddWithValue("@meal", contract.PansionId ?? settings.mealId);
                                // spotype is fixed to 1, the same value the lookup searches for,
                                // so running again with the same dates updates this row instead of
                                // adding another.
                                cmd.Parameters.AddWithValue("@spotype", 1);
                                cmd.Parameters.AddWithValue("@cure", 1);
                                cmd.Parameters.AddWithValue("@room", contract.RoomCategoryEx.partner_id);
                                cmd.Parameters.AddWithValue("@pernight", 0);
                                cmd.Parameters.AddWithValue("@as_checkin", 0);
                                cmd.Parameters.AddWithValue("@net", contract.price);
                                cmd.Parameters.AddWithValue("@cnet", contract.price);
                                cmd.Parameters.AddWithValue("@author", settings.rootId);
                                cmd.Parameters.AddWithValue("@iuser", settings.rootId);
                                // Here adate and edate take the season start and end, not the
                                // current time.
                                cmd.Parameters.AddWithValue("@adate", contract.startseason);
                                cmd.Parameters.AddWithValue("@edate", contract.endseason);
                                cmd.Parameters.AddWithValue("@usecontract", 0);
                                var a = cmd.ExecuteScalar();
                                return Convert.ToInt32(a);
                            }
                        }
                        return 0;
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
            }
            catch
            {
                // Reached when pl is null because no placement name matched, or when the placement
                // id lookup or SaveChanges throws.
                return null;
            }

        }
        #endregion Master to SyncModule


        #region Masto to Master

        /// <summary>
        /// Add Master City and return kod 
        /// </summary>
        /// <param name="city"></param>
        /// <param name="_country"></param>
        /// <returns></returns>
        public int AddMasterCity(CityEx city, Country _country)
        {
            //Return maser_id
            var masqry = "Select TOP 1 * from [dbo].[CityDictionary] where [CT_NAMELAT] = @CT_NAMELAT;";
            // A city is matched by its Latin name, and a null name is searched as an empty string.
            // On a match the stored CT_KEY is returned and nothing is written.
            var mascmd = new SqlCommand(masqry, _connection);
            mascmd.Parameters.AddWithValue("@CT_NAMELAT", city.cityname ?? string.Empty);
            var masadapter = new SqlDataAdapter(mascmd);
            DataTable masdt = new DataTable();
            masadapter.Fill(masdt);

            if (masdt.Rows.Count > 0)
            {
                return int.Parse(masdt.Rows[0]["CT_KEY"].ToString());
            }

            //Not Found insert
            var maxidadap = new SqlDataAdapter(new SqlCommand("Select Max([CT_KEY]) from [dbo].[CityDictionary]", _connection));
            // The new key is MAX(CT_KEY) + 1. An empty table gives NULL, which becomes "" here, so
            // currentId stays 0 and the first key is 1. For example, a maximum of 57 gives 58.
            masdt = new DataTable();
            maxidadap.Fill(masdt);
            int currentId = 0;
            if (masdt.Rows.Count > 0 && !string.IsNullOrEmpty(masdt.Rows[0][0].ToString()))
            {
                currentId = int.Parse(masdt.Rows[0][0].ToString());
            }
            //Insert
            string qry = "INSERT INTO [dbo].[CityDictionary](CT_CNKEY,CT_KEY,CT_NAME,CT_NAMELAT,CT_CODE,CT_CREATOR," +
                         "CT_UPDATEDATE,CT_NameAC,CT_Web,CT_IsDeparture,CT_Timezone)" +
                         "VALUES(@CT_CNKEY,@CT_KEY,@CT_NAME,@CT_NAMELAT,@CT_CODE,@CT_CREATOR,@CT_UPDATEDATE,@CT_NameAC," +
                         "@CT_Web,@CT_IsDeparture,@CT_Timezone);";

            using (SqlCommand cmd = new SqlCommand(qry, _connection))
            {
                // CT_CNKEY takes the country's master_id, so the country must already have its id
                // before a city is added.
                cmd.Parameters.AddWithValue("@CT_CNKEY", _country.master_id);
                cmd.Parameters.AddWithValue("@CT_KEY", currentId + 1);// get current and insert new one
                cmd.Parameters.AddWithValue("@CT_NAME", city.cityname);
                // The code is the first three letters in upper case, so "Paris" gives "PAR". A
                // name shorter than three characters makes Substring throw, and that exception
                // reaches the caller after the lookup has already run.
                cmd.Parameters.AddWithValue("@CT_CODE", city.cityname.Substring(0, 3).ToUpper());
                cmd.Parameters.AddWithValue("@CT_NAMELAT", city.cityname);
                cmd.Parameters.AddWithValue("@CT_CREATOR", 0);
                cmd.Parameters.AddWithValue("@CT_UPDATEDATE", DateTime.Now);
                cmd.Parameters.AddWithValue("@CT_NameAC", city.cityname);
                cmd.Parameters.AddWithValue("@CT_Web", 0);
                cmd.Parameters.AddWithValue("@CT_IsDeparture", 1);
                // Every city inserted here gets the same fixed timezone text and is flagged as a
                // departure city.
                cmd.Parameters.AddWithValue("@CT_Timezone", "UTC +07:00");
                cmd.ExecuteNonQuery();

                // After the insert, one row of Key_CityDictionary gets ID set to the new key,
                // keeping that key table equal to the largest CT_KEY written here.
                string qryupd = $"UPDATE TOP (1) [dbo].[Key_CityDictionary] SET ID=@ID";
                using (SqlCommand cmdd = new SqlCommand(qryupd, _connection))
                {
                    cmdd.Parameters.AddWithValue("@ID", currentId + 1);
                    cmdd.ExecuteNonQuery();
                }

                return currentId + 1;
            }
        }



        /// <summary>
        /// Returns the HD_KEY of the hotel with this Latin name in the city
        /// hotel.CityEx.partner_id, inserting a new hotel with key MAX(HD_KEY) + 1 when none
        /// exists. The city's partner_id must be set first, because both the lookup and the insert
        /// use it.
        /// </summary>
        public int AddMasterHotel(HotelCategory cat, HotelEx hotel, Country _country)
        {
            //Return maser_id
            var masqry = "Select TOP 1 * from [dbo].[HotelDictionary]" +
                $" where [HD_NAMELAT] = @HD_NAMELAT AND [HD_CTKEY] = {hotel.CityEx.partner_id}";

            // The city id is built into the query text, while the hotel name is passed as a
            // parameter.
            var mascmd = new SqlCommand(masqry, _connection);
            mascmd.Parameters.AddWithValue("@HD_NAMELAT", hotel.hotelname);
            var masadapter = new SqlDataAdapter(mascmd);
            DataTable masdt = new DataTable();
            masadapter.Fill(masdt);

            // A hotel matches only within its own city, so the same name in two cities gives two
            // separate dictionary rows.
            if (masdt.Rows.Count > 0)
            {
                return int.Parse(masdt.Rows[0]["HD_KEY"].ToString());

            }

            //Not Found insert
            var maxidadap = new SqlDataAdapter(new SqlCommand("Select Max([HD_KEY]) from [dbo].[HotelDictionary]", _connection));
            masdt = new DataTable();
            // The key is chosen the same way as in AddMasterCity: maximum plus one, starting at 1
            // on an empty table.
            maxidadap.Fill(masdt);
            int currentId = 0;
            if (masdt.Rows.Count > 0 && !string.IsNullOrEmpty(masdt.Rows[0][0].ToString()))
            {
                currentId = int.Parse(masdt.Rows[0][0].ToString());
            }

            //Insert
            string qry = "INSERT INTO dbo.HotelDictionary(HD_CNKEY,HD_CTKEY,HD_KEY,HD_NAME,HD_STARS,HD_COHId,HD_CODE,HD_UPDATEDATE,HD_IsCruise,HD_NAMELAT) " +
                         "VALUES(@HD_CNKEY,@HD_CTKEY,@HD_KEY,@HD_NAME,@HD_STARS,@HD_COHId, @HD_CODE,@HD_UPDATEDATE,@HD_IsCruise,@HD_NAMELAT);";

            using (SqlCommand cmd = new SqlCommand(qry, _connection))
            {
                cmd.Parameters.AddWithValue("@HD_CNKEY", _country.master_id);
                cmd.Parameters.AddWithValue("@HD_CTKEY", hotel.CityEx.partner_id);
                // HD_STARS takes the category's Name and HD_COHId its partner_id.
                cmd.Parameters.AddWithValue("@HD_STARS", cat.Name);
                cmd.Parameters.AddWithValue("@HD_COHId", cat.partner_id);
                cmd.Parameters.AddWithValue("@HD_KEY", currentId + 1);
                cmd.Parameters.AddWithValue("@HD_NAME", hotel.hotelname);
                // Same three-letter upper-case code rule as for cities, and it throws the same way
                // on names shorter than three characters.
                cmd.Parameters.AddWithValue("@HD_CODE", hotel.hotelname.Substring(0, 3).ToUpper());
                cmd.Parameters.AddWithValue("@HD_UPDATEDATE", DateTime.Now);
                cmd.Parameters.AddWithValue("@HD_IsCruise", 0);
                cmd.Parameters.AddWithValue("@HD_NAMELAT", hotel.hotelname);
                cmd.ExecuteNonQuery();

                // The key table named Key_HotelDictionar gets the new key in the same way as the
                // city key table.
                string qryupd = $"UPDATE TOP (1) [dbo].[Key_HotelDictionar] SET ID=@ID";
                using (SqlCommand cmdd = new SqlCommand(qryupd, _connection))
                {
                    cmdd.Parameters.AddWithValue("@ID", currentId + 1);
                    cmdd.ExecuteNonQuery();
                }
                return currentId + 1;
            }
        }

        /// <summary>
        /// Looks up a room category by RC_NAME and returns its RC_KEY. When none is found, it
        /// inserts one with key MAX(RC_KEY) + 1 and returns that key, or 0 if any step throws.
        /// </summary>
        public int GetMasterRoomId(string name)
        {
            try
            {
                var masqry = "Select TOP 1 * from [dbo].[RoomsCategory] where [RC_NAME] = @RC_NAME;";
                var mascmd = new SqlCommand(masqry, _connection);
                // A null name is searched as an empty string, but the insert that follows then
                // fails inside NameToCode, so a null name returns 0 unless an empty-named row
                // exists.
                mascmd.Parameters.AddWithValue("@RC_NAME", name ?? string.Empty);
                var masadapter = new SqlDataAdapter(mascmd);
                DataTable masdt = new DataTable();
                masadapter.Fill(masdt);
                int currentId = 0;
                if (masdt.Rows.Count > 0)
                {
                    currentId = int.Parse(masdt.Rows[0]["RC_KEY"].ToString());
                    return currentId;
                }
                else
                {
                    // With no rows, MAX returns NULL, which becomes an empty string, so currentId
                    // stays 0 and the new key is 1.
                    var maxidadap = new SqlDataAdapter(new SqlCommand("SELECT Max([RC_KEY]) from [dbo].[RoomsCategory]", _connection));
                    masdt = new DataTable();
                    maxidadap.Fill(masdt);
                    if (masdt.Rows.Count > 0)
                    {
                        var dr = masdt.Rows[0];
                        if (!string.IsNullOrEmpty(dr[0].ToString()))
                            currentId = int.Parse(dr[0].ToString());
                    }
                }

                //Insert
                string qry = "INSERT INTO [dbo].[RoomsCategory](RC_KEY,RC_CODE,RC_NAME,RC_NAMELAT,RC_CREATOR,RC_UPDATEDATE) " +
                             "VALUES(@RC_KEY,@RC_CODE,@RC_NAME,@RC_NAMELAT,@RC_CREATOR,@RC_UPDATEDATE)";

                using (SqlCommand cmd = new SqlCommand(qry, _connection))
                {
                    cmd.Parameters.AddWithValue("@RC_KEY", currentId + 1);
                    // The code is shortened with a limit of 40 and the Latin name with a limit of
                    // 60. The full name is stored unchanged in RC_NAME.
                    cmd.Parameters.AddWithValue("@RC_CODE", NameToCode(name, 40));
                    cmd.Parameters.AddWithValue("@RC_NAME", name);
                    cmd.Parameters.AddWithValue("@RC_NAMELAT", NameToCode(name, 60));
                    cmd.Parameters.AddWithValue("@RC_CREATOR", 0);
                    cmd.Parameters.AddWithValue("@RC_UPDATEDATE", DateTime.Now);
                    cmd.ExecuteNonQuery();
                }
                // The key table is updated only after the insert succeeds, so it holds the last
                // key this method created.
                string qryupd = $"UPDATE TOP (1) [dbo].[Key_RoomsCategory] SET ID=@ID";
                using (SqlCommand cmdd = new SqlCommand(qryupd, _connection))
                {
                    cmdd.Parameters.AddWithValue("@ID", currentId + 1);
                    cmdd.ExecuteNonQuery();
                }
                return currentId + 1;
            }
            catch (Exception ex)
            {
                // Any exception returns 0 instead of a key. If the insert succeeded before a later
                // failure, the new row stays in the table.
                return 0;
            }
        }

        /// <summary>
        /// Returns name unchanged if it fits len, then the trimmed name if that fits. Otherwise
        /// each space-separated word is cut to five characters and the words are joined without
        /// spaces. The result is not cut to len: for "Deluxe Ocean View Room" with len 10 it gives
        /// "DeluxOceanViewRoom", which has 18 characters.
        /// </summary>
        private string NameToCode(string name, int len)
        {
            if (name.Length <= len) return name;
            if (name.Trim().Length <= len) return name.Trim();

            // Splitting on single spaces turns runs of spaces into empty words, which add nothing
            // when joined.
            var args = name.Split(" ").ToArray();
            for (int u = 0; u < args.Length; u++)
                args[u] = args[u].Length > 5 ? args[u].Substring(0, 5) : args[u];

            return string.Join("", args);
        }
        #endregion Masto to Master


        #region Master To Source

        /// <summary>
        /// Get Partners from Master Online
        /// </summary>
        /// <returns></returns>
        public async Task<List<Partner>> GetMasterPartnersAsync()
        {
            // Only partners whose full name contains one of the two fixed substrings are returned,
            // sorted by name. This method does not open the connection; if it is closed, Fill
            // opens and closes it itself.
            var adapter = new SqlDataAdapter(new SqlCommand("Select " +
                "[PR_KEY], " +
                "[PR_FULLNAME]" +
                " from [dbo].[tbl_Partners] Where [PR_FULLNAME] Like '%il%' or [PR_FULLNAME] Like '%ил%' Order By [PR_FULLNAME] Asc;", _connection));

            DataTable dtt = new DataTable();
            adapter.Fill(dtt);

            // Like the other readers, an empty result gives a new empty list. The method has no
            // await, so it runs to completion before returning its task.
            if (dtt.Rows.Count > 0)
            {
                List<Partner> partners = new List<Partner>();
                for (int r = 0; r < dtt.Rows.Count; r++)
                {
                    DataRow dr = dtt.Rows[r];
                    // A NULL or non-numeric PR_KEY makes int.Parse throw, and the exception
                    // reaches the caller.
                    partners.Add(new Partner
                    {
                        partner_id = int.Parse(dr["PR_KEY"].ToString()),
                        name = dr["PR_FULLNAME"].ToString(),
                    });
                }
                return partners;
            }
            return new List<Partner>();
        }

        /// <summary>
        /// Get Pansions from Master
        /// </summary>
        /// <returns></returns>
        public async Task<List<Pansion>> GetMasterPansionsAsync()
        {
            // Every meal plan row is read with no filter and no ORDER BY, so the list order is
            // whatever the server returns.
            var adapter = new SqlDataAdapter(new SqlCommand("Select " +
                "[PN_KEY], " +
                "[PN_NAME], " +
                "[PN_CODE]" +
                " from [dbo].[Pansion];", _connection));
            DataTable dtt = new DataTable();
            adapter.Fill(dtt);

            if (dtt.Rows.Count > 0)
            {
                List<Pansion> partners = new();
                for (int r = 0; r < dtt.Rows.Count; r++)
                {
                    DataRow dr = dtt.Rows[r];
                    // PN_CODE and PN_NAME become empty strings when NULL, while a NULL PN_KEY
                    // makes int.Parse throw.
                    partners.Add(new Pansion
                    {
                        PN_CODE = dr["PN_CODE"].ToString(),
                        PN_NAME = dr["PN_NAME"].ToString(),
                        PN_KEY = int.Parse(dr["PN_KEY"].ToString()),
                    });
                }
                return partners;
            }
            return new List<Pansion>();
        }
        #endregion Master To Source

    }
}
