/*
 * Writes files in the shared test folder and reads them back through PLUFile and UserFile. One
 * test builds a sorted 15-row item list and checks that the binary searches find every key and
 * reject keys that sort between them. The other creates order records, marks one deleted and
 * rewrites another, then checks the result in a new session.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ImprestCE2.Tests
{
    /// <summary>
    /// The rules the screens rest on: the item list's binary searches and the order file's records.
    /// </summary>
    public class FileTests
    {
        [Fact]
        public void BinarySearchesFindEveryRecordAndNoKeyBetween()
        {
            // Five locations times three items gives the 15 rows that are checked below.
            string[] Locations = { "A1", "B22", "C333", "ALL_LHD_ITEMS", "D4444" };
            string[] Items = { "1", "22", "333" };
            // The rows are sorted by the right-justified 20-character keys, as they are held in
            // the file. The extra leading spaces put shorter codes first, giving A1, B22, C333,
            // D4444, ALL_LHD_ITEMS.
            Dialogs.WriteItemList((from l in Locations from i in Items select l + "|" + i + "|d|u|0|40000")
                .OrderBy(r => string.Format("{0,20}{1,20}", r.Split('|')[0], r.Split('|')[1]), StringComparer.Ordinal).ToArray());
            PLUFile TheList = new PLUFile(Dialogs.Folder + "ImprestCE2_Download.txt");
            Assert.True(TheList.Open());
            Assert.Equal(15, TheList.RecordCount);
            foreach (string l in Locations)
            {
                Assert.True(TheList.BinSearchForLocation(l));
                foreach (string i in Items)
                {
                    Assert.True(TheList.BinSearchForLocationItem(l, i));
                    Assert.Equal(l + "/" + i + "/40000", TheList.GetLocnCodeString() + "/" + TheList.GetItemCodeString() + "/" + TheList.CurrPLURec.MaxQty);
                }
                // Padded, "4" sorts between "1" and "22", and "0" sorts before "1".
                Assert.False(TheList.BinSearchForLocationItem(l, "4"));
                Assert.False(TheList.BinSearchForLocationItem(l, "0"));
            }
            // "E5" sorts between A1 and B22 as well, because its 18 leading spaces come before the
            // letters of longer codes.
            Assert.False(TheList.BinSearchForLocation("A0"));
            Assert.False(TheList.BinSearchForLocation("B3"));
            Assert.False(TheList.BinSearchForLocation("E5"));
            TheList.Close();
        }

        [Fact]
        public void OrderRecordsAreRewrittenInPlaceAndReadBackByTheNextSession()
        {
            string Path = Dialogs.Folder + "ImprestCE2.txt";
            // Starts with no file, so Open creates an empty one.
            File.Delete(Path);
            UserFile TheFile = new UserFile(Path);
            Assert.True(TheFile.Open());
            TheFile.CreateNewRecord("WARD1", "ITEM1", 10, Defines.ImprestMethod.DontAskQty, true, true);
            TheFile.CreateNewRecord("WARD1", "ITEM2", 3, Defines.ImprestMethod.AskQtyRequired, true, false);
            // 1234567 fills all seven characters of the quantity field.
            TheFile.CreateNewRecord("WARD2", "ITEM1", 1234567, Defines.ImprestMethod.AskQtyRequired, false, false);
            Assert.True(TheFile.SeqSearch("WARD1", "ITEM2"));
            // Marks record 1, which the search left current, and rewrites it in place.
            TheFile.CurrUserRec.Deleted = true;
            TheFile.UpdateRecord();
            Assert.True(TheFile.SeqSearch("WARD1", "ITEM1"));
            // Rewrites record 0 in place, since the last search made it current.
            TheFile.UpdateCurrentRecord(7, Defines.ImprestMethod.AskQtyRequired, false, false);
            TheFile.Close();

            TheFile = new UserFile(Path);
            Assert.True(TheFile.Open());
            // Still three records: the deleted one is counted, and the rewrite did not append.
            Assert.Equal(3, TheFile.RecordCount);
            Assert.False(TheFile.SeqSearch("WARD1", "ITEM2"));
            Assert.False(TheFile.SeqSearch("WARD1", "ITEM"));
            Assert.True(TheFile.SeqSearch("WARD2", "ITEM1"));
            Assert.Equal(1234567, TheFile.CurrUserRec.Quantity);
            Assert.True(TheFile.SeqSearch("WARD1", "ITEM1"));
            UserFile.UserMemRecord Rec = TheFile.CurrUserRec;
            // Validated and AutoMaxQty were true when the record was created, so false here shows
            // the rewrite reached the file.
            Assert.Equal(new object[] { 7, Defines.ImprestMethod.AskQtyRequired, false, false, false },
                new object[] { Rec.Quantity, Rec.ImpMethod, Rec.Validated, Rec.AutoMaxQty, Rec.Deleted });
            TheFile.Delete();
            Assert.False(File.Exists(Path));
        }
    }
}
