using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;

namespace GalveVio
{
	partial class PresetManager
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// The fifty preset slots stand in five columns of ten, each a number and a name label
		/// (the name label's Tag is the preset number); below them the selected preset, its
		/// colour swatches (Tag is the colour), the arrange buttons (Tag is the step: one slot up
		/// or down, one column left or right) and the file buttons, and on top the quick store
		/// and recall of the current preset.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlBackground = new TeltaNexPanel();
			this.lblActivePresetTEXT = new TeltaNexLabel();
			this.pnlPresetQuick = new TeltaNexPanel();
			this.lblPresetSelect = new TeltaNexLabel();
			this.btnPresetStore = new TeltaNexOnOffButton();
			this.btnPresetRecall = new TeltaNexOnOffButton();
			this.lblPresets1_10 = new TeltaNexLabel();
			this.lblPresets11_20 = new TeltaNexLabel();
			this.lblPresets21_30 = new TeltaNexLabel();
			this.lblPresets31_40 = new TeltaNexLabel();
			this.lblPresets41_50 = new TeltaNexLabel();
			this.lblSelectedPresetTEXT = new TeltaNexLabel();
			this.lblSelectedPreset = new TeltaNexLabel();
			this.pnlManagingControls = new TeltaNexPanel();
			this.lblPresetColorTEXT = new TeltaNexLabel();
			this.lblBlue = new Label();
			this.lblDarkGrey = new Label();
			this.lblRed = new Label();
			this.lblGreen = new Label();
			this.lblViolet = new Label();
			this.lblGold = new Label();
			this.lblAqua = new Label();
			this.lblOrange = new Label();
			this.lblSortTEXT = new TeltaNexLabel();
			this.pnlArrangeWheel = new TeltaNexPanel();
			this.btnUp = new TeltaNexMomentaryButton();
			this.btnDown = new TeltaNexMomentaryButton();
			this.btnLeft = new TeltaNexMomentaryButton();
			this.btnRight = new TeltaNexMomentaryButton();
			this.btnSavePreset = new Button();
			this.btnOpenPreset = new Button();
			TeltaNexLabel[] numbers = {
				this.lbl1 = new TeltaNexLabel(), this.lbl2 = new TeltaNexLabel(), this.lbl3 = new TeltaNexLabel(), this.lbl4 = new TeltaNexLabel(), this.lbl5 = new TeltaNexLabel(),
				this.lbl6 = new TeltaNexLabel(), this.lbl7 = new TeltaNexLabel(), this.lbl8 = new TeltaNexLabel(), this.lbl9 = new TeltaNexLabel(), this.lbl10 = new TeltaNexLabel(),
				this.lbl11 = new TeltaNexLabel(), this.lbl12 = new TeltaNexLabel(), this.lbl13 = new TeltaNexLabel(), this.lbl14 = new TeltaNexLabel(), this.lbl15 = new TeltaNexLabel(),
				this.lbl16 = new TeltaNexLabel(), this.lbl17 = new TeltaNexLabel(), this.lbl18 = new TeltaNexLabel(), this.lbl19 = new TeltaNexLabel(), this.lbl20 = new TeltaNexLabel(),
				this.teltaNexLabel25 = new TeltaNexLabel(), this.teltaNexLabel26 = new TeltaNexLabel(), this.teltaNexLabel27 = new TeltaNexLabel(), this.teltaNexLabel28 = new TeltaNexLabel(), this.teltaNexLabel29 = new TeltaNexLabel(),
				this.teltaNexLabel30 = new TeltaNexLabel(), this.teltaNexLabel31 = new TeltaNexLabel(), this.teltaNexLabel32 = new TeltaNexLabel(), this.teltaNexLabel33 = new TeltaNexLabel(), this.teltaNexLabel34 = new TeltaNexLabel(),
				this.teltaNexLabel35 = new TeltaNexLabel(), this.teltaNexLabel36 = new TeltaNexLabel(), this.teltaNexLabel37 = new TeltaNexLabel(), this.teltaNexLabel38 = new TeltaNexLabel(), this.teltaNexLabel39 = new TeltaNexLabel(),
				this.teltaNexLabel40 = new TeltaNexLabel(), this.teltaNexLabel41 = new TeltaNexLabel(), this.teltaNexLabel42 = new TeltaNexLabel(), this.teltaNexLabel43 = new TeltaNexLabel(), this.teltaNexLabel44 = new TeltaNexLabel(),
				this.teltaNexLabel46 = new TeltaNexLabel(), this.teltaNexLabel47 = new TeltaNexLabel(), this.teltaNexLabel48 = new TeltaNexLabel(), this.teltaNexLabel49 = new TeltaNexLabel(), this.teltaNexLabel50 = new TeltaNexLabel(),
				this.teltaNexLabel51 = new TeltaNexLabel(), this.teltaNexLabel52 = new TeltaNexLabel(), this.teltaNexLabel53 = new TeltaNexLabel(), this.teltaNexLabel54 = new TeltaNexLabel(), this.teltaNexLabel55 = new TeltaNexLabel() };
			TeltaNexLabel[] slots = {
				this.lblPreset1 = new TeltaNexLabel(), this.lblPreset2 = new TeltaNexLabel(), this.lblPreset3 = new TeltaNexLabel(), this.lblPreset4 = new TeltaNexLabel(), this.lblPreset5 = new TeltaNexLabel(),
				this.lblPreset6 = new TeltaNexLabel(), this.lblPreset7 = new TeltaNexLabel(), this.lblPreset8 = new TeltaNexLabel(), this.lblPreset9 = new TeltaNexLabel(), this.lblPreset10 = new TeltaNexLabel(),
				this.lblPreset11 = new TeltaNexLabel(), this.lblPreset12 = new TeltaNexLabel(), this.lblPreset13 = new TeltaNexLabel(), this.lblPreset14 = new TeltaNexLabel(), this.lblPreset15 = new TeltaNexLabel(),
				this.lblPreset16 = new TeltaNexLabel(), this.lblPreset17 = new TeltaNexLabel(), this.lblPreset18 = new TeltaNexLabel(), this.lblPreset19 = new TeltaNexLabel(), this.lblPreset20 = new TeltaNexLabel(),
				this.lblPreset21 = new TeltaNexLabel(), this.lblPreset22 = new TeltaNexLabel(), this.lblPreset23 = new TeltaNexLabel(), this.lblPreset24 = new TeltaNexLabel(), this.lblPreset25 = new TeltaNexLabel(),
				this.lblPreset26 = new TeltaNexLabel(), this.lblPreset27 = new TeltaNexLabel(), this.lblPreset28 = new TeltaNexLabel(), this.lblPreset29 = new TeltaNexLabel(), this.lblPreset30 = new TeltaNexLabel(),
				this.lblPreset31 = new TeltaNexLabel(), this.lblPreset32 = new TeltaNexLabel(), this.lblPreset33 = new TeltaNexLabel(), this.lblPreset34 = new TeltaNexLabel(), this.lblPreset35 = new TeltaNexLabel(),
				this.lblPreset36 = new TeltaNexLabel(), this.lblPreset37 = new TeltaNexLabel(), this.lblPreset38 = new TeltaNexLabel(), this.lblPreset39 = new TeltaNexLabel(), this.lblPreset40 = new TeltaNexLabel(),
				this.lblPreset41 = new TeltaNexLabel(), this.lblPreset42 = new TeltaNexLabel(), this.lblPreset43 = new TeltaNexLabel(), this.lblPreset44 = new TeltaNexLabel(), this.lblPreset45 = new TeltaNexLabel(),
				this.lblPreset46 = new TeltaNexLabel(), this.lblPreset47 = new TeltaNexLabel(), this.lblPreset48 = new TeltaNexLabel(), this.lblPreset49 = new TeltaNexLabel(), this.lblPreset50 = new TeltaNexLabel() };
			this.pnlBackground.SuspendLayout();
			this.pnlPresetQuick.SuspendLayout();
			this.pnlManagingControls.SuspendLayout();
			this.pnlArrangeWheel.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlBackground
			// 
			this.pnlBackground.BackColor = Color.FromArgb(40, 40, 40);
			this.pnlBackground.Location = new Point(0, 23);
			this.pnlBackground.Name = "pnlBackground";
			this.pnlBackground.Size = new Size(770, 420);
			SetupTextLabel(this.lblActivePresetTEXT, "lblActivePresetTEXT", "Current Preset:", new Point(10, 10), 100);
			this.pnlBackground.Controls.Add(this.lblActivePresetTEXT);
			// 
			// pnlPresetQuick
			// 
			this.pnlPresetQuick.BackColor = Color.FromArgb(40, 40, 40);
			this.pnlPresetQuick.Location = new Point(115, 6);
			this.pnlPresetQuick.Name = "pnlPresetQuick";
			this.pnlPresetQuick.Size = new Size(400, 28);
			SetupTextLabel(this.lblPresetSelect, "lblPresetSelect", "", new Point(0, 4), 220);
			this.lblPresetSelect.Border3DStyle = Border3DStyle.Sunken;
			SetupButton(this.btnPresetStore, "btnPresetStore", "Store", new Point(230, 2), 75);
			SetupButton(this.btnPresetRecall, "btnPresetRecall", "Recall", new Point(315, 2), 75);
			this.pnlPresetQuick.Controls.Add(this.lblPresetSelect);
			this.pnlPresetQuick.Controls.Add(this.btnPresetStore);
			this.pnlPresetQuick.Controls.Add(this.btnPresetRecall);
			this.pnlBackground.Controls.Add(this.pnlPresetQuick);
			// 
			// columns of preset slots
			// 
			TeltaNexLabel[] headers = { this.lblPresets1_10, this.lblPresets11_20, this.lblPresets21_30, this.lblPresets31_40, this.lblPresets41_50 };
			for (int column = 0; column < headers.Length; column++)
			{
				SetupTextLabel(headers[column], "lblPresets" + (column * 10 + 1) + "_" + (column * 10 + 10),
					"Presets " + (column * 10 + 1) + " - " + (column * 10 + 10), new Point(10 + column * 152, 44), 146);
				this.pnlBackground.Controls.Add(headers[column]);
			}
			for (int i = 0; i < slots.Length; i++)
			{
				Point place = new Point(10 + (i / 10) * 152, 66 + (i % 10) * 24);
				SetupTextLabel(numbers[i], "lblNumber" + (i + 1), (i + 1).ToString(), place, 24);
				this.pnlBackground.Controls.Add(numbers[i]);
				SetupTextLabel(slots[i], "lblPreset" + (i + 1), "", new Point(place.X + 24, place.Y), 120);
				slots[i].Tag = i + 1;
				slots[i].AllowDrop = true;
				slots[i].MouseDown += new MouseEventHandler(this.PresetLabel_MouseDown);
				slots[i].DragEnter += new DragEventHandler(this.PresetLabel_DragEnter);
				this.pnlBackground.Controls.Add(slots[i]);
			}
			// 
			// the selected preset and what can be done with it
			// 
			SetupTextLabel(this.lblSelectedPresetTEXT, "lblSelectedPresetTEXT", "Selected Preset:", new Point(10, 318), 100);
			SetupTextLabel(this.lblSelectedPreset, "lblSelectedPreset", "", new Point(115, 318), 200);
			this.pnlBackground.Controls.Add(this.lblSelectedPresetTEXT);
			this.pnlBackground.Controls.Add(this.lblSelectedPreset);
			this.pnlManagingControls.BackColor = Color.FromArgb(40, 40, 40);
			this.pnlManagingControls.Location = new Point(10, 344);
			this.pnlManagingControls.Name = "pnlManagingControls";
			this.pnlManagingControls.Size = new Size(750, 70);
			SetupTextLabel(this.lblPresetColorTEXT, "lblPresetColorTEXT", "Colour:", new Point(0, 8), 60);
			this.pnlManagingControls.Controls.Add(this.lblPresetColorTEXT);
			Label[] swatches = { this.lblBlue, this.lblDarkGrey, this.lblRed, this.lblGreen, this.lblViolet, this.lblGold, this.lblAqua, this.lblOrange };
			Image[] colors = {
				CrownControlLibrary.Properties.Resources.Square_Blue, CrownControlLibrary.Properties.Resources.Square_DarkGrey,
				CrownControlLibrary.Properties.Resources.Square_Red, CrownControlLibrary.Properties.Resources.Square_Green,
				CrownControlLibrary.Properties.Resources.Square_Violet, CrownControlLibrary.Properties.Resources.Square_Gold,
				CrownControlLibrary.Properties.Resources.Square_Aqua, CrownControlLibrary.Properties.Resources.Square_Orange };
			string[] colorNames = { "lblBlue", "lblDarkGrey", "lblRed", "lblGreen", "lblViolet", "lblGold", "lblAqua", "lblOrange" };
			for (int i = 0; i < swatches.Length; i++)
			{
				swatches[i].Image = colors[i];
				swatches[i].Location = new Point(64 + i * 24, 4);
				swatches[i].Name = colorNames[i];
				swatches[i].Size = new Size(20, 20);
				swatches[i].Tag = (byte)i;
				swatches[i].Click += new System.EventHandler(this.ColorChange_Click);
				this.pnlManagingControls.Controls.Add(swatches[i]);
			}
			SetupTextLabel(this.lblSortTEXT, "lblSortTEXT", "Arrange:", new Point(280, 8), 60);
			this.pnlManagingControls.Controls.Add(this.lblSortTEXT);
			this.pnlArrangeWheel.Location = new Point(340, 0);
			this.pnlArrangeWheel.Name = "pnlArrangeWheel";
			this.pnlArrangeWheel.Size = new Size(120, 66);
			SetupArrangeButton(this.btnUp, "btnUp", "Up", new Point(40, 0), -1);
			SetupArrangeButton(this.btnLeft, "btnLeft", "Left", new Point(0, 22), -10);
			SetupArrangeButton(this.btnRight, "btnRight", "Right", new Point(80, 22), 10);
			SetupArrangeButton(this.btnDown, "btnDown", "Down", new Point(40, 44), 1);
			this.pnlArrangeWheel.Controls.Add(this.btnUp);
			this.pnlArrangeWheel.Controls.Add(this.btnLeft);
			this.pnlArrangeWheel.Controls.Add(this.btnRight);
			this.pnlArrangeWheel.Controls.Add(this.btnDown);
			this.pnlManagingControls.Controls.Add(this.pnlArrangeWheel);
			this.btnSavePreset.Location = new Point(500, 4);
			this.btnSavePreset.Name = "btnSavePreset";
			this.btnSavePreset.Size = new Size(110, 23);
			this.btnSavePreset.Text = "Save to File...";
			this.btnSavePreset.Click += new System.EventHandler(this.SavePreset_Click);
			this.btnOpenPreset.Location = new Point(620, 4);
			this.btnOpenPreset.Name = "btnOpenPreset";
			this.btnOpenPreset.Size = new Size(110, 23);
			this.btnOpenPreset.Text = "Open File...";
			this.btnOpenPreset.Click += new System.EventHandler(this.OpenPreset_Click);
			this.pnlManagingControls.Controls.Add(this.btnSavePreset);
			this.pnlManagingControls.Controls.Add(this.btnOpenPreset);
			this.pnlBackground.Controls.Add(this.pnlManagingControls);
			// 
			// PresetManager
			// 
			this.ClientSize = new Size(770, 443);
			this.Controls.Add(this.pnlBackground);
			this.Name = "PresetManager";
			this.Text = "Preset Manager";
			this.pnlArrangeWheel.ResumeLayout(false);
			this.pnlManagingControls.ResumeLayout(false);
			this.pnlPresetQuick.ResumeLayout(false);
			this.pnlBackground.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// White Tahoma text on the dark background, 20 high.
		/// </summary>
		private static void SetupTextLabel(TeltaNexLabel label, string name, string text, Point location, int width)
		{
			label.BackColor = Color.Transparent;
			label.Font = new Font("Tahoma", 8.25F, FontStyle.Regular);
			label.ForeColor = Color.White;
			label.Location = location;
			label.Name = name;
			label.Size = new Size(width, 20);
			label.StateVariableItems = new StateVariableItem[0];
			label.Text = text;
			label.TextAlign = ContentAlignment.MiddleLeft;
		}

		private static void SetupButton(TeltaNexOnOffButton button, string name, string text, Point location, int width)
		{
			button.Location = location;
			button.Name = name;
			button.OffText = text;
			button.OnText = text;
			button.Size = new Size(width, 22);
			button.StateVariableItems = new StateVariableItem[0];
		}

		private void SetupArrangeButton(TeltaNexMomentaryButton button, string name, string text, Point location, int step)
		{
			SetupButton(button, name, text, location, 40);
			button.Tag = step;
			button.MouseDown += new MouseEventHandler(this.ArrangeButtons_MouseDown);
		}

		#endregion
	}
}
