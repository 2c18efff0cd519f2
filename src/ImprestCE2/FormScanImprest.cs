/*
 * Runs a handheld imprest scanning screen: the user scans or types a location, then items, and
 * sometimes a quantity, and each entry is written to a user record file. Load reads the settings
 * and opens the user file, plus the PLU download file when validation is on. DoFormState is the
 * one place that sets colours, focus, visibility and the enabled controls, and it records
 * CurrentState. Scanner events are marshalled by DoUpdate and sent to ProcessLocation or
 * ProcessItem depending on CurrentState, while Enter in a text box does the same from the
 * keyboard. ProcessItem decides whether to auto-add the item, ask for a quantity, or offer change
 * or delete. ProcessQty then validates the quantity and adds or updates the record.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BLCommon;

namespace ImprestCE2
{
	public class FormScanImprest : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox textBoxItem;
		private System.Windows.Forms.TextBox textBoxQuantity;
		private System.Windows.Forms.Label labelQtyPrompt;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.TextBox textBoxLocation;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelRecCount;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label labellabelIssueUnit;
		private System.Windows.Forms.Label labellabelMax;
		private System.Windows.Forms.Label labelIssueUnit;
		private System.Windows.Forms.Label labelMax;
		private System.Windows.Forms.Label labelDesc;
		private System.Windows.Forms.Label labellabelDesc;
		private System.Windows.Forms.Label labelQtyToOrderVal;
		private System.Windows.Forms.Label labelQtyToOrderLbl;

		/// <summary>
		/// Created only when FValidateData is set. Every read of CurrPLURec is reached only along
		/// validation paths, and it relies on the record left by the last lookup.
		/// </summary>
		private PLUFile ItemPLUFile;
		private UserFile ItemUserFile;
		/// <summary>
		/// Set by every DoFormState call. DoUpdate reads it to route scans, and failed saves pass
		/// it back to DoFormState to redisplay the same step.
		/// </summary>
		private FormStates CurrentState;

		public bool FValidateData;
		public bool FAcceptAnyValidItem;
		public bool FAllowMoreThanMax;
		/// <summary>
		/// Set true by State_AskNewQuantity and false by State_AskQuantity, so ProcessQty updates
		/// an existing record or adds a new one.
		/// </summary>
		public bool FAlreadyScanned;
		public Defines.ImprestMethod FOrigImprestMethod;
		/// <summary>
		/// Starts as FOrigImprestMethod. It can be replaced by an existing record's method while
		/// that item is handled, and it is reset at State_AskItem and State_ItemNotFoundAskItem.
		/// </summary>
		public Defines.ImprestMethod FImprestMethod;


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
			this.textBoxItem = new System.Windows.Forms.TextBox();
			this.textBoxQuantity = new System.Windows.Forms.TextBox();
			this.labelQtyPrompt = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.buttonClose = new System.Windows.Forms.Button();
			this.labelTitle = new System.Windows.Forms.Label();
			this.textBoxLocation = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labelRecCount = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.labellabelIssueUnit = new System.Windows.Forms.Label();
			this.labellabelMax = new System.Windows.Forms.Label();
			this.labelIssueUnit = new System.Windows.Forms.Label();
			this.labelMax = new System.Windows.Forms.Label();
			this.labelDesc = new System.Windows.Forms.Label();
			this.labellabelDesc = new System.Windows.Forms.Label();
			this.labelQtyToOrderVal = new System.Windows.Forms.Label();
			this.labelQtyToOrderLbl = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxItem
			// 
			this.textBoxItem.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.textBoxItem.Location = new System.Drawing.Point(8, 90);
			this.textBoxItem.MaxLength = 20;
			this.textBoxItem.Name = "textBoxItem";
			this.textBoxItem.Size = new System.Drawing.Size(101, 29);
			this.textBoxItem.TabIndex = 1;
			this.textBoxItem.Text = "textBoxItem";
			this.textBoxItem.GotFocus += new System.EventHandler(this.textBoxBarcode_GotFocus);
			this.textBoxItem.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxItem_KeyDown);
			this.textBoxItem.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxItem_KeyPress);
			this.textBoxItem.LostFocus += new System.EventHandler(this.textBoxBarcode_LostFocus);
			// 
			// textBoxQuantity
			// 
			this.textBoxQuantity.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.textBoxQuantity.Location = new System.Drawing.Point(8, 255);
			this.textBoxQuantity.MaxLength = 7;
			this.textBoxQuantity.Name = "textBoxQuantity";
			this.textBoxQuantity.Size = new System.Drawing.Size(73, 29);
			this.textBoxQuantity.TabIndex = 2;
			this.textBoxQuantity.Text = "textBoxQuantity";
			this.textBoxQuantity.GotFocus += new System.EventHandler(this.textBoxQuantity_GotFocus);
			this.textBoxQuantity.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxQty_KeyDown);
			this.textBoxQuantity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxQty_KeyPress);
			// 
			// labelQtyPrompt
			// 
			this.labelQtyPrompt.Location = new System.Drawing.Point(8, 237);
			this.labelQtyPrompt.Name = "labelQtyPrompt";
			this.labelQtyPrompt.Size = new System.Drawing.Size(115, 16);
			this.labelQtyPrompt.Text = "New Qty Required";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Highlight;
			this.panel1.Controls.Add(this.buttonClose);
			this.panel1.Controls.Add(this.labelTitle);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(240, 24);
			// 
			// buttonClose
			// 
			this.buttonClose.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.buttonClose.Location = new System.Drawing.Point(219, 2);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(21, 20);
			this.buttonClose.TabIndex = 1;
			this.buttonClose.TabStop = false;
			this.buttonClose.Text = "X";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
			this.labelTitle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelTitle.Location = new System.Drawing.Point(4, 4);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(201, 16);
			this.labelTitle.Text = "labelTitle";
			// 
			// textBoxLocation
			// 
			this.textBoxLocation.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.textBoxLocation.Location = new System.Drawing.Point(8, 43);
			this.textBoxLocation.MaxLength = 20;
			this.textBoxLocation.Name = "textBoxLocation";
			this.textBoxLocation.Size = new System.Drawing.Size(225, 29);
			this.textBoxLocation.TabIndex = 25;
			this.textBoxLocation.Text = "textBoxLocation12345";
			this.textBoxLocation.GotFocus += new System.EventHandler(this.textBoxLocation_GotFocus);
			this.textBoxLocation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxLocation_KeyDown);
			this.textBoxLocation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxLocation_KeyPress);
			this.textBoxLocation.LostFocus += new System.EventHandler(this.textBoxLocation_LostFocus);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 73);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(46, 15);
			this.label1.Text = "Item";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 26);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(81, 15);
			this.label2.Text = "Location";
			// 
			// labelRecCount
			// 
			this.labelRecCount.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelRecCount.Location = new System.Drawing.Point(137, 28);
			this.labelRecCount.Name = "labelRecCount";
			this.labelRecCount.Size = new System.Drawing.Size(96, 13);
			this.labelRecCount.Text = "labelRecCount";
			this.labelRecCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(151, 300);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(31, 20);
			this.label10.Text = "SPC";
			this.label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(103, 300);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(37, 20);
			this.label9.Text = "BKSP";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(3, 300);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(31, 20);
			this.label8.Text = "ESC";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 286);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(21, 13);
			this.label5.Text = "F1";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(112, 286);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(21, 13);
			this.label7.Text = "F3";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(159, 286);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(21, 13);
			this.label11.Text = "F4";
			// 
			// labellabelIssueUnit
			// 
			this.labellabelIssueUnit.Location = new System.Drawing.Point(8, 214);
			this.labellabelIssueUnit.Name = "labellabelIssueUnit";
			this.labellabelIssueUnit.Size = new System.Drawing.Size(73, 15);
			this.labellabelIssueUnit.Text = "Issue Unit";
			// 
			// labellabelMax
			// 
			this.labellabelMax.Location = new System.Drawing.Point(165, 73);
			this.labellabelMax.Name = "labellabelMax";
			this.labellabelMax.Size = new System.Drawing.Size(60, 15);
			this.labellabelMax.Text = "Max Qty";
			this.labellabelMax.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelIssueUnit
			// 
			this.labelIssueUnit.BackColor = System.Drawing.Color.PaleTurquoise;
			this.labelIssueUnit.Location = new System.Drawing.Point(73, 212);
			this.labelIssueUnit.Name = "labelIssueUnit";
			this.labelIssueUnit.Size = new System.Drawing.Size(160, 19);
			this.labelIssueUnit.Text = "BOX";
			// 
			// labelMax
			// 
			this.labelMax.BackColor = System.Drawing.Color.Thistle;
			this.labelMax.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.labelMax.Location = new System.Drawing.Point(153, 90);
			this.labelMax.Name = "labelMax";
			this.labelMax.Size = new System.Drawing.Size(80, 24);
			this.labelMax.Text = "9999";
			this.labelMax.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelDesc
			// 
			this.labelDesc.BackColor = System.Drawing.Color.PaleTurquoise;
			this.labelDesc.Location = new System.Drawing.Point(8, 141);
			this.labelDesc.Name = "labelDesc";
			this.labelDesc.Size = new System.Drawing.Size(225, 67);
			this.labelDesc.Text = "123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890";
			// 
			// labellabelDesc
			// 
			this.labellabelDesc.Location = new System.Drawing.Point(8, 123);
			this.labellabelDesc.Name = "labellabelDesc";
			this.labellabelDesc.Size = new System.Drawing.Size(81, 15);
			this.labellabelDesc.Text = "Description";
			// 
			// labelQtyToOrderVal
			// 
			this.labelQtyToOrderVal.BackColor = System.Drawing.Color.PaleTurquoise;
			this.labelQtyToOrderVal.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.labelQtyToOrderVal.Location = new System.Drawing.Point(153, 255);
			this.labelQtyToOrderVal.Name = "labelQtyToOrderVal";
			this.labelQtyToOrderVal.Size = new System.Drawing.Size(80, 24);
			this.labelQtyToOrderVal.Text = "9999999";
			this.labelQtyToOrderVal.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// labelQtyToOrderLbl
			// 
			this.labelQtyToOrderLbl.Location = new System.Drawing.Point(138, 237);
			this.labelQtyToOrderLbl.Name = "labelQtyToOrderLbl";
			this.labelQtyToOrderLbl.Size = new System.Drawing.Size(95, 16);
			this.labelQtyToOrderLbl.Text = "Qty To Order";
			this.labelQtyToOrderLbl.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// FormScanImprest
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Plum;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.ControlBox = false;
			this.Controls.Add(this.labelQtyToOrderLbl);
			this.Controls.Add(this.labelQtyToOrderVal);
			this.Controls.Add(this.labellabelDesc);
			this.Controls.Add(this.labelDesc);
			this.Controls.Add(this.labelMax);
			this.Controls.Add(this.labelIssueUnit);
			this.Controls.Add(this.labellabelMax);
			this.Controls.Add(this.labellabelIssueUnit);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.labelRecCount);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxLocation);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.labelQtyPrompt);
			this.Controls.Add(this.textBoxQuantity);
			this.Controls.Add(this.textBoxItem);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormScanImprest";
			this.Load += new System.EventHandler(this.FormScanImprest_Load);
			this.Closed += new System.EventHandler(this.FormScanImprest_Closed);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormScanImprest_KeyPress);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormScanImprest_KeyDown);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		public FormScanImprest()
		{
			InitializeComponent();
		}

		private void FormScanImprest_Load(object sender, System.EventArgs e)
		{
			BLXMLIniFile TheIniFile = new BLXMLIniFile("\\Flashdisk\\BLData\\", "ImprestCE2");
			FValidateData = TheIniFile.GetSetting("General", "ValidateData2", true);
			FAcceptAnyValidItem = TheIniFile.GetSetting("General", "AcceptAnyValidItem", false);
			// The method is stored as an integer setting, default 1, and cast to the enum.
			// DoDisplayByImprestMethod reports a system error for any value other than DontAskQty
			// or AskQtyRequired.
			FOrigImprestMethod = (Defines.ImprestMethod)TheIniFile.GetSetting("General", "ImprestMethod", 1);
			FImprestMethod = FOrigImprestMethod;
			FAllowMoreThanMax = TheIniFile.GetSetting("General", "AllowMoreThanMax", false);

			// The user file has to open before any DoFormState call, because every state reads its
			// RecordCount.
			ItemUserFile = new UserFile("\\Flashdisk\\BLData\\ImprestCE2.txt");
			if (!ItemUserFile.Open())
			{
				Close();
				return;
			}

			// If the PLU file fails to open, the user file that is already open is closed before
			// the form closes.
			if (FValidateData)
			{
				ItemPLUFile = new PLUFile("\\Flashdisk\\BLData\\ImprestCE2_Download.txt");
				if (!ItemPLUFile.Open())
				{
					ItemUserFile.Close();
					Close();
					return;
				}
			}

			// The scanner stays off until the location or item box gets focus. State_AskLocation's
			// Focus call then turns it on through textBoxLocation_GotFocus.
			DeviceSpecific.KeyboardAlphaModeOff();
			DisableScanner();

			// State_FirstStart sets the one-time lengths and visibility before the first prompt.
			DoFormState(FormStates.State_FirstStart);
			DoFormState(FormStates.State_AskLocation);
		}

		private void FormScanImprest_Closed(object sender, System.EventArgs e)
		{
			if (ItemUserFile != null)
			{
				// A session that recorded nothing leaves no user file behind.
				if (ItemUserFile.RecordCount == 0)
				{
					ItemUserFile.Delete();
				}
				ItemUserFile.Close();
			}
			if (ItemPLUFile != null)
			{
				ItemPLUFile.Close();
			}
			DisableScanner();
		}

		private void EnableScanner()
		{
			// Removing the handler before adding it keeps a single subscription, even though every
			// GotFocus on a barcode box calls this method again. Removing a handler that was never
			// added does nothing.
			BLLaserScanner2.Scanned -= new BLLaserScanner2.ScannedEventHandler(BLLaserScanner2_Scanned);
			BLLaserScanner2.Scanned += new BLLaserScanner2.ScannedEventHandler(BLLaserScanner2_Scanned);
			BLLaserScanner2.ScannerEnable();
		}

		private void DisableScanner()
		{
			BLLaserScanner2.ScannerDisable();
			BLLaserScanner2.Scanned -= new BLLaserScanner2.ScannedEventHandler(BLLaserScanner2_Scanned);
		}

		/// <summary>
		/// Plum and thistle mark the location step. DoItemColours switches to turquoise for the
		/// item step, so the user can see which input is expected.
		/// </summary>
		private void DoLocationColours()
		{
			this.BackColor = Color.Plum;
			labelMax.BackColor = Color.Thistle;
			labelDesc.BackColor = Color.Thistle;
			labelIssueUnit.BackColor = Color.Thistle;
			labelQtyToOrderVal.BackColor = Color.Thistle;
		}

		private void DoItemColours()
		{
			this.BackColor = Color.Turquoise;
			labelMax.BackColor = Color.PaleTurquoise;
			labelDesc.BackColor = Color.PaleTurquoise;
			labelIssueUnit.BackColor = Color.PaleTurquoise;
			labelQtyToOrderVal.BackColor = Color.PaleTurquoise;
		}

		private void ClearLocnDetails()
		{
			textBoxLocation.Text = "";
		}

		private void ClearItemDetails()
		{
			textBoxItem.Text = "";
			labelIssueUnit.Text = "";
			labelMax.Text = "";
			labelDesc.Text = "";
			textBoxQuantity.Text = "";
			labelQtyToOrderVal.Text = "";
		}

		/// <summary>
		/// Reads the PLU record found by the last LookupPLULocationItem call and blanks both
		/// quantity fields.
		/// </summary>
		private void DisplayItemDetails()
		{
			labelIssueUnit.Text = ItemPLUFile.CurrPLURec.UoM;
			labelMax.Text = ItemPLUFile.CurrPLURec.MaxQty.ToString();
			labelDesc.Text = ItemPLUFile.CurrPLURec.Description;
			textBoxQuantity.Text = "";
			labelQtyToOrderVal.Text = "";
		}

		private void DisplayCurrentItemQuantities()
		{
			textBoxQuantity.Text = ItemUserFile.CurrUserRec.Quantity.ToString();
			labelQtyToOrderVal.Text = ItemUserFile.CurrUserRec.Quantity.ToString();
		}

		private void DisplayQuantityToOrder(int QtyToOrder)
		{
			labelQtyToOrderVal.Text = QtyToOrder.ToString();
		}

		private void DoQtyLabelTitle(bool OrigQtyPrompt)
		{
			labelQtyPrompt.Text = OrigQtyPrompt ? "Qty Required" : "New Qty Required";
		}

		/// <summary>
		/// FImprestMethod chooses the title and whether the quantity prompt and box are shown. Some
		/// states force the box visible afterwards.
		/// </summary>
		private void DoDisplayByImprestMethod()
		{
			switch (FImprestMethod)
			{
			case Defines.ImprestMethod.DontAskQty:
				labelTitle.Text = "Imprest Scan";			
				textBoxQuantity.Visible = false;
				labelQtyPrompt.Visible = false;
				break;
			case Defines.ImprestMethod.AskQtyRequired:
				labelTitle.Text = "Imprest Scan - Qty Required";			
				textBoxQuantity.Visible = true;
				labelQtyPrompt.Visible = true;
				break;
			default:
				MessageBox.Show("System Error - Invalid ImprestMethod in DoDisplayByImprestMethod", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				break;
			}
		}

		/// <summary>
		/// The maximum, description, issue unit and order fields all come from the PLU file, so
		/// they are hidden when validation is off.
		/// </summary>
		private void DoDisplayByValidation()
		{
			labelMax.Visible = FValidateData;
			labellabelMax.Visible = FValidateData;
			labelDesc.Visible = FValidateData;
			labellabelDesc.Visible = FValidateData;
			labelIssueUnit.Visible = FValidateData;
			labellabelIssueUnit.Visible = FValidateData;
			labelQtyToOrderLbl.Visible = FValidateData;
			labelQtyToOrderVal.Visible = FValidateData;
		}

		private void DoFormState(FormStates State)
		{
			CurrentState = State;
			// Refreshed on every state change, so deletions and additions show at once.
			labelRecCount.Text = "Items Scanned " + ItemUserFile.RecordCount.ToString();
			switch (State)
			{
			case FormStates.State_FirstStart:
				textBoxLocation.MaxLength = 20;
				textBoxItem.MaxLength = 20;
				DoQtyLabelTitle(true);
				DoDisplayByImprestMethod();
				DoDisplayByValidation();
			break;
			case FormStates.State_AskLocation:
				DoLocationColours();
				ClearLocnDetails();
				ClearItemDetails();
				textBoxLocation.Enabled = true;
				textBoxLocation.Focus();
				textBoxItem.Enabled = false;
				textBoxQuantity.Enabled = false;
			break;
			case FormStates.State_AskItem:
				// Drops any method taken from the previous item's existing record.
				FImprestMethod = FOrigImprestMethod;
				DoItemColours();
				DoQtyLabelTitle(true);
				DoDisplayByImprestMethod();
				DoDisplayByValidation();
				textBoxItem.Text = "";
				textBoxItem.Enabled = true;
				textBoxItem.Focus();
				textBoxLocation.Enabled = false;
				textBoxQuantity.Enabled = false;
				if (FImprestMethod == Defines.ImprestMethod.DontAskQty)	// if the Imprest method was switched to dont ask qty for the last item
				{	// hide the qty box until it is needed
					labelQtyPrompt.Visible = false;
					textBoxQuantity.Visible = false;
				}
				break;
			case FormStates.State_DisplayItem:
				// State_DisplayItem and State_DisplayQuantities only refill labels. ProcessItem
				// enters them as intermediate steps without moving focus.
				DisplayItemDetails();
				break;
			case FormStates.State_DisplayQuantities:
				DisplayCurrentItemQuantities();
				break;
			case FormStates.State_ItemNotFoundAskItem:
				// A deleted record's method must not carry over to the next item either.
				FImprestMethod = FOrigImprestMethod;
				DoQtyLabelTitle(true);
				DoDisplayByImprestMethod();
				DoDisplayByValidation();
				ClearItemDetails();
				textBoxItem.Enabled = true;
				textBoxItem.Focus();
				textBoxLocation.Enabled = false;
				textBoxQuantity.Enabled = false;
				break;
			case FormStates.State_AskQuantity:
				DoQtyLabelTitle(true);
				DoDisplayByImprestMethod();
				DoDisplayByValidation();
				textBoxQuantity.Text = "";
				// Forced visible after DoDisplayByImprestMethod, because the "not valid for this
				// location" path asks for a quantity even under DontAskQty.
				textBoxQuantity.Visible = true;
				textBoxQuantity.Enabled = true;
				textBoxQuantity.Focus();
				textBoxLocation.Enabled = false;
				textBoxItem.Enabled = false;
				FAlreadyScanned = false;
				break;
			case FormStates.State_AskNewQuantity:
				DoQtyLabelTitle(false);
				DoDisplayByImprestMethod();
				DoDisplayByValidation();
				// Prefills the stored quantity and selects it, so typing replaces the old value.
				DisplayCurrentItemQuantities();
				labelQtyPrompt.Visible = true;
				textBoxQuantity.Visible = true;
				textBoxQuantity.Enabled = true;
				textBoxQuantity.Focus();
				textBoxQuantity.SelectAll();
				textBoxLocation.Enabled = false;
				textBoxItem.Enabled = false;
				FAlreadyScanned = true;
				break;
			}
		}

		private void ProcessLocation(string locnstr, string symbology)
		{
			// The text box is the source that ProcessItem, AddUserRecord and UpdateUserRecord
			// later read the location from, so it is filled even for scanned input.
			textBoxLocation.Text = locnstr;
			if (FValidateData)
			{
				// With validation, a location must pass the 2–20 length check and be found in the
				// PLU file. Without validation only the length is checked. Any failure returns to
				// State_AskLocation, which clears the entry.
				if (ValidateLocation(textBoxLocation.Text))
				{
					if (LookupPLULocation(locnstr, symbology))
					{
						DoFormState(FormStates.State_AskItem);
					}
					else
					{
						DoFormState(FormStates.State_AskLocation);
					}
				}
				else
				{
					DoFormState(FormStates.State_AskLocation);
				}
			}
			else
			{
				if (ValidateLocation(textBoxLocation.Text))
				{
					DoFormState(FormStates.State_AskItem);
				}
				else
				{
					DoFormState(FormStates.State_AskLocation);
				}
			}
		}

		private bool ItemIsValidButNotInThisLocation()
		{
			// True after LookupPLULocationItem has used its fallback search, because CurrPLURec
			// then holds the fallback location code rather than the scanned one.
			return (ItemPLUFile.CurrPLURec.LocnCode.Trim() == "ALL_LHD_ITEMS");
		}

		private void ProcessItem(string itemstr, string symbology)
		{
			textBoxItem.Text = itemstr;
			if (FValidateData)
			{
				if (ValidateItemCode(textBoxItem.Text))
				{
					if (LookupPLULocationItem(textBoxLocation.Text, textBoxItem.Text, symbology))
					{
						DoFormState(FormStates.State_DisplayItem);
						if (ItemUserFile.SeqSearch(textBoxLocation.Text, textBoxItem.Text))
						{
							// The existing record's method is adopted so the display and any later
							// UpdateUserRecord keep it.
							FImprestMethod = ItemUserFile.CurrUserRec.ImpMethod;
							DoFormState(FormStates.State_DisplayQuantities);
							string TheQtyStr = ItemUserFile.CurrUserRec.Quantity.ToString();
							textBoxQuantity.Enabled = true;
							textBoxQuantity.Focus();
							// The branches below treat Yes as change quantity, No as delete, and
							// any other result as cancel.
							FormMessageDlg MsgDlg = new FormMessageDlg("Question", "Question.wav", "Item " + textBoxItem.Text + "\ralready scanned\rQty Ordered: " + TheQtyStr, 3, "Change Qty", "Delete", "Cancel");
							DialogResult Res = MsgDlg.ShowDialog();
							MsgDlg.Dispose();
							if (Res == DialogResult.Yes)
							{
								DoFormState(FormStates.State_AskNewQuantity);
							}
							else if (Res == DialogResult.No)
							{
								if (MessageBox.Show("Are you sure you want to delete this item?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
								{
									// Deletion only sets the flag and rewrites the record through
									// UpdateRecord.
									ItemUserFile.CurrUserRec.Deleted = true;									
									ItemUserFile.UpdateRecord();
									DoFormState(FormStates.State_ItemNotFoundAskItem);
								}
								else
								{									
									DoFormState(FormStates.State_AskItem);
								}
							}
							else
							{
								DoFormState(FormStates.State_AskItem);
							}
						}
						else
						{
							// Under DontAskQty, an item listed for this location is saved at once
							// with its maximum as an auto-max record. For example, MaxQty 12 saves
							// quantity 12 with AutoMaxQty true, then the form returns for the next
							// item.
							if (FImprestMethod == Defines.ImprestMethod.DontAskQty && !ItemIsValidButNotInThisLocation())
							{
								DisplayQuantityToOrder(ItemPLUFile.CurrPLURec.MaxQty);
								if (!AddUserRecord(ItemPLUFile.CurrPLURec.MaxQty, true))
								{
									// CurrentState is State_DisplayItem here, so a failed save
									// re-shows the item details and leaves the item box active.
									DoFormState(CurrentState);
								}
								else
								{
									DoFormState(FormStates.State_AskItem);
								}
							}
							else if (ItemIsValidButNotInThisLocation())
							{
								// The item was found only through the fallback, so the user must
								// confirm, and a quantity is always asked for.
								string TheStr = "\rItem " + textBoxItem.Text + " is not valid for this location\r\rContinue anyway?";
								if (FImprestMethod == Defines.ImprestMethod.DontAskQty)
								{
									TheStr += "\r\r(You will have to enter a quantity)";
								}
								FormQuestion TheDlg = new FormQuestion(TheStr);
								DialogResult DoAdd = TheDlg.ShowDialog();
								TheDlg.Dispose();
								if (DoAdd == DialogResult.Yes)
								{
									DoFormState(FormStates.State_AskQuantity);
								}
								else
								{
									DoFormState(FormStates.State_AskItem);
								}
							}							
							else
							{
								// Reached under AskQtyRequired for an item that is listed at this
								// location.
								DoFormState(FormStates.State_AskQuantity);
							}
						}
					}
					else
					{
						DoFormState(FormStates.State_ItemNotFoundAskItem);
					}
				}
				else
				{
					DoFormState(FormStates.State_ItemNotFoundAskItem);
				}
			}
			else
			{
				// With no PLU file, only the length is checked, and the user file alone decides
				// whether the item is new.
				if (ValidateItemCode(textBoxItem.Text))
				{
					if (ItemUserFile.SeqSearch(textBoxLocation.Text, textBoxItem.Text))
					{
						DoFormState(FormStates.State_DisplayQuantities);
						string TheQtyStr;
						// Records saved by the DontAskQty branch below have AutoMaxQty set and
						// quantity 0, so they are shown as Max.
						if (ItemUserFile.CurrUserRec.AutoMaxQty && ItemUserFile.CurrUserRec.Quantity == 0)
						{
							TheQtyStr = "Max";
						}
						else
						{
							TheQtyStr = ItemUserFile.CurrUserRec.Quantity.ToString();
						}
						textBoxQuantity.Enabled = true;
						textBoxQuantity.Focus();
						FormMessageDlg MsgDlg = new FormMessageDlg("Question", "Question.wav", "Item " + textBoxItem.Text + "\ralready scanned\rQty Ordered: " + TheQtyStr, 3, "Change Qty", "Delete", "Cancel");
						DialogResult Res = MsgDlg.ShowDialog();
						MsgDlg.Dispose();
						if (Res == DialogResult.Yes)
						{
							DoFormState(FormStates.State_AskNewQuantity);
						}
						else if (Res == DialogResult.No)
						{
							if (MessageBox.Show("Are you sure you want to delete this item?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
							{
								ItemUserFile.CurrUserRec.Deleted = true;								
								ItemUserFile.UpdateRecord();
								DoFormState(FormStates.State_ItemNotFoundAskItem);
							}
							else
							{								
								DoFormState(FormStates.State_AskItem);
							}
						}
						else
						{
							DoFormState(FormStates.State_AskItem);
						}
					}
					else if (FImprestMethod == Defines.ImprestMethod.DontAskQty)
					{
						// No maximum is known, so the record is saved as auto maximum with
						// quantity 0 and shown as Max.
						if (!AddUserRecord(0, true))
						{
							// CurrentState is the step the entry arrived in, normally
							// State_AskItem, so the user is prompted for the item again.
							DoFormState(CurrentState);
						}
						else
						{
							DoFormState(FormStates.State_AskItem);
						}
					}
					else
					{
						DoFormState(FormStates.State_AskQuantity);
					}
				}
				else
				{
					DoFormState(FormStates.State_ItemNotFoundAskItem);
				}
			}
		}

		private void ProcessQty()
		{
			int QtyToOrder;
			// On failure, re-entering CurrentState either clears the box (State_AskQuantity) or
			// refills the stored quantity (State_AskNewQuantity).
			if (ValidateQty(textBoxQuantity.Text, out QtyToOrder))
			{
				if (FAlreadyScanned)
				{
					if (!UpdateUserRecord(QtyToOrder, false))
					{
						DoFormState(CurrentState);
					}
					else
					{
						DoFormState(FormStates.State_AskItem);
					}
				}
				else
				{
					if (!AddUserRecord(QtyToOrder, false))
					{
						DoFormState(CurrentState);
					}
					else
					{
						DoFormState(FormStates.State_AskItem);
					}
				}
			}
			else
			{
				DoFormState(CurrentState);
			}
		}

		private void textBoxBarcode_GotFocus(object sender, System.EventArgs e)
		{
			DeviceSpecific.KeyboardAlphaModeOff();
			// The scanner is live only while the location or item box has focus. Losing focus
			// turns it off again.
			EnableScanner();
		}

		private void textBoxBarcode_LostFocus(object sender, System.EventArgs e)
		{
			DisableScanner();
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void textBoxLocation_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// The Enter character is suppressed here. The KeyDown handler does the actual
			// processing.
			if (e.KeyChar==13)
			{
				e.Handled = true;	// ignore <enter>
			}
		}

		private void textBoxItem_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar==13)
			{
				e.Handled = true;	// ignore <enter> 
			}
		}

		private void textBoxQty_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar==13)
			{
				e.Handled = true;	// ignore <enter> 
			}
		}

		private void textBoxLocation_GotFocus(object sender, System.EventArgs e)
		{
			DeviceSpecific.KeyboardAlphaModeOff();
			EnableScanner();
		}

		private void textBoxLocation_LostFocus(object sender, System.EventArgs e)
		{
			DisableScanner();
		}

		private void textBoxQuantity_GotFocus(object sender, System.EventArgs e)
		{
			DeviceSpecific.KeyboardAlphaModeOff();
			// imprest qty entered with the scanner keypad, so we have to disable the laserscanner
			DisableScanner();
		}

		/// <summary>
		/// Accepts 2–20 characters, matching the box's MaxLength. For example, "A" is rejected as
		/// too short.
		/// </summary>
		private bool ValidateLocation(string LocStr)
		{
			if (LocStr.Length>20)
			{
				MessageBox.Show("Location too long", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}
			else if (LocStr.Length<2)
			{
				MessageBox.Show("Location too short", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Accepts 1–20 characters.
		/// </summary>
		private bool ValidateItemCode(string ItemStr)
		{
			if (ItemStr.Length>20)
			{
				MessageBox.Show("Item Code too long", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}
			else if (ItemStr.Length<1)
			{
				MessageBox.Show("Item Code too short", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks the value in order: it must parse as an integer, it must not be negative, and,
		/// only with validation, it is compared with MaxQty. For example, with MaxQty 10 an entry
		/// of 12 asks for confirmation when FAllowMoreThanMax is set and is rejected otherwise.
		/// "abc" fails the parse and "-1" fails the sign check. Without validation there is no
		/// upper limit.
		/// </summary>
		private bool ValidateQty(string QtyStr, out int QtyToOrd)
		{
			QtyToOrd = 0;
			int QtyToOrder;
			try
			{
				QtyToOrder = int.Parse(textBoxQuantity.Text);
			}
			catch
			{
				DeviceSpecific.BadBeep();
				MessageBox.Show("Invalid Quantity - it must be an integer value", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}
			if (QtyToOrder<0)
			{
				DeviceSpecific.BadBeep();
				MessageBox.Show("Invalid Quantity - it cannot be negative", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}
			if (FValidateData)
			{
				if (FAllowMoreThanMax)
				{
					if (QtyToOrder>ItemPLUFile.CurrPLURec.MaxQty)
					{
						DeviceSpecific.BadBeep();
						if (MessageBox.Show("Qty ordered (" + QtyToOrder.ToString() + ") is \rmore than the Max (" + ItemPLUFile.CurrPLURec.MaxQty.ToString() + ")\r\rContinue?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
						{
							return false;
						}
					}
				}
				else
				{
					if (QtyToOrder>ItemPLUFile.CurrPLURec.MaxQty)
					{
						MessageBox.Show(QtyToOrder.ToString() + " is an invalid quantity.\rMax Qty = " + ItemPLUFile.CurrPLURec.MaxQty.ToString() + "\rIssue Unit = " + ItemPLUFile.CurrPLURec.UoM, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						return false;
					}
				}
			}
			// Only a quantity that passes every check reaches the out value and the Qty To Order
			// label.
			QtyToOrd = QtyToOrder;
			DisplayQuantityToOrder(QtyToOrder);
			return true;
		}

		private void textBoxLocation_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Esc at the location step closes the whole form.
			if (e.KeyCode==Keys.Escape)
			{
				Close();
			}
			else if (e.KeyCode==Keys.Enter && textBoxLocation.Text.Length!=0)
			{
				// Typed input has no symbology, so "Unknown" is passed.
				ProcessLocation(textBoxLocation.Text, "Unknown");
			}
		}

		private bool LookupPLULocation(string locationstr, string symbology)
		{
			// The result decides ProcessLocation's next state. An error is shown only when the
			// location is not found.
			bool Found = ItemPLUFile.BinSearchForLocation(locationstr);
			if (!Found)
			{
				MessageBox.Show("Invalid Location\r(not on file)", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
			return Found;
		}

		private bool LookupPLULocationItem(string locationstr, string itemcodestr, string symbology)
		{
			bool ItemValidForLoc = ItemPLUFile.BinSearchForLocationItem(locationstr, itemcodestr);
			if (!ItemValidForLoc)
			{
				// With FAcceptAnyValidItem off, the item must be listed for the scanned location.
				// With it on, an item found under the fallback code is accepted, and
				// ItemIsValidButNotInThisLocation later detects this from CurrPLURec.
				if (!FAcceptAnyValidItem)
				{
					MessageBox.Show("Invalid Item\r(not found on file for this location)", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return false;
				}
				else 
				{
					bool ItemValidForAny = ItemPLUFile.BinSearchForLocationItem("ALL_LHD_ITEMS", itemcodestr);
					if (ItemValidForAny)
					{
						return true;
					}
					else
					{
						MessageBox.Show("Invalid Item\r(not found on file)", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						return false;
					}
					
				}
			}
			return true;
		}

		private void textBoxItem_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode==Keys.Escape)
			{
				// Esc at the item step returns to the location prompt, which clears both the
				// location and the item details.
				DoFormState(FormStates.State_AskLocation);
			}
			else if (e.KeyCode==Keys.Enter && textBoxItem.Text.Length!=0)
			{
				ProcessItem(textBoxItem.Text, "Unknown");
			}
		}

		private bool AddUserRecord(int QtyToOrder, bool AutoMaxQty)
		{
			if (FValidateData)
			{
				// With validation, the current PLU record must match the entered item and either
				// the entered location or the fallback code before anything is written.
				if (ItemPLUFile.CurrPLURec.ItemCode.Trim() != textBoxItem.Text || (ItemPLUFile.CurrPLURec.LocnCode.Trim() != textBoxLocation.Text && ItemPLUFile.CurrPLURec.LocnCode.Trim() != "ALL_LHD_ITEMS"))
				{
					MessageBox.Show("Incorrect PLU Record in AddUserRecord", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					return false;
				}
			}
			return ItemUserFile.CreateNewRecord(textBoxLocation.Text, textBoxItem.Text, QtyToOrder, FImprestMethod, FValidateData, AutoMaxQty);
		}

		private bool UpdateUserRecord(int QtyToOrder, bool AutoMaxQty)
		{
			if (FValidateData)
			{
				if (ItemPLUFile.CurrPLURec.ItemCode.Trim() != textBoxItem.Text || (ItemPLUFile.CurrPLURec.LocnCode.Trim() != textBoxLocation.Text && ItemPLUFile.CurrPLURec.LocnCode.Trim() != "ALL_LHD_ITEMS"))
				{
					MessageBox.Show("Incorrect PLU Record in UpdateUserRecord", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					return false;
				}
			}
			// UpdateCurrentRecord writes to the record found by SeqSearch, so that record must
			// still match the entered location and item.
			if (textBoxLocation.Text != ItemUserFile.CurrUserRec.Location.Trim() || textBoxItem.Text != ItemUserFile.CurrUserRec.ItemCode.Trim())
			{
				MessageBox.Show("Incorrect User Record in UpdateUserRecord", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}
			return ItemUserFile.UpdateCurrentRecord(QtyToOrder, FImprestMethod, FValidateData, AutoMaxQty);
		}

		private void textBoxQty_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode==Keys.Escape)
			{
				// Esc abandons the quantity without saving and returns to the item prompt.
				DoFormState(FormStates.State_AskItem);
			}
			else if (e.KeyCode==Keys.Enter && textBoxQuantity.Text.Length!=0)
			{
				ProcessQty();
			}
		}

		private void FormScanImprest_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is set, so every key reaches KeyMapper before the focused control sees
			// it.
			KeyMapper.CheckAndChangeKey(e.KeyCode);
		}

		private void FormScanImprest_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar==13)
			{
				// With KeyPreview, this swallows the Enter character for every control on the
				// form.
				e.Handled = true;	// ignore <enter>
			}
			if (e.KeyChar==27)
			{
				e.Handled = true;	// ignore <esc> so it isn't seen on NT
			}
		}

		private delegate void UpdateDelegate(string TheBarcode, string TheSymbology);

		/// <summary>
		/// This handler is subscribed only while the location or item box has focus.
		/// </summary>
		private void BLLaserScanner2_Scanned(string BarcodeStr, string Symbology)
		{
			DoUpdate(BarcodeStr, Symbology);
		}

		private void DoUpdate(string TheBarcode, string TheSymbology)
		{
			// Scanner events may arrive off the UI thread. DoUpdate re-invokes itself on the UI
			// thread before touching any controls.
			if (InvokeRequired)
			{
				UpdateDelegate TheUpdateDeleg = new UpdateDelegate(DoUpdate);
				Invoke(TheUpdateDeleg, new object[] {TheBarcode, TheSymbology});
				return;
			}
			// Every state other than State_AskLocation sends the barcode to ProcessItem.
			if (CurrentState == FormStates.State_AskLocation)
			{
				ProcessLocation(TheBarcode, TheSymbology);
			}
			else
			{
				ProcessItem(TheBarcode, TheSymbology);
			}
		}

		/// <summary>
		/// These are the steps DoFormState switches between. The form stores the current step in
		/// CurrentState, and DoUpdate routes scans by it.
		/// </summary>
		private enum FormStates
		{
			State_FirstStart,
			State_AskLocation,
			State_AskItem,
			State_DisplayItem,
			State_DisplayQuantities,
			State_ItemNotFoundAskItem,
			State_AskQuantity,
			State_AskNewQuantity
		};

	}
}
