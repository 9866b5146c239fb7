/*
 * Writes master data through the class's shared _connection: a batch of cost rows in one
 * transaction, a cost offer with its packet link, a bonus-night special offer with its description
 * row and XML, a country and a partner created on demand, and a read of currencies. Only the cost
 * batch opens the connection itself. The other writers call ExecuteNonQuery or ExecuteScalar
 * directly, so _connection must already be open. SqlDataAdapter.Fill opens and closes a closed
 * connection on its own, but the execute calls do not. AddBnAction takes an offer key as coId and
 * calls CreateSnSH, which turns the contract's bonus note into the XML stored with the reference
 * row. Apart from the cost batch, no transaction wraps these statements, so each insert commits on
 * its own.
 */
using ClosedXML.Excel;
using QuaneTia.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using Microsoft.EntityFrameworkCore.Storage;

namespace QuaneTia
{
	public partial class SqlHelper
	{
		/// <summary>
		/// Inserts each cost row with one prepared command inside a single transaction, and returns
		/// true at once for a null or empty list. A row that throws is recorded and skipped. The
		/// batch commits when at least one row succeeded and rolls back only when every row failed.
		/// For 10 rows with 3 failing, the 7 good rows are committed and true is returned; with 10
		/// of 10 failing, nothing is kept and false is returned.
		/// </summary>
		public async Task<bool> SendMasterCostsOptimizedAsync(List<tbl_cost> tbl)
		{
			if (tbl == null || !tbl.Any())
				return true;

			SqlTransaction transaction = null;
			// Holds the index and message of each failed row; only its count is compared with
			// tbl.Count to choose commit or rollback.
			List<(int index, string error)> failedRecords = new List<(int, string)>();

			try
			{
				// Устанавливаем соединение, если оно закрыто
				if (_connection.State != ConnectionState.Open)
				{
					await _connection.OpenAsync();
				}

				// The transaction is handed to the command below because SqlClient refuses to run
				// a command on a connection with a pending local transaction unless the command
				// carries that transaction.
				transaction = _connection.BeginTransaction();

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

				using (var cmd = new SqlCommand(query, _connection, transaction))
				{
					// Добавляем параметры один раз
					cmd.Parameters.Add("@CS_UPDDATE", SqlDbType.DateTime);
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
					// Prepare requires an explicit size on variable-length parameters, which is
					// why the two NVarChar parameters are declared with lengths 10 and 50.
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

					// Подготовка команды
					await cmd.PrepareAsync();

					// The same parameter objects serve every row, so each iteration must assign
					// all 24 values; any value left unassigned would keep what the previous row
					// set.
					for (int i = 0; i < tbl.Count; i++)
					{
						var item = tbl[i];

						try
						{
							cmd.Parameters["@CS_UPDDATE"].Value = item.CS_UPDDATE;
							cmd.Parameters["@CS_SVKEY"].Value = item.CS_SVKEY;
							// Nullable item fields are turned into DBNull so the column receives
							// SQL NULL; a parameter whose Value is a C# null counts as not
							// supplied and the insert fails.
							cmd.Parameters["@CS_COID"].Value = item.CS_COID ?? (object)DBNull.Value;
							cmd.Parameters["@CS_CODE"].Value = item.CS_CODE;
							cmd.Parameters["@CS_SUBCODE1"].Value = item.CS_SUBCODE1 ?? (object)DBNull.Value;
							cmd.Parameters["@CS_SUBCODE2"].Value = item.CS_SUBCODE2 ?? (object)DBNull.Value;
							cmd.Parameters["@CS_PRKEY"].Value = item.CS_PRKEY;
							cmd.Parameters["@CS_PKKEY"].Value = item.CS_PKKEY ?? (object)DBNull.Value;
							cmd.Parameters["@CS_DATE"].Value = item.CS_DATE;
							cmd.Parameters["@CS_DATEEND"].Value = item.CS_DATEEND;
							cmd.Parameters["@CS_COSTNETTO"].Value = item.CS_COSTNETTO;
							cmd.Parameters["@CS_COST"].Value = item.CS_COST;
							cmd.Parameters["@CS_RATE"].Value = item.CS_RATE ?? "$";
							// Creator, type, by-day flag, update user, both age bounds and
							// discount are fixed here and ignore the item's own fields; a null
							// rate is stored as "$".
							cmd.Parameters["@CS_CREATOR"].Value = 0;
							cmd.Parameters["@CS_LONG"].Value = item.CS_LONG ?? (object)DBNull.Value;
							cmd.Parameters["@CS_LONGMIN"].Value = item.CS_LONGMIN ?? (object)DBNull.Value;
							cmd.Parameters["@CS_TYPE"].Value = 1;
							cmd.Parameters["@CS_BYDAY"].Value = 1;
							cmd.Parameters["@CS_UPDUSER"].Value = "QuaneTia";
							cmd.Parameters["@CS_AgeMin"].Value = DBNull.Value;
							cmd.Parameters["@CS_AgeMax"].Value = DBNull.Value;
							cmd.Parameters["@CS_DISCOUNT"].Value = 1;
							cmd.Parameters["@cs_DateSellBeg"].Value = item.cs_DateSellBeg ?? (object)DBNull.Value;
							cmd.Parameters["@cs_DateSellEnd"].Value = item.cs_DateSellEnd ?? (object)DBNull.Value;

							await cmd.ExecuteNonQueryAsync();
						}
						catch (Exception ex)
						{
							// Catching per row lets the loop go on to the next row under the same
							// transaction instead of aborting the whole batch.
							failedRecords.Add((i, ex.Message));
						}
					}
				}

				// Проверяем успешность обработки
				if (failedRecords.Count < tbl.Count)
				{
					transaction.Commit();
					return true;
				}
				else
				{
					transaction.Rollback();
					return false;
				}
			}
			catch (Exception ex)
			{
				// transaction is still null when opening the connection or BeginTransaction threw,
				// so there is nothing to roll back in that case.
				transaction?.Rollback();
				return false;
			}
		}




