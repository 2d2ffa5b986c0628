/*
 * Email and password pair for a sign-in request.
 */
namespace CalveLix.Shared.Models
{
    public class UserLogin
    {
        public string Email { get; set; }

        public string Password { get; set; }
    }
}
