/*
 * Finds or creates reference rows in a SQL Server database through one shared SqlConnection, and
 * returns each row's integer key so later inserts can refer to it. Most lookups follow one
 * pattern: select the first matching row, and if there is none, insert a row and call the method
 * again. The second call runs the same select, which now matches the new row because the inserted
 * column holds the value being searched for. Keys pass from method to method as arguments. The
 * root user code becomes author and user on inserts, the state key feeds the region, both feed
 * towns, and the town, partner, star and currency keys feed the hotel insert. Two read-only
 * methods build lists of towns with their hotels, and of partners.
 */
using QuaneTia.Models;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Security.Principal;
using System.Collections.Generic;
using System.Text.Json;
using ClosedXML.Excel;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Controls;
using Microsoft.EntityFrameworkCore;
using System.Windows;
using System.Runtime.ConstrainedExecution;
using Newtonsoft.Json;
using Task = System.Threading.Tasks.Task;

namespace QuaneTia
{
    public partial class SqlHelper
    {
        /// <summary>
        /// Every method uses this single connection. Each opens it when its state is not Open and,
        /// apart from AddJaldalixTourAsync, leaves it open afterwards, so successive calls run on
        /// the same session.
        /// </summary>
        public SqlConnection _connection;

        public event UpdProgressWnd Update;
        /// <summary>
        /// Only creates the connection object; nothing is opened until a method or IsConnection
        /// needs it.
        /// </summary>
        public SqlHelper(string ConnectionString)
        {
            this._connection = new SqlConnection(ConnectionString);
        }

        /// <summary>
        /// Opens the connection only when its state is Closed, then reports true. An Open that
        /// fails throws instead of yielding false.
        /// </summary>
        public bool IsConnection
        {
            get
            {
                if (_connection.State == ConnectionState.Closed)
                {
                    _connection.Open();
                }
                return true;
            }
        }

        /// <summary>
        /// Returns the code column of the first users row whose alias is ROOT, parsed as a short,
        /// or 0 when no such row exists. The insert methods below take this value as rootId and
        /// write it into author and user.
        /// </summary>
        public async Task<short> GetRootId()
        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var dataAdapter = new SqlDataAdapter(new SqlCommand($"Select TOP 1 * from dbo.users where alias = 'ROOT'", _connection));

            var dataTable = new DataTable();

