/*
 * Carries configuration values as plain settable strings with no validation; unset ones read as
 * null.
 */
using System;

namespace Entity
{
    public class ConfigEntity
    {
        public String configDirectory { get; set; }

        public String ProductName { get; set; }

        public String RegistrationURL { get; set; }

        public String UpadteURL { get; set; }
    }
}
