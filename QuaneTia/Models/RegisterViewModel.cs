/*
 * Registration form model in which every property is required, the name parts and company
 * included, with the labels shown to users taken from the Display attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
	public class RegisterViewModel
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

		[Required]
		[DataType(DataType.Password)]
		[Display(Name = "Пароль")]
		public string Password { get; set; }

		/// <summary>
		/// Compare fails validation unless this value equals Password, and then shows the mismatch
		/// message.
		/// </summary>
		[Required]
		[Compare("Password", ErrorMessage = "Пароли не совпадают")]
		[DataType(DataType.Password)]
		[Display(Name = "Подтвердить пароль")]
		public string PasswordConfirm { get; set; }
	}
}