		public int? AddMasterAutoCostOffer(CostOffer offer, Contract contract, int HR_KEY, int hotelId, int min, int max)
		{
			return 0;
		}



		/// <summary>
		/// Inserts one CostOffers row, reads its new identity, links that key to offer.CO_PKKey in
		/// CostOfferPackets, and returns the offer key. State is fixed at 3, the activation date is
		/// the local DateTime.Now, and all five user-key columns are 0. Both commands run
		/// synchronously without a transaction, so the offer row remains if the packet insert
		/// throws.
		/// </summary>
		public async Task<int> AddOfferBlockAsync(CostOffer offer)
		{
			int result = 0;

			string queryCostOffers = "INSERT INTO [dbo].[CostOffers]" +
				"([CO_PKKey],[CO_SaleDateBeg],[CO_SaleDateEnd],[CO_PartnerKey], [CO_SVKey], [CO_Code], [CO_Description]," +
				" [CO_SPOTypeId], [CO_SeasonId],[CO_CreateDate],[CO_Comment],[CO_Name],[CO_State],[CO_Rate], [CO_DateActive]," +
				"[CO_CreatedByUserKey],[CO_DeactivatedByUserKey], [CO_ActivatedByUserKey], [CO_PredactivatedByUserKey]," +
				"[CO_ActivatedForNettoByUserKey])" +
				" Values(@CO_PKKey,@CO_SaleDateBeg,@CO_SaleDateEnd, @CO_PartnerKey, @CO_SVKey, @CO_Code, @CO_Description, @CO_SPOTypeId, @CO_SeasonId," +
				"@CO_CreateDate,@CO_Comment,@CO_Name,@CO_State,@CO_Rate,@CO_DateActive,@CO_CreatedByUserKey, @CO_DeactivatedByUserKey," +
				"@CO_ActivatedByUserKey, @CO_PredactivatedByUserKey,@CO_ActivatedForNettoByUserKey);" +
				"SELECT SCOPE_IDENTITY();";

			using (SqlCommand cmd = new SqlCommand(queryCostOffers, _connection))
			{
				cmd.Parameters.AddWithValue("@CO_PKKey", offer.CO_PKKey);
				cmd.Parameters.AddWithValue("@CO_SaleDateBeg", offer.CO_SaleDateBeg ?? (object)DBNull.Value);
				cmd.Parameters.AddWithValue("@CO_SaleDateEnd", offer.CO_SaleDateEnd ?? (object)DBNull.Value);
				cmd.Parameters.AddWithValue("@CO_PartnerKey", offer.CO_PartnerKey);
				cmd.Parameters.AddWithValue("@CO_SVKey", offer.CO_SVKey);
				cmd.Parameters.AddWithValue("@CO_Code", offer.CO_Code);
				cmd.Parameters.AddWithValue("@CO_Description", offer.CO_Description);
				cmd.Parameters.AddWithValue("@CO_SPOTypeId", offer.CO_SPOTypeId);
				cmd.Parameters.AddWithValue("@CO_SeasonId", offer.CO_SeasonId);
				cmd.Parameters.AddWithValue("@CO_CreateDate", offer.CO_CreateDate);
				cmd.Parameters.AddWithValue("@CO_Comment", offer.CO_Comment);
				cmd.Parameters.AddWithValue("@CO_Name", offer.CO_Name);
				cmd.Parameters.AddWithValue("@CO_State", (int)3);
				cmd.Parameters.AddWithValue("@CO_DateActive", DateTime.Now);
				cmd.Parameters.AddWithValue("@CO_CreatedByUserKey", (int)0);
				cmd.Parameters.AddWithValue("@CO_DeactivatedByUserKey", (int)0);
				cmd.Parameters.AddWithValue("@CO_ActivatedByUserKey", (int)0);
				cmd.Parameters.AddWithValue("@CO_PredactivatedByUserKey", (int)0);
				cmd.Parameters.AddWithValue("@CO_ActivatedForNettoByUserKey", (int)0);
				cmd.Parameters.AddWithValue("@CO_Rate", offer.CO_Rate);

				// SCOPE_IDENTITY returns a numeric value limited to this batch's scope, so an
				// identity created by a trigger is not picked up, and Convert.ToInt32 turns it
				// into the int key.
				result = Convert.ToInt32(cmd.ExecuteScalar());
			}

			string queryMasterAutoCOPacket = $"INSERT INTO [dbo].[CostOfferPackets]([COP_COID], [COP_PKKey]) VALUES(@COP_COID,@COP_PKKey); SELECT SCOPE_IDENTITY();";

			using (SqlCommand cmd1 = new SqlCommand(queryMasterAutoCOPacket, _connection))
			{
				cmd1.Parameters.AddWithValue("@COP_PKKey", offer.CO_PKKey);
				cmd1.Parameters.AddWithValue("@COP_COID", result);

				cmd1.ExecuteScalar();
			}

			return result;
		}

		




