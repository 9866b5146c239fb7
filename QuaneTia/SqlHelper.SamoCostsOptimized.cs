/*
 * Writes a batch of hotel price records to the hotelpr table inside one SQL transaction on the
 * shared _connection, which the method opens if it is closed. A single delete clears the old rows
 * for one key. Then one prepared insert command is reused for every record, with only its
 * parameter values changing between rows. A failure on one record is caught and logged by its
 * zero-based index, and the loop goes on. Any logged message rolls back the whole batch, while
 * none commits it and then calls ResetSposId; failures outside the loop are caught at the top and
 * also roll back when a transaction exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Linq;
using QuaneTia.Models;

namespace QuaneTia
{
    public partial class SqlHelper
    {
        /// <summary>
        /// Replaces the stored prices for one hotel, offer and partner. The delete uses only the
        /// first record's hotel, spos and partner, so old rows are cleared only for those keys,
        /// whatever keys later records carry. Returns the error messages, and an empty list means
        /// every record went in. If any record fails, the delete is rolled back with the rest, so
        /// the old prices stay.
        /// </summary>
        public List<string> SendSamoCostsOptimized(List<tbl_samoprice> prs)
        {
            // Collects every message for the caller, and the same list is returned on each path
            // shown, so an empty result is the success signal.
            var errors = new List<string>();
            // A null or empty list returns one message without touching the connection or the
            // table, so nothing is deleted.
            if (prs == null || !prs.Any())
            {
                errors.Add("Отсутствуют записи.");
                return errors;
            }

            // Declared outside the try so the outer catch can roll back; it stays null if opening
            // the connection or starting the transaction fails, and the catch checks for that.
            SqlTransaction transaction = null;

            try
            {
                // The shared connection is opened only when needed and is not closed by this
                // method.
                if (_connection.State != System.Data.ConnectionState.Open)
                {
                    _connection.Open();
                }

                // The delete and every insert are bound to this transaction, which is what lets a
                // later rollback restore the deleted rows.
                transaction = _connection.BeginTransaction();

                // УДАЛЕНИЕ СУЩЕСТВУЮЩИХ ЗАПИСЕЙ
                var firstRecord = prs.First();
                string deleteQuery = @"DELETE FROM [hotelpr] 
                                 WHERE [hotel] = @hotel 
                                   AND [spos] = @spos 
                                   AND [partner] = @partner";

                // This command runs once, before any insert, and AddWithValue infers each SQL type
                // from the first record's values.
                using (var deleteCommand = new SqlCommand(deleteQuery, _connection, transaction))
                {
                    // Добавляем параметры
                    deleteCommand.Parameters.AddWithValue("@hotel", firstRecord.hotel);
                    deleteCommand.Parameters.AddWithValue("@spos", firstRecord.spos);
                    deleteCommand.Parameters.AddWithValue("@partner", firstRecord.partner);

                    // Matching rows are removed even if every record fails later; only the
                    // rollback further down brings them back.
                    deleteCommand.ExecuteNonQuery();
                }

                // ИНСЕРТ
                string query = @"INSERT INTO [hotelpr](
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

                if (_connection.State != System.Data.ConnectionState.Open)
                {
                    _connection.Open();
                }

                // One command serves all records: it is built and prepared once, and the loop only
                // swaps parameter values.
                using (var command = new SqlCommand(query, _connection, transaction))
                {
                    // The 600 seconds apply to each ExecuteNonQuery separately, not to the batch
                    // as a whole.
                    command.CommandTimeout = 600; // Увеличиваем таймаут

                    // Добавляем параметры с явным указанием типов
                    command.Parameters.Add("@hotel", SqlDbType.Int);
                    command.Parameters.Add("@htplace", SqlDbType.Int);
                    command.Parameters.Add("@datebeg", SqlDbType.SmallDateTime);
                    command.Parameters.Add("@dateend", SqlDbType.SmallDateTime);
                    command.Parameters.Add("@nights", SqlDbType.SmallInt);
                    command.Parameters.Add("@complete", SqlDbType.Bit);
                    command.Parameters.Add("@nights_till", SqlDbType.SmallInt);
                    command.Parameters.Add("@addcontract", SqlDbType.Bit);
                    command.Parameters.Add("@rroom", SqlDbType.Int);
                    command.Parameters.Add("@rspotype", SqlDbType.Int);
                    command.Parameters.Add("@rspos", SqlDbType.Int);
                    command.Parameters.Add("@currency", SqlDbType.Int);
                    command.Parameters.Add("@meal", SqlDbType.Int);
                    command.Parameters.Add("@spotype", SqlDbType.Int);
                    command.Parameters.Add("@spos", SqlDbType.Int);
                    command.Parameters.Add("@rqdatebeg", SqlDbType.SmallDateTime);
                    command.Parameters.Add("@rqdateend", SqlDbType.SmallDateTime);
                    command.Parameters.Add("@rnights", SqlDbType.SmallInt);
                    command.Parameters.Add("@cure", SqlDbType.Int);
                    command.Parameters.Add("@room", SqlDbType.Int);
                    command.Parameters.Add("@pernight", SqlDbType.Bit);
                    command.Parameters.Add("@as_checkin", SqlDbType.Bit);
                    command.Parameters.Add("@rhtplace", SqlDbType.Int);
                    command.Parameters.Add("@rmeal", SqlDbType.Int);
                    command.Parameters.Add("@net", SqlDbType.Money);
                    command.Parameters.Add("@cnet", SqlDbType.Money);
                    command.Parameters.Add("@partner", SqlDbType.Int);
                    command.Parameters.Add("@usecontract", SqlDbType.Bit);
                    command.Parameters.Add("@author", SqlDbType.SmallInt);
                    // The @iuser parameter feeds the [user] column; its position in the VALUES
                    // list matches that column.
                    command.Parameters.Add("@iuser", SqlDbType.SmallInt);
                    command.Parameters.Add("@adate", SqlDbType.DateTime);
                    command.Parameters.Add("@edate", SqlDbType.DateTime);
                    command.Parameters.Add("@rqdaysfrom", SqlDbType.SmallInt);
                    command.Parameters.Add("@rqdaystill", SqlDbType.SmallInt);
                    command.Parameters.Add("@maxlentour", SqlDbType.SmallInt);
                    command.Parameters.Add("@minlentour", SqlDbType.SmallInt);
                    command.Parameters.Add("@cen", SqlDbType.SmallInt);
                    command.Parameters.Add("@adult", SqlDbType.Money);
                    command.Parameters.Add("@child", SqlDbType.Money);
                    command.Parameters.Add("@nobedchild", SqlDbType.Money);
                    command.Parameters.Add("@infant", SqlDbType.Money);
                    // Prepare requires an explicit size for variable-length parameters, hence the
                    // 255 on this NVarChar.
                    command.Parameters.Add("@bookcode", SqlDbType.NVarChar, 255);

                    // Must follow the typed declarations above; after this the loop only sets
                    // values.
                    command.Prepare(); // Подготавливаем запрос

                    // Taken once, so every row gets the same rqdatebeg and adate: the current
                    // local time minus one day with the time of day kept, e.g. 10:15 on the 5th
                    // gives 10:15 on the 4th.
                    DateTime count = DateTime.Now;
                    DateTime YestFirst = count.AddDays(-1);

                    // The index is zero-based and appears in error messages, so the third record
                    // is reported as Запись 2.
                    for (int i = 0; i < prs.Count; i++)
                    {
                        var R = prs[i];

                        try
                        {
                            // Only spotype 2 yields a cen value of 2; any other spotype leaves it
                            // null, and @cen then gets DBNull.
                            short? spotypeForCen = R.spotype == 2 ? (short)2 : null;

                            // Reopens the connection if it closed during an earlier record, since
                            // an error there does not stop the loop.
                            if (_connection.State != System.Data.ConnectionState.Open)
                            {
                                _connection.Open();
                            }

                            command.Parameters["@hotel"].Value = R.hotel;
                            command.Parameters["@htplace"].Value = R.htplace;
                            // Only the date part is kept for the period bounds, while edate below
                            // takes dateend with its time.
                            command.Parameters["@datebeg"].Value = R.datebeg.Date;
                            command.Parameters["@dateend"].Value = R.dateend.Date;
                            command.Parameters["@nights"].Value = R.nights;
                            // complete and as_checkin are written as constants for every row.
                            command.Parameters["@complete"].Value = 1;
                            // nights_till is set only for spotype 3 and copies maxlentour: spotype
                            // 3 with maxlentour 14 gives 14, while spotype 3 with no maxlentour,
                            // or any other spotype, gives NULL.
                            command.Parameters["@nights_till"].Value = (R.spotype == 3) ? (R.maxlentour ?? (object)DBNull.Value) : DBNull.Value;
                            // A true addcontract writes 1, and false writes NULL rather than 0.
                            command.Parameters["@addcontract"].Value = R.addcontract ? 1 : (object)DBNull.Value;
                            // rroom, rspotype, rspos and rmeal all receive the same fixed constant
                            // on every row, whatever the record holds.
                            command.Parameters["@rroom"].Value = -2147483647;
                            command.Parameters["@rspotype"].Value = -2147483647;
                            command.Parameters["@rspos"].Value = -2147483647;
                            command.Parameters["@currency"].Value = R.currency;
                            command.Parameters["@meal"].Value = R.meal;
                            // A spotype of 0 or below is stored as 1, but the raw R.spotype still
                            // drives nights_till, pernight and cen.
                            command.Parameters["@spotype"].Value = (R.spotype > 0) ? R.spotype : 1;
                            command.Parameters["@spos"].Value = R.spos;
                            // The request start comes from the batch timestamp, not from the
                            // record.
                            command.Parameters["@rqdatebeg"].Value = YestFirst;
                            command.Parameters["@rqdateend"].Value = R.rqdateend ?? (object)DBNull.Value;
                            // An rnights of null or 0 becomes NULL, and 5 stays 5.
                            command.Parameters["@rnights"].Value = (R.rnights ?? 0) != 0 ? R.rnights : (object)DBNull.Value;
                            command.Parameters["@cure"].Value = R.cure;
                            command.Parameters["@room"].Value = R.room;
                            // pernight is NULL only for spotype 3 with rnights above zero; a null
                            // rnights makes the comparison false, so it gets 0.
                            command.Parameters["@pernight"].Value = (R.spotype == 3 && R.rnights > 0) ? (object)DBNull.Value : 0;
                            command.Parameters["@as_checkin"].Value = 0;
                            command.Parameters["@rhtplace"].Value = R.rhtplace;
                            command.Parameters["@rmeal"].Value = -2147483647;
                            command.Parameters["@net"].Value = R.net;
                            // cnet is written as NULL on every row.
                            command.Parameters["@cnet"].Value = (object)DBNull.Value;
                            command.Parameters["@partner"].Value = R.partner;
                            command.Parameters["@usecontract"].Value = R.usecontract;
                            command.Parameters["@author"].Value = R.author;
                            command.Parameters["@iuser"].Value = R.user;
                            command.Parameters["@adate"].Value = YestFirst;
                            command.Parameters["@edate"].Value = R.dateend;
                            // Zero and null both map to NULL: an rqdaysfrom of 3 is written as 3,
                            // and 0 as NULL. rqdaystill follows the same rule.
                            command.Parameters["@rqdaysfrom"].Value = (R.rqdaysfrom == 0) ? (object)DBNull.Value : R.rqdaysfrom ?? (object)DBNull.Value;
                            command.Parameters["@rqdaystill"].Value = (R.rqdaystill == 0) ? (object)DBNull.Value : R.rqdaystill ?? (object)DBNull.Value;
                            command.Parameters["@maxlentour"].Value = R.maxlentour ?? (object)DBNull.Value;
                            command.Parameters["@minlentour"].Value = R.minlentour ?? (object)DBNull.Value;
                            command.Parameters["@cen"].Value = spotypeForCen.HasValue ? (object)spotypeForCen.Value : DBNull.Value;
                            command.Parameters["@adult"].Value = R.adult ?? (object)DBNull.Value;
                            command.Parameters["@child"].Value = R.child ?? (object)DBNull.Value;
                            command.Parameters["@nobedchild"].Value = R.nobedchild ?? (object)DBNull.Value;
                            command.Parameters["@infant"].Value = R.infant ?? (object)DBNull.Value;
                            // bookingcode maps to the bookcode column, with null sent as DBNull.
                            command.Parameters["@bookcode"].Value = R.bookingcode ?? (object)DBNull.Value;

                            // Выполняем запрос
                            command.ExecuteNonQuery();
                        }
                        catch (SqlException sqlEx)
                        {
                            // Number -2 is the code SqlClient reports for a timeout, and a message
                            // containing "Timeout" is treated the same way.
                            if (sqlEx.Number == -2 || sqlEx.Message.Contains("Timeout"))
                            {
                                errors.Add($"Запись {i}: Таймаут операции. Попробуйте увеличить CommandTimeout или оптимизировать запрос.");
                            }
                            else
                            {
                                errors.Add($"Запись {i}: {sqlEx.Message}");
                            }
                            // Продолжаем выполнение для других записей
                        }
                        catch (Exception recordEx)
                        {
                            // Any other exception on a record is recorded by its index in the same
                            // way, and the loop moves on to the next record.
                            errors.Add($"Запись {i}: {recordEx.Message}");
                            // Продолжаем выполнение для других записей
                        }
                    }
                }

                // A single failed record discards the whole batch, including the delete, so the
                // table is left as it was before the call.
                if (errors.Any())
                {
                    transaction.Rollback();
                    return errors;
                }

                // Явный коммит транзакции
                transaction.Commit();
                // Runs only after a successful commit, with the first record's spos, the same key
                // the delete used.
                ResetSposId(firstRecord.spos);

                return errors;
            }
            catch (Exception ex)
            {
                // Rollback is attempted only when a transaction was started and still has a
                // connection; before BeginTransaction there is nothing to undo.
                if (transaction != null && transaction.Connection != null && transaction != null)
                {
                    transaction.Rollback();
                }
                // Errors from opening the connection, the delete, command setup, commit or
                // ResetSposId end up here as one message with a fixed prefix.
                errors.Add("Критическая ошибка: " + ex.Message);
                return errors;
            }
        }
    }
}
