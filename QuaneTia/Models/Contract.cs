/*
 * Holds one contract row with its room contracts, surcharges, an optional Spo and a currency. The
 * key contract_id is supplied by the application, not generated by the database.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaneTia.Models
{
    public class Contract
    {
        public List<RoomContract> RoomContracts { get; set; } = new List<RoomContract>();
        public List<Surcharg> Surcharges { get; set; } = new List<Surcharg>();
        public Contract() { }
        /// <summary>
        /// Copies the id and currency, builds a new ContractSpo from Spo when one is present, and
        /// makes fresh Surcharg objects for each surcharge; RoomContracts and isLoad are not
        /// copied.
        /// </summary>
        public Contract(Contract c)
        {
            contract_id = c.contract_id;
            Spo=c.Spo!=null?new ContractSpo (c.Spo,c.contract_id):null;
            currency = c.currency;
            if (c.Surcharges.Any())
                Surcharges.AddRange(c.Surcharges.Select(x=>new Surcharg { contract_id=x.contract_id,enddate=x.enddate,startdate=x.startdate,price=x.price,name=x.name}).ToList());

        }
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int contract_id { get; set; }
        public ContractSpo Spo { get; set; }
        public string currency { get; set; }
        public bool isLoad { get; set; }
    }
}