		/// <summary>
		/// Returns true without writing anything when bn.Spo.BonusNote is null or empty. Otherwise it
		/// inserts a description row and then a special-offer reference for coId. Both inserts are
		/// always attempted, and the result is false if either one affected no rows.
		/// </summary>
		public async Task<bool> AddBnAction(CostOffer _offer, Contract bn, int coId, string name)
		{
			bool response = true;
			int pdKey = 0;

			if (string.IsNullOrEmpty(bn.Spo.BonusNote))
				return true;

			string queryMasterSpecial = @"INSERT INTO [dbo].[PartnerDescriptions] 
						(PD_PartnerKey, PD_KeyValue, PD_Description, PD_Note, PD_Type, PD_InSearch, PD_Version) 
						VALUES 
						(@PD_PartnerKey, @PD_KeyValue, @PD_Description, @PD_Note, @PD_Type, @PD_InSearch, @PD_Version);
						SELECT SCOPE_IDENTITY();";

			using (SqlCommand cmd = new SqlCommand(queryMasterSpecial, _connection))
			{
				cmd.Parameters.AddWithValue("@PD_PartnerKey", _offer.CO_PartnerKey);
				cmd.Parameters.AddWithValue("@PD_KeyValue", coId);
				cmd.Parameters.AddWithValue("@PD_Description", name);
				cmd.Parameters.AddWithValue("@PD_Note", "");
				cmd.Parameters.AddWithValue("@PD_Type", 5);
				cmd.Parameters.AddWithValue("@PD_InSearch", true);
				cmd.Parameters.AddWithValue("@PD_Version", 1);

				object pdId = await cmd.ExecuteScalarAsync();
				// When no identity comes back, response becomes false but pdKey stays 0, and the
				// reference insert below still runs with PSR_PDKEY set to 0.
				if (pdId == null || pdId == DBNull.Value)
					response = false;
				else
					pdKey = Convert.ToInt32(pdId);
			}

			// A malformed bonus note makes CreateSnSH throw at this point, after the description
			// row has already been inserted and before the reference row is written.
			var xmlbn = CreateSnSH(bn, _offer, coId);

			string queryMasterSpecialRef = $@"
					INSERT INTO [dbo].[PartnerDescriptionSpecialRef]
						([PSR_PDKEY], [PSR_Version], [PSR_CostOfferKey], [PSR_StateKey], [PSR_SpecialKey], [PSR_TypeKey], [PSR_SpecInfoXML],
						[PSR_DateFrom], [PSR_DateTo], [PSR_SellDateFrom], [PSR_SellDateTo], [PSR_IsActive])
					VALUES
						(@PSR_PDKEY, @PSR_Version, @PSR_CostOfferKey, @PSR_StateKey, @PSR_SpecialKey, @PSR_TypeKey, @PSR_SpecInfoXML,
						@PSR_DateFrom, @PSR_DateTo, @PSR_SellDateFrom, @PSR_SellDateTo, @PSR_IsActive)";

			using (SqlCommand cmd = new SqlCommand(queryMasterSpecialRef, _connection))
			{

				cmd.Parameters.AddWithValue("@PSR_PDKEY", pdKey);
				cmd.Parameters.AddWithValue("@PSR_Version", 1);
				cmd.Parameters.AddWithValue("@PSR_CostOfferKey", coId);
				cmd.Parameters.AddWithValue("@PSR_StateKey", 1);
				cmd.Parameters.AddWithValue("@PSR_SpecialKey", 5);
				cmd.Parameters.AddWithValue("@PSR_TypeKey", 5);
				cmd.Parameters.AddWithValue("@PSR_SpecInfoXML", xmlbn);
				// Min and Max throw InvalidOperationException on an empty RoomContracts list.
				// Otherwise the stored range runs from the earliest season start to the latest
				// season end.
				cmd.Parameters.AddWithValue("@PSR_DateFrom", bn.RoomContracts.Min(x => x.startseason));
				cmd.Parameters.AddWithValue("@PSR_DateTo", bn.RoomContracts.Max(x => x.endseason));
				cmd.Parameters.AddWithValue("@PSR_SellDateFrom", bn.Spo.BOOKINGPERIODSTART);
				cmd.Parameters.AddWithValue("@PSR_SellDateTo", bn.Spo.BOOKINGPERIODEND);
				cmd.Parameters.AddWithValue("@PSR_IsActive", true);

				int result = await cmd.ExecuteNonQueryAsync();
				if (result == 0)
					response = false;
			}


			return response;
		}

