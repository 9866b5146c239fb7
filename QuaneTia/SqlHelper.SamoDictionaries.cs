/*
 * Reads and writes dictionary tables of a SQL Server database through the shared _connection. Each
 * method opens that connection first if it is not already open, and none of them closes it.
 * AddSamoHotel, AddSamoCity and AddSamoUSDAsync look a row up by its name fields and insert one
 * only when none is found; either way they return the [inc] key, so repeated calls with the same
 * data do not add rows. The Get methods read [inc] with name into model objects, using lname when
 * name is empty, and the two room queries share ReadSamoRooms. SendSamoCosts replaces one offer's
 * [hotelpr] rows inside a transaction and returns the error messages it collected.
 */
using QuaneTia.Models;
using Microsoft.IdentityModel.Tokens;
using System.Data;
using System.Data.SqlClient;

namespace QuaneTia
{
    public partial class SqlHelper
    {
        /// <summary>
        /// Finds a hotel whose lname equals hotel.hotelname in town hotel.CityEx.partner_id, or
        /// inserts one, and returns its [inc] either way. hotel.CityEx must be set, because its
        /// partner_id is used as the [town] key in both the lookup and the insert. starId goes into
        /// [star] unchanged.
        /// </summary>
        public int AddSamoHotel(SSettings settings, int starId, HotelEx hotel)
        {
            // The connection is opened here only when it is not open, and it stays open
            // afterwards, so later calls reuse it.
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }

