/*
 * Stores order records as fixed-length ASCII lines of '|'-separated fields in one FileStream that
 * stays open from Open to Close. Open must run first, because it creates the stream and the
 * CurrUserRec that every other call uses, and it sets RecordCount from the file length. Each read
 * or write seeks to the record number times USERRECLEN. All of them go through the one shared
 * CurrUserRec and CurrRecordNb, so the record that SeqSearch or CreateNewRecord leaves current is
 * the one that UpdateRecord and UpdateCurrentRecord(int, ...) then rewrite.
 */
using System;
using System.IO;
using System.Windows.Forms;  // Needed for the message boxes

namespace ImprestCE2
{
    /// <summary>
    /// The order file: fixed-length records, so a record can be rewritten in place. Deleted
    /// records are only marked, and stay in the file and in RecordCount.
    /// </summary>
    public class UserFile
    {
        // Field length constants
        const int LOCATIONLEN  = 20;
        const int ITEMCODELEN  = 20;
        const int QTYLEN       = 7;
        const int IMPMETHODLEN = 1;
        const int VALIDATEDLEN = 1;
        const int AUTOMAXLEN   = 1;
        const int DELETEDLEN   = 1;

        /// <summary>
        /// 20+20+7+1+1+1+1+8 = 59 bytes per record: the seven fields, six '|' separators and CR LF.
        /// </summary>
        const int USERRECLEN = LOCATIONLEN + ITEMCODELEN + QTYLEN + IMPMETHODLEN + VALIDATEDLEN + AUTOMAXLEN + DELETEDLEN + 8;

        private string UserFilename;                 // File Name
        private FileStream fsUser;                   // Filestream
        public long RecordCount;                     // No of records in the User File
        private long CurrRecordNb;                   // Current record number
        public UserMemRecord CurrUserRec;            // The current read User record