		/// <summary>
		/// Builds a PayStaySpecialContent document from text such as "[7,1]\n[14,2]". Each
		/// non-empty piece must be two comma-separated integers: the first becomes NightsTo and the
		/// second NightValue. Pieces sharing a second number collapse to the smallest first number,
		/// and a repeated first number makes ToDictionary throw. An empty input yields an empty
		/// Conditions element.
		/// </summary>
		public string CreateXml(string bn)
		{
			// Splitting on line breaks and both brackets leaves each pair as its own piece. A
			// piece without a comma, including a lone space between "]" and "[", throws
			// IndexOutOfRangeException, and a non-numeric part throws FormatException.
			var groupedValues = bn.Split(new[] { "\r\n", "\r", "\n", "[", "]" }, StringSplitOptions.None)
				.Where(x => !string.IsNullOrEmpty(x))
				.ToDictionary(
					item => Convert.ToInt32(item.Split(",")[0]),
					item => Convert.ToInt32(item.Split(",")[1])
				) // Преобразуем в словарь <Ключ: NightValue, Значение: DaysLast>
				.GroupBy(x => x.Value) // Группируем по совпадающим DaysLast
				.ToDictionary(
					x => x.Key,
					x => x.Min(b => b.Key) // Выбираем минимальный NightValue для каждой группы
				);




			// Формируем XML для каждой группы
			string xml = $"<?xml version=\"1.0\" encoding=\"utf-16\"?><PayStaySpecialContent xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><UseWholeServicePeriod>false</UseWholeServicePeriod><UseStrictServicePeriod>false</UseStrictServicePeriod><Conditions>";

			int startCount = 1;
			
			// Groups are written in ascending order of NightValue, and each condition starts one
			// night after the previous NightsTo. For "[7,1]\n[14,2]" this gives nights 1 to 7 with
			// value 1, then nights 8 to 14 with value 2.
			foreach (var entry in groupedValues.OrderBy(x => x.Key))
			{
				xml += $"<PayStaySpecialCondition>" +
					   $"<NightsFrom>{startCount}</NightsFrom>" +
					   $"<NightsTo>{entry.Value}</NightsTo>" +
					   $"<NightValue>{entry.Key}</NightValue>" +
					   $"<OperationType>Minus</OperationType>" +
					   $"<SpecialNightType>" +
					   $"Last" +
					   $"</SpecialNightType></PayStaySpecialCondition>";

				startCount = entry.Value + 1; // Обновляем стартовую позицию для следующего блока
			}

			xml += "</Conditions></PayStaySpecialContent>";
			return xml;
		}


