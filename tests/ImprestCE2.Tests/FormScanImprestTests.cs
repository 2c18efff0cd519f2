/*
 * Drives the Scan Imprest form end to end through typed keys and simulated scanner triggers, then
 * checks the dialog texts it showed and the order file it wrote. Each test builds a fresh item
 * list and clears old orders and settings in the constructor. `Open` then writes optional settings
 * and queues dialog answers before showing the form. `Type` and `Device.PullTrigger` feed input,
 * and `OrderRecords` closes the form and reads back what was saved. The scanner is loaded per test
 * and unloaded in `Dispose`.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BLCommon;
using Datalogic.API;
using Xunit;

namespace ImprestCE2.Tests
{
    /// <summary>
    /// The Scan Imprest screen as the menu opens it, driven by typed keys and the scanner.
    /// </summary>
    public class FormScanImprestTests : IDisposable
    {
        const string OrderFile = Dialogs.Folder + "ImprestCE2.txt";
        /// <summary>
        /// Canned replies, handed to `Open` in the order the form is expected to raise its dialogs.
        /// </summary>
        static readonly Action<Form> OK = Dialogs.Reply(DialogResult.OK), Yes = Dialogs.Reply(DialogResult.Yes),
            No = Dialogs.Reply(DialogResult.No), Cancel = Dialogs.Reply(DialogResult.Cancel);
        FormScanImprest TheForm;
        Dialogs D;

        public FormScanImprestTests()
        {
            // Removes the order file and settings left by an earlier test, so records and
            // `ImprestMethod` defaults never leak between tests.
            File.Delete(OrderFile);
            File.Delete(Dialogs.Folder + "ImprestCE2.xml");
            // Rows are location, item, description, issue unit, an unnamed field and max quantity;
            // for example ITEM1 shows "Bandage 10cm", "BOX" and max 10 on the labels. ITEM9 is not
            // listed under WARD1, which the refusal tests rely on.
            Dialogs.WriteItemList(
                "WARD1|ITEM1|Bandage 10cm|BOX|1|10",
                "WARD1|ITEM2|Gauze swabs|PACK|0|50000",
                "ALL_LHD_ITEMS|ITEM9|Any item nine|EACH|0|0");
            // Paired with `Unload` in `Dispose`; triggers pulled between the two reach the form.
            BLLaserScanner2.Load();
        }

        public void Dispose()
        {
            // Some tests end with the form already closed by F1, an error or `OrderRecords`, so
            // `Close` is only called on a live form.
            if (!TheForm.IsDisposed) TheForm.Close();
            D.Dispose();
            BLLaserScanner2.Unload();
        }

        void Open(string Settings, params Action<Form>[] Answers)
        {
            // With null, no settings file exists and the form runs on its defaults: method 1,
            // which saves the max without asking for a quantity.
            if (Settings != null)
            {
                File.WriteAllText(Dialogs.Folder + "ImprestCE2.xml", "<ImprestCE2><General>" + Settings + "</General></ImprestCE2>");
            }
            // Created before the form, so a dialog raised while the form opens, such as the
            // missing item list error, is still answered.
            D = new Dialogs(Answers);
            TheForm = new FormScanImprest();
            TheForm.Show();
            Dialogs.Pump();
        }

        T Find<T>(string Name) where T : Control
        {
            // Searches nested controls too; indexing `[0]` throws if no control has that name.
            return (T)TheForm.Controls.Find(Name, true)[0];
        }

        /// <summary>Types the text into the box that has focus, then presses the key.</summary>
        void Type(string Text, Keys Key = Keys.Enter)
        {
            Dialogs.Activate(TheForm);
            if (Text != null)
            {
                // Writes the text directly rather than key by key. The caret goes to the end so an
                // edit key acts on the last character: "AB" then F3 leaves "A".
                TheForm.ActiveControl.Text = Text;
                ((TextBox)TheForm.ActiveControl).SelectionStart = Text.Length;
            }
            KeyMapper.SendKey(Key);
            Dialogs.Pump();
        }

        string[] OrderRecords()
        {
            TheForm.Close();
            // Closing the form first lets it finish the file. The form pads fields, for example
            // the item to 20 characters as in the record written by hand below, so each field is
            // trimmed before comparing.
            return File.ReadAllLines(OrderFile).Select(l => string.Join("|", l.Split('|').Select(f => f.Trim()))).ToArray();
        }

        [Fact]
        public void WithoutItemListSaysSoAndCloses()
        {
            // Without the download file there is no item list, so the form reports it and closes
            // itself after the OK.
            File.Delete(Dialogs.Folder + "ImprestCE2_Download.txt");
            Open(null, OK);
            Assert.Equal(new[] { "Error: No Item List Found" }, D.Seen);
            Assert.True(TheForm.IsDisposed);
        }

        [Fact]
        public void LocationTooShortOrNotListedIsRefusedAndGoodOneAsksItem()
        {
            Open(null, OK, OK);
            Type("W");
            Type("WARD9");
            Assert.Equal(new[] { "Error: Location too short", "Error: Invalid Location\r(not on file)" }, D.Seen);
            Assert.Equal("textBoxLocation", TheForm.ActiveControl.Name);
            // A scanned location is handled like a typed one and moves focus on to the item box.
            Device.PullTrigger("WARD1", CodeId.Code128);
            Dialogs.Pump();
            Assert.Equal("textBoxItem", TheForm.ActiveControl.Name);
            Assert.Equal(Color.Turquoise, TheForm.BackColor);
        }

        [Fact]
        public void ItemNotListedForLocationIsRefused()
        {
            Open(null, OK);
            Type("WARD1");
            Type("ITEM9");
            Assert.Equal(new[] { "Error: Invalid Item\r(not found on file for this location)" }, D.Seen);
            Assert.Equal("", Find<TextBox>("textBoxItem").Text);
        }

        [Fact]
        public void AskQtyRequiredRefusesBadQuantitiesThenSavesAGoodOne()
        {
            // Method 2 asks for a quantity. The three OKs answer the three quantity errors, and
            // the record carries 2 in its fourth field.
            Open("<ImprestMethod>2</ImprestMethod>", OK, OK, OK);
            Type("WARD1");
            Type("ITEM1");
            Assert.Equal("Bandage 10cm", Find<Label>("labelDesc").Text);
            Assert.Equal("BOX", Find<Label>("labelIssueUnit").Text);
            Assert.Equal("10", Find<Label>("labelMax").Text);
            Type("abc");
            Type("-1");
            Type("11");
            Assert.Equal(new[] { "Error: Invalid Quantity - it must be an integer value", "Error: Invalid Quantity - it cannot be negative",
                "Error: 11 is an invalid quantity.\rMax Qty = 10\rIssue Unit = BOX" }, D.Seen);
            Assert.Equal("textBoxQuantity", TheForm.ActiveControl.Name);
            Type("4");
            Assert.Equal("Items Scanned 1", Find<Label>("labelRecCount").Text);
            // The sixth field is N because the quantity was typed rather than taken from the max.
            Assert.Equal(new[] { "WARD1|ITEM1|4|2|Y|N|N" }, OrderRecords());
        }

        [Fact]
        public void OverMaxIsAskedWhenAllowedAndAnyValidItemNeedsConfirming()
        {
            // Answers in order: No to the first over-max 15, which keeps focus on quantity; Yes to
            // the second 15; and Yes to going on with ITEM9.
            Open("<ImprestMethod>2</ImprestMethod><AllowMoreThanMax>true</AllowMoreThanMax><AcceptAnyValidItem>true</AcceptAnyValidItem>",
                No, Yes, Yes);
            Type("WARD1");
            Type("ITEM1");
            Type("15");
            Assert.Equal("textBoxQuantity", TheForm.ActiveControl.Name);
            Type("15");
            Type("ITEM9");
            Assert.StartsWith("Question: \rItem ITEM9 is not valid for this location\r\rContinue anyway?", D.Seen[2]);
            Type("3");
            Assert.Equal(new[] { "WARD1|ITEM1|15|2|Y|N|N", "WARD1|ITEM9|3|2|Y|N|N" }, OrderRecords());
        }

        [Fact]
        public void DontAskQtyOrdersTheMaxWithoutAsking()
        {
            Open(null);
            Type("WARD1");
            Device.PullTrigger("ITEM2", CodeId.EAN13);
            Dialogs.Pump();
            Assert.Empty(D.Seen);
            Assert.Equal("textBoxItem", TheForm.ActiveControl.Name);
            Assert.Equal(new[] { "WARD1|ITEM2|50000|1|Y|Y|N" }, OrderRecords());
        }

        [Fact]
        public void AlreadyScannedItemCanChangeQtyOrBeDeleted()
        {
            // Rescanning ITEM1 asks first: Yes changes its quantity to 6. On the next rescan, No
            // leads to the delete question and Yes deletes. The deleted record stays in the file
            // with Y in its last field, and the third scan adds a new max record with no dialog.
            Open(null, Yes, No, Yes);
            Type("WARD1");
            Type("ITEM1");
            Type("ITEM1");
            Assert.Equal("Question: Item ITEM1\ralready scanned\rQty Ordered: 10", D.Seen[0]);
            Type("6");
            Type("ITEM1");
            Assert.Equal("Question: Are you sure you want to delete this item?", D.Seen[2]);
            Type("ITEM1");
            Assert.Equal(3, D.Seen.Count);
            Assert.Equal(new[] { "WARD1|ITEM1|6|1|Y|N|Y", "WARD1|ITEM1|10|1|Y|Y|N" }, OrderRecords());
        }

        [Fact]
        public void DeletingARecordOfTheOtherMethodLeavesTheConfiguredOneForTheNextItem()
        {
            // Pre-existing method-1 record, laid out with the same padded widths the form writes.
            File.WriteAllText(OrderFile, string.Format("{0,20}|{1,20}|{2,7}|1|Y|Y|N\r\n", "WARD1", "ITEM1", 10));
            // No to changing ITEM1's quantity leads to the delete question, which Yes accepts.
            // ITEM2 must then still ask for a quantity under the configured method 2.
            Open("<ImprestMethod>2</ImprestMethod>", No, Yes);
            Type("WARD1");
            Type("ITEM1");
            Type("ITEM2");
            Assert.Equal("textBoxQuantity", TheForm.ActiveControl.Name);
            Type("7");
            Assert.Equal(new[] { "WARD1|ITEM1|10|1|Y|Y|Y", "WARD1|ITEM2|7|2|Y|N|N" }, OrderRecords());
        }

        [Fact]
        public void WithoutValidationDontAskQtySavesMaxWithoutAsking()
        {
            File.Delete(Dialogs.Folder + "ImprestCE2_Download.txt");
            // With validation off and no item list, any codes are taken. The rescan question is
            // cancelled, so the record keeps quantity 0 ("Max") and N in its fifth field.
            Open("<ValidateData2>false</ValidateData2>", Cancel);
            Type("ANYWHERE");
            Type("WHATEVER");
            Assert.Equal("textBoxItem", TheForm.ActiveControl.Name);
            Type("WHATEVER");
            Assert.Equal(new[] { "Question: Item WHATEVER\ralready scanned\rQty Ordered: Max" }, D.Seen);
            Assert.Equal(new[] { "ANYWHERE|WHATEVER|0|1|N|Y|N" }, OrderRecords());
        }

        [Fact]
        public void WithoutValidationAnyCodesAreTakenAndQtyIsAsked()
        {
            File.Delete(Dialogs.Folder + "ImprestCE2_Download.txt");
            Open("<ValidateData2>false</ValidateData2><ImprestMethod>2</ImprestMethod>");
            Type("ANYWHERE");
            Type("WHATEVER");
            Assert.Equal("textBoxQuantity", TheForm.ActiveControl.Name);
            Type("12");
            Assert.Empty(D.Seen);
            Assert.Equal(new[] { "ANYWHERE|WHATEVER|12|2|N|N|N" }, OrderRecords());
        }

        [Fact]
        public void FunctionKeysActAsEscBackspaceAndSpace()
        {
            Open(null);
            Type("WARD1");
            // F3 acts as Backspace and F4 as Space. F1 acts as Esc: from the item box it returns
            // to location, and from location it closes the form.
            Type("AB", Keys.F3);
            Type(null, Keys.F4);
            Assert.Equal("A ", Find<TextBox>("textBoxItem").Text);
            Type(null, Keys.F1);
            Assert.Equal("textBoxLocation", TheForm.ActiveControl.Name);
            Type(null, Keys.F1);
            Assert.True(TheForm.IsDisposed);
        }

        [Fact]
        public void ScansReachTheScreenOnlyWhileLocationOrItemHasFocusAndOnce()
        {
            Open("<ImprestMethod>2</ImprestMethod>", OK);
            Device.PullTrigger("WARD1", CodeId.Code128);
            Dialogs.Pump();
            Device.PullTrigger("ITEM1", CodeId.Code128);
            Dialogs.Pump();
            Assert.Equal("textBoxQuantity", TheForm.ActiveControl.Name);
            // Pulled while the quantity box has focus; the dialog list and the single saved record
            // show it never reached the form.
            Device.PullTrigger("ITEM2", CodeId.Code128);
            Type("2");
            // Two triggers before one pump: ITEM7 gives the invalid-item error, and ITEM1 raises
            // the already-scanned question exactly once.
            Device.PullTrigger("ITEM7", CodeId.Code128);
            Device.PullTrigger("ITEM1", CodeId.Code128);
            Dialogs.Pump();
            Assert.Equal(new[] { "Error: Invalid Item\r(not found on file for this location)", "Question: Item ITEM1\ralready scanned\rQty Ordered: 2" }, D.Seen);
            Assert.Equal(new[] { "WARD1|ITEM1|2|2|Y|N|N" }, OrderRecords());
        }

        [Fact]
        public void SessionThatSavedNothingLeavesNoOrderFile()
        {
            // The location alone is never written, so closing without a saved item leaves no file.
            Open(null);
            Type("WARD1");
            TheForm.Close();
            Assert.False(File.Exists(OrderFile));
        }
    }
}
