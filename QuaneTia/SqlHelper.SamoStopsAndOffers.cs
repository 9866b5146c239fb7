/*
 * Keeps partner stop-sale and special-offer tables in SQL Server in line with data held by the
 * application. UpdateSamoStopList reads stop lists through the Entity Framework context and maps
 * hotel and room-category ids to partner ids. Then, in one transaction on the shared _connection,
 * it deletes the previously generated stop-sale rows and inserts fresh ones. CheckSamoOffers and
 * GetSamoSposId work on the spos table for one hotel: the first refreshes or cancels existing rows
 * depending on whether their id is still among the current offer keys, and the second returns the
 * row number for one offer key, updating the row if it exists or inserting it if not. Each method
 * opens the shared connection when it is not open and leaves it open.
 */
using QuaneTia.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using static System.Net.Mime.MediaTypeNames;

namespace QuaneTia
{
    public partial class SqlHelper
    {
        /// <summary>
        /// Returns a list of messages rather than throwing for database errors: an empty list means
        /// every stop row was written, otherwise it holds per-row errors or one critical error.
        /// </summary>
        public List<string> UpdateSamoStopList(
            List<HotelEx> hotels, SSettings settings)
        {
            List<string> result = new List<string>();
            if (hotels.Any())
            {
                // The EF context is used only for reading; all writes go through _connection with
                // plain SqlCommand, so the two do not share a transaction.
                using (var db = new AppDbContext())
                {
                    // Hotel ids are de-duplicated before the Contains filters that EF sends to
                    // SQL. The dictionaries built below use ToDictionary, which throws on a
                    // repeated key (a hotel listed twice with a partner id, or a repeated hotel
                    // and room-category pair). That happens before the try block, so such an
                    // exception leaves the method instead of becoming a message.
                    var hids = hotels.Select(x => x.hotel_id).Distinct().ToList();

                    // Запрос: получаем категории номеров отелей с их партнерскими id.
                    var roomCategoryInfo = db.RoomCategoryEx.AsNoTracking()
                        .Where(x => hids.Contains(x.hotel_id) && x.partner_id > 0)
                        .Select(r => new
                        {
                            h_id = r.hotel_id,
                            rc_id = r.rc_id,
                            prc_id = r.partner_id
                        })
                        .ToList();

                    // Словарь отелей: ключ — id отеля, значение — партнерский id.
                    var hotelDict = hotels.Where(h => h.partner_id != null)
                                          .ToDictionary(h => h.hotel_id, h => h.partner_id.Value);

                    // Словарь для категорий: ключ — (h_id, rc_id), значение — партнерский id категории
                    var hrcDict = roomCategoryInfo.ToDictionary(r => new { r.h_id, r.rc_id }, r => r.prc_id);

                    // Запрос: преобразуем результаты в анонимный тип, затем загружаем в память
                    // и после выполнения LINQ-to-Objects приводим к нужному типу.
                    var sls = db.StopLists.AsNoTracking()
                        .Where(x => hids.Contains(x.HOTEL_ID))
                        .Select(x => new
                        {
                            h_id = x.HOTEL_ID,
                            rc_id = x.ROOMCATEGORY_GUIDE_ID,
                            start = x.STOP_BEGIN,
                            end = x.STOP_END
                        })
                        .AsEnumerable() // как только сделали выборку — переносим в память
                        .Select(x =>
                        {
                            // A stop row whose hotel has no partner id leaves h at 0, and the
                            // Where below then drops it.
                            hotelDict.TryGetValue(x.h_id, out int h);
                            // A missing category mapping leaves rc null, and null > 0 is false, so
                            // such rows are dropped too. Example: hotel 5 maps to 900 and (5, 12)
                            // maps to 3401, so a stop for hotel 5, category 12 becomes (900, 3401,
                            // start, end).
                            hrcDict.TryGetValue(new { x.h_id, x.rc_id }, out int? rc);
                            return new
                            {
                                h_id = h,
                                rc_id = rc,
                                x.start,
                                x.end
                            };
                        })
                        .Where(c => c.h_id > 0 && c.rc_id > 0)
                        .ToList();
                    // When no stop row survives the mapping, the method returns this single
                    // message before the DELETE, so old auto rows are kept rather than wiped.
                    if (sls == null || !sls.Any())
                    {
                        result.Add($"Отсутствуют записи.");
                        return result;
                    }
                    else
                    {
                        // Обработка
                        SqlTransaction transaction = null;
                        try
                        {

                            // _connection is a class field shared by all methods here, so it may
                            // already be open from an earlier call.
                            if (_connection.State != System.Data.ConnectionState.Open)
                            {
                                _connection.Open();
                            }

                            // The DELETE and all INSERTs run in this one transaction, so the table
                            // is replaced as a whole on commit or left unchanged on rollback.
                            transaction = _connection.BeginTransaction();
                            // Команда удаления
                            using (var cmd = new SqlCommand(@"DELETE FROM [stopsale] 
                                 WHERE [partner] = @partner and [note] = 'jaldalix-auto'", _connection, transaction))
                            {
                                // The same partner id and note value are written on every insert
                                // below, which is what lets the next run's DELETE find and remove
                                // exactly the rows this method created.
                                cmd.Parameters.AddWithValue("@partner", settings.jaldalixId);
                                cmd.ExecuteNonQuery();
                            }

                            // Подготовка к вставке
                            string cinsert = @"INSERT INTO [stopsale]([hotel]
                         ,[datebeg],[dateend],[issue],[room],[partner],[note],[htplace]
                         ,[private],[checkin],[spog],[nights],[meal],[townfrom],[ptype]
                         ,[global],[adate],[edate],[author],[user]) 
                    VALUES(@hotel
                         ,@datebeg,@dateend,@issue,@room,@partner,@note,@htplace
                         ,@private,@checkin,@spog,@nights,@meal,@townfrom,@ptype
                         ,@global,@adate,@edate,@author,@iuser)";
                            if (_connection.State != System.Data.ConnectionState.Open)
                            {
                                _connection.Open();
                            }
                            // Создаем команду с указанием транзакции
                            using (var cmd = new SqlCommand(cinsert, _connection, transaction))
                            {
                                // Добавляем параметры
                                cmd.Parameters.Add("@hotel", SqlDbType.Int);
                                // Types, and the size for the NVarChar parameter, are declared up
                                // front because Prepare needs them before any value is set.
                                cmd.Parameters.Add("@datebeg", SqlDbType.SmallDateTime);
                                cmd.Parameters.Add("@dateend", SqlDbType.SmallDateTime);
                                cmd.Parameters.Add("@issue", SqlDbType.SmallDateTime);
                                cmd.Parameters.Add("@room", SqlDbType.Int);
                                cmd.Parameters.Add("@partner", SqlDbType.Int);
                                cmd.Parameters.Add("@note", SqlDbType.NVarChar, 255);
                                cmd.Parameters.Add("@htplace", SqlDbType.Int);
                                cmd.Parameters.Add("@private", SqlDbType.Bit);
                                cmd.Parameters.Add("@checkin", SqlDbType.Bit);
                                cmd.Parameters.Add("@spog", SqlDbType.Int);
                                cmd.Parameters.Add("@nights", SqlDbType.SmallInt);
                                cmd.Parameters.Add("@meal", SqlDbType.Int);
                                cmd.Parameters.Add("@townfrom", SqlDbType.Int);
                                cmd.Parameters.Add("@ptype", SqlDbType.Int);
                                cmd.Parameters.Add("@global", SqlDbType.Bit);
                                cmd.Parameters.Add("@adate", SqlDbType.DateTime);
                                cmd.Parameters.Add("@edate", SqlDbType.DateTime);
                                cmd.Parameters.Add("@author", SqlDbType.SmallInt);
                                cmd.Parameters.Add("@iuser", SqlDbType.SmallInt);

                                // The prepared command is reused for every row; only parameter
                                // values change inside the loop.
                                cmd.Prepare(); // Подготавливаем команду для ускорения

                                // Выполняем вставки
                                for (int i = 0; i < sls.Count; i++)
                                {
                                    // Each row has its own try, so one failed insert is recorded
                                    // and the loop continues; those rows are simply missing after
                                    // the commit.
                                    var s = sls[i];
                                    try
                                    {

                                        // Задаём значения параметров
                                        cmd.Parameters["@hotel"].Value = s.h_id;
                                        cmd.Parameters["@datebeg"].Value = s.start;
                                        cmd.Parameters["@dateend"].Value = s.end;
                                        // The issue, adate and edate timestamps are taken from the
                                        // local clock separately for each row.
                                        cmd.Parameters["@issue"].Value = DateTime.Now;
                                        cmd.Parameters["@room"].Value = s.rc_id;
                                        // Must stay equal to the partner value in the DELETE
                                        // above.
                                        cmd.Parameters["@partner"].Value = settings.jaldalixId;
                                        // Must stay equal to the note literal in the DELETE above.
                                        cmd.Parameters["@note"].Value = "jaldalix-auto";
                                        cmd.Parameters["@htplace"].Value = -2147483647;
                                        cmd.Parameters["@private"].Value = 0;
                                        cmd.Parameters["@checkin"].Value = 0;
                                        cmd.Parameters["@spog"].Value = -2147483647;
                                        cmd.Parameters["@nights"].Value = 0;
                                        cmd.Parameters["@meal"].Value = -2147483647;
                                        cmd.Parameters["@townfrom"].Value = -2147483647;
                                        cmd.Parameters["@ptype"].Value = -2147483647;
                                        cmd.Parameters["@global"].Value = 1;
                                        cmd.Parameters["@adate"].Value = DateTime.Now;
                                        cmd.Parameters["@edate"].Value = DateTime.Now;
                                        cmd.Parameters["@author"].Value = settings.rootId;
                                        cmd.Parameters["@iuser"].Value = settings.rootId;
                                        cmd.ExecuteNonQuery();
                                    }
                                    catch (Exception e)
                                    {
                                        // The index i refers to the position in the mapped list
                                        // sls, not to any database id.
                                        result.Add($"Запись {i}: {e.Message}");
                                    }
                                }
                            }
                            // The commit comes after the loop, so the deletion and every
                            // successful insert become visible together, and per-row messages are
                            // still returned.
                            transaction.Commit();
                            return result;
                        }
                        catch (Exception ex)
                        {
                            // Rollback is attempted only when the transaction was started and is
                            // still attached to a connection; after a completed commit or rollback
                            // its Connection is null.
                            if (transaction != null && transaction.Connection != null)
                                transaction?.Rollback();
                            result.Add($"Критическая ошибка: {ex.Message}");
                            return result;
                        }

                    }

                }
            }
            else
            {
                // Empty input gives an empty result with no database access.
                return result;
            }
        }
        /// <summary>
        /// Reads every spos row of this partner for the given hotel and compares each row's id
        /// column with the keys of offers. Rows whose key has a non-empty contract list are
        /// reactivated, and all others are cancelled. Keys in offers without a row are not inserted
        /// here. Returns true on success; any error is rethrown as a plain Exception carrying only
        /// the message.
        /// </summary>
        public bool CheckSamoOffers(Dictionary<string, List<Contract>> offers, SSettings settings, int hotel)
        {
            try
            {
                if (_connection.State != System.Data.ConnectionState.Open)
                {

                    _connection.Open();
                }

                // All matching rows are loaded into memory first, so the updates in the loop do
                // not interfere with the read.
                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("Select * from [spos] where [partner] = @partner " +
                    " and [hotel_min]=@hotel", _connection));
                da.SelectCommand.Parameters.AddWithValue("@partner", settings.jaldalixId);
                da.SelectCommand.Parameters.AddWithValue("@hotel", hotel);

                da.Fill(dt);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    var drp = dt.Rows[i];
                    // Inc is the row number used as the key of both UPDATE statements.
                    int Inc = int.Parse(drp["Inc"].ToString());
                    string spid = drp["id"].ToString();
                    // A key mapped to null or to an empty list counts as absent, so that row is
                    // archived.
                    if (offers.TryGetValue(spid, out var fnd) && fnd != null && fnd.Count > 0)
                    {
                        // Этот пункт активен, обновляем!
                        var sgl = fnd.Any(c => c.Spo != null);
                        using (var cmd = new SqlCommand($"UPDATE [spos] SET [edate]=@edate, [canceldate]=@canceldate, [use_single]=@sgl where [Inc] = {Inc} ", _connection))
                        {
                            cmd.Parameters.AddWithValue("@edate", DateTime.Now);
                            // Clearing canceldate undoes an earlier archive of the same row.
                            cmd.Parameters.AddWithValue("@canceldate", DBNull.Value);
                            cmd.Parameters.AddWithValue("@sgl", sgl ? 1 : 0);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        // Пункта нет в списках, архивируем
                        using (var cmd = new SqlCommand($"UPDATE [spos] SET [edate]=@edate, [canceldate]=@canceldate where [Inc] = {Inc} ", _connection))
                        {
                            cmd.Parameters.AddWithValue("@edate", DateTime.Now);
                            // Setting canceldate to yesterday, together with a current edate, is
                            // how a row is archived.
                            cmd.Parameters.AddWithValue("@canceldate", DateTime.Now.AddDays(-1));
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Finds the spos row for one offer key, partner and hotel, and returns its Inc. It updates
        /// edate and use_single when a row exists, or inserts a new row and returns the generated
        /// identity. Errors are rethrown as a plain Exception with the original message.
        /// </summary>
        public int GetSamoSposId(KeyValuePair<string, List<Contract>> cont, SSettings settings, int hotel)
        {
            int sposid = 0;
            try
            {
                // The id is matched with LIKE, so any % or _ inside the key is read as a pattern
                // character rather than literally.
                string sql = "Select TOP 1 * from [spos] where id like @id and [partner] = @partner " +
                    " and [hotel_min]=@hotel";
                if (_connection.State != System.Data.ConnectionState.Open)
                {

                    _connection.Open();
                }

                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(new SqlCommand(sql, _connection));
                da.SelectCommand.Parameters.AddWithValue("@id", cont.Key);
                da.SelectCommand.Parameters.AddWithValue("@partner", settings.jaldalixId);
                da.SelectCommand.Parameters.AddWithValue("@hotel", hotel);

                da.Fill(dt);
                // The UPDATE uses the same filter as the select, so it changes every matching row,
                // while the returned Inc comes from the single TOP 1 row.
                if (dt.Rows.Count > 0)
                {
                    using (var cmd = new SqlCommand("UPDATE [spos] SET [edate]=@edate, [use_single]=@sgl where id like @id and [partner] = @partner " +
                    " and [hotel_min]=@hotel", _connection))
                    {
                        cmd.Parameters.AddWithValue("@id", cont.Key);
                        cmd.Parameters.AddWithValue("@partner", settings.jaldalixId);
                        cmd.Parameters.AddWithValue("@hotel", hotel);
                        cmd.Parameters.AddWithValue("@edate", DateTime.Now);
                        // Same rule as in the insert branch: 1 when any contract has a Spo, except
                        // keys containing "_Days_", which always get 0.
                        int spg = cont.Value.Where(z => z.Spo != null).Any() ? 1 : 0;
                        if (cont.Key.Contains("_Days_")) spg = 0;
                        cmd.Parameters.AddWithValue("@sgl", spg);
                        cmd.ExecuteNonQuery();
                        sposid = int.Parse(dt.Rows[0]["Inc"].ToString());
                    }
                    return sposid;
                }
                else
                {
                    // SELECT SCOPE_IDENTITY() in the same batch returns the identity value created
                    // by this insert, which ExecuteScalar reads below.
                    string sql2 = "INSERT INTO [spos]" +
                    "([Number],[Spodate],[Note],[partner],[id],[adate],[edate],[author],[user],[datebeg_min],[dateend_max]," +
                    "[rqdatebeg_min],[rqdateend_max],[hotel_min],[count_hotel],[actual_date_max],[combine_with_contract]," +
                    "[usecontract],[isebooking],[rqdaysfrom],[rqdaystill],[use_single],[ready_for_auto],[iskickback]) " +
                    "VALUES" +
                    "(@Number,@Spodate,@Note,@partner,@id,@adate,@edate,@author,@iuser,@datebeg_min,@dateend_max," +
                    "@rqdatebeg_min,@rqdateend_max,@hotel_min,@count_hotel,@actual_date_max,@combine_with_contract," +
                    "@usecontract,@isebooking,@rqdaysfrom,@rqdaystill,@use_single,@ready_for_auto,@iskickback); SELECT SCOPE_IDENTITY();";

                    string note = $"{cont.Key}";
                    // Bonus-night keys get a note listing free nights by stay range, built from
                    // the first contract's Spo.BonusNote, so that contract must have a Spo.
                    if (cont.Key.Contains("Bonusnights"))
                    {
                        // BonusNote is split on line breaks and brackets, and each non-empty piece
                        // "a,b" becomes a → b; a repeated a makes ToDictionary throw. Entries are
                        // then grouped by b and keyed by b with the smallest a. Example:
                        // "[7,1]\n[14,2]\n[21,2]" gives {7:1, 14:2, 21:2}, then {1:7, 2:14}.
                        var scs = cont.Value.FirstOrDefault().Spo.BonusNote.Split(new string[] { "\r\n", "\r", "\n", "[", "]" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x)).ToDictionary(item => Convert.ToInt32(item.Split(",")[0]), item => Convert.ToInt32(item.Split(",")[1]))
                            .GroupBy(x => x.Value).ToDictionary(x => x.Key,
                            x => x.Min(b => b.Key));
                        note += "Бесплатных ночей: ";
                        // Each range runs from its own start to one below the next entry's start.
                        // The last range ends at the whole number of days between the booking
                        // period start and end. With {1:7, 2:14} and a 60-day booking period this
                        // adds "1(от 7 до 13)," then "2(от 14 до 60).".
                        for (int b = 0; b < scs.Count(); b++)
                        {
                            if (b < scs.Count() - 1)
                            {
                                note += $"{scs.Keys.ElementAt(b)}(от {scs.Values.ElementAt(b)} до {scs.Values.ElementAt(b + 1) - 1}),\r\n ";
                            }
                            else
                            {
                                note += $"{scs.Keys.ElementAt(b)}(от {scs.Values.ElementAt(b)} до {(int)(cont.Value.FirstOrDefault().Spo.BOOKINGPERIODEND - cont.Value.FirstOrDefault().Spo.BOOKINGPERIODSTART).TotalDays}).";
                            }
                        }
                    }
                    int iebooking = 0;
                    // Keys containing "Earlybird" are flagged as early booking; all others get 0.
                    if (cont.Key.Contains("Earlybird")) iebooking = 1;
                    int sng = cont.Value.Where(z => z.Spo != null).Any() ? 1 : 0;
                    if (cont.Key.Contains("_Days_")) sng = 0;
                    using (var cmd = new SqlCommand(sql2, _connection))
                    {
                        // cont.Value must be non-empty, because FirstOrDefault would return null
                        // here and the access would throw. Ordinary keys take the contract id as
                        // Number, and all other keys take the first contract's SPO_ID, so those
                        // need a Spo.
                        cmd.Parameters.AddWithValue("@Number", cont.Key.Contains("Ordinary") ? cont.Value.FirstOrDefault().contract_id : cont.Value.FirstOrDefault().Spo.SPO_ID);
                        // Spodate and adate are set one day back, while edate is the current time.
                        cmd.Parameters.AddWithValue("@Spodate", DateTime.Now.AddDays(-1));
                        cmd.Parameters.AddWithValue("@Note", note);
                        cmd.Parameters.AddWithValue("@partner", settings.jaldalixId);
                        cmd.Parameters.AddWithValue("@id", cont.Key);
                        cmd.Parameters.AddWithValue("@adate", DateTime.Now.AddDays(-1));
                        cmd.Parameters.AddWithValue("@edate", DateTime.Now);
                        cmd.Parameters.AddWithValue("@author", settings.rootId);
                        cmd.Parameters.AddWithValue("@iuser", settings.rootId);
                        // The season range comes only from the first contract's RoomContracts; an
                        // empty collection makes Min and Max throw.
                        cmd.Parameters.AddWithValue("@datebeg_min", cont.Value.FirstOrDefault().RoomContracts.Min(x => x.startseason));
                        cmd.Parameters.AddWithValue("@dateend_max", cont.Value.FirstOrDefault().RoomContracts.Max(x => x.endseason));
                        cmd.Parameters.AddWithValue("@rqdatebeg_min", DBNull.Value);
                        cmd.Parameters.AddWithValue("@rqdateend_max", DBNull.Value);
                        cmd.Parameters.AddWithValue("@hotel_min", hotel);
                        cmd.Parameters.AddWithValue("@count_hotel", 1);
                        cmd.Parameters.AddWithValue("@actual_date_max", DBNull.Value);
                        cmd.Parameters.AddWithValue("@combine_with_contract", 1);
                        // usecontract is 1 only for keys containing "Ordinary", matching the
                        // choice of Number above.
                        cmd.Parameters.AddWithValue("@usecontract", cont.Key.Contains("Ordinary") ? 1 : 0);
                        cmd.Parameters.AddWithValue("@isebooking", iebooking);
                        cmd.Parameters.AddWithValue("@rqdaysfrom", DBNull.Value);
                        cmd.Parameters.AddWithValue("@rqdaystill", DBNull.Value);
                        cmd.Parameters.AddWithValue("@use_single", sng);
                        cmd.Parameters.AddWithValue("@ready_for_auto", 1);
                        cmd.Parameters.AddWithValue("@iskickback", 0);
                        // SCOPE_IDENTITY returns a numeric value, so Convert.ToInt32 is used
                        // instead of a cast.
                        sposid = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                    return sposid;
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public int GetSamoPlacementAsync(Contract cnt, string pls, int? min, int? max, SSettings settings)
        {
            int result = 0;

            return result;


        }
    }
}