		/// <summary>
		/// Builds the SpecialInfo XML stored with a special-offer reference. It holds fixed name,
		/// type and flags, the offer's packet and partner keys, coId as the only cost-offer key,
		/// the stay period from the room contracts and the sell period from the SPO booking dates.
		/// The bonus note is parsed exactly as in CreateXml. The resulting PayStaySpecialContent is
		/// embedded entity-escaped in ContentXml, so it stays text inside the outer document. A
		/// null BonusNote throws here.
		/// </summary>
		public string CreateSnSH(Contract cn, CostOffer offer, int coId)
		{
			var groupedValues = cn.Spo.BonusNote.Split(new[] { "\r\n", "\r", "\n", "[", "]" }, StringSplitOptions.None)
				.Where(x => !string.IsNullOrEmpty(x))
				.ToDictionary(
					item => Convert.ToInt32(item.Split(",")[0]),
					item => Convert.ToInt32(item.Split(",")[1])
				) // Преобразуем в словарь <Ключ: NightValue, Значение: DaysLast>
				.GroupBy(x => x.Value) // Группируем по совпадающим DaysLast
				.ToDictionary(
					x => x.Key,
					x => x.Min(b => b.Key) // Выбираем минимальный NightValue для каждой группы
				);
			int startCount = 1;

			string xml = $"<SpecialInfo xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">"; // SPECIAL BEGIN
			xml += $"<Name>BonusNight</Name>";
			xml += $"<IsActive>true</IsActive>";
			xml += $"<Type>PayStay</Type>";
			xml += $"<PacketKey>" + offer.CO_PKKey + "</PacketKey>";
			xml += $"<PartnerKey>" + offer.CO_PartnerKey + "</PartnerKey>";
			xml += $"<CostOfferKeys><int>" + coId + "</int></CostOfferKeys><DatePeriods><SpecialDatePeriod><DatePeriod>";

			// for datefrom
			var min = cn.RoomContracts.Min(x => x.startseason);
			min = min.ToUniversalTime();
			xml += "<DateFrom>" + min.ToString("yyyy-MM-ddTHH:mm:sszzz") + "</DateFrom>";

			// for date to
			var max = cn.RoomContracts.Max(x => x.endseason);
			max = max.ToUniversalTime();
			xml += "<DateTo>" + max.ToString("yyyy-MM-ddTHH:mm:sszzz") + "</DateTo></DatePeriod>";
			xml += $"<DatePeriodType>Date</DatePeriodType>";

			xml += "<SellDatePeriod><DateFrom>" + cn.Spo.BOOKINGPERIODSTART.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:sszzz") + "</DateFrom>";
			xml += "<DateTo>" + cn.Spo.BOOKINGPERIODEND.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:sszzz") + "</DateTo></SellDatePeriod></SpecialDatePeriod></DatePeriods>";
			// Every escaped chunk ends with "&lt;" and the next one starts with the bare element
			// name. Keep that pairing when editing, or the embedded document loses a bracket.
			xml += $"<ContentXml>&lt;?xml version=\"1.0\" encoding=\"utf-16\"?&gt;&lt;PayStaySpecialContent xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"&gt;&lt;UseWholeServicePeriod&gt;false&lt;/UseWholeServicePeriod&gt;&lt;UseStrictServicePeriod&gt;false&lt;/UseStrictServicePeriod&gt;&lt;Conditions&gt;&lt;";

			// When the note yields no groups, the loop body never runs and the header's trailing
			// "&lt;" is followed directly by "/Conditions", which still produces a well-formed
			// empty Conditions element.
			foreach (var entry in groupedValues.OrderBy(x => x.Key))
			{
				xml += $"PayStaySpecialCondition&gt;&lt;" +
					   $"NightsFrom&gt;{startCount}&lt;/NightsFrom&gt;&lt;" +
					   $"NightsTo&gt;{entry.Value}&lt;/NightsTo&gt;&lt;" +
					   $"NightValue&gt;{entry.Key}&lt;/NightValue&gt;&lt;" +
					   $"OperationType&gt;Minus&lt;/OperationType&gt;&lt;" +
					   $"SpecialNightType&gt;Last&lt;/SpecialNightType&gt;&lt;" +
					   $"/PayStaySpecialCondition&gt;&lt;";

				startCount = entry.Value + 1; // Обновляем стартовую позицию для следующего блока
			}

			xml += "/Conditions&gt;&lt;/PayStaySpecialContent&gt;</ContentXml>";
			xml += "<ShowOnline>true</ShowOnline></SpecialInfo>";

			return xml;
		}

