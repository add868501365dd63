/*
 * Tests CReg against a fresh temporary config folder per test, so no registration file or log
 * carries over between tests. It checks reference and serial IDs, registration against a serial
 * made for another machine, the registration file check, the product name check and log appending.
 */
using System.IO;
using ProductRegistration;
using Xunit;

namespace Tests
{
    public class CRegTests
    {
        // Worked out beside the test for the volume serial number 123456789, which is not this
        // machine's (checked in MakeSerialIDAnswersAReferenceIDOfAnotherMachine).
        private const string OtherRefID = "OVA1-V528ACA-C14SACA";
        private const string OtherSerialID = "2O28ACA-4UQ1ACA-U5O78RA";

        private static string NewConfigDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        [Fact]
        public void MakeProductReferenceIDComesFromThisMachinesVolume()
        {
            string dir = NewConfigDir();

            string refId = new CReg(dir).MakeProductReferenceID();

            Assert.Matches("^OVA1-[OVA1SP4UJRC087253QE]+-[OVA1SP4UJRC087253QE]+$", refId);
            // A second instance on the same folder must give the same ID, so the ID depends only
            // on the machine.
            Assert.Equal(refId, new CReg(dir).MakeProductReferenceID());
        }

        [Fact]
        public void MakeSerialIDAnswersAReferenceIDOfAnotherMachine()
        {
            CReg reg = new CReg(NewConfigDir());

            Assert.NotEqual(OtherRefID, reg.MakeProductReferenceID());
            Assert.Equal(OtherSerialID, reg.MakeSerialID(OtherRefID));
            // A reference ID with a part missing gives an empty serial.
            Assert.Equal("", reg.MakeSerialID("OVA1-V528ACA"));
            // Changing only the last character also gives an empty serial.
            Assert.Equal("", reg.MakeSerialID("OVA1-V528ACA-C14SACB"));
        }

        [Fact]
        public void RegisterProductRefusesAnotherMachinesSerial()
        {
            string dir = NewConfigDir();

            Assert.False(new CReg(dir).RegisterProduct("name", "user@example.com", OtherSerialID));
            // A refused registration must leave no registration file behind.
            Assert.False(File.Exists(Path.Combine(dir, "ovareg.vky")));
        }

        [Fact]
        public void CheckProductRegistrationIsFalseWithNoFileOrAWrongOne()
        {
            string dir = NewConfigDir();
            CReg reg = new CReg(dir);
            Assert.False(reg.CheckProductRegistration());

            // Writes a well-formed file, as length-prefixed strings, whose serial does match its
            // reference ID; it must still fail because that ID is not this machine's.
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(dir, "ovareg.vky"))))
            {
                writer.Write("name");
                writer.Write("user@example.com");
                writer.Write(OtherRefID);
                writer.Write(OtherSerialID);
            }

            Assert.False(reg.CheckProductRegistration());
        }

        [Fact]
        public void CheckDllAcceptsOnlyTheProductName()
        {
            CReg reg = new CReg(NewConfigDir());

            Assert.True(reg.CheckDll("OVA1"));
            Assert.False(reg.CheckDll("OVA2"));
        }

        [Fact]
        public void WriteLogAppendsToTheLogUnderTheConfigFolder()
        {
            string dir = NewConfigDir();
            CReg reg = new CReg(dir);

            // Both the int and the string value are written after the message with one space
            // between them.
            reg.WriteLog("first", 1);
            reg.WriteLog("second", "two");

            string log = File.ReadAllText(Path.Combine(dir, "Log", "ovalog.txt"));
            Assert.Contains("first 1", log);
            Assert.Contains("second two", log);
        }
    }
}
