/*
 * Stored user profile: the name parts and company are required, Currency is a short number and
 * pwdHash holds the password hash.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace QuaneTia.Models
{
	public class User
	{
		[Required]
		[Display(Name = "Email")]
		public string Email { get; set; }

		[Required]
		[Display(Name = "Фамилия")]
		public string FName { get; set; }

		[Required]
		[Display(Name = "Имя")]
		public string SName { get; set; }

		[Required]
		[Display(Name = "Отчество")]
		public string TName { get; set; }

		[Required]
		[Display(Name = "Компания")]
		public string Company { get; set; }

		public short Currency { get; set; }

		public string pwdHash { get; set; }

		/// <summary>
		/// [NotMapped] keeps the token in memory only, so it is not stored with the rest of the
		/// user.
		/// </summary>
		[NotMapped]
		public string _token { get; set; }
	}
}