		/// <summary>
		/// Returns the key of a country row matched by a fixed code or either of two fixed names,
		/// creating the row when none matches. A new row gets the current maximum CN_KEY plus 1.
		/// With a maximum of 57 it inserts and returns 58; on an empty table result stays 1, so the
		/// key becomes 2.
		/// </summary>
		public async Task<int> AddMasterCountry()
		{
			SqlDataAdapter a = new SqlDataAdapter(new SqlCommand("Select TOP 1 * from [dbo].[tbl_Country] " +
				"Where [CN_CODE] = 'THA'" +
				"OR [CN_NAME] = 'Тайланд' OR [CN_NAMELAT] = 'Thailand';", _connection));
			DataTable dtab = new DataTable();
			a.Fill(dtab);
			if (dtab.Rows.Count > 0)
				return int.Parse(dtab.Rows[0]["CN_KEY"].ToString());

			SqlDataAdapter a2 = new SqlDataAdapter(new SqlCommand("Select Max([CN_KEY]) from [dbo].[tbl_Country]", _connection));
			dtab = new DataTable();
			a2.Fill(dtab);
			int result = 1;
			// MAX over an empty table returns one row holding NULL, which this check leaves at the
			// default of 1.
			if (dtab.Rows.Count > 0 && dtab.Rows[0][0] != DBNull.Value)
				result = int.Parse(dtab.Rows[0][0].ToString());

			using (SqlCommand cmd = new SqlCommand("INSERT INTO [dbo].[tbl_Country]([CN_KEY], [CN_NAME], [CN_NAMELAT], [CN_CODE]) " +
				"VALUES(@CN_KEY, @CN_NAME, @CN_NAMELAT, @CN_CODE)", _connection))
			{
				cmd.Parameters.AddWithValue("@CN_KEY", result + 1);
				cmd.Parameters.AddWithValue("@CN_NAME", "Тайланд");
				cmd.Parameters.AddWithValue("@CN_NAMELAT", "Thailand");
				cmd.Parameters.AddWithValue("@CN_CODE", "THA");
				cmd.ExecuteNonQuery();
			}

			return result + 1;
		}