            SqlCommand selectCommand = new SqlCommand("Select TOP 1 * from [hotel]" +
                " where [lname] = @lname and [town] = @town", _connection);
            selectCommand.Parameters.AddWithValue("@lname", hotel.hotelname);
            selectCommand.Parameters.AddWithValue("@town", hotel.CityEx.partner_id);
            SqlDataAdapter? adapter = new SqlDataAdapter(selectCommand);
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                // An existing row wins and nothing is written: its [inc] is read as text and
                // parsed, so a stored 42 returns 42.
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            else
            {

                // The batch inserts and then selects SCOPE_IDENTITY(), the identity created by
                // this insert in this scope, so ExecuteScalar returns the new key. name and lname
                // both receive hotelname, which is why a later lookup on lname finds this row.
                using (SqlCommand cmd = new SqlCommand("INSERT INTO dbo.hotel(name, lname, star, partner, town, alias, minage, [printtype], [currency],[isarchive],[childonadlseat], author, [user]) VALUES" +
                    "(@name, @lname, @star, @partner, @town, @alias, @minage, @printtype, @currency ,@isarchive, @childonadlseat, @author, @iuser); SELECT SCOPE_IDENTITY();", _connection))
                {

                    cmd.Parameters.AddWithValue("@name", hotel.hotelname);
                    cmd.Parameters.AddWithValue("@lname", hotel.hotelname);
                    cmd.Parameters.AddWithValue("@star", starId);
                    cmd.Parameters.AddWithValue("@partner", settings.jaldalixId);
                    cmd.Parameters.AddWithValue("@town", hotel.CityEx.partner_id);
                    // The alias is the first three characters in upper case, so "Sunrise" gives
                    // "SUN". On this insert path the name must have at least three characters, or
                    // Substring throws. Two hotels with the same prefix get the same alias.
                    cmd.Parameters.AddWithValue("@alias", hotel.hotelname.Substring(0, 3).ToUpper());
                    // A null child_minage is stored as 0.
                    cmd.Parameters.AddWithValue("@minage", hotel.child_minage ?? 0);
                    cmd.Parameters.AddWithValue("@printtype", 2);
                    cmd.Parameters.AddWithValue("@currency", settings.currencyId);
                    cmd.Parameters.AddWithValue("@isarchive", 0);
                    cmd.Parameters.AddWithValue("@childonadlseat", 1);
                    cmd.Parameters.AddWithValue("@author", settings.rootId);
                    cmd.Parameters.AddWithValue("@iuser", settings.rootId);


                    // SCOPE_IDENTITY() comes back as a decimal. Convert.ToInt32 converts it, where
                    // a plain unboxing cast to int would fail.
                    return Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Finds a town by lname within settings.stateId and settings.regionId, or inserts one, and
        /// returns its [inc] either way. Because the lookup is scoped by state and region, the same
        /// city name under another region gets a row of its own.
        /// </summary>
        public int AddSamoCity(CityEx city, SSettings settings)
        {
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }

            SqlCommand selectCommand = new SqlCommand("Select TOP 1 * from [town]" +
                " where [lname] = @lname and [state] = @state and [region] = @region", _connection);
            selectCommand.Parameters.AddWithValue("@lname", city.cityname);
            selectCommand.Parameters.AddWithValue("@state", settings.stateId);
            selectCommand.Parameters.AddWithValue("@region", settings.regionId);
            SqlDataAdapter adapter = new SqlDataAdapter(selectCommand);
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                // The existing town's key is returned and the insert is skipped.
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            else
            {

                using (SqlCommand cmd = new SqlCommand("INSERT INTO dbo.town(state, region, alias, name, lname, timezone, author, [user], enable_gds_tickets, time_zone, utc_offset) VALUES" +
                "(@state, @region, @alias, @name, @lname, @timezone, @author, @iuser, @enable_gds_tickets, @time_zone, @utc_offset); SELECT SCOPE_IDENTITY();", _connection))
                {

                    cmd.Parameters.AddWithValue("@state", settings.stateId);
                    cmd.Parameters.AddWithValue("@region", settings.regionId);
                    // The alias rule is the one used for hotels: the first three characters of
                    // cityname in upper case. A city name shorter than three characters makes
                    // Substring throw.
                    cmd.Parameters.AddWithValue("@alias", city.cityname.Substring(0, 3).ToUpper());
                    cmd.Parameters.AddWithValue("@name", city.cityname);
                    cmd.Parameters.AddWithValue("@lname", city.cityname);
                    // The timezone, time_zone and utc_offset values are constants, so every town
                    // added here gets the same zone settings whatever the city.
                    cmd.Parameters.AddWithValue("@timezone", 7);

                    cmd.Parameters.AddWithValue("@author", settings.rootId);
                    cmd.Parameters.AddWithValue("@iuser", settings.rootId);
                    cmd.Parameters.AddWithValue("@enable_gds_tickets", 1);
                    cmd.Parameters.AddWithValue("@time_zone", "UTC");
                    cmd.Parameters.AddWithValue("@utc_offset", "+07:00");


                    // As in AddSamoHotel, the decimal from SCOPE_IDENTITY() is converted to the
                    // new town key.
                    return Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
        }



        /// <summary>
        /// Returns the [state] rows that match fixed LIKE patterns on name, lname or alias, ordered
        /// by name. partner_id holds [inc], and Name is name, or lname when name is empty.
        /// </summary>
        public async Task<List<Country>> GetSamoCountriesAsync()
        {
            if (_connection.State != ConnectionState.Open)
            {
                await _connection.OpenAsync();
            }
            // Only opening the connection is awaited. Fill runs the query synchronously on the
            // calling thread.
            SqlDataAdapter adapter = new SqlDataAdapter(new SqlCommand("Select [inc], [name], [lname], [alias] from [state] Where [name] Like '%т%' or [lname] Like '%t%' or [alias] Like '%tha%' Order By [name] Asc;", _connection));
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            // With no rows the method returns a new empty list, so callers never receive null.
            if (dataTable.Rows.Count > 0)
            {
                List<Country> countries = new List<Country>();
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow row = dataTable.Rows[i];
                    // IsNullOrEmpty here is the string extension imported from
                    // Microsoft.IdentityModel.Tokens. A database NULL in name turns into an empty
                    // string through ToString, so that row falls back to lname.
                    countries.Add(new()
                    {
                        partner_id = int.Parse(row["inc"].ToString()),
                        Name = row["name"].ToString().IsNullOrEmpty() ? row["lname"].ToString() : row["name"].ToString()
                    });
                }
                return countries;
            }
            return new List<Country>();
        }

        /// <summary>
        /// Returns every [currency] row ordered by name, with Id taken from [inc] and name falling
        /// back to lname when name is empty.
        /// </summary>
        public async Task<List<Currency>> GetSamoCurrenciesAsync()
        {
            if (_connection.State != ConnectionState.Open)
            {
                await _connection.OpenAsync();
            }
            SqlDataAdapter adapter = new SqlDataAdapter(new SqlCommand("Select [inc],[alias],[name],[lname] from [currency] Order By [name] Asc;", _connection));
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                List<Currency> currencies = new List<Currency>();
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow row = dataTable.Rows[i];
                    currencies.Add(new()
                    {
                        Id = int.Parse(row["inc"].ToString()),
                        name = row["name"].ToString().IsNullOrEmpty() ? row["lname"].ToString() : row["name"].ToString()
                    });
                }
                return currencies;
            }
            return new List<Currency>();
        }