            // Fill runs the query synchronously; only the connection opening above is awaited.
            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return short.Parse(dataTable.Rows[0]["code"].ToString());
            }
            return 0;

        }

        /// <summary>
        /// Looks up the meal row with lname BB and returns its inc. When the row is absent, it
        /// inserts one with name and lname both set to BB and calls itself, and that second lookup
        /// finds the new row.
        /// </summary>
        public async Task<int> GetMealId()

        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var dataAdapter = new SqlDataAdapter(new SqlCommand($"Select TOP 1 * from dbo.meal where lname = 'BB'", _connection));

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.meal(name, lname) VALUES(@name, @lname)", _connection))
            {
                command.Parameters.AddWithValue("@name", "BB");
                command.Parameters.AddWithValue("@lname", "BB");
                command.ExecuteNonQuery();
            }
            // The recursion stops after one insert because the inserted lname equals the value the
            // select filters on.
            return await GetMealId();

        }

        /// <summary>
        /// Looks up the meal row by its name column and returns its inc. Unlike GetMealId, it never
        /// inserts, and it falls back to 1 when no row matches.
        /// </summary>
        public async Task<int> GeWithoutMeal()

        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var dataAdapter = new SqlDataAdapter(new SqlCommand($"Select TOP 1 * from dbo.meal where name = 'Без питания'", _connection));

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            return 1;

        }

        /// <summary>
        /// Returns the inc of the currency with alias USD. When it is missing, it first inserts it
        /// with its name forms, its cent subunit forms and decimals set to 4.
        /// </summary>
        public async Task<int> GetUSDId()

        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var dataAdapter = new SqlDataAdapter(new SqlCommand($"Select TOP 1 * from dbo.currency where alias = 'USD'", _connection));

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.currency(alias, name, lname, [imname], [rename],[rmname],[pmname],[lmname],[name0],[lname0],[rename0],[rmname0],[lmname0],[skey],[decimals]) VALUES(@alias, @name, @lname, @imname, @rename,@rmname,@pmname,@lmname,@name0,@lname0,@rename0,@rmname0,@lmname0,@skey,@decimals)", _connection))
            {
                command.Parameters.AddWithValue("@alias", "USD");
                command.Parameters.AddWithValue("@name", "Доллар США");
                command.Parameters.AddWithValue("@lname", "US Dollar");
                command.Parameters.AddWithValue("@imname", "Доллар США");
                command.Parameters.AddWithValue("@rename", "Доллар США");
                command.Parameters.AddWithValue("@rmname", "Доллар США");
                command.Parameters.AddWithValue("@pmname", "Доллар США");
                command.Parameters.AddWithValue("@lmname", "US Dollars");
                command.Parameters.AddWithValue("@name0", "цент");
                command.Parameters.AddWithValue("@lname0", "cent");
                command.Parameters.AddWithValue("@rename0", "цент");
                command.Parameters.AddWithValue("@rmname0", "цент");
                command.Parameters.AddWithValue("@lmname0", "cents");
                command.Parameters.AddWithValue("@skey", "USD");
                command.Parameters.AddWithValue("@decimals", 4);
                command.ExecuteNonQuery();
            }
            // The repeated call matches on alias USD, the value just inserted, so only one insert
            // happens.
            return await GetUSDId();

        }

        /// <summary>
        /// Returns the inc of the state row whose ISO3 is THA, inserting it with rootId as author
        /// and user when missing. The returned key is the thaId that GetRegionId, GetJaldalixCityId
        /// and CheckCityAsync expect.
        /// </summary>
        public async Task<int> GetTHAAsync(short rootId)
        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var dataAdapter = new SqlDataAdapter(new SqlCommand($"Select TOP 1 * from dbo.state where ISO3 = 'THA'", _connection));

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }

            using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.state(alias, name, lname, ISO_number, author, [user], ISO2, ISO3) VALUES(@alias, @name, @lname, @ISO_number, @author, @iuser, @ISO2, @ISO3)", _connection))

            {
                command.Parameters.AddWithValue("@alias", "THA");
                command.Parameters.AddWithValue("@name", "Тайланд");
                command.Parameters.AddWithValue("@lname", "Thailand");
                command.Parameters.AddWithValue("@ISO_number", "THA");
                // Converting rootId to text and parsing it back yields the same short, for example
                // 5 becomes "5" and then 5 again.
                command.Parameters.AddWithValue("@author", short.Parse(rootId.ToString()));
                command.Parameters.AddWithValue("@iuser", short.Parse(rootId.ToString()));
                command.Parameters.AddWithValue("@ISO2", "TH");
                command.Parameters.AddWithValue("@ISO3", "THA");
                command.ExecuteNonQuery();
            }
            return await GetTHAAsync(rootId);

        }
        /// <summary>
        /// Finds the spotype row whose lname equals spotype and returns its inc. When none matches,
        /// it inserts a row with name and lname both set to spotype. A null argument is searched as
        /// an empty string.
        /// </summary>
        public async Task<int> GetSpoTypeId(string spotype)

        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var selectCommand = new SqlCommand("Select TOP 1 * from dbo.spotype where lname = @lname", _connection);
            // The null-coalesce applies only to the select parameter; the insert below passes
            // spotype unchanged.
            selectCommand.Parameters.AddWithValue("@lname", spotype ?? string.Empty);
            var dataAdapter = new SqlDataAdapter(selectCommand);

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.spotype(name, lname) VALUES(@name, @lname)", _connection))
            {
                command.Parameters.AddWithValue("@name", spotype);
                command.Parameters.AddWithValue("@lname", spotype);
                command.ExecuteNonQuery();
            }
            return await GetSpoTypeId(spotype);

        }

        /// <summary>
        /// Returns the inc of the region with alias THA, creating it under state thaId when
        /// missing. The lookup does not filter on thaId, so any region with that alias is returned,
        /// whatever its state.
        /// </summary>
        public async Task<int> GetRegionId(short rootId, int thaId)
        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var dataAdapter = new SqlDataAdapter(new SqlCommand($"Select TOP 1 * from dbo.region where alias = 'THA'", _connection));

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }

            using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.region(state, alias, name, lname, author, [user]) VALUES(@state, @alias, @name, @lname, @author, @iuser)", _connection))
            {
                command.Parameters.AddWithValue("@state", thaId);
                command.Parameters.AddWithValue("@alias", "THA");
                command.Parameters.AddWithValue("@name", "Тайланд");
                command.Parameters.AddWithValue("@lname", "Thailand");
                command.Parameters.AddWithValue("@author", rootId);
                command.Parameters.AddWithValue("@iuser", rootId);
                command.ExecuteNonQuery();
            }
            return await GetRegionId(rootId, thaId);

        }

        /// <summary>
        /// Returns the inc of the town whose lname is Nongprue. When missing, it inserts that town
        /// under state thaId and region regId, with alias NON, timezone 7 and a +07:00 UTC offset.
        /// </summary>
        public async Task<int> GetJaldalixCityId(short rootId, int thaId, int regId)
        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var dataAdapter = new SqlDataAdapter(new SqlCommand($"Select TOP 1 * from dbo.town where lname = 'Nongprue'", _connection));

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.town(state, region, alias, name, lname, timezone, author, [user], enable_gds_tickets, time_zone, utc_offset) VALUES(@state, @region, @alias, @name, @lname, @timezone, @author, @iuser, @enable_gds_tickets, @time_zone, @utc_offset)", _connection))
            {
                command.Parameters.AddWithValue("@state", thaId);
                command.Parameters.AddWithValue("@region", regId);
                command.Parameters.AddWithValue("@alias", "NON");
                command.Parameters.AddWithValue("@name", "Нон пру");
                command.Parameters.AddWithValue("@lname", "Nongprue");
                command.Parameters.AddWithValue("@timezone", 7);
                command.Parameters.AddWithValue("@author", rootId);
                command.Parameters.AddWithValue("@iuser", rootId);
                command.Parameters.AddWithValue("@enable_gds_tickets", 1);
                command.Parameters.AddWithValue("@time_zone", "UTC");
                command.Parameters.AddWithValue("@utc_offset", "+07:00");
                command.ExecuteNonQuery();
            }
            // The repeated call matches on lname Nongprue, the value just inserted, so the
            // recursion ends on the second call.
            return await GetJaldalixCityId(rootId, thaId, regId);

        }

        /// <summary>
        /// Works like GetJaldalixCityId but for any town name. The lookup and the insert both use
        /// cityname as lname, so the repeated call finds the new row. The state, region, timezone
        /// and offset values are the same fixed ones used there.
        /// </summary>
        public async Task<int> CheckCityAsync(short rootId, int thaId, int regId, string cityname)
        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var selectCommand = new SqlCommand("Select TOP 1 * from dbo.town where lname = @lname", _connection);
            selectCommand.Parameters.AddWithValue("@lname", cityname ?? string.Empty);
            var dataAdapter = new SqlDataAdapter(selectCommand);

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.town(state, region, alias, name, lname, timezone, author, [user], enable_gds_tickets, time_zone, utc_offset) VALUES(@state, @region, @alias, @name, @lname, @timezone, @author, @iuser, @enable_gds_tickets, @time_zone, @utc_offset)", _connection))
            {
                command.Parameters.AddWithValue("@state", thaId);
                command.Parameters.AddWithValue("@region", regId);
                // The alias is the first three characters in upper case, so "Phuket" gives "PHU".
                // A name shorter than three characters makes Substring throw
                // ArgumentOutOfRangeException, and a null cityname throws here even though the
                // lookup treated it as empty.
                command.Parameters.AddWithValue("@alias", cityname.Substring(0, 3).ToUpper());
                command.Parameters.AddWithValue("@name", cityname);
                command.Parameters.AddWithValue("@lname", cityname);
                command.Parameters.AddWithValue("@timezone", 7);
                command.Parameters.AddWithValue("@author", rootId);
                command.Parameters.AddWithValue("@iuser", rootId);
                command.Parameters.AddWithValue("@enable_gds_tickets", 1);
                command.Parameters.AddWithValue("@time_zone", "UTC");
                command.Parameters.AddWithValue("@utc_offset", "+07:00");
                command.ExecuteNonQuery();
            }
            return await CheckCityAsync(rootId, thaId, regId, cityname);

        }

        /// <summary>
        /// Finds the htplace row whose lname is place and returns its inc. Otherwise it inserts one
        /// whose adult and child counts come from contract and whose child age range comes from
        /// hotel. Only place takes part in the lookup, so an existing row with that lname is
        /// returned even if its counts differ from contract.
        /// </summary>
        public async Task<int> GetHotelPlaceIdAsync(short rootId, ContractEx contract, HotelEx hotel, string place)
        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var selectCommand = new SqlCommand("Select TOP 1 * from dbo.htplace where lname = @lname", _connection);
            selectCommand.Parameters.AddWithValue("@lname", place ?? string.Empty);
            var dataAdapter = new SqlDataAdapter(selectCommand);

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }

            using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.htplace(name, lname, adult, child, infant, age1min, age1max, author, [user], mainbedchild, extrabedchild ) VALUES(@name, @lname, @adult, @child, @infant, @age1min, @age1max, @author, @iuser, @mainbedchild, @extrabedchild )", _connection))

            {
                command.Parameters.AddWithValue("@name", place);
                command.Parameters.AddWithValue("@lname", place);
                command.Parameters.AddWithValue("@adult", contract.adult);
                command.Parameters.AddWithValue("@child", contract.child);
                command.Parameters.AddWithValue("@infant", 0);
                // Missing child ages in hotel become 0 in both age1min and age1max.
                command.Parameters.AddWithValue("@age1min", hotel.child_minage ?? 0);
                command.Parameters.AddWithValue("@age1max", hotel.child_maxage ?? 0);
                command.Parameters.AddWithValue("@author", rootId);
                command.Parameters.AddWithValue("@iuser", rootId);
                command.Parameters.AddWithValue("@mainbedchild", 1);
                command.Parameters.AddWithValue("@extrabedchild", 0);
                command.ExecuteNonQuery();
            }
            return await GetHotelPlaceIdAsync(rootId, contract, hotel, place);

        }

        public async Task<int> GetHotelPriceAsync(short rootId, int jaldalixId, int roomId, int hotelId, int hplaceId, int usdId, int mealId, Models.Contract contract)
        {
            return 0;
        }

        /// <summary>
        /// Finds the hotel whose lname equals hotel.hotelname and returns its inc. When it is
        /// absent, it inserts the hotel tied to partner jaldalixId, town cityId, star starId and
        /// currency currId, then calls itself to read the key back.
        /// </summary>
        public async Task<int> CheckHotelAsync(short rootId, int jaldalixId, int cityId, int starId, int currId, Hotel hotel)
        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var selectCommand = new SqlCommand("Select TOP 1 * from dbo.hotel where lname = @lname", _connection);
            selectCommand.Parameters.AddWithValue("@lname", hotel.hotelname ?? string.Empty);
            var dataAdapter = new SqlDataAdapter(selectCommand);

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.hotel(name, lname, star, partner, town, alias, minage, [printtype], [currency],[isarchive],[childonadlseat], author, [user]) VALUES(@name, @lname, @star, @partner, @town, @alias, @minage, @printtype, @currency ,@isarchive, @childonadlseat, @author, @iuser)", _connection))
            {
                command.Parameters.AddWithValue("@name", hotel.hotelname);
                command.Parameters.AddWithValue("@lname", hotel.hotelname);
                command.Parameters.AddWithValue("@star", starId);
                command.Parameters.AddWithValue("@partner", jaldalixId);
                command.Parameters.AddWithValue("@town", cityId);
                // Same three-character alias rule as in CheckCityAsync: "Grand Palace" gives
                // "GRA", and a name under three characters throws.
                command.Parameters.AddWithValue("@alias", hotel.hotelname.Substring(0, 3).ToUpper());
                // The child minimum age defaults to 0 when the model value is null.
                command.Parameters.AddWithValue("@minage", hotel.child_minage ?? 0);
                command.Parameters.AddWithValue("@printtype", 2);
                command.Parameters.AddWithValue("@currency", currId);
                command.Parameters.AddWithValue("@isarchive", 0);
                command.Parameters.AddWithValue("@childonadlseat", 1);
                command.Parameters.AddWithValue("@author", rootId);
                command.Parameters.AddWithValue("@iuser", rootId);
                command.ExecuteNonQuery();
            }
            return await CheckHotelAsync(rootId, jaldalixId, cityId, starId, currId, hotel);

        }

        /// <summary>
        /// Returns the resreg of the roomdesc row that pairs hotelid with roomid. A missing pair
        /// gets the next resreg after the table maximum, is inserted, and is then read back by the
        /// recursive call. Any exception during the lookup, numbering or insert produces 0, so
        /// callers see 0 as failure.
        /// </summary>
        public int CheckRoomDesc(int roomid, int hotelid)
        {
            try
            {
                if (_connection.State != ConnectionState.Open)
                    _connection.Open();

                var dataAdapter = new SqlDataAdapter(new SqlCommand($"Select TOP 1 * from dbo.roomdesc where hotel={hotelid} and room={roomid}", _connection));

                var dataTable = new DataTable();

                dataAdapter.Fill(dataTable);
                if (dataTable.Rows.Count > 0)
                {
                    // The value returned here is the resreg column, not an inc key as in the other
                    // lookups.
                    return int.Parse(dataTable.Rows[0]["resreg"].ToString());
                }

                // The new number is derived from the largest resreg across all hotels and rooms,
                // not per hotel.
                var dataAdapter1 = new SqlDataAdapter(new SqlCommand($"SELECT MAX(resreg) as inc FROM dbo.roomdesc", _connection));

                var dataTable1 = new DataTable();
                dataAdapter1.Fill(dataTable1);

                int resreg = 1;

                // If MAX(resreg) returns 41, the new row gets 42. On an empty table MAX returns
                // NULL, which arrives as DBNull, so resreg stays at 1.
                if (dataTable1.Rows.Count > 0 && dataTable1.Rows[0]["inc"] != DBNull.Value)
                {
                    resreg = int.Parse(dataTable1.Rows[0]["inc"].ToString()) + 1;
                }
                using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.roomdesc(resreg,hotel, room) VALUES(@resreg, @hotel, @room)", _connection))
                {
                    command.Parameters.AddWithValue("@resreg", resreg);
                    command.Parameters.AddWithValue("@hotel", hotelid);
                    command.Parameters.AddWithValue("@room", roomid);
                    command.ExecuteNonQuery();
                }
                return CheckRoomDesc(roomid, hotelid);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// A synchronous find-or-insert for a room keyed on room.roomcategoryname as lname. New
        /// rows get sort 1 and rootId as author and user. Any exception returns 0. Here rootId is
        /// an int, while most methods take a short.
        /// </summary>
        public int GetSamoRoomId(int rootId, RoomCategoryEx room)
        {
            try
            {
                if (_connection.State != ConnectionState.Open)
                    _connection.Open();

                var selectCommand = new SqlCommand("Select TOP 1 * from dbo.room where lname = @lname", _connection);
                selectCommand.Parameters.AddWithValue("@lname", room.roomcategoryname ?? string.Empty);
                var dataAdapter = new SqlDataAdapter(selectCommand);

                var dataTable = new DataTable();

                dataAdapter.Fill(dataTable);
                if (dataTable.Rows.Count > 0)
                {
                    return int.Parse(dataTable.Rows[0]["inc"].ToString());
                }
                using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.room(name, lname,sort,author,[user]) VALUES(@name, @lname, @sort, @author, @iuser)", _connection))
                {
                    command.Parameters.AddWithValue("@name", room.roomcategoryname);
                    command.Parameters.AddWithValue("@lname", room.roomcategoryname);
                    command.Parameters.AddWithValue("@sort", 1);
                    command.Parameters.AddWithValue("@author", rootId);
                    command.Parameters.AddWithValue("@iuser", rootId);
                    command.ExecuteNonQuery();
                }
                // The repeated call matches on the same lname just inserted, and it shares the try
                // block's fallback to 0.
                return GetSamoRoomId(rootId, room);
            }
            catch (Exception ex)
            {
                return 0;
            }

        }

        /// <summary>
        /// A find-or-insert for a star rating by lname equal to name. It opens the connection with
        /// the synchronous Open even though the method is async, so nothing inside it is awaited
        /// except the recursive call.
        /// </summary>
        public async Task<int> GetStarIdAsync(string name)
        {
            if (_connection.State != ConnectionState.Open)
                _connection.Open();

            var selectCommand = new SqlCommand("Select TOP 1 * from dbo.star where lname = @lname", _connection);
            selectCommand.Parameters.AddWithValue("@lname", name ?? string.Empty);
            var dataAdapter = new SqlDataAdapter(selectCommand);

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.star(name, lname) VALUES(@name, @lname)", _connection))
            {
                command.Parameters.AddWithValue("@name", name);
                command.Parameters.AddWithValue("@lname", name);
                command.ExecuteNonQuery();
            }

            return await GetStarIdAsync(name);

        }

        /// <summary>
        /// Returns the inc of the fixed partner row matched by its lname. When absent, it inserts
        /// it with parttype typeId, such as GetPartnerTypeId returns, and town cityId, filling the
        /// contact columns with constant values.
        /// </summary>
        public async Task<int> GetJaldalixId(short rootId, int cityId, int typeId)

        {
            if (_connection.State != ConnectionState.Open)
                _connection.Open();

            var dataAdapter = new SqlDataAdapter(new SqlCommand($"Select TOP 1 * from dbo.partner where lname = 'JALDALIX TOUR'", _connection));

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            using (SqlCommand command = new SqlCommand($"INSERT INTO dbo.partner(parttype, name, lname, skey, town, address, owner, phprefix, phones, email, www, officialname, author, [user], bonus_access, bonusforagency, bonusfor_headpartner) VALUES(@parttype, @name, @lname, @skey, @town, @address, @owner, @phprefix, @phones, @email,@www, @officialname, @author, @iuser, @bonus_access, @bonusforagency, @bonusfor_headpartner)", _connection))
            {
                command.Parameters.AddWithValue("@parttype", typeId);
                command.Parameters.AddWithValue("@name", "Пример Трэвел");
                command.Parameters.AddWithValue("@lname", "JALDALIX TOUR");
                command.Parameters.AddWithValue("@skey", "JALDALIX TOUR");
                command.Parameters.AddWithValue("@town", cityId);
                command.Parameters.AddWithValue("@address", "1 Example Rd., Sample District, Thailand");
                command.Parameters.AddWithValue("@owner", "Ivan Petrov");
                command.Parameters.AddWithValue("@phprefix", "+66");
                command.Parameters.AddWithValue("@phones", "00 000 000");
                command.Parameters.AddWithValue("@email", "office@tour.example");
                command.Parameters.AddWithValue("@author", rootId);
                command.Parameters.AddWithValue("@iuser", rootId);
                command.Parameters.AddWithValue("@www", "https://www.tour.example/");
                command.Parameters.AddWithValue("@officialname", "JALDALIX TOUR Co., Ltd");
                command.Parameters.AddWithValue("@bonus_access", 1);
                command.Parameters.AddWithValue("@bonusforagency", 0);
                command.Parameters.AddWithValue("@bonusfor_headpartner", 0);


                command.ExecuteNonQuery();
            }

            // The repeated call matches on the lname just inserted, which stops the recursion.
            return await GetJaldalixId(rootId, cityId, typeId);

        }

        public async Task<int> AddJaldalixTourAsync()

        {
            if (_connection.State != ConnectionState.Open)
                _connection.Open();

            // Same fixed partner lookup as GetJaldalixId, but it never inserts and returns 0 when
            // the row is absent.
            var dataAdapter = new SqlDataAdapter(new SqlCommand($"Select TOP 1 * from dbo.partner where lname = 'JALDALIX TOUR'", _connection));

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            // Closes the shared connection once the rows are in dataTable. The other methods
            // reopen it through their own state checks before querying.
            _connection.Close();
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            return 0;

        }

        /// <summary>
        /// Returns the inc of the parttype row with lname Touroperator, or 0 when it is missing. It
        /// never inserts, so a 0 passed on to GetJaldalixId ends up as the new partner's parttype.
        /// </summary>
        public async Task<int> GetPartnerTypeId()

        {
            if (_connection.State != ConnectionState.Open)
                _connection.Open();

            var dataAdapter = new SqlDataAdapter(new SqlCommand($"Select TOP 1 * from dbo.parttype where lname = 'Touroperator'", _connection));

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["inc"].ToString());
            }
            return 0;

        }

        /// <summary>
        /// Builds the towns of state id, sorted by name, each with the hotels of that town, also
        /// sorted by name. It runs one hotel query per town, all on the shared connection. In the
        /// result, CityEx.partner_id holds the town's inc and HotelEx.partner_id holds the hotel's
        /// inc.
        /// </summary>
        public async Task<List<CityEx>> GetSamoCitiesAsync(int id, int partner)
        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var dataAdapter = new SqlDataAdapter(new SqlCommand($"Select [inc], [state], [name] from [town]" +
                $" Where [state] = {id} Order By [name] Asc;", _connection));

            var dataTable = new DataTable();

            dataAdapter.Fill(dataTable);
            if (dataTable.Rows.Count > 0)
            {
                List<CityEx> cityEz = new List<CityEx>();

                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    var row = dataTable.Rows[i];

                    CityEx city = new CityEx
                    {
                        partner_id = int.Parse(row["inc"].ToString()),
                        cityname = row["name"].ToString()
                    };

                    // The town key read just above filters this query, so each CityEx receives
                    // only its own town's hotels.
                    var dataAdapter1 = new SqlDataAdapter(new SqlCommand($"Select [inc],[name],[lname],[town] from [hotel]" +
                                                 $" Where [town] = {city.partner_id} Order By [name] Asc;", _connection));


                    var dataTable1 = new DataTable();

                    dataAdapter1.Fill(dataTable1);
                    if (dataTable1.Rows.Count > 0)
                    {

                        for (int j = 0; j < dataTable1.Rows.Count; j++)
                        {
                            var rown = dataTable1.Rows[j];

                            city.Hotels.Add(new HotelEx
                            {
                                partner_id = int.Parse(rown["inc"].ToString()),
                                hotelname = String.IsNullOrEmpty(rown["name"].ToString()) ? rown["lname"].ToString() : rown["name"].ToString()
                            });
                        }
                    }
                    cityEz.Add(city);
                }
                return cityEz;

            }
            // When the state has no towns, an empty list is returned rather than null, so callers
            // can iterate without a check.
            return new List<CityEx>();

        }

        /// <summary>
        /// Lists partners whose name or lname contains the fixed LIKE patterns, sorted by name.
        /// Each row maps to a Partner with its inc as partner_id and a name that falls back to
        /// lname when empty. The result is an empty list when nothing matches.
        /// </summary>
        public async Task<List<Partner>> GetSamoPartnersAsync()
        {
            if (_connection.State != ConnectionState.Open)
                await _connection.OpenAsync();

            var dataAdapter1 = new SqlDataAdapter(new SqlCommand($"Select [inc],[name],[lname] from [partner] Where [name] Like '%ил%' or [lname] Like '%il%' Order By [name] Asc;", _connection));


            var dataTable1 = new DataTable();

            dataAdapter1.Fill(dataTable1);
            if (dataTable1.Rows.Count > 0)
            {
                List<Partner> cityEz = new List<Partner>();

                for (int j = 0; j < dataTable1.Rows.Count; j++)
                {
                    var rown = dataTable1.Rows[j];

                    cityEz.Add(new Partner
                    {
                        partner_id = int.Parse(rown["inc"].ToString()),
                        name = String.IsNullOrEmpty(rown["name"].ToString()) ? rown["lname"].ToString() : rown["name"].ToString()
                    });
                }
                return cityEz;
            }
            return new List<Partner>();

        }
    }

}
