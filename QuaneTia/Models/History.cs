/*
 * Holds one dated entry with an optional text description, keyed by Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace QuaneTia.Models
{
    public class History
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public string? Desc { get; set;}
    }
}
