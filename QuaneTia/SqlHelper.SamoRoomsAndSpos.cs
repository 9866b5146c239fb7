/*
 * Finds or creates rows in the Rooms and spos tables for a contract and returns their keys, where
 * 0 means failure. GetRoomId matches a room by its total number of places. GetSamoCurrentSpoAsync
 * calls InsertSpo to find or add the spos row, then passes that id to CheckSamoSpos when the
 * contract's SPO kind maps to a sale type. All of them work on the class's shared _connection, and
 * GetRoomId and InsertSpo catch every exception and return 0.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using QuaneTia.Models;

namespace QuaneTia
{
    public partial class SqlHelper 
    {
        /// <summary>
        /// Returns the RM_KEY of a room with as many places as the contract has guests, and adds a
        /// Rooms row when none exists.
        /// </summary>
        public async Task<int> GetRoomId(ContractEx contract)
        {
            try
            {
                // The key adds adult, child, adult_exb and child_exb, so counts of 2, 0, 1 and 0
                // give 3.
                var key = Convert.ToInt32(contract.adult) + Convert.ToInt32(contract.child) +
                          Convert.ToInt32(contract.adult_exb)+ Convert.ToInt32(contract.child_exb);
                var name = $"{key} pax";
                // A total of 1, 2 or 3 gives SGL, DBL or TPL as the room name, and any other total
                // keeps the "{key} pax" form, such as "4 pax".
                switch (key)
                {
                    case 1: name = "SGL"; break;
                    case 2: name = "DBL"; break;
                    case 3: name = "TPL"; break;
                }

                // The first room with a matching RM_NPLACES is taken; TOP 1 without ORDER BY
                // leaves the choice among several matches to the server.
                var adapter = new SqlDataAdapter($"Select TOP 1 * from [dbo].[Rooms] Where [RM_NPLACES] = '{key}'",
                    _connection);
                var dt = new DataTable();
                adapter.Fill(dt);
                var roomKey = 0;
                if (dt.Rows.Count > 0)
                {
                    roomKey = int.Parse(dt.Rows[0]["RM_KEY"].ToString());
                    return roomKey;
                }

                // A new key is the current maximum plus one, so a maximum of 57 gives 58. On an
                // empty Rooms table MAX returns NULL and the first key is 1.
                var adapter1 = new SqlDataAdapter("Select Max([RM_KEY]) from [dbo].[Rooms]", _connection);

                dt = new DataTable();
                adapter1.Fill(dt);

                // The empty-string test turns a NULL MAX into the starting value 0 rather than a
                // parse failure.
                if (dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0][0].ToString()))
                {
                    roomKey = int.Parse(dt.Rows[0][0].ToString());
                }

                // RM_CODE, RM_NAME and RM_NAMELAT all receive the same size label, and RM_CREATOR
                // is 0.
                using var cmd = new SqlCommand("INSERT INTO [dbo].[Rooms](RM_KEY,RM_CODE,RM_NAME,RM_NAMELAT,RM_NPLACES,RM_CREATOR,RM_UPDATEDATE) VALUES(@RM_KEY,@RM_CODE,@RM_NAME,@RM_NAMELAT,@RM_NPLACES,@RM_CREATOR,@RM_UPDATEDATE)", _connection);
                cmd.Parameters
                    .AddWithValue("@RM_KEY", roomKey + 1);
                cmd.Parameters
                    .AddWithValue("@RM_CODE", name);
                cmd.Parameters
                    .AddWithValue("@RM_NAME", name);
                cmd.Parameters
                    .AddWithValue("@RM_NAMELAT", name);
                cmd.Parameters
                    .AddWithValue("@RM_NPLACES", key);
                cmd.Parameters
                    .AddWithValue("@RM_CREATOR", 0);
                cmd.Parameters
                    .AddWithValue("@RM_UPDATEDATE", DateTime.Now);
                // ExecuteNonQuery uses _connection as it is, so the connection must already be
                // open; otherwise the call throws and the method returns 0.
                cmd.ExecuteNonQuery();

                return roomKey + 1;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// The spos row of the contract's offer, linked to the sale type mapped to its SPO kind.
        /// </summary>
        public async Task<int> GetSamoCurrentSpoAsync(ContractEx contract, List<spoType> spotypes, SSettings settings)
        {
            // InsertSpo returns 0 on any failure, and the check below then skips the call to
            // CheckSamoSpos.
            var spos = await InsertSpo(settings, contract);
            // The first sale type whose Name equals the SPO kind is used; a null kind matches only
            // a type with a null Name.
            var sptype = spotypes.FirstOrDefault(x => x.Name == contract.spoExs.SPO_KIND);
            if (spos > 0 && sptype != null && sptype.partnerh_id > 0)
                CheckSamoSpos(spos, sptype.partnerh_id);
            // The spos id is returned whether or not a matching sale type was found.
            return spos;
        }

        /// <summary>
        /// Returns the inc of the spos row for this partner, booking start and comment, and inserts
        /// a row when none matches; any exception gives 0.
        /// </summary>
        public async Task<int> InsertSpo(SSettings settings, ContractEx contract)
        {
            try
            {
                var adapter = new SqlDataAdapter(
                    "Select TOP 1 * from dbo.spos where [partner] = @partner and [rqdatebeg_min] = @rqdatebeg_min and [comment] = @comment",
                    _connection);
                adapter.SelectCommand.Parameters
                    .AddWithValue("@partner", settings.jaldalixId);
                adapter.SelectCommand.Parameters
                    .AddWithValue("@rqdatebeg_min", contract.spoExs.BOOKINGPERIODSTART.ToString("yyyy-dd-MM HH:mm:ss"));
                // The comment joins the SPO kind, the hotel name and the booking start and end as
                // dd.MM.yy. The insert below builds the same text, and the two must stay
                // identical, or a later call will not find the row and will add another.
                adapter.SelectCommand.Parameters
                    .AddWithValue("@comment", $"{contract.spoExs.SPO_KIND}-{contract.RoomCategoryEx.HotelEx.hotelname}:{contract.spoExs.BOOKINGPERIODSTART.ToString("dd.MM.yy")}-{contract.spoExs.BOOKINGPERIODEND.ToString("dd.MM.yy")}");
                var dt = new DataTable();
                adapter.Fill(dt);
                if (dt.Rows.Count > 0)
                {
                    var id = int.Parse(dt.Rows[0]["inc"].ToString());
                    return id;
                }

                // SCOPE_IDENTITY returns the identity created by this INSERT in the same batch, so
                // ExecuteScalar yields the new row's id.
                using var cmd = new SqlCommand("INSERT INTO [spos]([Number],[Spodate],[Note],[partner],[id],[comment],[adate],[edate],[author],[user],[datebeg_min],[dateend_max],[rqdatebeg_min],[rqdateend_max],[actual_date_max]) VALUES(@Number,@Spodate,@Note,@partner,@id,@comment,@adate,@edate,@author,@iuser,@datebeg_min,@dateend_max,@rqdatebeg_min,@rqdateend_max,@actual_date_max); SELECT SCOPE_IDENTITY();", _connection);
                cmd.Parameters
                    .AddWithValue("@Number", contract.contract_id);
                cmd.Parameters
                    .AddWithValue("@Spodate", DateTime.Now);
                cmd.Parameters
                    .AddWithValue("@Note", "Jaldalix: " + contract.RoomCategoryEx.HotelEx.hotelname);
                cmd.Parameters
                    .AddWithValue("@partner", settings.jaldalixId);
                cmd.Parameters
                    .AddWithValue("@comment", $"{contract.spoExs.SPO_KIND}-{contract.RoomCategoryEx.HotelEx.hotelname}:{contract.spoExs.BOOKINGPERIODSTART.ToString("dd.MM.yy")}-{contract.spoExs.BOOKINGPERIODEND.ToString("dd.MM.yy")}");
                // A null SPO kind is stored as an empty string in [id].
                cmd.Parameters
                    .AddWithValue("@id", contract.spoExs.SPO_KIND??"");
                // The season start and end fill adate, edate, datebeg_min, dateend_max and
                // actual_date_max, while the booking period fills rqdatebeg_min and rqdateend_max.
                cmd.Parameters
                    .AddWithValue("@adate", contract.startseason);
                cmd.Parameters
                    .AddWithValue("@edate", contract.endseason);
                // The same rootId is written as both author and user.
                cmd.Parameters
                    .AddWithValue("@author", settings.rootId);
                cmd.Parameters
                    .AddWithValue("@iuser", settings.rootId);
                cmd.Parameters
                    .AddWithValue("@datebeg_min", contract.startseason);
                cmd.Parameters
                    .AddWithValue("@dateend_max", contract.endseason);
                cmd.Parameters
                    .AddWithValue("@rqdatebeg_min", contract.spoExs.BOOKINGPERIODSTART);
                cmd.Parameters
                    .AddWithValue("@rqdateend_max", contract.spoExs.BOOKINGPERIODEND);
                cmd.Parameters
                    .AddWithValue("@actual_date_max", contract.endseason);
                // Convert.ToInt32 turns the decimal that SCOPE_IDENTITY returns into an int.
                var spoId = Convert.ToInt32(cmd.ExecuteScalar());
                return spoId;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
    }
}