		/// <summary>
		/// Inserts one partner row built from fixed values, keyed at the current maximum PR_KEY
		/// plus 1 (2 on an empty table), and returns that key. There is no lookup first, so each
		/// call adds another row.
		/// </summary>
		public async Task<int> AddMasterPartnerAsync()
		{
			SqlDataAdapter a2 = new SqlDataAdapter(new SqlCommand("Select Max([PR_KEY]) from [dbo].[tbl_Partners]", _connection));
			DataTable dtab = new DataTable();
			a2.Fill(dtab);
			int result = 1;
			if (dtab.Rows.Count > 0 && dtab.Rows[0][0] != DBNull.Value)
				result = int.Parse(dtab.Rows[0][0].ToString());

			using (SqlCommand cmd = new SqlCommand("INSERT INTO [dbo].[tbl_Partners]([PR_KEY],[PR_FULLNAME], [PR_NAME], [PR_NAMEENG], [PR_BOSSNAME], [PR_ADRESS], " +
				"[PR_PHONES], [PR_EMAIL], [PR_CITY], [PR_CREATOR]) " +
				"VALUES(@PR_KEY, @PR_FULLNAME, @PR_NAME, @PR_NAMEENG, @PR_BOSSNAME, @PR_ADRESS, @PR_PHONES, @PR_EMAIL, @PR_CITY, @PR_CREATOR)", _connection))
			{
				cmd.Parameters.AddWithValue("@PR_KEY", result + 1);
				cmd.Parameters.AddWithValue("@PR_NAME", "Северный Берег");
				cmd.Parameters.AddWithValue("@PR_FULLNAME", "NORTH SHORE Co., Ltd");
				cmd.Parameters.AddWithValue("@PR_NAMEENG", "NORTH SHORE");
				cmd.Parameters.AddWithValue("@PR_ADRESS", "1 Sample Rd., Sample District, Sample City 00000");
				cmd.Parameters.AddWithValue("@PR_BOSSNAME", "John Sample");
				cmd.Parameters.AddWithValue("@PR_PHONES", "+00 00 000 000");
				cmd.Parameters.AddWithValue("@PR_EMAIL", "info@partner.example");
				cmd.Parameters.AddWithValue("@PR_CITY", "Sample City");
				cmd.Parameters.AddWithValue("@PR_CREATOR", 0);
				cmd.ExecuteNonQuery();
			}
			// Sets Key_Partners to the new key after the insert so that stored value matches the
			// highest partner key written here. UPDATE TOP (1) changes one row when the table
			// holds several and none when it is empty.
			using (SqlCommand cmd = new SqlCommand("UPDATE TOP (1) [dbo].[Key_Partners] SET ID=@ID", _connection))
			{
				cmd.Parameters.AddWithValue("@ID", result + 1);
				cmd.ExecuteNonQuery();
			}
			return result + 1;
		}

		/// <summary>
		/// Reads all rates ordered by name into Currency objects, with ra_key as Id and RA_NAME as
		/// name. An empty table yields an empty list, never null.
		/// </summary>
		public async Task<List<Currency>> GetMasterCurrenciesAsync()
		{
			SqlDataAdapter a2 = new SqlDataAdapter(new SqlCommand("Select [RA_NAME], [ra_key] from [dbo].[Rates] Order By [RA_NAME] Asc;", _connection));
			DataTable dtab = new DataTable();
			a2.Fill(dtab);

			if (dtab.Rows.Count > 0)
			{
				List<Currency> result = new List<Currency>();
				for (int i = 0; i < dtab.Rows.Count; i++)
				{
					var row = dtab.Rows[i];
					// A NULL ra_key becomes an empty string and makes int.Parse throw, which fails
					// the whole read rather than skipping that row.
					result.Add(new Currency
					{
						Id = int.Parse(row["ra_key"].ToString()),
						name = row["RA_NAME"].ToString()
					});
				}
				return result;
			}
			return new List<Currency>();
		}
	}
}
