/*
 * Holds the registered user's name and e-mail address for CReg.
 */
namespace ProductRegistration
{
    public class clsUserInfo
    {
        public clsUserInfo()
        {
        }

        public string szName { get; set; }
        public string szEmailID { get; set; }
    }
}
