/*
 * Holds the registration server's JSON reply, filled by WebRegistration.RegisterProduct.
 */
namespace OdiaLipiKeyboard
{
    public class RegisterResponse
    {
        public bool Flag { get; set; }
        public string msg { get; set; }
        public string Status { get; set; }
    }
}
