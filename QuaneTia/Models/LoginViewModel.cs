/*
 * Login form model with required Email and Password, plus a pwdHash property that carries no
 * validation attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
	public class LoginViewModel
	{
		[Required]
		[Display(Name = "Email")]
		public string Email { get; set; }

		[Required]
		[DataType(DataType.Password)]
		[Display(Name = "Пароль")]
		public string Password { get; set; }

		public string pwdHash { get; set; }
	}
}