        public UserFile(string Filename)
        {
            UserFilename = Filename;
            fsUser = null;
            RecordCount = 0;
            CurrRecordNb = 0;
        }
        public bool Open()
        {
            // A fresh open starts with record 0 as the current record.
            CurrRecordNb = 0;
            try
            {
                // OpenOrCreate makes an empty file if none exists, so a first run gets RecordCount
                // 0 rather than an error.
                fsUser = File.Open(UserFilename, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                // Integer division drops any partial record at the end: for example, 180 bytes
                // gives 180 / 59 = 3 records.
                RecordCount = fsUser.Length / USERRECLEN;
                CurrUserRec = new UserMemRecord();
                return true;
            }
            catch
            {
                RecordCount = 0;
                MessageBox.Show("Error Opening Order File", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
                return false;
            }
        }
        public void Close()
        {
            // fsUser is not reset to null, so a later Close closes the same stream again; a file
            // that was never opened is skipped.
            if (fsUser != null) fsUser.Close();
        }
        public void Delete()
        {
            // The stream is closed first because it still holds the file open.
            Close();
            File.Delete(UserFilename);
        }
        private void ReadRecord(long RecordNb)
        {
            byte[] UserRecBytes = new byte[USERRECLEN];

            fsUser.Seek(RecordNb * USERRECLEN, SeekOrigin.Begin);
            fsUser.Read(UserRecBytes, 0, USERRECLEN);
            // Splitting on '|' gives seven parts, and the last keeps the "\r\n" ending, which is
            // why Deleted is tested with StartsWith. Location and ItemCode keep their padding
            // spaces.
            string[] sFlds = System.Text.Encoding.ASCII.GetString(UserRecBytes, 0, USERRECLEN).Split('|');

            CurrUserRec.Location = sFlds[0];
            CurrUserRec.ItemCode = sFlds[1];
            // Convert.ToInt32 accepts the leading spaces of the 7-wide field, so "     10" reads
            // as 10.
            CurrUserRec.Quantity = Convert.ToInt32(sFlds[2]);
            CurrUserRec.ImpMethod = (Defines.ImprestMethod)Convert.ToInt32(sFlds[3]);
            CurrUserRec.Validated = sFlds[4] == "Y";
            CurrUserRec.AutoMaxQty = sFlds[5] == "Y";
            CurrUserRec.Deleted = sFlds[6].StartsWith("Y");
            CurrRecordNb = RecordNb;
        }
        /// <summary>
        /// For the record to be exactly 59 bytes, each value must fit its width: codes up to 20
        /// characters, a quantity up to 7 characters (1234567 fills it) and a one-digit ImpMethod.
        /// </summary>
        private bool WriteRecord(long RecordNb)
        {
            // Codes are right-justified in 20 characters, as in the item list
            string UserRecStr = string.Format("{0,20:s}|{1,20:s}|{2,7}|{3:d}|{4}|{5}|{6}\r\n",
                CurrUserRec.Location, CurrUserRec.ItemCode, CurrUserRec.Quantity, (int)CurrUserRec.ImpMethod,
                CurrUserRec.Validated ? "Y" : "N", CurrUserRec.AutoMaxQty ? "Y" : "N", CurrUserRec.Deleted ? "Y" : "N");
            try
            {
                fsUser.Seek(RecordNb * USERRECLEN, SeekOrigin.Begin);
                // Only the first USERRECLEN bytes of the encoded string are written. If the string
                // is shorter, Write throws and the catch reports it.
                fsUser.Write(System.Text.Encoding.ASCII.GetBytes(UserRecStr), 0, USERRECLEN);
                // Flushing puts each record on disk as soon as it is written.
                fsUser.Flush();
                CurrRecordNb = RecordNb;
                return true;
            }
            catch
            {
                MessageBox.Show("Error Writing Order File", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
                return false;
            }
        }
        /// <summary>
        /// Reads the records in order, passing over deleted ones; on a match CurrUserRec holds it.
        /// </summary>
        public bool SeqSearch(string Location, string ItemCode)
        {
            // Every search starts again at record 0. When nothing matches, CurrUserRec is left
            // holding the last record read, or is unchanged if the file is empty.
            for (long RecNb = 0; RecNb < RecordCount; RecNb++)
            {
                ReadRecord(RecNb);
                // Trim removes only the padding, and the arguments must match exactly, so "ITEM"
                // does not find "ITEM1".
                if (!CurrUserRec.Deleted && CurrUserRec.Location.Trim() == Location && CurrUserRec.ItemCode.Trim() == ItemCode)
                {
                    return true;
                }
            }
            return false;
        }
        public bool CreateNewRecord(string Location, string ItemCode, int Quantity, Defines.ImprestMethod ImpMethod, bool Validated, bool AutoMaxQty)
        {
            CurrUserRec.Location = Location;
            CurrUserRec.ItemCode = ItemCode;
            CurrUserRec.Deleted = false;
            // The record number RecordCount is one past the end, so this appends. RecordCount
            // grows only if the write succeeds.
            if (!UpdateCurrentRecord(RecordCount, Quantity, ImpMethod, Validated, AutoMaxQty)) return false;
            RecordCount++;
            return true;
        }
        public bool UpdateCurrentRecord(int Quantity, Defines.ImprestMethod ImpMethod, bool Validated, bool AutoMaxQty)
        {
            // Rewrites the record that was last read or written, keeping its Location, ItemCode
            // and Deleted.
            return UpdateCurrentRecord(CurrRecordNb, Quantity, ImpMethod, Validated, AutoMaxQty);
        }
        private bool UpdateCurrentRecord(long RecordNb, int Quantity, Defines.ImprestMethod ImpMethod, bool Validated, bool AutoMaxQty)
        {
            CurrUserRec.Quantity = Quantity;
            CurrUserRec.ImpMethod = ImpMethod;
            CurrUserRec.Validated = Validated;
            CurrUserRec.AutoMaxQty = AutoMaxQty;
            return WriteRecord(RecordNb);
        }
        public bool UpdateRecord()
        {
            // Writes CurrUserRec as it stands; setting Deleted and then calling this is how a
            // record gets marked.
            return WriteRecord(CurrRecordNb);
        }
        /// <summary>
        /// A single instance is reused: every read overwrites it, so callers that keep a reference
        /// see it change.
        /// </summary>
        public class UserMemRecord
        {
            public string Location;
            public string ItemCode;
            public Int32 Quantity;
            public Defines.ImprestMethod ImpMethod;
            public bool Validated;
            public bool AutoMaxQty;
            public bool Deleted;
        }
    }
}
