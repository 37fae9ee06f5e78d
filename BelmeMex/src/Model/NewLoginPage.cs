/*
 * Holds an email and password pair as two settable strings.
 */
namespace BelmeMex.Model
{
    public class NewLoginPage
    {
        public string email { get; set; }
        public string pwd { get; set; }
    }
}
