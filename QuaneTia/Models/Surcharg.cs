/*
 * Holds a named float price with a start and end date, tied to a Contract through contract_id and
 * the Contaract navigation.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
    public class Surcharg
    {
        [Key]
        public int Id { get; set; }
        public int contract_id { get; set; }
        public Contract Contaract { get; set; }
        public string name {  get; set; }
        public DateTime startdate { get; set; }
        public DateTime enddate { get; set; }
        public float price { get; set; }
    }
}
