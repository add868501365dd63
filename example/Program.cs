/*
 * Runs each library once from the command line. It loads a word list, prints the completions for a
 * prefix, records that prefix as typed and saves the list back. It then prints this machine's
 * reference ID and whether it is registered. Finally it posts a registration and an update check
 * to the given service.
 */
using System;
using System.Collections.Generic;
using Entity;
using ProductRegistration;
using ProductRegistrationWeb;
using TrieDictionary;

namespace Example
{
    /// <summary>
    /// One short caller of the four libraries.
    /// Usage: Example.exe WORDLIST PREFIX CONFIGDIR SERVICEURL VERSION
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            TrieOperations words = new TrieOperations();
            words.InsertData(args[0]);
            foreach (KeyValuePair<string, int> word in words.getAutoCompletionPredictionList(args[1]))
                Console.WriteLine("suggestion: " + word.Key + " " + word.Value);
            // The prefix itself is counted as a typed word, so it is added to the list if it was
            // not in it.
            words.UpdateWordFrequency(args[1]);
            // The updated list overwrites the file it was loaded from.
            words.SaveUpdateddictionary(args[0]);

            CReg reg = new CReg(args[2]);
            string refId = reg.MakeProductReferenceID();
            Console.WriteLine("reference ID: " + refId);
            Console.WriteLine("registered: " + reg.CheckProductRegistration());

            // WebRegistration reads these static URLs, so they must be set before it is used;
            // SERVICEURL needs a trailing slash, since the path is simply appended.
            CommonEntity.RegistrationURL = args[3] + "register";
            CommonEntity.UpdateInstallationURL = args[3] + "update";
            RegistrationEntity entity = new RegistrationEntity { UserName = "user", Email = "user@example.com", ToolName = "OVA1", ReferenceID = refId, Version = args[4] };
            WebRegistration web = new WebRegistration();
            OdiaLipiKeyboard.RegisterResponse registration = web.RegisterProduct(entity);
            Console.WriteLine();
            Console.WriteLine("registration: " + registration.Status + ", " + registration.msg);
            UpdateResponse update = web.CheckforUpdates(entity);
            // CheckforUpdates gives null on a failed request and keeps the exception on the
            // instance; the ?. covers a null exception.
            Console.WriteLine(update == null ? "update check failed: " + web.exception?.Message : "update: " + update.update_status + ", " + update.msg + " " + update.setup_zip);
        }
    }
}
