/*
 * Groups registration details as independent string properties with no validation or defaults, so
 * any value left unset reads as null.
 */
using System;

namespace Entity
{
    public class RegistrationEntity
    {
        public String UserName { get; set; }

        public String Email { get; set; }

        public String MobileNumber { get; set; }

        public String ToolName { get; set; }

        public String ReferenceID { get; set; }

        public String SerialID { get; set; }

        public String MACID { get; set; }

        public String Computer_OS { get; set; }

        public String UserType { get; set; }

        /// <summary>
        /// Type and UserType are separate values; setting one leaves the other unchanged.
        /// </summary>
        public String Type { get; set; }

        public String Version { get; set; }
    }
}