        /// <summary>
        /// Returns the [inc] of a currency that looks like USD, and inserts a USD row first when
        /// none matches. Only opening the connection is awaited; the query and the insert run
        /// synchronously.
        /// </summary>
        public async Task<int> AddSamoUSDAsync()
        {
            if (_connection.State != ConnectionState.Open)
            {
                await _connection.OpenAsync();
            }
            // This takes the first currency whose alias, lname or name matches any of the three
            // patterns. Any lname that contains "US Dollar" counts as a match. USD is inserted only when
            // no row matches.
            SqlDataAdapter adapter = new SqlDataAdapter(new SqlCommand("Select TOP 1 * from [currency] Where [alias] ='USD' OR [lname] like '%US Dollar%' or [name] like '%США%' ", _connection));
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                // The first matching row is used. With several matches, the row that TOP 1 returns
                // is not fixed by any ORDER BY.
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            else
            {
                // Every name column is filled with fixed text, skey and alias with "USD", and
                // decimals with 4. The alias, lname and name values written here match the lookup
                // patterns, so the next call finds this row.
                using (SqlCommand cmd = new SqlCommand("INSERT INTO dbo.currency(alias, name, lname, [imname], [rename],[rmname],[pmname],[lmname],[name0],[lname0],[rename0],[rmname0],[lmname0],[skey],[decimals]) VALUES" +
                "(@alias, @name, @lname, @imname, @rename,@rmname,@pmname,@lmname,@name0,@lname0,@rename0,@rmname0,@lmname0,@skey,@decimals); SELECT SCOPE_IDENTITY();", _connection))
                {

                    cmd.Parameters.AddWithValue("@alias", "USD");
                    cmd.Parameters.AddWithValue("@name", "Доллар США");
                    cmd.Parameters.AddWithValue("@lname", "US Dollar");
                    cmd.Parameters.AddWithValue("@imname", "Доллар США");
                    cmd.Parameters.AddWithValue("@rename", "Доллар США");
                    cmd.Parameters.AddWithValue("@rmname", "Доллар США");
                    cmd.Parameters.AddWithValue("@pmname", "Доллар США");
                    cmd.Parameters.AddWithValue("@lmname", "US Dollars");
                    cmd.Parameters.AddWithValue("@name0", "цент");
                    cmd.Parameters.AddWithValue("@lname0", "cent");
                    cmd.Parameters.AddWithValue("@rename0", "цент");
                    cmd.Parameters.AddWithValue("@rmname0", "цент");
                    cmd.Parameters.AddWithValue("@lmname0", "cents");

                    cmd.Parameters.AddWithValue("@skey", "USD");
                    cmd.Parameters.AddWithValue("@decimals", 4);


                    // The batch's SCOPE_IDENTITY() is the new currency key, converted from
                    // decimal.
                    return Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Returns every [star] row ordered by name, as categories whose partner_id is [inc] and
        /// whose Name is name, or lname when name is empty.
        /// </summary>
        public async Task<List<HotelCategory>> GetSamoStarsAsync()
        {
            if (_connection.State != ConnectionState.Open)
            {
                await _connection.OpenAsync();
            }
            SqlDataAdapter adapter = new SqlDataAdapter(new SqlCommand("Select [inc], [name], [lname] from [star] Order By [name] Asc;", _connection));
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                List<HotelCategory> stars = new List<HotelCategory>();
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow row = dataTable.Rows[i];
                    stars.Add(new()
                    {
                        Name = row["name"].ToString().IsNullOrEmpty() ? row["lname"].ToString() : row["name"].ToString(),
                        partner_id = int.Parse(row["inc"].ToString())

                    });
                }
                return stars;
            }
            return new List<HotelCategory>();
        }

        /// <summary>
        /// Returns the [room] rows whose [inc] is above 1, ordered by name, mapped by
        /// ReadSamoRooms.
        /// </summary>
        public async Task<List<RoomCategoryEx>> GetSamoRoomsAsync()
        {
            if (_connection.State != ConnectionState.Open)
            {
                await _connection.OpenAsync();
            }
            return ReadSamoRooms(new SqlCommand("Select [inc],[name],[lname] from [room] where [inc] > 1  Order By [name] Asc;", _connection));
        }

        /// <summary>
        /// The rooms of a [room] query (inc, name, lname): the key in partner_id, the name or, when
        /// empty, lname. No rows give an empty list.
        /// </summary>
        private List<RoomCategoryEx> ReadSamoRooms(SqlCommand selectCommand)
        {
            // The caller's command must already carry its connection and parameters; Fill executes
            // it synchronously.
            SqlDataAdapter adapter = new SqlDataAdapter(selectCommand);
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            // The list is created before the loop, so an empty result needs no separate branch.
            List<RoomCategoryEx> rooms = new List<RoomCategoryEx>();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow row = dataTable.Rows[i];
                rooms.Add(new()
                {

                    roomcategoryname = row["name"].ToString().IsNullOrEmpty() ? row["lname"].ToString() : row["name"].ToString(),
                    partner_id = int.Parse(row["inc"].ToString())
                });
            }
            return rooms;
        }

