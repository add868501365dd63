/*
 * Implements machine-bound product registration: a reference ID is derived from the C: volume
 * serial number, a matching three-part serial can be generated from that reference ID, and a
 * serial is accepted only when each of its parts decodes back to this machine's volume serial.
 * Numbers are written as base-19 digits drawn from KeyArray, least significant first, after each
 * group is XORed with its own constant. Registration details are stored in a binary file as four
 * XOR-scrambled strings and read back in the same order on later checks. A constructor must run
 * first, since it fixes the file paths, creates the directories and reads the volume serial.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Linq;

namespace ProductRegistration
{
    public class CReg
    {
        [DllImport("kernel32.dll")]
        private static extern long GetVolumeInformation(
            string PathName,
            StringBuilder VolumeNameBuffer,
            UInt32 VolumeNameSize,
            ref UInt32 VolumeSerialNumber,
            ref UInt32 MaximumComponentLength,
            ref UInt32 FileSystemFlags,
            StringBuilder FileSystemNameBuffer,
            UInt32 FileSystemNameSize);

        public string ProductName { get; set; }
        public string RegFile { get; set; }

        private string szProductName = string.Empty;
        private string szRegFile = string.Empty;
        private string szRefID = string.Empty;
        private string szSerialID = string.Empty;
        private string szLogfile = string.Empty;
        private uint VolumeSerialNumber;
        /// <summary>
        /// Digit alphabet for base 19, where the index is the digit value. ItoA and FindPos both
        /// depend on it, so reordering it changes every reference and serial ID.
        /// </summary>
        private char[] KeyArray = new char[] {
                                                    'O','V','A','1','S','P','4','U',
                                                    'J','R','C','0','8','7','2','5',
                                                    '3','Q','E'
                                                };
        /// <summary>
        /// XOR key for EncryptDecrypt; the loop there cycles over exactly 10 characters, so it must
        /// be at least 10 long.
        /// </summary>
        private string key = "PLACEHOLDR";
        /// <summary>
        /// Volume serial decoded from a reference ID by CheckRefID and then used by MakeSerialID.
        /// </summary>
        private uint vol;
        private clsUserInfo objUserInfo;
        private string szConfigDirectory;

        /// <summary>
        /// Uses a fixed configuration directory that ends in a backslash, so file names are
        /// appended directly.
        /// </summary>
        public CReg()
        {
            szProductName = "OVA1";
            szConfigDirectory = "c:\\bhasha\\odia\\";
            szRegFile = szConfigDirectory + "ovareg.vky";
            szLogfile = szConfigDirectory + "Log\\ovalog.txt";
            // Parent directories are created up front so later writes and appends don't fail on a
            // missing folder.
            CreateParentDirectory(szRegFile);
            CreateParentDirectory(szLogfile);
            objUserInfo = new clsUserInfo();
            // Read once here; every later serial check compares against this value.
            VolumeSerialNumber = getVolumeSerialNo();
        }

        /// <summary>
        /// A backslash is inserted before each file name, so the directory should be passed without
        /// a trailing one.
        /// </summary>
        public CReg(string szConfigDir)
        {
            szProductName = "OVA1";
            szConfigDirectory = szConfigDir;
            szRegFile = szConfigDirectory + "\\ovareg.vky";
            szLogfile = szConfigDirectory + "\\Log\\ovalog.txt";
            CreateParentDirectory(szRegFile);
            CreateParentDirectory(szLogfile);
            objUserInfo = new clsUserInfo();
            VolumeSerialNumber = getVolumeSerialNo();
        }

        /// <summary>
        /// FileInfo.Directory gives the folder part of the path; CreateDirectory also builds any
        /// missing ancestors.
        /// </summary>
        private void CreateParentDirectory(string szFile)
        {
            FileInfo fi = new FileInfo(szFile);
            DirectoryInfo di = fi.Directory;
            if (!Directory.Exists(di.FullName))
            {
                Directory.CreateDirectory(di.FullName);
            }
        }

        public bool CheckDll(string szProductName1)
        {
            // Case-sensitive ordinal comparison against the fixed product name; a null argument
            // throws.
            if (szProductName1.Equals(szProductName))
                return true;
            return false;
        }

        /// <summary>
        /// Returns false when no registration file exists. Otherwise it reads the four strings in
        /// the order RegisterProduct writes them, unscrambles them into the fields, and validates
        /// only the serial against this machine.
        /// </summary>
        public bool CheckProductRegistration()
        {
            bool retValue = false;
            if (File.Exists(szRegFile))
            {
                FileStream fstr = new FileStream(szRegFile, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fstr);
                objUserInfo.szName = this.EncryptDecrypt(br.ReadString());
                objUserInfo.szEmailID = this.EncryptDecrypt(br.ReadString());
                szRefID = this.EncryptDecrypt(br.ReadString());
                szSerialID = this.EncryptDecrypt(br.ReadString());
                br.Close();
                fstr.Close();
                retValue = CompareRefID_SerialID();
            }
            return retValue;
        }

        public void WriteLog<T>(string message, T Value)
        {
            // File.AppendText creates the log if absent; each entry is the message, a space, the
            // value's text and a separator line.
            StreamWriter sw = File.AppendText(szLogfile);
            sw.WriteLine(message + " " + Value);
            sw.WriteLine("-----------------------------");
            sw.Close();
        }

        /// <summary>
        /// Builds "OVA1-&lt;group&gt;-&lt;group&gt;", where each group is the volume serial XORed
        /// with its own constant and written in base 19. The result is also kept in szRefID for
        /// RegisterProduct.
        /// </summary>
        public string MakeProductReferenceID()
        {
            uint id = VolumeSerialNumber ^ 4263943;
            szRefID = szProductName + "-";
            // The buffer starts as spaces so that unused positions vanish on Trim.
            char[] rat = Enumerable.Repeat(' ', 10).ToArray();
            ItoA(id, ref rat);
            szRefID += (new string(rat)).Trim() + "-";
            id = VolumeSerialNumber ^ 4339586;
            rat = Enumerable.Repeat(' ', 10).ToArray();
            ItoA(id, ref rat);
            szRefID += (new string(rat)).Trim();
            return szRefID;
        }

        /// <summary>
        /// Writes base-19 digits least significant first, so 38 gives 'O' (0) then 'A' (2), i.e.
        /// "OA". A uint needs at most 8 digits because 19^8 exceeds 2^32, so ten slots suffice.
        /// Zero still writes one digit.
        /// </summary>
        private void ItoA(uint id, ref char[] rat)
        {
            int j = 0;
            do
            {
                rat[j++] = KeyArray[id % 19];
                id /= 19;
            } while (id > 0);
        }

        private uint getVolumeSerialNo()
        {
            // Resolves to the root of the C: drive, the volume whose serial binds the
            // registration.
            string path = "C:\\";
            path = path.Substring(0, 1);
            path += ":\\";

            uint serialNum = 0, maxCompLen = 0;
            StringBuilder VolLabel = new StringBuilder(256);
            uint VolFlags = 0u;
            StringBuilder SysName = new StringBuilder(256);
            // Only the serial number is used; the label, flags and file system name are discarded.
            GetVolumeInformation(path, VolLabel, (UInt32)VolLabel.Capacity, ref serialNum, ref maxCompLen, ref VolFlags, SysName, (UInt32)SysName.Capacity);
            return serialNum;
        }

        /// <summary>
        /// Stores the given name, e-mail and serial first, because the check reads szSerialID. Only
        /// a serial valid for this machine is written to disk.
        /// </summary>
        public bool RegisterProduct(string szName1, string szMailID1, string szSerialID1)
        {
            objUserInfo.szName = szName1;
            objUserInfo.szEmailID = szMailID1;
            szSerialID = szSerialID1;

            if (this.CompareRefID_SerialID() == true)
            {
                // OpenOrCreate writes from the start of any existing file.
                FileStream fstr = new FileStream(szRegFile, FileMode.OpenOrCreate);
                BinaryWriter bw = new BinaryWriter(fstr);
                bw.Write(this.EncryptDecrypt(objUserInfo.szName));
                bw.Write(this.EncryptDecrypt(objUserInfo.szEmailID));
                // Writes szRefID as it is currently held, so MakeProductReferenceID or a previous
                // read determines its value.
                bw.Write(this.EncryptDecrypt(szRefID));
                bw.Write(this.EncryptDecrypt(szSerialID));
                bw.Close();
                fstr.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// XORs each character with the key, cycling every 10 characters. Applying it twice returns
        /// the original, so the same method both scrambles and unscrambles.
        /// </summary>
        private string EncryptDecrypt(string str)
        {
            StringBuilder sb = new StringBuilder(str);
            int j = 0;
            for (int i = 0; i < str.Length; i++)
            {
                sb[i] = (char)(str[i] ^ key[j++]);
                if (j == 10)
                    j = 0;
            }
            return sb.ToString();
        }

        private bool CompareRefID_SerialID()
        {
            if (this.CheckSerialID() == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each dash-separated group is decoded from base 19 and XORed with its constant, and all
        /// three must equal this machine's volume serial. Groups beyond the third are ignored, and
        /// missing groups stay 0.
        /// </summary>
        private bool CheckSerialID()
        {
            uint id1 = 0, id2 = 0, id3 = 0;
            string[] atl = szSerialID.Split('-');
            for (int j = 0; j < atl.Length; j++)
            {
                string word = atl[j];
                if (j == 0)
                {
                    AToI(ref id1, word);
                }
                if (j == 1)
                {
                    AToI(ref id2, word);
                }
                if (j == 2)
                {
                    AToI(ref id3, word);
                }
            }
            id1 = id1 ^ 4264215;
            id2 = id2 ^ 4334210;
            id3 = id3 ^ 5452697;
            if (id1 == VolumeSerialNumber && id2 == VolumeSerialNumber && id3 == VolumeSerialNumber)
                return true;
            return false;
        }

        /// <summary>
        /// Reads digits from the last character to the first, undoing ItoA's order: "OA" gives 2,
        /// then 2*19+0 = 38.
        /// </summary>
        private void AToI(ref uint id, string str)
        {
            id = 0;
            int i = 0;
            i = str.Length - 1;
            for (; i > -1; i--)
            {
                int j = FindPos(str[i]);
                id = id * 19 + (uint)j;
            }
        }

        private int FindPos(char sz)
        {
            for (int i = 0; i < KeyArray.Length; i++)
                if (KeyArray[i] == sz)
                    return i;
            // A character outside the alphabet maps to 27.
            return 27;
        }


        /// <summary>
        /// Returns an empty string when the reference ID fails CheckRefID. Otherwise it encodes the
        /// volume serial that CheckRefID stored in vol, using the three constants CheckSerialID
        /// reverses, so the result passes on the machine the reference ID came from.
        /// </summary>
        public string MakeSerialID(string RefID)
        {
            string szSerialID = string.Empty;
            char[] rat = new char[10];
            if (CheckRefID(RefID) == true)
            {
                uint id = vol ^ 4264215;
                ItoA(id, ref rat);
                szSerialID += this.getString(rat) + "-";
                id = vol ^ 4334210;
                // Cleared to zeros so getString stops at the end of the new, possibly shorter,
                // digit run.
                Array.Clear(rat, 0, rat.Length);
                ItoA(id, ref rat);
                szSerialID += this.getString(rat) + "-";
                id = vol ^ 5452697;
                Array.Clear(rat, 0, rat.Length);
                ItoA(id, ref rat);
                szSerialID += this.getString(rat);
            }
            return szSerialID;
        }

        /// <summary>
        /// Collects characters up to the first zero char or ten characters, whichever comes first.
        /// </summary>
        private string getString(char[] chtemp)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < 10; i++)
            {
                if (chtemp[i] == 0)
                    break;
                sb.Append(chtemp[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Needs at least three dash-separated parts. Parts 1 and 2 must both decode to the same
        /// volume serial, which is then stored in vol for MakeSerialID; the leading product-name
        /// part is not compared.
        /// </summary>
        private bool CheckRefID(string RefID)
        {
            string[] str;
            uint id1, id2;
            str = RefID.Split('-');
            id1 = 0; id2 = 0;
            if (str.Length > 2)
            {
                this.AToI(ref id1, str[1]);
                this.AToI(ref id2, str[2]);
                id1 = id1 ^ 4263943;
                id2 = id2 ^ 4339586;
                if (id1 == id2)
                {
                    vol = id1;
                    return true;
                }
            }
            return false;
        }
    }
}
