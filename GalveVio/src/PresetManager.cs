/*
 * Shows the presets of a BradeLin node as up to fifty labels on a background panel, highlights one
 * selected preset, lets the user recolor it, and wires the Store and Recall buttons. The
 * constructor builds the presets array from the node's name ID, data ID and color lists, paints
 * every label, then selects the preset named by the node's last preset state variable.
 * InitializeChangeHandlers subscribes to the last preset, valid flag, per-preset name and color
 * state variables, and UnInitializeChangeHandlers removes the same subscriptions. The change
 * handlers and ColorChange_Click keep the presets array, the labels and the node's color array in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.AccessControl;

namespace GalveVio
{
	public partial class PresetManager : MelroTo
	{
		/// <summary>
		/// Set only when the constructor receives a BradeLin. Every ID lookup and CrownUtilsPresets
		/// call in this class goes through it.
		/// </summary>
		private BradeLin mNode;

		/// <summary>
		/// One-based preset number shown in lblPresetSelect. The store and recall helpers get it by
		/// ref, so they may change it. It stays 0 until LastPresetSVChanged assigns it.
		/// </summary>
		private ushort currentPresetNr;
		/// <summary>
		/// Zero-based index into presets of the highlighted label. It starts at 0, so the first
		/// SelectAPreset call resets entry 0 to the regular font.
		/// </summary>
		private ushort selectedPresetIndex;
		/// <summary>
		/// One entry per node name ID, in the node's order. SetLabelColor and PresetNameSVChanged
		/// index it as preset number minus one, so entry i is expected to hold preset number i + 1.
		/// </summary>
		private PresetObjects[] presets;
		/// <summary>
		/// Storage object whose state variables supply preset names, the last preset, the valid
		/// flag and the color array.
		/// </summary>
		private TELTANEX.VALRIBEX.Storage.Object presetObject;

		private string dragTargetNr;
		private DragLabel dragLabel;
		private System.Drawing.Point dragStartPoint;

		/// <summary>
		/// Groups the eight color swatch labels so SetupColorPicker can mark the swatch for a given
		/// color byte.
		/// </summary>
		private CrownControlLibrary.PresetColorLabels presetLabels;

		#region Form controls

		private System.ComponentModel.IContainer components;
		private TeltaNexPanel pnlBackground;
		private TeltaNexLabel lblActivePresetTEXT;
		private TeltaNexLabel lbl7;
		private TeltaNexLabel lbl6;
		private TeltaNexLabel lbl5;
		private TeltaNexLabel lbl4;
		private TeltaNexLabel lbl3;
		private TeltaNexLabel lbl2;
		private TeltaNexLabel lbl1;
		private TeltaNexLabel lbl10;
		private TeltaNexLabel lbl9;
		private TeltaNexLabel lbl8;
		private TeltaNexLabel lblPresets1_10;
		private TeltaNexLabel lbl20;
		private TeltaNexLabel lbl19;
		private TeltaNexLabel lbl18;
		private TeltaNexLabel lbl17;
		private TeltaNexLabel lbl16;
		private TeltaNexLabel lbl15;
		private TeltaNexLabel lbl14;
		private TeltaNexLabel lbl13;
		private TeltaNexLabel lbl12;
		private TeltaNexLabel lbl11;
		private TeltaNexLabel lblPresets11_20;
		private TeltaNexLabel lblPresets41_50;
		private TeltaNexLabel teltaNexLabel46;
		private TeltaNexLabel teltaNexLabel47;
		private TeltaNexLabel teltaNexLabel48;
		private TeltaNexLabel teltaNexLabel49;
		private TeltaNexLabel teltaNexLabel50;
		private TeltaNexLabel teltaNexLabel51;
		private TeltaNexLabel teltaNexLabel52;
		private TeltaNexLabel teltaNexLabel53;
		private TeltaNexLabel teltaNexLabel54;
		private TeltaNexLabel teltaNexLabel55;
		private TeltaNexLabel lblPresets31_40;
		private TeltaNexLabel lblPresets21_30;
		private TeltaNexLabel teltaNexLabel25;
		private TeltaNexLabel teltaNexLabel26;
		private TeltaNexLabel teltaNexLabel27;
		private TeltaNexLabel teltaNexLabel28;
		private TeltaNexLabel teltaNexLabel29;
		private TeltaNexLabel teltaNexLabel30;
		private TeltaNexLabel teltaNexLabel31;
		private TeltaNexLabel teltaNexLabel32;
		private TeltaNexLabel teltaNexLabel33;
		private TeltaNexLabel teltaNexLabel34;
		private TeltaNexLabel teltaNexLabel35;
		private TeltaNexLabel teltaNexLabel36;
		private TeltaNexLabel teltaNexLabel37;
		private TeltaNexLabel teltaNexLabel38;
		private TeltaNexLabel teltaNexLabel39;
		private TeltaNexLabel teltaNexLabel40;
		private TeltaNexLabel teltaNexLabel41;
		private TeltaNexLabel teltaNexLabel42;
		private TeltaNexLabel teltaNexLabel43;
		private TeltaNexLabel teltaNexLabel44;
		private TeltaNexLabel lblSortTEXT;
		private TeltaNexMomentaryButton btnRight;
		private TeltaNexMomentaryButton btnLeft;
		private TeltaNexPanel pnlArrangeWheel;
		private TeltaNexMomentaryButton btnUp;
		private TeltaNexMomentaryButton btnDown;
		private TeltaNexLabel lblPresetColorTEXT;
		private System.Windows.Forms.Button btnGold;
		private TeltaNexLabel lblPreset41;
		private TeltaNexLabel lblPreset42;
		private TeltaNexLabel lblPreset43;
		private TeltaNexLabel lblPreset44;
		private TeltaNexLabel lblPreset45;
		private TeltaNexLabel lblPreset46;
		private TeltaNexLabel lblPreset47;
		private TeltaNexLabel lblPreset48;
		private TeltaNexLabel lblPreset49;
		private TeltaNexLabel lblPreset50;
		private TeltaNexLabel lblPreset31;
		private TeltaNexLabel lblPreset32;
		private TeltaNexLabel lblPreset33;
		private TeltaNexLabel lblPreset34;
		private TeltaNexLabel lblPreset35;
		private TeltaNexLabel lblPreset36;
		private TeltaNexLabel lblPreset37;
		private TeltaNexLabel lblPreset38;
		private TeltaNexLabel lblPreset39;
		private TeltaNexLabel lblPreset40;
		private TeltaNexLabel lblPreset21;
		private TeltaNexLabel lblPreset22;
		private TeltaNexLabel lblPreset23;
		private TeltaNexLabel lblPreset24;
		private TeltaNexLabel lblPreset25;
		private TeltaNexLabel lblPreset26;
		private TeltaNexLabel lblPreset27;
		private TeltaNexLabel lblPreset28;
		private TeltaNexLabel lblPreset29;
		private TeltaNexLabel lblPreset30;
		private TeltaNexLabel lblPreset1;
		private TeltaNexLabel lblPreset2;
		private TeltaNexLabel lblPreset3;
		private TeltaNexLabel lblPreset4;
		private TeltaNexLabel lblPreset5;
		private TeltaNexLabel lblPreset6;
		private TeltaNexLabel lblPreset7;
		private TeltaNexLabel lblPreset8;
		private TeltaNexLabel lblPreset9;
		private TeltaNexLabel lblPreset10;
		private TeltaNexLabel lblPreset11;
		private TeltaNexLabel lblPreset12;
		private TeltaNexLabel lblPreset13;
		private TeltaNexLabel lblPreset14;
		private TeltaNexLabel lblPreset15;
		private TeltaNexLabel lblPreset16;
		private TeltaNexLabel lblPreset17;
		private TeltaNexLabel lblPreset18;
		private TeltaNexLabel lblPreset19;
		private TeltaNexLabel lblPreset20;
		private TeltaNexLabel lblSelectedPresetTEXT;
		private TeltaNexLabel lblSelectedPreset;
		private System.Windows.Forms.Label lblBlue;
		private System.Windows.Forms.Label lblOrange;
		private System.Windows.Forms.Label lblAqua;
		private System.Windows.Forms.Label lblGold;
		private System.Windows.Forms.Label lblViolet;
		private System.Windows.Forms.Label lblGreen;
		private System.Windows.Forms.Label lblRed;
		private System.Windows.Forms.Label lblDarkGrey;
		private TeltaNexPanel pnlManagingControls;
		private System.Windows.Forms.Button btnSavePreset;
		private System.Windows.Forms.Button btnOpenPreset;
		private TeltaNexPanel pnlPresetQuick;
		private TeltaNexLabel lblPresetSelect;
		private TeltaNexOnOffButton btnPresetStore;
		private TeltaNexOnOffButton btnPresetRecall;

		#endregion

		#region Construction and Initializing methods

		public PresetManager(Node node)
			: base(node)
		{
			InitializeComponent();

			// The eight swatches are passed in a fixed order that the color library receives as
			// given.
			presetLabels = new global::CrownControlLibrary.PresetColorLabels(lblBlue, lblDarkGrey, lblRed, lblGreen, lblViolet, lblGold, lblAqua, lblOrange);

			// Only a BradeLin provides preset data. With any other node type, mNode, presetObject
			// and presets stay null.
			if (node is BradeLin)
			{
				mNode = node as BradeLin;
				presetObject = mNode.GetPresetObject();

				CrownControlLibrary.CrownUtils.SetupTitles(node, this, lblTitle, "Preset Manager");
				CrownControlLibrary.CrownUtils.SetIsDragable(pnlBackground);

				PopulatePresetArray();
				UpdateFormToPresetArray();

				// The cast truncates UnitValue to ushort. A number of 0 or above the array length
				// is replaced by 1 inside SelectAPreset.
				SelectAPreset((ushort)presetObject.StateVariables[mNode.GetLastPresetSVID()].UnitValue);
			}
		}

		/// <summary>
		/// Always reports false for this form.
		/// </summary>
		public override bool CanConvertToCustom
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Each subscription is made only when its state variable exists on the preset object. The
		/// last preset and valid handlers are also called once right away with AppNotification, so
		/// the display shows current values without waiting for a change. Names and colors need no
		/// such call, because the constructor already read them into presets.
		/// </summary>
		public override void InitializeChangeHandlers()
		{
			base.InitializeChangeHandlers();

			if (this.presetObject != null && this.presetObject.StateVariables.Contains(mNode.GetLastPresetSVID()))
			{
				this.presetObject.StateVariables[mNode.GetLastPresetSVID()].SvChanged += new SvChangeHandler(LastPresetSVChanged);
				LastPresetSVChanged(this, this.presetObject.StateVariables[mNode.GetLastPresetSVID()], eSvChangeType.AppNotification);
			}
            // presets is only non-null when presetObject was set in the BradeLin branch, so
            // presetObject is usable inside this loop.
            if (this.presets != null)
            {
                for (int i = 0; i < this.presets.Length; i++)
                {
                    if (this.presetObject.StateVariables.Contains(this.presets[i].presetNameID))
                    {
                        this.presetObject.StateVariables[this.presets[i].presetNameID].SvChanged += new SvChangeHandler(PresetNameSVChanged);
                    }
                }
            }
			if (this.presetObject != null && this.presetObject.StateVariables.Contains(mNode.GetPresetValidSVID()))
			{
				this.presetObject.StateVariables[mNode.GetPresetValidSVID()].SvChanged += new SvChangeHandler(PresetValidSVChanged);
				PresetValidSVChanged(this, this.presetObject.StateVariables[mNode.GetPresetValidSVID()], eSvChangeType.AppNotification);
			}

			if (this.presetObject != null && this.presetObject.StateVariables.Contains(CrownControlLibrary.CrownUtilsPresets.GetPresetColorSVID(mNode)))
			{
				this.presetObject.StateVariables[CrownControlLibrary.CrownUtilsPresets.GetPresetColorSVID(mNode)].SvChanged += new SvChangeHandler(PresetColorSVChanged);
			}

			// A missing permission only disables the button. The Click handler below is attached
			// either way.
			if (!node.NodeManager.IsDoable(eNmPermissions.PERM_STORE_PRESETS))
			{
				btnPresetStore.Enabled = false;
			}
			btnPresetStore.Click += new EventHandler(btnPresetStore_Click);

			if (!node.NodeManager.IsDoable(eNmPermissions.PERM_RECALL_PRESETS))
			{
				btnPresetRecall.Enabled = false;
			}
			btnPresetRecall.Click += new EventHandler(btnPresetRecall_Click);
		}

		/// <summary>
		/// Removes exactly the subscriptions made in InitializeChangeHandlers. New delegate
		/// instances work for removal because C# matches delegates by target and method.
		/// </summary>
		public override void UnInitializeChangeHandlers()
		{
			base.UnInitializeChangeHandlers();

			if (this.presetObject != null)
			{
				if (this.presetObject.StateVariables.Contains(mNode.GetLastPresetSVID()))
				{
					this.presetObject.StateVariables[mNode.GetLastPresetSVID()].SvChanged -= new SvChangeHandler(LastPresetSVChanged);
				}

                if (this.presets != null)
                {
                    for (int i = 0; i < this.presets.Length; i++)
                    {
                        if (this.presetObject.StateVariables.Contains(this.presets[i].presetNameID))
                        {
                            this.presetObject.StateVariables[this.presets[i].presetNameID].SvChanged -= new SvChangeHandler(PresetNameSVChanged);
                        }
                    }
                }

				if (this.presetObject.StateVariables.Contains(mNode.GetPresetValidSVID()))
				{
					this.presetObject.StateVariables[mNode.GetPresetValidSVID()].SvChanged -= new SvChangeHandler(PresetValidSVChanged);
				}

				if (this.presetObject.StateVariables.Contains(CrownControlLibrary.CrownUtilsPresets.GetPresetColorSVID(mNode)))
				{
					this.presetObject.StateVariables[CrownControlLibrary.CrownUtilsPresets.GetPresetColorSVID(mNode)].SvChanged -= new SvChangeHandler(PresetColorSVChanged);
				}
			}

			// These two removals sit outside the presetObject check, matching the unconditional
			// attach in InitializeChangeHandlers.
			btnPresetStore.Click -= new EventHandler(btnPresetStore_Click);
			btnPresetRecall.Click -= new EventHandler(btnPresetRecall_Click);
		}

		#endregion

		#region Button Click handlers

		//** Preset Store/Recall Click Handlers
		public void btnPresetStore_Click(object sender, EventArgs e)
		{
			// currentPresetNr goes by ref so the helper can update it. lblPresetSelect is passed
			// so the helper can show the preset name.
			CrownControlLibrary.CrownUtilsPresets.PresetStoreClickAction(this, mNode, ref currentPresetNr, lblPresetSelect);
		}

		public void btnPresetRecall_Click(object sender, EventArgs e)
		{
			CrownControlLibrary.CrownUtilsPresets.PresetRecallClickAction(this, mNode, ref currentPresetNr);
		}

		#endregion

		#region Preset State Variable Change Handlers

		/// <summary>
		/// Only AppNotification and UserInput changes are acted on. A unit value of exactly 1
		/// counts as valid, and any other value passes false to the color helper.
		/// </summary>
		protected void PresetValidSVChanged(object Sender, StateVariable sv, eSvChangeType type)
		{
			if (type == eSvChangeType.AppNotification || type == eSvChangeType.UserInput)
			{
				CrownControlLibrary.CrownUtilsPresets.UpdateButtonColorsOnPresetValid(btnPresetStore, (ushort)sv.UnitValue == (ushort)1);
			}
		}

		/// <summary>
		/// Acts only when the incoming number differs from currentPresetNr. A number above the
		/// count of name IDs becomes 1, so with 50 IDs a value of 60 gives 1. A value of 0 is kept
		/// as it is.
		/// </summary>
		protected virtual void LastPresetSVChanged(object Sender, StateVariable sv, eSvChangeType type)
		{
			if (type == eSvChangeType.AppNotification || type == eSvChangeType.UserInput)
			{
				if (currentPresetNr != (ushort)sv.UnitValue)
				{
					ushort[] nameIDs = mNode.GetPresetNameIDs();
					if ((ushort)sv.UnitValue > nameIDs.Length)
					{
						currentPresetNr = 1;
					}
					else
					{
						currentPresetNr = (ushort)sv.UnitValue;
					}

					CrownControlLibrary.CrownUtilsPresets.UpdateCurrentPresetName(lblPresetSelect, mNode, currentPresetNr);
				}
			}
		}

		/// <summary>
		/// Maps the changed state variable's ID to a preset number and stores the new name in entry
		/// number minus one, so preset 3 updates presets[2]. It then repaints that label.
		/// lblPresetSelect is refreshed only when the renamed preset is the current one.
		/// </summary>
		protected void PresetNameSVChanged(object Sender, StateVariable sv, eSvChangeType type)
		{
			if (type == eSvChangeType.AppNotification || type == eSvChangeType.UserInput)
			{
				ushort index = mNode.PresetNameIDToPresetNr(sv.ID);
				presets[index - 1].presetName = sv.ParameterValue;
				UpdateLabelToArrayIndex((ushort)(index - 1));

				if (index == currentPresetNr)
				{
					CrownControlLibrary.CrownUtilsPresets.UpdateCurrentPresetName(lblPresetSelect, mNode, index);
				}
			}
		}

		/// <summary>
		/// The value must be a byte array. If its length differs from the presets array, the whole
		/// array is rebuilt and every label repainted. Otherwise only entries whose byte changed
		/// are updated: a new byte at position 4 sets presets[4].presetColor and repaints that
		/// preset's label.
		/// </summary>
		protected void PresetColorSVChanged(object Sender, StateVariable sv, eSvChangeType type)
		{
			if ((type == eSvChangeType.AppNotification || type == eSvChangeType.UserInput) && presets != null && sv.Value is byte[])
			{
				byte[] colors = (byte[])sv.Value;

				if (colors.Length != presets.Length)
				{
					PopulatePresetArray();
					UpdateFormToPresetArray();
				}
				else
				{
					for (ushort i = 0; i < presets.Length; i++)
					{
						if (presets[i].presetColor != colors[i])
						{
							presets[i].presetColor = colors[i];
							SetLabelColor(presets[i].presetNumber);
						}
					}
				}
			}
		}

		#endregion

		#region Normal Methods

		/// <summary>
		/// Reads the node's current color array and copies each differing entry from presets into
		/// it. If the node's array has another length, it starts from a zeroed array sized to
		/// presets and always saves: 50 presets against 48 stored bytes give a new 50-byte array.
		/// When nothing differs, nothing is sent, so picking the color a preset already has writes
		/// nothing.
		/// </summary>
		void UpdatePresetColors()
		{
			bool shouldSave = false;
			byte[] colors = CrownControlLibrary.CrownUtilsPresets.GetPresetColors(mNode);
			if (colors.Length != presets.Length)
			{
				colors = new byte[presets.Length];
				shouldSave = true;
			}

			for (int i = 0; i < presets.Length; i++)
			{
				if (presets[i].presetColor != colors[i])
				{
					colors[i] = presets[i].presetColor;
					shouldSave = true;
				}
			}

			if (shouldSave)
			{
				CrownControlLibrary.CrownUtilsPresets.SetPresetColors(mNode, colors);
			}
		}

		/// <summary>
		/// Fills presets from the node's lists. It must run before any method that indexes presets,
		/// and presetObject must already be set.
		/// </summary>
		private void PopulatePresetArray()
		{
			// Label names in display order. Index i names the label used for array entry i.
			string[] labelNames = {
									lblPreset1.Name, lblPreset2.Name, lblPreset3.Name, lblPreset4.Name, lblPreset5.Name,
									lblPreset6.Name, lblPreset7.Name, lblPreset8.Name, lblPreset9.Name, lblPreset10.Name,
									lblPreset11.Name, lblPreset12.Name, lblPreset13.Name, lblPreset14.Name, lblPreset15.Name,
									lblPreset16.Name, lblPreset17.Name, lblPreset18.Name, lblPreset19.Name, lblPreset20.Name,
									lblPreset21.Name, lblPreset22.Name, lblPreset23.Name, lblPreset24.Name, lblPreset25.Name,
									lblPreset26.Name, lblPreset27.Name, lblPreset28.Name, lblPreset29.Name, lblPreset30.Name,
									lblPreset31.Name, lblPreset32.Name, lblPreset33.Name, lblPreset34.Name, lblPreset35.Name,
									lblPreset36.Name, lblPreset37.Name, lblPreset38.Name, lblPreset39.Name, lblPreset40.Name,
									lblPreset41.Name, lblPreset42.Name, lblPreset43.Name, lblPreset44.Name, lblPreset45.Name,
									lblPreset46.Name, lblPreset47.Name, lblPreset48.Name, lblPreset49.Name, lblPreset50.Name
								};

			ushort[] nameIDs = mNode.GetPresetNameIDs();
			ushort[] dataIDs = mNode.GetPresetDataIDs();
			byte[] colors = CrownControlLibrary.CrownUtilsPresets.GetPresetColors(mNode);

			// The array length follows the node's name ID list. Entry i takes its ID, data ID,
			// name and color from index i of the node's lists and its label from labelNames[i].
			// The data ID list must therefore be at least as long as the name ID list, and there
			// are only fifty label names. A missing color entry reads as 0.
			presets = new PresetObjects[nameIDs.Length];
			for (ushort i = 0; i < presets.Length; i++)
			{
				presets[i].presetNameID = nameIDs[i];
				presets[i].presetDataID = dataIDs[i];
				// The preset number comes from the node's own mapping rather than from i + 1.
				presets[i].presetNumber = mNode.PresetNameIDToPresetNr(presets[i].presetNameID);
				presets[i].presetName = presetObject.StateVariables[presets[i].presetNameID].ParameterValue;
				presets[i].presetLabelName = labelNames[i];
				presets[i].presetColor = i < colors.Length ? colors[i] : (byte)0;
			}
		}

		/// <summary>
		/// Repaints every entry's label from the array, in array order.
		/// </summary>
		private void UpdateFormToPresetArray()
		{
			for (ushort i = 0; i < presets.Length; i++)
			{
				UpdateLabelToArrayIndex(i);
			}
		}

		/// <summary>
		/// Writes the entry's name, background color and greyed state to its label. The label is
		/// greyed when the node reports that preset as locked.
		/// </summary>
		private void UpdateLabelToArrayIndex(ushort index)
		{
			// A label is updated only when the stored name refers to an TeltaNexLabel on the
			// background panel. Other controls and unknown names are skipped.
			if (this.pnlBackground.Controls[presets[index].presetLabelName] is TeltaNexLabel)
			{
				SetLabelText(this.pnlBackground.Controls[presets[index].presetLabelName] as TeltaNexLabel, presets[index].presetName);
				SetLabelColor(presets[index].presetNumber);

                (this.pnlBackground.Controls[presets[index].presetLabelName] as TeltaNexLabel).Greyed = CrownControlLibrary.CrownUtilsPresets.NodeHasPresetLocked(presets[index].presetNumber, mNode, null);
			}
		}

		/// <summary>
		/// Text is measured with the label's current font. If it is wider than the label,
		/// characters are cut from the end until the text plus "..." fits within the width minus 6
		/// pixels. For example, with a 120 px label, 150 px text and a 12 px ellipsis, trimming
		/// stops once the text is at most 102 px.
		/// </summary>
		private void SetLabelText(TeltaNexLabel lbl, string txt)
		{
			System.Drawing.Graphics g = lbl.CreateGraphics();
			float strWidth, periodWidth;
			strWidth = g.MeasureString(txt, lbl.Font).Width;
			periodWidth = g.MeasureString("...", lbl.Font).Width;

			if (strWidth > lbl.Width)
			{
				while (strWidth + periodWidth > lbl.Width - 6)
				{
					txt = txt.Remove(txt.Length - 1);
					strWidth = g.MeasureString(txt, lbl.Font).Width;
				}

				lbl.Text = txt + "...";
			}
			else
			{
				lbl.Text = txt;
			}
		}

		/// <summary>
		/// Switches the highlight from the previous preset to presetNr. Each label is re-trimmed
		/// after its font changes, because SetLabelText measures with the label's font and the bold
		/// font is wider. The selected preset's full, untrimmed name goes to lblSelectedPreset.
		/// </summary>
		private void SelectAPreset(ushort presetNr)
		{
			//** update old preset stuff so that it isn't highlighted, but its name is still updated.
			if (this.pnlBackground.Controls[presets[this.selectedPresetIndex].presetLabelName] is TeltaNexLabel)
			{
				TeltaNexLabel lbl = this.pnlBackground.Controls[presets[this.selectedPresetIndex].presetLabelName] as TeltaNexLabel;
				lbl.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular);
				SetLabelText(lbl, presets[selectedPresetIndex].presetName);
			}

			//** update the current preset to be highlighted
			// A preset number outside the array falls back to preset 1.
			if (presetNr < 1 || presetNr > presets.Length)
			{
				presetNr = 1;
			}
			// After the fallback, presetNr 1 gives index 0 and presetNr 50 gives index 49.
			this.selectedPresetIndex = (ushort)(presetNr - 1);
			if (this.pnlBackground.Controls[presets[this.selectedPresetIndex].presetLabelName] is TeltaNexLabel)
			{
				TeltaNexLabel lbl = this.pnlBackground.Controls[presets[this.selectedPresetIndex].presetLabelName] as TeltaNexLabel;
				if (selectedPresetIndex >= 0 && selectedPresetIndex < presets.Length)
				{
					lbl.Font = new System.Drawing.Font("Tahoma", 8.7f, System.Drawing.FontStyle.Bold);
					SetLabelText(lbl, presets[this.selectedPresetIndex].presetName);
					lblSelectedPreset.Text = presets[this.selectedPresetIndex].presetName;

					// The color picker shows the selected preset's color. Locked presets disable
					// the managing controls so their color cannot be changed.
					CrownControlLibrary.CrownUtilsPresets.SetupColorPicker(presets[this.selectedPresetIndex].presetColor, presetLabels);
					pnlManagingControls.Enabled = !CrownControlLibrary.CrownUtilsPresets.NodeHasPresetLocked(presetNr, mNode, null);

					SetupArrangeButtons(this.selectedPresetIndex);
				}
			}
		}

		/// <summary>
		/// Shows only the arrange buttons whose move from this index is allowed.
		/// </summary>
		private void SetupArrangeButtons(ushort presetIndex)
		{
			btnLeft.Visible = IsArrangeButtonVisible(btnLeft, presetIndex);
			btnRight.Visible = IsArrangeButtonVisible(btnRight, presetIndex);
			btnUp.Visible = IsArrangeButtonVisible(btnUp, presetIndex);
			btnDown.Visible = IsArrangeButtonVisible(btnDown, presetIndex);
		}

		/// <summary>
		/// The button's Tag holds a signed offset added to the preset index. For instance, a Tag of
		/// -1 at index 0 gives -1 and hides the button. The button is visible only when the current
		/// preset is unlocked, the target index is inside the array and the target preset is
		/// unlocked. A locked current preset always hides it.
		/// </summary>
		private bool IsArrangeButtonVisible(TeltaNexMomentaryButton btn, ushort presetIndex)
		{
			bool retVal = false;
			short btnIndex = Convert.ToInt16(btn.Tag);

            if (CrownControlLibrary.CrownUtilsPresets.NodeHasPresetLocked(presets[presetIndex].presetNumber, mNode, null))
			{
				retVal = false;
			}
			else if (presetIndex + btnIndex >= 0 && presetIndex + btnIndex <= presets.Length - 1 && !CrownControlLibrary.CrownUtilsPresets.NodeHasPresetLocked(presets[presetIndex + btnIndex].presetNumber, mNode, null))
			{
				retVal = true;
			}

			return retVal;
		}

		#endregion

		#region Color picker methods

		/// <summary>
		/// The clicked swatch's Tag is parsed as the color byte. The change is stored in presets,
		/// shown in the picker, written to the node only if it differs, and painted on the label.
		/// The sender is expected to be a Label.
		/// </summary>
		private void ColorChange_Click(object sender, EventArgs e)
		{
			presets[this.selectedPresetIndex].presetColor = Convert.ToByte((sender as Label).Tag);
			CrownControlLibrary.CrownUtilsPresets.SetupColorPicker(presets[selectedPresetIndex].presetColor, presetLabels);

			UpdatePresetColors();
			SetLabelColor(presets[selectedPresetIndex].presetNumber);
		}

		//** update the corresponding label color
		private void SetLabelColor(ushort presetNr)
		{
			switch (presets[presetNr - 1].presetColor)
			{
				case (byte)CrownControlLibrary.PresetColors.Blue:
					this.pnlBackground.Controls[presets[presetNr - 1].presetLabelName].BackgroundImage = global::CrownControlLibrary.Properties.Resources.ModernLCD_Blue_120x20;
					break;
				case (byte)CrownControlLibrary.PresetColors.DarkGrey:
					this.pnlBackground.Controls[presets[presetNr - 1].presetLabelName].BackgroundImage = global::CrownControlLibrary.Properties.Resources.ModernLCD_DarkGrey_120x20;
					break;
				case (byte)CrownControlLibrary.PresetColors.Red:
					this.pnlBackground.Controls[presets[presetNr - 1].presetLabelName].BackgroundImage = global::CrownControlLibrary.Properties.Resources.ModernLCD_Red_120x20;
					break;
				case (byte)CrownControlLibrary.PresetColors.Green:
					this.pnlBackground.Controls[presets[presetNr - 1].presetLabelName].BackgroundImage = global::CrownControlLibrary.Properties.Resources.ModernLCD_Green_120x20;
					break;
				case (byte)CrownControlLibrary.PresetColors.Violet:
					this.pnlBackground.Controls[presets[presetNr - 1].presetLabelName].BackgroundImage = global::CrownControlLibrary.Properties.Resources.ModernLCD_Violet_120x20;
					break;
				case (byte)CrownControlLibrary.PresetColors.Gold:
					this.pnlBackground.Controls[presets[presetNr - 1].presetLabelName].BackgroundImage = global::CrownControlLibrary.Properties.Resources.ModernLCD_Gold_120x20;
					break;
				case (byte)CrownControlLibrary.PresetColors.Aqua:
					this.pnlBackground.Controls[presets[presetNr - 1].presetLabelName].BackgroundImage = global::CrownControlLibrary.Properties.Resources.ModernLCD_Aqua_120x20;
					break;
				case (byte)CrownControlLibrary.PresetColors.Orange:
					this.pnlBackground.Controls[presets[presetNr - 1].presetLabelName].BackgroundImage = global::CrownControlLibrary.Properties.Resources.ModernLCD_Orange_120x20;
					break;
				default:
					break;
			}
		}

		#endregion
	}
}