        /// <summary>
        /// Returns the hotels whose [partner] is the first [partner] row with the fixed lname,
        /// ordered by name. partner_id holds the hotel's [inc].
        /// </summary>
        public async Task<List<HotelEx>> GetPartnerHotelsAsync()
        {
            if (_connection.State != ConnectionState.Open)
            {
                await _connection.OpenAsync();
            }
            // Hotels of the partner GetJaldalixId finds; AddSamoHotel writes that partner into [hotel].[partner].
            SqlCommand selectCommand = new SqlCommand("Select [inc],[name],[lname] from [hotel] where [partner] =" +
                " (Select TOP 1 [inc] from [partner] where [lname] = @lname) Order By [name] Asc;", _connection);
            // If no partner has this lname, the subquery yields NULL, [partner] = NULL matches no
            // row, and the method returns an empty list.
            selectCommand.Parameters.AddWithValue("@lname", "JALDALIX TOUR");
            SqlDataAdapter adapter = new SqlDataAdapter(selectCommand);
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                List<HotelEx> hotels = new List<HotelEx>();
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow row = dataTable.Rows[i];
                    hotels.Add(new()
                    {
                        hotelname = row["name"].ToString().IsNullOrEmpty() ? row["lname"].ToString() : row["name"].ToString(),
                        partner_id = int.Parse(row["inc"].ToString())
                    });
                }
                return hotels;
            }
            return new List<HotelEx>();
        }

        /// <summary>
        /// Returns the rooms used in the [hotelpr] price rows of the given hotel key, ordered by
        /// name.
        /// </summary>
        public async Task<List<RoomCategoryEx>> GetTypicalRoomsAsync(int hotel)
        {
            if (_connection.State != ConnectionState.Open)
            {
                await _connection.OpenAsync();
            }
            // The rooms the hotel has prices for in [hotelpr].
            SqlCommand selectCommand = new SqlCommand("Select distinct r.[inc], r.[name], r.[lname] from [room] r" +
                " inner join [hotelpr] p on p.[room] = r.[inc] where p.[hotel] = @hotel Order By r.[name] Asc;", _connection);
            // DISTINCT keeps one row per room, so 30 price rows spread over 2 rooms give 2 rooms.
            selectCommand.Parameters.AddWithValue("@hotel", hotel);
            return ReadSamoRooms(selectCommand);
        }

        /// <summary>
        /// Replaces one offer's prices. It deletes the [hotelpr] rows that match the hotel, spos
        /// and partner of the first element, then inserts every element. Only the first element's
        /// keys drive the delete, so any element with other keys is inserted next to the old rows.
        /// The result is empty on commit; otherwise it holds the collected messages.
        /// </summary>
        public List<string> SendSamoCosts(List<tbl_samoprice> prs)
        {
            List<string> errors = new List<string>();
            // The transaction is declared outside the try so the outer catch can roll it back.
            SqlTransaction transaction = null;
            try
            {
                string delete = "DELETE FROM [hotelpr] where [hotel] = @hotel " +
                    " and [spos] = @spos and [partner] = @partner";

                if (_connection.State != ConnectionState.Open)
                {
                    _connection.Open();
                }

                // The delete and the inserts share one transaction. If an insert fails, it is all
                // rolled back, so the old rows stay in place for this offer.
                transaction = _connection.BeginTransaction();
                // The delete runs before any insert, so rows left over from earlier runs of the
                // same offer never remain next to the new ones.
                using (SqlCommand cmd = new SqlCommand(delete, _connection, transaction))
                {
                    cmd.Parameters.AddWithValue("@hotel", prs.FirstOrDefault().hotel);
                    cmd.Parameters.AddWithValue("@spos", prs.FirstOrDefault().spos);
                    cmd.Parameters.AddWithValue("@partner", prs.FirstOrDefault().partner);
                    cmd.ExecuteNonQuery();
                }

                if (_connection.State != ConnectionState.Open)
                {
                    _connection.Open();
                }

                foreach (var price in prs)
                {
                    // Each insert has its own catch. A failing row adds its message and the loop
                    // moves on, so one call reports the errors of all failing rows rather than
                    // stopping at the first.
                    try
                    {
                        string str = "INSERT INTO [hotelpr]([hotel],[htplace],[datebeg],[dateend],[nights],[complete],[nights_till],[addcontract],[rroom],[rspotype],[rspos],[currency],[meal],[spotype],[spos],[rqdatebeg],[rqdateend],[rnights],[cure],[room],[pernight],[as_checkin],[rhtplace],[rmeal],[net],[cnet],[partner],[usecontract],[author],[user],[adate],[edate],[rqdaysfrom],[rqdaystill],[maxlentour],[minlentour],[cen],[adult],[child],[nobedchild],[infant],[bookcode]) VALUES" +
                            "(@hotel,@htplace,@datebeg,@dateend,@nights,@complete,@nights_till,@addcontract,@rroom,@rspotype,@rspos,@currency,@meal,@spotype,@spos,@rqdatebeg,@rqdateend,@rnights,@cure,@room,@pernight,@as_checkin,@rhtplace,@rmeal,@net,@cnet,@partner,@usecontract,@author,@iuser,@adate,@edate,@rqdaysfrom,@rqdaystill,@maxlentour,@minlentour,@cen,@adult,@child,@nobedchild,@infant,@bookcode); SELECT SCOPE_IDENTITY();";


                        using (SqlCommand cmd = new SqlCommand(str, _connection, transaction))
                        {
                            cmd.Parameters.AddWithValue("@hotel", price.hotel);
                            cmd.Parameters.AddWithValue("@htplace", price.htplace);
                            cmd.Parameters.AddWithValue("@datebeg", price.datebeg);
                            cmd.Parameters.AddWithValue("@dateend", price.dateend);
                            cmd.Parameters.AddWithValue("@nights", price.nights);
                            cmd.Parameters.AddWithValue("@nights_till", price.night_till);
                            // cen is 2 when spotype is positive, and NULL otherwise.
                            cmd.Parameters.AddWithValue("@cen", price.spotype > 0 ? 2 : DBNull.Value);

                            // With spotype 3, pernight is NULL when rnights is positive and 0 when
                            // it is null or 0. Every other spotype gives 0. For example, spotype 3
                            // with rnights 7 stores NULL, and spotype 3 with rnights 0 stores 0.
                            cmd.Parameters.AddWithValue("@pernight", price.spotype == 3 ? price.rnights > 0 ? DBNull.Value : 0 : 0);
                            // A false addcontract is stored as NULL, not 0.
                            cmd.Parameters.AddWithValue("@addcontract", price.addcontract ? 1 : DBNull.Value);
                            cmd.Parameters.AddWithValue("@complete", 1);
                            cmd.Parameters.AddWithValue("@currency", price.currency);

                            cmd.Parameters.AddWithValue("@meal", price.meal);
                            // A spotype of 0 or below is stored as 1. The cen rule above sees the
                            // raw value, so such a row gets spotype 1 with a NULL cen.
                            cmd.Parameters.AddWithValue("@spotype", price.spotype > 0 ? price.spotype : 1);
                            cmd.Parameters.AddWithValue("@spos", price.spos);
                            // rqdatebeg and adate both take the local time one day before now, so
                            // the price counts as requestable and added from yesterday.
                            cmd.Parameters.AddWithValue("@rqdatebeg", DateTime.Now.AddDays(-1));
                            cmd.Parameters.AddWithValue("@rqdateend", price.rqdateend == null ? DBNull.Value : price.rqdateend);
                            // A zero or null rnights is stored as NULL.
                            cmd.Parameters.AddWithValue("@rnights", price.rnights == null || price.rnights == 0 ? DBNull.Value : price.rnights);
                            cmd.Parameters.AddWithValue("@adult", price.adult == null ? DBNull.Value : price.adult);
                            cmd.Parameters.AddWithValue("@child", price.child == null ? DBNull.Value : price.child);
                            cmd.Parameters.AddWithValue("@nobedchild", price.nobedchild == null ? DBNull.Value : price.nobedchild);
                            cmd.Parameters.AddWithValue("@infant", price.infant == null ? DBNull.Value : price.infant);
                            cmd.Parameters.AddWithValue("@rhtplace", price.rhtplace);
                            // rmeal, rspotype, rspos and rroom get the same fixed value,
                            // -2147483647, on every row, whatever the price holds.
                            cmd.Parameters.AddWithValue("@rmeal", -2147483647);
                            cmd.Parameters.AddWithValue("@rspotype", -2147483647);
                            cmd.Parameters.AddWithValue("@rspos", -2147483647);
                            cmd.Parameters.AddWithValue("@cure", price.cure);
                            cmd.Parameters.AddWithValue("@room", price.room);
                            cmd.Parameters.AddWithValue("@rroom", -2147483647);
                            cmd.Parameters.AddWithValue("@as_checkin", 0);
                            cmd.Parameters.AddWithValue("@net", price.net);
                            cmd.Parameters.AddWithValue("@cnet", DBNull.Value);
                            cmd.Parameters.AddWithValue("@partner", price.partner);
                            cmd.Parameters.AddWithValue("@usecontract", price.usecontract);
                            cmd.Parameters.AddWithValue("@author", price.author);
                            cmd.Parameters.AddWithValue("@iuser", price.user);
                            cmd.Parameters.AddWithValue("@adate", DateTime.Now.AddDays(-1));
                            // edate copies dateend.
                            cmd.Parameters.AddWithValue("@edate", price.dateend);


                            // Both request-day bounds depend on rqdaysfrom. When it is 0 or null,
                            // rqdaystill is also stored as NULL, even if it has a value; for
                            // example, from 0 and till 10 store NULL and NULL, while from 3 and
                            // till 10 store 3 and 10.
                            cmd.Parameters.AddWithValue("@rqdaysfrom", price.rqdaysfrom == 0 || price.rqdaysfrom == null ? DBNull.Value : price.rqdaysfrom);
                            cmd.Parameters.AddWithValue("@rqdaystill", price.rqdaysfrom == 0 || price.rqdaysfrom == null ? DBNull.Value : price.rqdaystill);

                            cmd.Parameters.AddWithValue("@maxlentour", price.maxlentour);
                            // A null minlentour is stored as 1, while maxlentour is passed as it
                            // is.
                            cmd.Parameters.AddWithValue("@minlentour", price.minlentour == null ? 1 : price.minlentour);
                            cmd.Parameters.AddWithValue("@bookcode", price.bookingcode);
                            cmd.ExecuteNonQuery();

                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex.Message);
                    }
                }
                // Any collected error aborts the whole batch. The caller gets one message for each
                // failed row, and none of the rows is kept.
                if (errors.Any())
                {
                    transaction.Rollback();
                    return errors;
                }
                transaction.Commit();
                // This runs only when every row went in. It gets the spos of the first row.
                ResetSposId(prs.FirstOrDefault().spos);
                return errors;
            }
            catch (Exception ex)
            {
                // Rollback is attempted only while the transaction still has a connection. After
                // Commit or Rollback its Connection is null, so an exception thrown after the
                // commit, for example by ResetSposId, just adds its message.
                if (transaction?.Connection != null)
                {
                    transaction.Rollback();
                }
                errors.Add(ex.Message);
                return errors;
            }
        }
    }
}
