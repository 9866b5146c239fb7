/*
 * Replaces the stored price rows in [hotelpr] for one hotel, spos and partner, and keeps two
 * [spos]-related tables in step, all through the shared _connection. Each method opens that
 * connection only when it is not open and never closes it. SendSamoCostsOptimizedAsync deletes the
 * old rows and then inserts each new one inside a single transaction, using one prepared command.
 * It collects per-row errors and rolls back if any occur. After a successful commit it calls
 * ResetSposId, which runs outside that transaction and clears auto_executed on the matching [spos]
 * row. CheckSamoSpos separately makes sure a [spos_spostype] link row exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuaneTia.Models;
using System.Data.Common;
using System.Transactions;

namespace QuaneTia
{
    public partial class SqlHelper
    {
        #region coststable




        /// <summary>
        /// Replaces the stored prices for one hotel, offer and partner, and returns one message per
        /// failed row plus any fatal error. An empty list means success. A failed row rolls back
        /// the whole batch, the delete included. Null or empty input returns at once and deletes
        /// nothing.
        /// </summary>
        public async Task<List<string>> SendSamoCostsOptimizedAsync(List<tbl_samoprice> prs)
        {
            // Serves as both the error list and the return value, so callers test it for emptiness
            // rather than catching exceptions.
            var result = new List<string>();

            if (prs == null || !prs.Any())
                return result;

            // Declared outside the try so the outer catch can roll back; it stays null if opening
            // the connection or BeginTransaction fails, hence the null-conditional Rollback there.
            SqlTransaction transaction = null;

            try
            {

                // Открыть соединение если нужно
                if (_connection.State != ConnectionState.Open)
                    await _connection.OpenAsync();

                // Начать транзакцию
                transaction = _connection.BeginTransaction();




                // 1. УДАЛЯЕМ ВСЕ СТРОКИ ДЛЯ ДАННОГО HOTEL, SPOS И PARTNER
                var firstPrice = prs.First();
                // Only the first item's hotel, spos and partner choose the rows to delete; later
                // items are inserted whatever their own keys are.
                string deleteSql = @"DELETE FROM [hotelpr] 
                                 WHERE [hotel] = @hotel 
                                   AND [spos] = @spos 
                                   AND [partner] = @partner";

                // The command must be given the transaction, because SqlClient refuses to run a
                // command without it on a connection with a pending local transaction.
                using (var deleteCmd = new SqlCommand(deleteSql, _connection, transaction))
                {
                    // Параметры для удаления (все с префиксом @ для единообразия)
                    deleteCmd.Parameters.AddWithValue("@hotel", firstPrice.hotel);
                    deleteCmd.Parameters.AddWithValue("@spos", firstPrice.spos);
                    deleteCmd.Parameters.AddWithValue("@partner", firstPrice.partner);

                    await deleteCmd.ExecuteNonQueryAsync();
                }

                // 2. SQL запрос с параметрами
                string sql = @"INSERT INTO [hotelpr](
                    [hotel],[htplace],[datebeg],[dateend],[nights],[complete],[nights_till],[addcontract],
                    [rroom],[rspotype],[rspos],[currency],[meal],[spotype],[spos],[rqdatebeg],[rqdateend],
                    [rnights],[cure],[room],[pernight],[as_checkin],[rhtplace],[rmeal],[net],[cnet],
                    [partner],[usecontract],[author],[user],[adate],[edate],[rqdaysfrom],[rqdaystill],
                    [maxlentour],[minlentour],[cen],[adult],[child],[nobedchild],[infant],[bookcode]) 
                    VALUES(
                    @hotel,@htplace,@datebeg,@dateend,@nights,@complete,@nights_till,@addcontract,
                    @rroom,@rspotype,@rspos,@currency,@meal,@spotype,@spos,@rqdatebeg,@rqdateend,
                    @rnights,@cure,@room,@pernight,@as_checkin,@rhtplace,@rmeal,@net,@cnet,
                    @partner,@usecontract,@author,@iuser,@adate,@edate,@rqdaysfrom,@rqdaystill,
                    @maxlentour,@minlentour,@cen,@adult,@child,@nobedchild,@infant,@bookcode)";

                // 2. Выполнить вставки
                using (var cmd = new SqlCommand(sql, _connection, transaction))
                {
                    // Параметры (один раз создать, переиспользовать)
                    cmd.Parameters.Add("@hotel", SqlDbType.Int);
                    // Every parameter is created once with an explicit type so PrepareAsync can
                    // prepare the statement a single time; the loop then only swaps values.
                    cmd.Parameters.Add("@htplace", SqlDbType.Int);
                    cmd.Parameters.Add("@datebeg", SqlDbType.DateTime);
                    cmd.Parameters.Add("@dateend", SqlDbType.DateTime);
                    cmd.Parameters.Add("@nights", SqlDbType.SmallInt);
                    cmd.Parameters.Add("@complete", SqlDbType.Bit);
                    cmd.Parameters.Add("@nights_till", SqlDbType.Int);
                    cmd.Parameters.Add("@addcontract", SqlDbType.SmallInt);
                    cmd.Parameters.Add("@rroom", SqlDbType.Int);
                    cmd.Parameters.Add("@rspotype", SqlDbType.Int);
                    cmd.Parameters.Add("@rspos", SqlDbType.Int);
                    cmd.Parameters.Add("@currency", SqlDbType.Int);
                    cmd.Parameters.Add("@meal", SqlDbType.Int);
                    cmd.Parameters.Add("@spotype", SqlDbType.Int);
                    cmd.Parameters.Add("@spos", SqlDbType.Int);
                    cmd.Parameters.Add("@rqdatebeg", SqlDbType.DateTime);
                    cmd.Parameters.Add("@rqdateend", SqlDbType.DateTime);
                    cmd.Parameters.Add("@rnights", SqlDbType.Int);
                    cmd.Parameters.Add("@cure", SqlDbType.Int);
                    cmd.Parameters.Add("@room", SqlDbType.Int);
                    cmd.Parameters.Add("@pernight", SqlDbType.Bit);
                    cmd.Parameters.Add("@as_checkin", SqlDbType.Bit);
                    cmd.Parameters.Add("@rhtplace", SqlDbType.Int);
                    cmd.Parameters.Add("@rmeal", SqlDbType.Int);
                    cmd.Parameters.Add("@net", SqlDbType.Decimal);
                    cmd.Parameters.Add("@cnet", SqlDbType.Decimal);
                    cmd.Parameters.Add("@partner", SqlDbType.Int);
                    cmd.Parameters.Add("@usecontract", SqlDbType.Bit);
                    cmd.Parameters.Add("@author", SqlDbType.SmallInt);
                    cmd.Parameters.Add("@iuser", SqlDbType.SmallInt);
                    cmd.Parameters.Add("@adate", SqlDbType.DateTime);
                    cmd.Parameters.Add("@edate", SqlDbType.DateTime);
                    cmd.Parameters.Add("@rqdaysfrom", SqlDbType.Int);
                    cmd.Parameters.Add("@rqdaystill", SqlDbType.Int);
                    cmd.Parameters.Add("@maxlentour", SqlDbType.Int);
                    cmd.Parameters.Add("@minlentour", SqlDbType.Int);
                    cmd.Parameters.Add("@cen", SqlDbType.SmallInt);
                    cmd.Parameters.Add("@adult", SqlDbType.Decimal);
                    cmd.Parameters.Add("@child", SqlDbType.Decimal);
                    cmd.Parameters.Add("@nobedchild", SqlDbType.Decimal);
                    cmd.Parameters.Add("@infant", SqlDbType.Decimal);
                    cmd.Parameters.Add("@bookcode", SqlDbType.NVarChar, 50);

                    // Must follow the parameter setup above, since preparation uses the declared
                    // types and sizes.
                    await cmd.PrepareAsync();



                    // Read once, so every row in the batch gets the same adate and rqdatebeg, both
                    // one local day before the call.
                    var now = DateTime.Now;
                    var nowMinusOne = now.AddDays(-1);

                    // The loop keeps going after a failed row so that every bad row is reported,
                    // each one prefixed with its zero-based index in prs.
                    for (int i = 0; i < prs.Count; i++)
                    {
                        var p = prs[i];

                        try
                        {
                            // Параметры
                            cmd.Parameters["@hotel"].Value = p.hotel;
                            cmd.Parameters["@htplace"].Value = p.htplace;
                            cmd.Parameters["@datebeg"].Value = p.datebeg;
                            cmd.Parameters["@dateend"].Value = p.dateend;
                            cmd.Parameters["@nights"].Value = p.nights;
                            // complete is always 1 here, as_checkin always 0 and cnet always NULL,
                            // whatever the input says.
                            cmd.Parameters["@complete"].Value = 1;
                            // nights_till is filled from maxlentour, not from a field of its own,
                            // so both columns get the same value or both get NULL.
                            cmd.Parameters["@nights_till"].Value = p.maxlentour ?? (object)DBNull.Value;
                            // A false addcontract is stored as NULL, not 0.
                            cmd.Parameters["@addcontract"].Value = p.addcontract ? 1 : (object)DBNull.Value;
                            // rroom, rspotype, rspos and rmeal receive this same fixed constant
                            // for every row.
                            cmd.Parameters["@rroom"].Value = -2147483647;
                            cmd.Parameters["@rspotype"].Value = -2147483647;
                            cmd.Parameters["@rspos"].Value = -2147483647;
                            cmd.Parameters["@currency"].Value = p.currency;
                            cmd.Parameters["@meal"].Value = p.meal;
                            // A spotype of 0 or below is stored as 1, but pernight and cen below
                            // still test the original value; for example, spotype 0 stores spotype
                            // 1 with cen NULL.
                            cmd.Parameters["@spotype"].Value = p.spotype > 0 ? p.spotype : 1;
                            cmd.Parameters["@spos"].Value = p.spos;
                            cmd.Parameters["@rqdatebeg"].Value = nowMinusOne;
                            cmd.Parameters["@rqdateend"].Value = p.rqdateend ?? (object)DBNull.Value;
                            // Both null and 0 become NULL; only a non-zero count is written.
                            cmd.Parameters["@rnights"].Value = (p.rnights.HasValue && p.rnights != 0) ? p.rnights : (object)DBNull.Value;
                            cmd.Parameters["@cure"].Value = p.cure;
                            cmd.Parameters["@room"].Value = p.room;
                            // NULL only when spotype is 3 and rnights is positive; otherwise 0.
                            // With spotype 3 and rnights 7 this gives NULL, while spotype 3 with
                            // rnights null compares false and gives 0.
                            cmd.Parameters["@pernight"].Value = (p.spotype == 3 && p.rnights > 0) ? (object)DBNull.Value : 0;
                            cmd.Parameters["@as_checkin"].Value = 0;
                            cmd.Parameters["@rhtplace"].Value = p.rhtplace;
                            cmd.Parameters["@rmeal"].Value = -2147483647;
                            cmd.Parameters["@net"].Value = p.net;
                            cmd.Parameters["@cnet"].Value = DBNull.Value;
                            cmd.Parameters["@partner"].Value = p.partner;
                            cmd.Parameters["@usecontract"].Value = p.usecontract ;
                            cmd.Parameters["@author"].Value = p.author;
                            cmd.Parameters["@iuser"].Value = p.user;
                            cmd.Parameters["@adate"].Value = nowMinusOne;
                            // edate repeats dateend instead of using the current time.
                            cmd.Parameters["@edate"].Value = p.dateend;
                            // rqdaysfrom of 0 or null becomes NULL.
                            cmd.Parameters["@rqdaysfrom"].Value = (p.rqdaysfrom == 0 || p.rqdaysfrom == null) ? (object)DBNull.Value : p.rqdaysfrom;
                            // rqdaystill is nulled according to rqdaysfrom, not its own value;
                            // rqdaysfrom 0 with rqdaystill 10 stores NULL in both columns.
                            cmd.Parameters["@rqdaystill"].Value = p.rqdaysfrom == 0 || p.rqdaysfrom == null ? (object)DBNull.Value : p.rqdaystill;
                            cmd.Parameters["@maxlentour"].Value = p.maxlentour ?? (object)DBNull.Value;
                            // A missing minlentour defaults to 1 rather than NULL.
                            cmd.Parameters["@minlentour"].Value = p.minlentour ?? 1;
                            cmd.Parameters["@cen"].Value = p.spotype > 0 ? 2 : (object)DBNull.Value;
                            cmd.Parameters["@adult"].Value = p.adult ?? (object)DBNull.Value;
                            cmd.Parameters["@child"].Value = p.child ?? (object)DBNull.Value;
                            cmd.Parameters["@nobedchild"].Value = p.nobedchild ?? (object)DBNull.Value;
                            cmd.Parameters["@infant"].Value = p.infant ?? (object)DBNull.Value;
                            // The cast to object lets ?? substitute DBNull for a null string.
                            cmd.Parameters["@bookcode"].Value = (object)p.bookingcode ?? DBNull.Value;

                            await cmd.ExecuteNonQueryAsync();
                        }
                        catch (Exception ex)
                        {
                            // Only this row's failure is recorded here; the decision to roll back
                            // is made after the loop.
                            result.Add($"Запись {i}: {ex.Message}");
                        }
                    }
                }

                // One failed row is enough to undo the delete and every successful insert, and
                // only the row messages are returned.
                if (result.Any())
                {
                    transaction.Rollback();
                    return result;
                }

                // Фиксируем транзакцию
                transaction.Commit();
                // Runs after the commit, on the same connection but outside the transaction; its
                // bool result is ignored, so a failure there still leaves an empty, successful
                // result.
                ResetSposId(firstPrice.spos);
                return result;
            }
            catch (Exception ex)
            {
                // Обработка ошибки
                transaction?.Rollback();
                // Failures while opening, deleting, preparing or committing end up here, appended
                // after any row messages already gathered.
                result.Add($"Критическая ошибка: {ex.Message}");
                return result;
            }




        }



        #endregion coststable
        #region helpsql

        /// <summary>
        /// Looks up the [spos] row whose Inc equals id and, if one exists, sets auto_executed to 0.
        /// It returns true whether or not a row was found and false only when an exception is
        /// caught. It runs synchronously and outside any transaction.
        /// </summary>
        public bool ResetSposId(int id)
        {
            try
            {
                var sql = "Select TOP 1 * from [spos] where [Inc] = @id";
                // Opened synchronously when needed and left open afterwards for the other methods
                // that share it.
                if (_connection.State != ConnectionState.Open)
                {
                    _connection.Open();
                }

                var selectCmd = new SqlCommand(sql, _connection);
                selectCmd.Parameters.AddWithValue("@id", id);
                SqlDataAdapter adp = new SqlDataAdapter(selectCmd);
                DataTable dt = new DataTable();
                adp.Fill(dt);

                // The update runs only when the select found a row; with no row nothing is
                // written, yet the method still returns true.
                if (dt.Rows.Count > 0)
                {
                    using (SqlCommand cmd = new SqlCommand("UPDATE [spos] SET [auto_executed]=0 where [Inc]=@inc", _connection))
                    {
                        cmd.Parameters.Add("@Inc", SqlDbType.Int);
                        cmd.Parameters["@Inc"].Value = id;
                        cmd.ExecuteNonQuery();

                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Ensures a [spos_spostype] row exists for the given spos and type. It returns true when
        /// the row was found or inserted, and false only when an exception is caught. The lookup
        /// and the insert are separate statements with no transaction around them.
        /// </summary>
        public bool CheckSamoSpos(int spos, int type_id)
        {
            try
            {
                var sql = "Select TOP 1 * from [spos_spostype] where [spos] = @spos and [spostype] = @spostype";
                if (_connection.State != ConnectionState.Open)
                {
                    _connection.Open();
                }

                var selectCmd = new SqlCommand(sql, _connection);
                selectCmd.Parameters.AddWithValue("@spos", spos);
                selectCmd.Parameters.AddWithValue("@spostype", type_id);
                SqlDataAdapter adp = new SqlDataAdapter(selectCmd);
                DataTable dt = new DataTable();
                adp.Fill(dt);

                // An existing row short-circuits, so repeated calls with the same pair insert
                // nothing more.
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
                else
                {
                    using (SqlCommand cmd = new SqlCommand($"INSERT INTO [spos_spostype]([spos],[spostype]) VALUES(@spos,@spostype); SELECT SCOPE_IDENTITY();", _connection))
                    {
                        cmd.Parameters.AddWithValue("@spos", spos);
                        cmd.Parameters.AddWithValue("@spostype", type_id);
                        // ExecuteScalar runs the insert; the SCOPE_IDENTITY value it returns is
                        // discarded.
                        cmd.ExecuteScalar();
                        return true;
                    }


                }


            }
            catch
            {
                // Any failure, including a failed open or insert, is reported only as false, with
                // no message.
                return false;
            }
        }
        #endregion helpsql
    }
}
