/*
 * Reads country, city and hotel dictionary rows from SQL Server into model lists, and writes hotel
 * rooms, cost offers, offer services and cost rows through the shared _connection field of the
 * partial SqlHelper class. Reads fill a DataTable with a SqlDataAdapter and then map each DataRow
 * by column name; single-row writes bind parameters and return the new key from SELECT
 * SCOPE_IDENTITY(). A cost offer is looked up before it is inserted, so a matching row's key is
 * reused. Cost rows for tbl_Costs can be written three ways: per-row inserts under a
 * TransactionScope, one prepared command inside a SqlTransaction that keeps partial successes, or
 * a single SqlBulkCopy. The Task-returning methods contain no await, so their work is finished
 * before the task is handed back.
 */
using Microsoft.EntityFrameworkCore.Query.Internal;
using Microsoft.IdentityModel.Tokens;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Reflection.Metadata;
using System.Security.Policy;
using System.Security.Principal;
using System.Text.Json;
using System.Threading.Tasks;
using System.Transactions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Xaml;
using static System.Net.Mime.MediaTypeNames;

namespace QuaneTia
{
    public partial class SqlHelper
    {
        #region Country

        /// <summary>
        /// Returns the countries whose name or code match the fixed LIKE patterns, sorted by name.
        /// Only the key and the name reach the model; CN_NAMELAT and CN_CODE are selected but not
        /// copied.
        /// </summary>
        public async Task<List<Models.Country>> GetMasterCountriesAsync()
        {
            // Fill opens _connection itself when it is closed and closes it again afterwards, so
            // this read works whether or not the caller opened the connection.
            SqlDataAdapter da = new SqlDataAdapter("Select [CN_KEY],[CN_NAME],[CN_NAMELAT], [CN_CODE] from [dbo].[tbl_Country] Where [CN_NAME] Like '%т%' or [CN_NAME] Like '%t%' or [CN_CODE] Like '%tha%' Order By [CN_NAME] Asc;", _connection);
            DataTable dt = new DataTable();
            da.Fill(dt);

            // Both paths return a list, so callers get an empty list rather than null when no
            // country matches.
            if (dt.Rows.Count > 0)
            {
                List<Models.Country> cnlst = new List<Models.Country>();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];

                    Models.Country country = new Models.Country();
                    // The key is parsed from its string form, so a DBNull key becomes "" and
                    // int.Parse throws a FormatException.
                    country.partner_id = int.Parse(row["CN_KEY"].ToString());
                    country.Name = row["CN_NAME"].ToString();

                    cnlst.Add(country);
                }

                return cnlst;
            }

