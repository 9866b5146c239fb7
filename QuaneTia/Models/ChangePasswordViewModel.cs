/*
 * Form model for a password change: Email and OldPassword are required, while NewPassword carries
 * no validation attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaneTia.Models
{
	public class ChangePasswordViewModel
	{
		[Required]
		[Display(Name = "Email")]
		public string Email { get; set; }

		[Required]
		[DataType(DataType.Password)]
		[Display(Name = "Пароль")]
		public string OldPassword { get; set; }

		public string NewPassword { get; set; }
	}
}
