/*
 * Holds the update-check server's JSON reply, filled by WebRegistration.CheckforUpdates.
 */
namespace ProductRegistrationWeb
{
    public class UpdateResponse
    {
        public bool update_status { get; set; }
        public string msg { get; set; }
        public string setup_zip { get; set; }
    }
}
