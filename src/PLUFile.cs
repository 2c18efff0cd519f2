using System;
using System.IO;
using System.Windows.Forms;  // Needed for the message boxes

/// <summary>
/// Reads a fixed-length, sorted item list. Open must succeed before any read or search, because it
/// creates CurrPLURec.
/// </summary>
public class PLUFile
{
    // Field length constants
    const int LOCATIONLEN = 20;
    const int ITEMCODELEN = 20;
    const int DESCLEN     = 120;
    const int UOMLEN      = 25;
    const int MINQTYLEN   = 7;
    const int MAXQTYLEN   = 7;

    /// <summary>
    /// 20+20+120+25+7+7+7 = 206 bytes per record. The extra 7 bytes sit outside the six fields and
    /// include the '|' separators that ReadRecord splits on.
    /// </summary>
    const int PLURECLEN = LOCATIONLEN + ITEMCODELEN + DESCLEN + UOMLEN + MINQTYLEN + MAXQTYLEN + 7;
    const int MAXQTY = 9999999;

    public string PLUFilename;                   // File Name
    private FileStream fsPLU;                    // Filestream
    public long RecordCount;                    // No of records in the PLU File
    public long CurrRecordNb;                   // Current record number
    public string PLURecStr;                    // Raw PLU Record
    public PLUMemRecord CurrPLURec;             // The current read PLU record

    public PLUFile(string Filename)
    {
        PLUFilename = Filename;
        fsPLU = null;
        RecordCount = 0;
        CurrRecordNb = 0;
        PLURecStr = "";
    }
    public bool Open()
    {
            // PLU File Exists?
            CurrRecordNb = 0;
            if (!File.Exists(PLUFilename))
            {
                MessageBox.Show("No Item List Found", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
                return false;
            }
            // Open the PLU File
            try
            {
                fsPLU = File.Open(PLUFilename, FileMode.Open, FileAccess.Read);
                // Integer division drops a trailing partial record. For example, 2100 bytes / 206
                // gives 10 records.
                RecordCount = fsPLU.Length / PLURECLEN;
                CurrPLURec = new PLUMemRecord();
                return true;
            }
            catch
            {
                RecordCount = 0;
                MessageBox.Show("Error Opening Item List", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
                return false;
            }
    }
    public void Close()
    {
        if (fsPLU != null) fsPLU.Close();
    }
    public void InitCurrPLURec()
    {   //Initialise the Record members to something sensible
        CurrPLURec.LocnCode = "";
        CurrPLURec.ItemCode = "";
        CurrPLURec.Description = "";
        CurrPLURec.UoM = "";
        CurrPLURec.MinQty = 0;
        CurrPLURec.MaxQty = MAXQTY;
    }
    /// <summary>
    /// Never returns false. Any seek, read, split or parse failure is rethrown to the caller.
    /// </summary>
    public bool ReadRecord(long RecordNb)
    {
        //Read the fixed length PLU record and split it into its fields
        try
        {
            System.Text.Encoding ascii = System.Text.Encoding.ASCII;
            byte[] PLURecBytes = new byte[PLURECLEN];

            //Seek the Record
            fsPLU.Seek(RecordNb * PLURECLEN, System.IO.SeekOrigin.Begin);
            //Read it into a byte array
            fsPLU.Read(PLURecBytes, 0, PLURECLEN);
            //Convert the byte array into a string
            PLURecStr = ascii.GetString(PLURecBytes, 0, PLURECLEN);
            // Split the string into its components
            string[] sFlds;
            // A record with fewer than six '|' fields makes the indexing below throw.
            sFlds = PLURecStr.Split('|');

            // The codes keep their padding because the searches compare them against padded keys.
            CurrPLURec.LocnCode = sFlds[0];
            CurrPLURec.ItemCode = sFlds[1];
            CurrPLURec.Description = sFlds[2].Trim();
            CurrPLURec.UoM = sFlds[3].Trim();
            CurrPLURec.MinQty = Convert.ToInt32(sFlds[4]);
            CurrPLURec.MaxQty = Convert.ToInt32(sFlds[5]);

            CurrRecordNb = RecordNb;
            //When the 'ALL...' Location is found it is a bit strange
            if (CurrPLURec.LocnCode.Trim() == "ALL_LHD_ITEMS" && CurrPLURec.MaxQty == 0) CurrPLURec.MaxQty = MAXQTY;

            return true;
        }
            catch
            {
            throw;
            }
    }
    //Quick not fancy function to see if a srtring is numeric - sometimes Localisation stuff gets ya!
    public bool IsNumeric(string InStr)
    {
        for (int i = 0; i < InStr.Length; i++)
        {
            if ((InStr[i] < '0') || (InStr[i] > '9')) return false;
        }
        return true;
    }

    //Using Binary search for a Location (neither the best or worst case scenario for Binary searching
    //Where one record might have the same key as the search.)
    public bool BinSearchForLocation(string LocnCode)
    {
        long LowBnd, UppBnd, SplitPnt;
        int Compare;
        bool Found = false;

        // The positive alignment right-justifies the key in 20 characters by padding spaces on the
        // left. For example, "A12" becomes 17 spaces then "A12". A longer key is not cut.
        LocnCode = string.Format("{0, 20:s}", LocnCode);

        // The file must be sorted by padded location in ordinal order. With an empty file, UppBnd
        // is -1 and nothing is read.
        LowBnd = 0;
        UppBnd = RecordCount - 1;
        while ((!Found) && (LowBnd <= UppBnd))
        {
            SplitPnt = (LowBnd + UppBnd) / 2;
            if (!ReadRecord(SplitPnt)) return false;
            
            Compare = String.Compare(LocnCode, CurrPLURec.LocnCode,
                StringComparison.Ordinal);
            // With duplicate locations, the match returned is whichever one a midpoint lands on,
            // not necessarily the first. CurrPLURec holds the last record read, which is the match
            // when this returns true.
            if (Compare == 0) Found = true;
            if (Compare < 0) UppBnd = SplitPnt - 1;
            if (Compare > 0) LowBnd = SplitPnt + 1;
        }
        return Found;
    }
    //Using Binary search for a Location/Item Code Combo
    public bool BinSearchForLocationItem(string LocnCode, string ItemCode)
    {
        long LowBnd, UppBnd, SplitPnt;
        int Compare;
        bool Found = false;

        //Make the search string - pad to 20 chars in each case
        string SearchStr = string.Format("{0, 20:s}{1, 20:s}", LocnCode, ItemCode);

        LowBnd = 0;
        UppBnd = RecordCount - 1;
        while ((!Found) && (LowBnd <= UppBnd))
        {
            SplitPnt = (LowBnd + UppBnd) / 2;
            if (!ReadRecord(SplitPnt)) return false;
            
            Compare = string.Compare(SearchStr, CurrPLURec.LocnCode + CurrPLURec.ItemCode,
                StringComparison.Ordinal);
            if (Compare == 0) Found = true;
            if (Compare < 0) UppBnd = SplitPnt - 1;
            if (Compare > 0) LowBnd = SplitPnt + 1;
        }
        return Found;
    }
    public string GetLocnCodeString()
    {
        return CurrPLURec.LocnCode.Trim();
    }
    public string GetItemCodeString()
    {
        return CurrPLURec.ItemCode.Trim();
    }
    public string GetDescString()
    {
        return CurrPLURec.Description;
    }
    public class PLUMemRecord
    {
        public string LocnCode;
        public string ItemCode;
        public string Description;
        public string UoM;
        public Int32 MinQty;
        public Int32 MaxQty;
    }
}
