/*
 * Keeps the signed-in API key in one shared, lazily created instance, set by LoginViewModel.
 */
namespace BelmeMex.Services
{
    public class SessionDetails
    {
        static SessionDetails instance;

        public string apikey { get; set; }

        public static SessionDetails GetInstance()
        {
            return instance ?? (instance = new SessionDetails());
        }
    }
}