            var _null = new List<Models.Country>();
            return _null;
        }

        /// <summary>
        /// Loads the cities of country id in name order and attaches each city's hotels from
        /// HotelDictionary. The hotel query runs once per city, so a country with 3 cities costs 4
        /// round trips.
        /// </summary>
        public async Task<List<Models.CityEx>> GetMasterCitiesAsync(int id)
        {
            SqlDataAdapter da = new SqlDataAdapter("Select [CT_CNKEY],[CT_KEY],[CT_NAME],[CT_NAMELAT] from [dbo].[CityDictionary]" +
                " Where [CT_CNKEY] = @id Order By [CT_NAME] Asc;", 
                _connection);
            // AddWithValue infers SqlDbType.Int from the int argument, so the parameter matches an
            // integer CT_CNKEY column without an explicit type.
            da.SelectCommand.Parameters.AddWithValue("@id", id);
            DataTable dt = new DataTable();
            da.Fill(dt);

            if (dt.Rows.Count > 0)
            {
                List<Models.CityEx> cnlst = new List<Models.CityEx>();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];

                    Models.CityEx city = new Models.CityEx();
                    // city.partner_id must be set before the hotel query below, because that query
                    // uses it as @ctkey.
                    city.partner_id = int.Parse(row["CT_KEY"].ToString());
                    city.cityname = row["CT_NAME"].ToString();

                    #region Hotel

                    // The outer Fill has already finished, so this adapter can reuse the same
                    // _connection for its own Fill.
                    using (SqlDataAdapter subda = new SqlDataAdapter("Select [HD_CNKEY],[HD_CTKEY],[HD_KEY],[HD_NAME],[HD_NAMELAT] from [dbo].[HotelDictionary]" +
                        " Where [HD_CNKEY] = @id and [HD_CTKEY] = @ctkey Order By [HD_NAME] Asc;",
                        _connection))
                    {
                        // Hotels are matched on both country and city key, so a hotel row whose
                        // HD_CTKEY equals a city key from another country is not picked up.
                        subda.SelectCommand.Parameters.AddWithValue("@id", id);
                        subda.SelectCommand.Parameters.AddWithValue("@ctkey", city.partner_id);
                        DataTable subtable = new DataTable();
                        subda.Fill(subtable);

                        if (subtable.Rows.Count > 0)
                        {                            
                            for (int s = 0; s < subtable.Rows.Count; s++)
                            {
                                DataRow subrow = subtable.Rows[s];
                                Models.HotelEx hotel = new Models.HotelEx();

                                hotel.partner_id = int.Parse(subrow["HD_KEY"].ToString());
                                // A DBNull HD_NAME turns into "" through ToString, which counts as
                                // empty, so the Latin name is used instead. For example, HD_NAME
                                // empty and HD_NAMELAT "Sea View" gives hotelname "Sea View".
                                hotel.hotelname = (CollectionUtilities.IsNullOrEmpty(subrow["HD_NAME"].ToString())) ? subrow["HD_NAMELAT"].ToString() : subrow["HD_NAME"].ToString();

                                // This needs the Hotels list of a new CityEx to be non-null;
                                // otherwise Add throws a NullReferenceException.
                                city.Hotels.Add(hotel);
                            }
                        }
                    }
                    #endregion

                    cnlst.Add(city);
                }

                return cnlst;
            }

            var _null = new List<Models.CityEx>();
            return _null;
        }

        #endregion

        #region JaldalixService!

        /// <summary>
        /// Inserts one CostOfferServices row, always marked as enabled, and returns its identity.
        /// SqlCommand does not open connections itself, so _connection must already be open here.
        /// </summary>
        public async Task<int> AddMasterServiceAsync(Models.CostOfferService srv)
        {
            using (SqlCommand cmd = new SqlCommand("INSERT INTO [dbo].[CostOfferServices]([COS_COID], [COS_SVKEY], [COS_CODE], [COS_IsDisable]) VALUES(@COS_COID, @COS_SVKEY, @COS_CODE, @COS_IsDisable); SELECT SCOPE_IDENTITY();", _connection))
            {
                cmd.Parameters.AddWithValue("@COS_COID", srv.COS_COID);
                cmd.Parameters.AddWithValue("@COS_SVKEY", srv.COS_SVKEY);
                cmd.Parameters.AddWithValue("@COS_CODE", srv.COS_CODE);
                // The literal 0 is sent as an int; SQL Server converts it to false when
                // COS_IsDisable is a bit column.
                cmd.Parameters.AddWithValue("@COS_IsDisable", 0);

                // SCOPE_IDENTITY() returns a numeric value, which Convert.ToInt32 turns into the
                // int key.
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        #endregion

        #region Room

        /// <summary>
        /// Inserts one tbl_HotelRooms row for the given placement, room category and room type, and
        /// returns the new identity. The category name becomes HR_NAME.
        /// </summary>
        public async Task<int> GetMasterHotelRoomAsync(Models.HPlacement plc, Models.RoomCategoryEx room, Models.RoomType rtype, int? min, int? max)
        {
            using (SqlCommand cmd = new SqlCommand("INSERT INTO [dbo].[tbl_HotelRooms]([HR_CODE], [HR_NAME], [HR_HPKEY], [HR_RMKEY], [HR_RTKEY], [HR_ROCC], " +
                "[HR_MAXAGE]) VALUES(@HR_CODE, @HR_NAME, @HR_HPKEY, @HR_RMKEY, @HR_RTKEY, @HR_ROCC, @HR_MAXAGE); SELECT SCOPE_IDENTITY();", _connection))
            {
                int kids = 0;

                // room.partnerh_id 66 is the only value that sets kids. Any other room category leaves
                // HR_MAXAGE NULL.
                if (room.partnerh_id == 66)
                {
                    kids = 1;
                }

                cmd.Parameters.AddWithValue("@HR_CODE", "");
                cmd.Parameters.AddWithValue("@HR_NAME", room.roomcategoryname);
                cmd.Parameters.AddWithValue("@HR_HPKEY", plc.partner_id);
                cmd.Parameters.AddWithValue("@HR_RMKEY", room.partner_id);
                cmd.Parameters.AddWithValue("@HR_RTKEY", rtype.master_id);
                // HR_ROCC takes max, the same value that HR_MAXAGE may receive below.
                cmd.Parameters.AddWithValue("@HR_ROCC", max);
                cmd.Parameters.AddWithValue("@HR_NAMERUS", room.roomcategoryname);
                cmd.Parameters.AddWithValue("@HR_NAMELAT", room.roomcategoryname);
                // The conditional is typed as object so that DBNull.Value and the nullable int can
                // share it. Example: category 66 with max 12 stores HR_MAXAGE 12; any other
                // category stores NULL.
                cmd.Parameters.AddWithValue("@HR_MAXAGE", (kids == 0) ? DBNull.Value : max);

                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        #endregion

        #region CostService        

        /// <summary>
        /// Returns the CO_KEY of an existing matching cost offer, or inserts a new tbl_CostOffers
        /// row and returns its identity.
        /// </summary>
        public async Task<int?> AddMasterCostOfferAsync(Models.CostOffer offer, Models.ContractEx contract, int HR_KEY, int hotelId, int min, int max)
        {
            //Double check

            int? rcost = 0;

            // The lookup filters on the HR_KEY, hotelId and offer.regime arguments, while the
            // insert writes offer.CO_HRKEY, offer.CO_PartnerKey and offer.CO_REGIME. A later call finds
            // the row only when the caller sets these pairs to the same values.
            using (SqlCommand subcmd = new SqlCommand("Select [CO_KEY] from [dbo].[tbl_CostOffers]" +
                " Where [CO_HRKEY] = @HR_KEY and [CO_PRKEY] = @hotelId and [CO_REGIME] = @regime and [CO_MAXAGE] = @max and [CO_MINAGE] = @min and [CO_CHECKIN] = @checkin and [CO_CHECKOUT] = @checkout and [CO_RATE] = 1 and [CO_SUBCODE1] = @cntrkey and [CO_RPRICE3] IS NOT NULL;", _connection))
            {
                // A row matches only if CO_CHECKIN, CO_CHECKOUT and CO_RATE = 1 also agree; the
                // insert below sets none of those three columns.
                subcmd.Parameters.AddWithValue("@HR_KEY", HR_KEY);
                subcmd.Parameters.AddWithValue("@hotelId", hotelId);
                subcmd.Parameters.AddWithValue("@regime", offer.regime);
                subcmd.Parameters.AddWithValue("@max", max);
                subcmd.Parameters.AddWithValue("@min", min);
                // Dates are passed as day.month.four-digit-year strings, so SQL Server has to
                // convert the text to the column type when it compares.
                subcmd.Parameters.AddWithValue("@checkin", offer.date.ToString("dd.MM.yyyy"));
                subcmd.Parameters.AddWithValue("@checkout", offer.dateend.ToString("dd.MM.yyyy"));
                subcmd.Parameters.AddWithValue("@cntrkey", contract.contract_id);

                // ExecuteScalar returns null when no row matches, and Convert.ToInt32(null) yields
                // 0, so "not found" reaches the check below as 0 and leads to the insert.
                rcost = Convert.ToInt32(subcmd.ExecuteScalar());
            }

            // A match stops the write, and the existing offer's key is returned.
            if (rcost != null && rcost > 0)
            {
                return (int) rcost;
            }
            else
            {
                // The insert writes the date range to CO_DATE and CO_DATEEND as strings in the
                // same format as the lookup.
                using (SqlCommand cmd = new SqlCommand("INSERT INTO [dbo].[tbl_CostOffers]([CO_CNKEY], [CO_SVKEY], [CO_CODE], [CO_SUBCODE1], [CO_SUBCODE2], [CO_PRKEY], [CO_HRKEY], [CO_DATE], [CO_DATEEND], [CO_NMF],  [CO_NETTO], [CO_GLOBALNETTO], [CO_BRUTTO], [CO_GLOBALBRUTTO], [CO_DAILY], [CO_LONG],  [CO_ALL], [CO_PRICE],  [CO_EXCURSIONPROG], [CO_EXCURSIONCOMISS], [CO_STATUS], [CO_SPOPREQUEST], [CO_ALLOWINVOICE], [CO_MINAGE], [CO_MAXAGE], [CO_ONREQUEST], [CO_PAYMENTORDER], [CO_RELEASE], [CO_ISOUTDATED], [CO_ISCHANGED], [CO_DISCOUNT], [CO_REGIME], [CO_RPRICE3]) VALUES(@CO_CNKEY, @CO_SVKEY, @CO_CODE, @CO_SUBCODE1, @CO_SUBCODE2, @CO_PRKEY, @CO_HRKEY, @CO_DATE, @CO_DATEEND, @CO_NMF, @CO_NETTO, @CO_GLOBALNETTO, @CO_BRUTTO, @CO_GLOBALBRUTTO, @CO_DAILY, @CO_LONG, @CO_ALL, @CO_PRICE, @CO_EXCURSIONPROG, @CO_EXCURSIONCOMISS, @CO_STATUS, @CO_SPOPREQUEST, @CO_ALLOWINVOICE, @CO_MINAGE, @CO_MAXAGE, @CO_ONREQUEST, @CO_PAYMENTORDER, @CO_RELEASE, @CO_ISOUTDATED, @CO_ISCHANGED, @CO_DISCOUNT, @CO_REGIME, @CO_RPRICE3); SELECT SCOPE_IDENTITY();", _connection))
                {
                    cmd.Parameters.AddWithValue("@CO_CNKEY", offer.CO_CNKEY);
                    cmd.Parameters.AddWithValue("@CO_SVKEY", offer.CO_SVKey);
                    cmd.Parameters.AddWithValue("@CO_CODE", offer.CO_Code);
                    // CO_SUBCODE1 holds the contract id, the same value the lookup compares
                    // through @cntrkey.
                    cmd.Parameters.AddWithValue("@CO_SUBCODE1", contract.contract_id);
                    cmd.Parameters.AddWithValue("@CO_SUBCODE2", DBNull.Value);
                    cmd.Parameters.AddWithValue("@CO_PRKEY", offer.CO_PartnerKey);
                    cmd.Parameters.AddWithValue("@CO_HRKEY", offer.CO_HRKEY);
                    cmd.Parameters.AddWithValue("@CO_DATE", offer.date.ToString("dd.MM.yyyy"));
                    cmd.Parameters.AddWithValue("@CO_DATEEND", offer.dateend.ToString("dd.MM.yyyy")); //End DateTime
                    cmd.Parameters.AddWithValue("@CO_NMF", offer.NMF);
                    // CO_NETTO, CO_GLOBALNETTO and CO_RPRICE3 all receive RPRICE3, so the lookup's
                    // CO_RPRICE3 IS NOT NULL test depends on RPRICE3 being set.
                    cmd.Parameters.AddWithValue("@CO_NETTO", offer.RPRICE3);
                    cmd.Parameters.AddWithValue("@CO_GLOBALNETTO", offer.RPRICE3);
                    cmd.Parameters.AddWithValue("@CO_BRUTTO", offer.BRUTTO);
                    cmd.Parameters.AddWithValue("@CO_GLOBALBRUTTO", offer.GLOBALBRUTTO);
                    cmd.Parameters.AddWithValue("@CO_DAILY", offer.DAILY); //Optional
                    cmd.Parameters.AddWithValue("@CO_LONG", offer.LONG); //Nights
                    cmd.Parameters.AddWithValue("@CO_ALL", offer.ALL); //Nights
                    // "$" is the same literal the other two cost writers use as the default
                    // CS_RATE.
                    cmd.Parameters.AddWithValue("@CO_PRICE", "$");
                    cmd.Parameters.AddWithValue("@CO_EXCURSIONPROG", DBNull.Value);
                    cmd.Parameters.AddWithValue("@CO_EXCURSIONCOMISS", DBNull.Value);
                    cmd.Parameters.AddWithValue("@CO_STATUS", DBNull.Value);
                    cmd.Parameters.AddWithValue("@CO_SPOPREQUEST", DBNull.Value);
                    // The flag and discount values from here down are fixed for every offer and do
                    // not depend on the arguments.
                    cmd.Parameters.AddWithValue("@CO_ALLOWINVOICE", true);
                    cmd.Parameters.AddWithValue("@CO_MINAGE", min);
                    cmd.Parameters.AddWithValue("@CO_MAXAGE", max);
                    cmd.Parameters.AddWithValue("@CO_ONREQUEST", DBNull.Value);
                    cmd.Parameters.AddWithValue("@CO_PAYMENTORDER", DBNull.Value);
                    cmd.Parameters.AddWithValue("@CO_RELEASE", true);
                    cmd.Parameters.AddWithValue("@CO_ISOUTDATED", true);
                    cmd.Parameters.AddWithValue("@CO_ISCHANGED", true);
                    cmd.Parameters.AddWithValue("@CO_DISCOUNT", 1);
                    cmd.Parameters.AddWithValue("@CO_REGIME", offer.CO_REGIME); //Оплата                    
                    cmd.Parameters.AddWithValue("@CO_RPRICE3", offer.RPRICE3);

                    return Convert.ToInt32(cmd.ExecuteScalar());
                }
            }

            return null;
        }

        /// <summary>
        /// Inserts every cost row under one TransactionScope and returns true only if all of them
        /// were written and the scope completed. A SqlConnection joins the ambient transaction when
        /// it is opened inside the scope; one that is already open before the scope is not enlisted
        /// automatically.
        /// </summary>
        public bool SendMasterCosts(List<Models.tbl_cost> tbl)
        {
            try
            {
                // Disposing the scope without Complete rolls back the enlisted work, which is how
                // an exception partway through the loop discards the earlier rows.
                using (TransactionScope trn = new TransactionScope())
                {
                    // The trailing SELECT SCOPE_IDENTITY() produces a result that ExecuteNonQuery
                    // discards; no key is reported back to the caller.
                    string query = "INSERT INTO [dbo].[tbl_Costs]([CS_SVKEY],[CS_CODE],[CS_SUBCODE1],[CS_SUBCODE2],[CS_PRKEY],[CS_PKKEY],[CS_DATE],[CS_DATEEND],[CS_COSTNETTO],[CS_COST],[CS_CREATOR],[CS_RATE],[CS_BYDAY]," +
                        "[CS_LONGMIN],[CS_UPDUSER],[CS_COID],[CS_AgeMin],[CS_AgeMax],[CS_TYPE],[CS_LONG],[CS_UPDDATE],[CS_DISCOUNT],[cs_DateSellBeg],[cs_DateSellEnd]) VALUES(@CS_SVKEY,@CS_CODE,@CS_SUBCODE1,@CS_SUBCODE2,@CS_PRKEY,@CS_PKKEY,@CS_DATE,@CS_DATEEND,@CS_COSTNETTO,@CS_COST,@CS_CREATOR,@CS_RATE,@CS_BYDAY," +
                        "@CS_LONGMIN,@CS_UPDUSER,@CS_COID,@CS_AgeMin,@CS_AgeMax,@CS_TYPE,@CS_LONG,@CS_UPDDATE,@CS_DISCOUNT,@cs_DateSellBeg,@cs_DateSellEnd); SELECT SCOPE_IDENTITY();";
                    
                    // An empty list skips the loop, completes the scope and returns true.
                    foreach (Models.tbl_cost srv in tbl)
                    {
                        // A failing row ends the loop. The scope is not completed, and false is
                        // returned.
                        SqlCommand cmd = new SqlCommand(query, _connection);
                        // AddWithValue infers each parameter type from the runtime value of the
                        // property, unlike the optimized writer, which declares the types
                        // explicitly.
                        cmd.Parameters.AddWithValue("@CS_UPDDATE", srv.CS_UPDDATE);
                        cmd.Parameters.AddWithValue("@CS_SVKEY", srv.CS_SVKEY);
                        cmd.Parameters.AddWithValue("@CS_COID", srv.CS_COID);
                        cmd.Parameters.AddWithValue("@CS_CODE", srv.CS_CODE);
                        cmd.Parameters.AddWithValue("@CS_SUBCODE1", srv.CS_SUBCODE1);
                        cmd.Parameters.AddWithValue("@CS_SUBCODE2", srv.CS_SUBCODE2);
                        cmd.Parameters.AddWithValue("@CS_PRKEY", srv.CS_PRKEY);
                        cmd.Parameters.AddWithValue("@CS_PKKEY", srv.CS_PKKEY);
                        cmd.Parameters.AddWithValue("@CS_DATE", srv.CS_DATE);
                        cmd.Parameters.AddWithValue("@CS_DATEEND", srv.CS_DATEEND);
                        cmd.Parameters.AddWithValue("@CS_COSTNETTO", srv.CS_COSTNETTO);
                        cmd.Parameters.AddWithValue("@CS_COST", srv.CS_COST);
                        cmd.Parameters.AddWithValue("@CS_RATE", srv.CS_RATE);
                        // These fixed values (creator 0, type 1, by-day 1, discount 1, user
                        // "QuaneTia", null ages) are written identically by all three cost
                        // writers. Change them together.
                        cmd.Parameters.AddWithValue("@CS_CREATOR", 0);
                        cmd.Parameters.AddWithValue("@CS_LONG", srv.CS_LONG);
                        cmd.Parameters.AddWithValue("@CS_LONGMIN", srv.CS_LONGMIN);
                        cmd.Parameters.AddWithValue("@CS_TYPE", 1);
                        cmd.Parameters.AddWithValue("@CS_BYDAY", 1);
                        cmd.Parameters.AddWithValue("@CS_UPDUSER", "QuaneTia");
                        cmd.Parameters.AddWithValue("@CS_AgeMin", DBNull.Value);
                        cmd.Parameters.AddWithValue("@CS_AgeMax", DBNull.Value);
                        cmd.Parameters.AddWithValue("@CS_DISCOUNT", 1);
                        // A null sell date is mapped to DBNull.Value so the column stores NULL.
                        cmd.Parameters.AddWithValue("@cs_DateSellBeg", (srv.cs_DateSellBeg == null) ? DBNull.Value : srv.cs_DateSellBeg);
                        cmd.Parameters.AddWithValue("@cs_DateSellEnd", (srv.cs_DateSellEnd == null) ? DBNull.Value : srv.cs_DateSellEnd);

                        cmd.ExecuteNonQuery();
                    }

                    // Complete has to follow the last insert; calling it earlier would not cover
                    // the later rows.
                    trn.Complete();
                    return true;
                }
            }
            catch
            {
                // False means a row insert failed or the scope itself failed, for example on
                // Complete or dispose.
                return false;
            }
        }
        /// <summary>
        /// Inserts cost rows with one prepared command inside a SqlTransaction and returns the
        /// problems as (row index, message) pairs. An empty list means every row was inserted. Rows
        /// that succeed are kept as long as at least one row succeeds, so the result can describe a
        /// partial save.
        /// </summary>
        public List<(int RowIndex, string ErrorMessage)>? SendMasterCostsOptimized(List<Models.tbl_cost> tbl)
        {
            // Инициализируем результат
            var errors = new List<(int RowIndex, string ErrorMessage)>();

            // Null or empty input returns one entry at index 0, so index 0 can mean row 0 or a
            // general message, and callers have to read the text to tell them apart.
            if (tbl == null || !tbl.Any())
            {
                errors.Add((0, "Отсутствуют записи"));
                return errors;
            }

            // The transaction is declared outside the try so the outer catch can roll it back.
            SqlTransaction transaction = null;

            try
            {
                // Открываем соединение если оно закрыто
                if (_connection.State != ConnectionState.Open)
                {
                    // The connection is opened here if needed and is left open when the method
                    // returns.
                    _connection.Open();
                }
                // Начинаем транзакцию
                transaction = _connection.BeginTransaction();

                // SQL-запрос с параметрами
                string query = @"INSERT INTO [dbo].[tbl_Costs](
                    [CS_SVKEY],[CS_CODE],[CS_SUBCODE1],[CS_SUBCODE2],[CS_PRKEY],[CS_PKKEY],
                    [CS_DATE],[CS_DATEEND],[CS_COSTNETTO],[CS_COST],[CS_CREATOR],[CS_RATE],
                    [CS_BYDAY],[CS_LONGMIN],[CS_UPDUSER],[CS_COID],[CS_AgeMin],[CS_AgeMax],
                    [CS_TYPE],[CS_LONG],[CS_UPDDATE],[CS_DISCOUNT],[cs_DateSellBeg],[cs_DateSellEnd]) 
                    VALUES(
                    @CS_SVKEY,@CS_CODE,@CS_SUBCODE1,@CS_SUBCODE2,@CS_PRKEY,@CS_PKKEY,
                    @CS_DATE,@CS_DATEEND,@CS_COSTNETTO,@CS_COST,@CS_CREATOR,@CS_RATE,
                    @CS_BYDAY,@CS_LONGMIN,@CS_UPDUSER,@CS_COID,@CS_AgeMin,@CS_AgeMax,
                    @CS_TYPE,@CS_LONG,@CS_UPDDATE,@CS_DISCOUNT,@cs_DateSellBeg,@cs_DateSellEnd)";

                // Создаем команду с транзакцией
                using (var cmd = new SqlCommand(query, _connection, transaction))
                {
                    // Добавляем параметры с типами данных
                    cmd.Parameters.Add("@CS_UPDDATE", SqlDbType.DateTime);
                    // Explicit types are needed for Prepare, which also needs sizes for
                    // variable-length types; the two NVarChar parameters get 10 and 50.
                    cmd.Parameters.Add("@CS_SVKEY", SqlDbType.Int);
                    cmd.Parameters.Add("@CS_COID", SqlDbType.Int);
                    cmd.Parameters.Add("@CS_CODE", SqlDbType.Int);
                    cmd.Parameters.Add("@CS_SUBCODE1", SqlDbType.Int);
                    cmd.Parameters.Add("@CS_SUBCODE2", SqlDbType.Int);
                    cmd.Parameters.Add("@CS_PRKEY", SqlDbType.Int);
                    cmd.Parameters.Add("@CS_PKKEY", SqlDbType.Int);
                    cmd.Parameters.Add("@CS_DATE", SqlDbType.DateTime);
                    cmd.Parameters.Add("@CS_DATEEND", SqlDbType.DateTime);
                    cmd.Parameters.Add("@CS_COSTNETTO", SqlDbType.Real);
                    cmd.Parameters.Add("@CS_COST", SqlDbType.Real);
                    cmd.Parameters.Add("@CS_RATE", SqlDbType.NVarChar, 10);
                    cmd.Parameters.Add("@CS_CREATOR", SqlDbType.Int);
                    cmd.Parameters.Add("@CS_LONG", SqlDbType.SmallInt);
                    cmd.Parameters.Add("@CS_LONGMIN", SqlDbType.SmallInt);
                    cmd.Parameters.Add("@CS_TYPE", SqlDbType.SmallInt);
                    cmd.Parameters.Add("@CS_BYDAY", SqlDbType.SmallInt);
                    cmd.Parameters.Add("@CS_UPDUSER", SqlDbType.NVarChar, 50);
                    cmd.Parameters.Add("@CS_AgeMin", SqlDbType.Int);
                    cmd.Parameters.Add("@CS_AgeMax", SqlDbType.Int);
                    cmd.Parameters.Add("@CS_DISCOUNT", SqlDbType.SmallInt);
                    cmd.Parameters.Add("@cs_DateSellBeg", SqlDbType.DateTime);
                    cmd.Parameters.Add("@cs_DateSellEnd", SqlDbType.DateTime);
                    // Подготавливаем команду для увеличения производительности
                    cmd.Prepare();
                    // Обрабатываем записи
                    for (int i = 0; i < tbl.Count; i++)
                    {
                        // Each row has its own try, so a failing row is recorded and the loop
                        // moves on to the next row inside the same transaction.
                        var srv = tbl[i];
                        try
                        {
                            // Устанавливаем значения параметров
                            cmd.Parameters["@CS_UPDDATE"].Value = srv.CS_UPDDATE;
                            cmd.Parameters["@CS_SVKEY"].Value = srv.CS_SVKEY;
                            // Nullable fields fall back to DBNull.Value so the column stores NULL,
                            // while a null CS_RATE becomes "$" instead.
                            cmd.Parameters["@CS_COID"].Value = srv.CS_COID ?? (object)DBNull.Value;
                            cmd.Parameters["@CS_CODE"].Value = srv.CS_CODE;
                            cmd.Parameters["@CS_SUBCODE1"].Value = srv.CS_SUBCODE1 ?? (object)DBNull.Value;
                            cmd.Parameters["@CS_SUBCODE2"].Value = srv.CS_SUBCODE2 ?? (object)DBNull.Value;
                            cmd.Parameters["@CS_PRKEY"].Value = srv.CS_PRKEY;
                            cmd.Parameters["@CS_PKKEY"].Value = srv.CS_PKKEY ?? (object)DBNull.Value;
                            cmd.Parameters["@CS_DATE"].Value = srv.CS_DATE;
                            cmd.Parameters["@CS_DATEEND"].Value = srv.CS_DATEEND;
                            cmd.Parameters["@CS_COSTNETTO"].Value = srv.CS_COSTNETTO;
                            cmd.Parameters["@CS_COST"].Value = srv.CS_COST;
                            cmd.Parameters["@CS_RATE"].Value = srv.CS_RATE ?? "$";
                            // The fixed creator, type, by-day, user, age and discount values are
                            // the same for every row and match the other two writers.
                            cmd.Parameters["@CS_CREATOR"].Value = 0;
                            cmd.Parameters["@CS_LONG"].Value = srv.CS_LONG ?? (object)DBNull.Value;
                            cmd.Parameters["@CS_LONGMIN"].Value = srv.CS_LONGMIN ?? (object)DBNull.Value;
                            cmd.Parameters["@CS_TYPE"].Value = 1;
                            cmd.Parameters["@CS_BYDAY"].Value = 1;
                            cmd.Parameters["@CS_UPDUSER"].Value = "QuaneTia";
                            cmd.Parameters["@CS_AgeMin"].Value = DBNull.Value;
                            cmd.Parameters["@CS_AgeMax"].Value = DBNull.Value;
                            cmd.Parameters["@CS_DISCOUNT"].Value = 1;
                            cmd.Parameters["@cs_DateSellBeg"].Value = srv.cs_DateSellBeg ?? (object)DBNull.Value;
                            cmd.Parameters["@cs_DateSellEnd"].Value = srv.cs_DateSellEnd ?? (object)DBNull.Value;

                            // Выполняем команду без получения результата
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            // i is the zero-based position in tbl. With five rows and a failure at
                            // the third, the entry is (2, message).
                            errors.Add((i, ex.Message));
                        }
                    }
                }

                // Фиксируем транзакцию, если вставлена хотя бы одна запись
                if (errors.Count < tbl.Count)
                {
                    // The commit happens when at least one row succeeded. Example: 5 rows with 2
                    // failures gives 2 < 5, so 3 rows are committed and the summary reads "2 из
                    // 5", because errors.Count is read before the summary is added. The list then
                    // holds 3 entries.
                    transaction.Commit();

                    if (errors.Any())
                    {
                        errors.Add((0, $"SendMasterCostsOptimized: {errors.Count} из {tbl.Count} записей не вставлены"));
                    }

                    return errors;
                }
                else
                {
                    // Every row failed here, so nothing is kept and the list holds exactly one
                    // entry per row with no summary.
                    transaction.Rollback();
                    return errors;
                }
            }
            catch (Exception ex)
            {
                // В случае ошибки выполняем откат транзакции
                if (transaction != null)
                {
                    // This branch covers failures outside the per-row catch, such as Open,
                    // BeginTransaction, Prepare or Commit. Row entries collected before the
                    // failure stay in the list ahead of this message.
                    transaction.Rollback();
                }

                errors.Add((0, ex.Message));
                return errors;
            }
        }

        /// <summary>
        /// Сохраняет записи сезоннсти стоимости пакета услуг в базу партнеров.
        /// </summary>
        /// <returns>Признак успешного сохранения.</returns>
        public bool SendMasterCostsBulk(List<Models.tbl_cost> tbl)
        {
            // Builds the whole list into an in-memory DataTable and sends it with one SqlBulkCopy,
            // with no explicit transaction and no per-row error report.
            if (tbl == null || !tbl.Any())
            {
                // Nothing to insert, consider it a success
                return true;
            }

            try
            {
                // 1. Prepare DataTable that matches the SQL table schema
                var dataTable = new DataTable();
                // Each column name must equal a tbl_Costs column name, because the mappings below
                // use the same name on both sides.
                dataTable.Columns.Add("CS_SVKEY", typeof(int));
                dataTable.Columns.Add("CS_CODE", typeof(int));
                dataTable.Columns.Add("CS_SUBCODE1", typeof(int));
                dataTable.Columns.Add("CS_SUBCODE2", typeof(int));
                dataTable.Columns.Add("CS_PRKEY", typeof(int));
                dataTable.Columns.Add("CS_PKKEY", typeof(int));
                dataTable.Columns.Add("CS_DATE", typeof(DateTime));
                dataTable.Columns.Add("CS_DATEEND", typeof(DateTime));
                dataTable.Columns.Add("CS_COSTNETTO", typeof(float));
                dataTable.Columns.Add("CS_COST", typeof(float));
                dataTable.Columns.Add("CS_CREATOR", typeof(int));
                dataTable.Columns.Add("CS_RATE", typeof(string));
                dataTable.Columns.Add("CS_BYDAY", typeof(short));
                dataTable.Columns.Add("CS_LONGMIN", typeof(short));
                dataTable.Columns.Add("CS_UPDUSER", typeof(string));
                dataTable.Columns.Add("CS_COID", typeof(int));
                dataTable.Columns.Add("CS_AgeMin", typeof(int));
                dataTable.Columns.Add("CS_AgeMax", typeof(int));
                dataTable.Columns.Add("CS_TYPE", typeof(short));
                dataTable.Columns.Add("CS_LONG", typeof(short));
                dataTable.Columns.Add("CS_UPDDATE", typeof(DateTime));
                dataTable.Columns.Add("CS_DISCOUNT", typeof(short));
                dataTable.Columns.Add("cs_DateSellBeg", typeof(DateTime));
                dataTable.Columns.Add("cs_DateSellEnd", typeof(DateTime));

                // 2. Fill the DataTable with values from tbl
                foreach (var srv in tbl)
                {
                    var row = dataTable.NewRow();

                    row["CS_SVKEY"] = srv.CS_SVKEY;
                    row["CS_CODE"] = srv.CS_CODE;
                    // The cast to object? lets ?? combine the nullable value with DBNull.Value,
                    // which has a different type.
                    row["CS_SUBCODE1"] = (object?)srv.CS_SUBCODE1 ?? DBNull.Value;
                    row["CS_SUBCODE2"] = (object?)srv.CS_SUBCODE2 ?? DBNull.Value;
                    row["CS_PRKEY"] = srv.CS_PRKEY;
                    row["CS_PKKEY"] = (object?)srv.CS_PKKEY ?? DBNull.Value;
                    row["CS_DATE"] = srv.CS_DATE;
                    row["CS_DATEEND"] = srv.CS_DATEEND;
                    row["CS_COSTNETTO"] = srv.CS_COSTNETTO;
                    row["CS_COST"] = srv.CS_COST;
                    // These fixed values match the parameters that the two other cost writers
                    // send.
                    row["CS_CREATOR"] = 0;
                    row["CS_RATE"] = srv.CS_RATE ?? "$";
                    row["CS_BYDAY"] = (short)1;
                    row["CS_LONGMIN"] = (object?)srv.CS_LONGMIN ?? DBNull.Value;
                    row["CS_UPDUSER"] = "QuaneTia";
                    row["CS_COID"] = (object?)srv.CS_COID ?? DBNull.Value;
                    row["CS_AgeMin"] = DBNull.Value;
                    row["CS_AgeMax"] = DBNull.Value;
                    row["CS_TYPE"] = (short)1;
                    row["CS_LONG"] = (object?)srv.CS_LONG ?? DBNull.Value;
                    row["CS_UPDDATE"] = srv.CS_UPDDATE;
                    row["CS_DISCOUNT"] = (short)1;
                    row["cs_DateSellBeg"] = (object?)srv.cs_DateSellBeg ?? DBNull.Value;
                    row["cs_DateSellEnd"] = (object?)srv.cs_DateSellEnd ?? DBNull.Value;

                    dataTable.Rows.Add(row);
                }

                // 3. Ensure we have an open connection
                if (_connection.State != ConnectionState.Open)
                {
                    // The connection is opened here if it is closed and is left open afterwards,
                    // as in the optimized writer.
                    _connection.Open();
                }

                // 4. Use SqlBulkCopy
                using (var bulkCopy = new SqlBulkCopy(_connection))
                {
                    // Without an external transaction, batches that were already sent before a
                    // failure stay in the table. For example, 2500 rows failing in the third batch
                    // leave the first 2000 rows.
                    bulkCopy.DestinationTableName = "dbo.tbl_Costs";

                    // You can tune BatchSize as needed (e.g. 500, 1000, 5000)
                    bulkCopy.BatchSize = 1000;
                    // BulkCopyTimeout is given in seconds.
                    bulkCopy.BulkCopyTimeout = 300; // 5 minutes

                    // Map columns from DataTable to the destination table
                    foreach (DataColumn col in dataTable.Columns)
                    {
                        // Mapping by name means the DataTable column order does not have to follow
                        // the table's column order. A name that does not exist in the destination
                        // makes WriteToServer throw, and the method then returns false.
                        bulkCopy.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                    }

                    bulkCopy.WriteToServer(dataTable);
                }

                return true;
            }
            catch (Exception)
            {
                // Every failure, whether while building rows, opening the connection or copying,
                // produces the same false, and the exception itself is discarded.
                return false;
            }
        }

        #endregion
    }
}
