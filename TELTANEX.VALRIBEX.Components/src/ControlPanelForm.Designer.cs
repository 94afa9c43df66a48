namespace TELTANEX.VALRIBEX.Components
{
    partial class ControlPanelForm
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeDesignSurface();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.controlsContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteAsControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.insertControlsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importFromClipboardControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importFromClipboardAsControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.duplicateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.duplicateSpecialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyVisualPropertoesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteVisualPropertiesStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ungroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.layoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.morphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.readdressToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editParametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeParametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.attachAlertInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.collaborateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.customScaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.makeLabelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.regionVertexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.verbsToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.lastToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.helpControlsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pastePanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteAsPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importFromClipboardAsPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spacingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.orderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignToGridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.alignLeftsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignHorizontalCentersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignRightsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.alignTopsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignVerticalCentersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignBottomsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sizeToGridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.makeSameWidthMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.makeSameHeightMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.makeSameSizeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.makeHorizontalSpaceEqualMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.increaseHorizontalSpaceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.decreaseHorizontalSpaceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeHorizontalSpaceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.makeVerticalSpaceEqualMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.increaseVerticalSpaceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.decreaseVerticalSpaceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeVerticalSpaceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bringToFrontMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendToBackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelContextMenuStrip.SuspendLayout();
            this.controlsContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // controlsContextMenuStrip
            // 
            this.controlsContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteControlToolStripMenuItem,
            this.pasteAsControlToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator5,
            this.insertControlsToolStripMenuItem,
            this.importFromClipboardControlToolStripMenuItem,
            this.importFromClipboardAsControlToolStripMenuItem,
            this.exportToClipboardToolStripMenuItem,
            this.duplicateToolStripMenuItem,
            this.duplicateSpecialToolStripMenuItem,
            this.copyVisualPropertoesToolStripMenuItem,
            this.pasteVisualPropertiesStripMenuItem,
            this.groupToolStripMenuItem,
            this.ungroupToolStripMenuItem,
            this.layoutToolStripMenuItem,
            this.morphToolStripMenuItem,
            this.toolStripSeparator6,
            this.readdressToolStripMenuItem,
            this.editParametersToolStripMenuItem,
            this.removeParametersToolStripMenuItem,
            this.attachAlertInfoToolStripMenuItem,
            this.collaborateToolStripMenuItem,
            this.customScaleToolStripMenuItem,
            this.makeLabelToolStripMenuItem,
            this.regionVertexToolStripMenuItem,
            this.verbsToolStripSeparator,
            this.lastToolStripSeparator,
            this.helpControlsToolStripMenuItem});
            this.controlsContextMenuStrip.Name = "controlsContextMenuStrip";
            // 
            // panelContextMenuStrip
            // 
            this.panelContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertToolStripMenuItem,
            this.pastePanelToolStripMenuItem,
            this.pasteAsPanelToolStripMenuItem,
            this.importFromClipboardAsPanelToolStripMenuItem,
            this.runPanelToolStripMenuItem,
            this.helpPanelToolStripMenuItem});
            this.panelContextMenuStrip.Name = "panelContextMenuStrip";
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.Text = "Cu&t";
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.OnCut);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Text = "&Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.OnCopy);
            // 
            // pasteControlToolStripMenuItem
            // 
            this.pasteControlToolStripMenuItem.Name = "pasteControlToolStripMenuItem";
            this.pasteControlToolStripMenuItem.Text = "&Paste";
            this.pasteControlToolStripMenuItem.Click += new System.EventHandler(this.OnPaste);
            // 
            // pasteAsControlToolStripMenuItem
            // 
            this.pasteAsControlToolStripMenuItem.Name = "pasteAsControlToolStripMenuItem";
            this.pasteAsControlToolStripMenuItem.Text = "Paste &As";
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Text = "&Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.OnDelete);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            // 
            // insertControlsToolStripMenuItem
            // 
            this.insertControlsToolStripMenuItem.Name = "insertControlsToolStripMenuItem";
            this.insertControlsToolStripMenuItem.Text = "&Insert";
            // 
            // importFromClipboardControlToolStripMenuItem
            // 
            this.importFromClipboardControlToolStripMenuItem.Name = "importFromClipboardControlToolStripMenuItem";
            this.importFromClipboardControlToolStripMenuItem.Text = "Import Parameters from Clipboard";
            this.importFromClipboardControlToolStripMenuItem.Click += new System.EventHandler(this.importFromClipboardToolStripMenuItem_Click);
            // 
            // importFromClipboardAsControlToolStripMenuItem
            // 
            this.importFromClipboardAsControlToolStripMenuItem.Name = "importFromClipboardAsControlToolStripMenuItem";
            this.importFromClipboardAsControlToolStripMenuItem.Text = "Import from Clipboard As";
            // 
            // exportToClipboardToolStripMenuItem
            // 
            this.exportToClipboardToolStripMenuItem.Name = "exportToClipboardToolStripMenuItem";
            this.exportToClipboardToolStripMenuItem.Text = "Export Parameters to Clipboard";
            this.exportToClipboardToolStripMenuItem.Click += new System.EventHandler(this.exportToClipboardToolStripMenuItem_Click);
            // 
            // duplicateToolStripMenuItem
            // 
            this.duplicateToolStripMenuItem.Name = "duplicateToolStripMenuItem";
            this.duplicateToolStripMenuItem.Text = "D&uplicate";
            this.duplicateToolStripMenuItem.Click += new System.EventHandler(this.OnDuplicate);
            // 
            // duplicateSpecialToolStripMenuItem
            // 
            this.duplicateSpecialToolStripMenuItem.Name = "duplicateSpecialToolStripMenuItem";
            this.duplicateSpecialToolStripMenuItem.Text = "Duplicate &Special...";
            this.duplicateSpecialToolStripMenuItem.Click += new System.EventHandler(this.OnCopyRepeat);
            // 
            // copyVisualPropertoesToolStripMenuItem
            // 
            this.copyVisualPropertoesToolStripMenuItem.Name = "copyVisualPropertoesToolStripMenuItem";
            this.copyVisualPropertoesToolStripMenuItem.Text = "Copy Visual Properties";
            this.copyVisualPropertoesToolStripMenuItem.Click += new System.EventHandler(this.OnCopyProperties);
            // 
            // pasteVisualPropertiesStripMenuItem
            // 
            this.pasteVisualPropertiesStripMenuItem.Name = "pasteVisualPropertiesStripMenuItem";
            this.pasteVisualPropertiesStripMenuItem.Text = "Paste Visual Properties";
            this.pasteVisualPropertiesStripMenuItem.Click += new System.EventHandler(this.OnPasteProperties);
            // 
            // groupToolStripMenuItem
            // 
            this.groupToolStripMenuItem.Name = "groupToolStripMenuItem";
            this.groupToolStripMenuItem.Text = "&Group";
            this.groupToolStripMenuItem.Click += new System.EventHandler(this.OnGroupControls);
            // 
            // ungroupToolStripMenuItem
            // 
            this.ungroupToolStripMenuItem.Name = "ungroupToolStripMenuItem";
            this.ungroupToolStripMenuItem.Text = "U&ngroup";
            this.ungroupToolStripMenuItem.Click += new System.EventHandler(this.OnUngroupControl);
            // 
            // layoutToolStripMenuItem
            // 
            this.layoutToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.alignmentToolStripMenuItem,
            this.sizeToolStripMenuItem,
            this.spacingToolStripMenuItem,
            this.orderToolStripMenuItem});
            this.layoutToolStripMenuItem.Name = "layoutToolStripMenuItem";
            this.layoutToolStripMenuItem.Text = "&Layout";
            // 
            // morphToolStripMenuItem
            // 
            this.morphToolStripMenuItem.Name = "morphToolStripMenuItem";
            this.morphToolStripMenuItem.Text = "&Morph To";
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            // 
            // readdressToolStripMenuItem
            // 
            this.readdressToolStripMenuItem.Name = "readdressToolStripMenuItem";
            this.readdressToolStripMenuItem.Text = "&Readdress...";
            this.readdressToolStripMenuItem.Click += new System.EventHandler(this.OnReaddressControls);
            // 
            // editParametersToolStripMenuItem
            // 
            this.editParametersToolStripMenuItem.Name = "editParametersToolStripMenuItem";
            this.editParametersToolStripMenuItem.Text = "&Edit Parameters...";
            this.editParametersToolStripMenuItem.Click += new System.EventHandler(this.OnEditParameters);
            // 
            // removeParametersToolStripMenuItem
            // 
            this.removeParametersToolStripMenuItem.Name = "removeParametersToolStripMenuItem";
            this.removeParametersToolStripMenuItem.Text = "Remove &All Parameters";
            this.removeParametersToolStripMenuItem.Click += new System.EventHandler(this.OnRemoveParameters);
            // 
            // attachAlertInfoToolStripMenuItem
            // 
            this.attachAlertInfoToolStripMenuItem.Name = "attachAlertInfoToolStripMenuItem";
            this.attachAlertInfoToolStripMenuItem.Text = "Attach Alert Info...";
            this.attachAlertInfoToolStripMenuItem.Click += new System.EventHandler(this.OnAlertInfo);
            // 
            // collaborateToolStripMenuItem
            // 
            this.collaborateToolStripMenuItem.Name = "collaborateToolStripMenuItem";
            this.collaborateToolStripMenuItem.Text = "Link to Graph";
            this.collaborateToolStripMenuItem.Click += new System.EventHandler(this.OnCollaborationMenu);
            // 
            // customScaleToolStripMenuItem
            // 
            this.customScaleToolStripMenuItem.Name = "customScaleToolStripMenuItem";
            this.customScaleToolStripMenuItem.Text = "Custom Scale...";
            this.customScaleToolStripMenuItem.Click += new System.EventHandler(this.OnCustomScale);
            // 
            // makeLabelToolStripMenuItem
            // 
            this.makeLabelToolStripMenuItem.Name = "makeLabelToolStripMenuItem";
            this.makeLabelToolStripMenuItem.Text = "Make &Label";
            this.makeLabelToolStripMenuItem.Click += new System.EventHandler(this.OnMakeLabel);
            // 
            // regionVertexToolStripMenuItem
            // 
            this.regionVertexToolStripMenuItem.Name = "regionVertexToolStripMenuItem";
            this.regionVertexToolStripMenuItem.Text = "Insert Vertex";
            this.regionVertexToolStripMenuItem.Click += new System.EventHandler(this.OnVertexOperation);
            // 
            // verbsToolStripSeparator
            // 
            this.verbsToolStripSeparator.Name = "verbsToolStripSeparator";
            // 
            // lastToolStripSeparator
            // 
            this.lastToolStripSeparator.Name = "lastToolStripSeparator";
            // 
            // helpControlsToolStripMenuItem
            // 
            this.helpControlsToolStripMenuItem.Name = "helpControlsToolStripMenuItem";
            this.helpControlsToolStripMenuItem.Text = "&Help";
            this.helpControlsToolStripMenuItem.Click += new System.EventHandler(this.OnClickHelp);
            // 
            // insertToolStripMenuItem
            // 
            this.insertToolStripMenuItem.Name = "insertToolStripMenuItem";
            this.insertToolStripMenuItem.Text = "&Insert";
            // 
            // pastePanelToolStripMenuItem
            // 
            this.pastePanelToolStripMenuItem.Name = "pastePanelToolStripMenuItem";
            this.pastePanelToolStripMenuItem.Text = "&Paste";
            this.pastePanelToolStripMenuItem.Click += new System.EventHandler(this.OnPaste);
            // 
            // pasteAsPanelToolStripMenuItem
            // 
            this.pasteAsPanelToolStripMenuItem.Name = "pasteAsPanelToolStripMenuItem";
            this.pasteAsPanelToolStripMenuItem.Text = "Paste &As";
            // 
            // importFromClipboardAsPanelToolStripMenuItem
            // 
            this.importFromClipboardAsPanelToolStripMenuItem.Name = "importFromClipboardAsPanelToolStripMenuItem";
            this.importFromClipboardAsPanelToolStripMenuItem.Text = "Import from Clipboard As";
            // 
            // runPanelToolStripMenuItem
            // 
            this.runPanelToolStripMenuItem.Name = "runPanelToolStripMenuItem";
            this.runPanelToolStripMenuItem.Text = "&Run Panel";
            this.runPanelToolStripMenuItem.Click += new System.EventHandler(this.OnRunPanel);
            // 
            // helpPanelToolStripMenuItem
            // 
            this.helpPanelToolStripMenuItem.Name = "helpPanelToolStripMenuItem";
            this.helpPanelToolStripMenuItem.Text = "&Help";
            this.helpPanelToolStripMenuItem.Click += new System.EventHandler(this.OnClickHelp);
            // 
            // alignmentToolStripMenuItem
            // 
            this.alignmentToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.alignToGridMenuItem,
            this.toolStripSeparator1,
            this.alignLeftsMenuItem,
            this.alignHorizontalCentersMenuItem,
            this.alignRightsMenuItem,
            this.toolStripSeparator2,
            this.alignTopsMenuItem,
            this.alignVerticalCentersMenuItem,
            this.alignBottomsMenuItem});
            this.alignmentToolStripMenuItem.Name = "alignmentToolStripMenuItem";
            this.alignmentToolStripMenuItem.Text = "&Align";
            // 
            // sizeToolStripMenuItem
            // 
            this.sizeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sizeToGridMenuItem,
            this.toolStripSeparator3,
            this.makeSameWidthMenuItem,
            this.makeSameHeightMenuItem,
            this.makeSameSizeMenuItem});
            this.sizeToolStripMenuItem.Name = "sizeToolStripMenuItem";
            this.sizeToolStripMenuItem.Text = "Make Same &Size";
            // 
            // spacingToolStripMenuItem
            // 
            this.spacingToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.makeHorizontalSpaceEqualMenuItem,
            this.increaseHorizontalSpaceMenuItem,
            this.decreaseHorizontalSpaceMenuItem,
            this.removeHorizontalSpaceMenuItem,
            this.toolStripSeparator4,
            this.makeVerticalSpaceEqualMenuItem,
            this.increaseVerticalSpaceMenuItem,
            this.decreaseVerticalSpaceMenuItem,
            this.removeVerticalSpaceMenuItem});
            this.spacingToolStripMenuItem.Name = "spacingToolStripMenuItem";
            this.spacingToolStripMenuItem.Text = "S&pacing";
            // 
            // orderToolStripMenuItem
            // 
            this.orderToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bringToFrontMenuItem,
            this.sendToBackMenuItem});
            this.orderToolStripMenuItem.Name = "orderToolStripMenuItem";
            this.orderToolStripMenuItem.Text = "&Order";
            // 
            // alignToGridMenuItem
            // 
            this.alignToGridMenuItem.Name = "alignToGridMenuItem";
            this.alignToGridMenuItem.Text = "to &Grid";
            this.alignToGridMenuItem.Click += new System.EventHandler(this.alignToGridMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // alignLeftsMenuItem
            // 
            this.alignLeftsMenuItem.Name = "alignLeftsMenuItem";
            this.alignLeftsMenuItem.Text = "&Lefts";
            this.alignLeftsMenuItem.Click += new System.EventHandler(this.alignLeftsMenuItem_Click);
            // 
            // alignHorizontalCentersMenuItem
            // 
            this.alignHorizontalCentersMenuItem.Name = "alignHorizontalCentersMenuItem";
            this.alignHorizontalCentersMenuItem.Text = "&Centers";
            this.alignHorizontalCentersMenuItem.Click += new System.EventHandler(this.alignHorizontalCentersMenuItem_Click);
            // 
            // alignRightsMenuItem
            // 
            this.alignRightsMenuItem.Name = "alignRightsMenuItem";
            this.alignRightsMenuItem.Text = "&Rights";
            this.alignRightsMenuItem.Click += new System.EventHandler(this.alignRightsMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // alignTopsMenuItem
            // 
            this.alignTopsMenuItem.Name = "alignTopsMenuItem";
            this.alignTopsMenuItem.Text = "&Tops";
            this.alignTopsMenuItem.Click += new System.EventHandler(this.alignTopsMenuItem_Click);
            // 
            // alignVerticalCentersMenuItem
            // 
            this.alignVerticalCentersMenuItem.Name = "alignVerticalCentersMenuItem";
            this.alignVerticalCentersMenuItem.Text = "&Middles";
            this.alignVerticalCentersMenuItem.Click += new System.EventHandler(this.alignVerticalCentersMenuItem_Click);
            // 
            // alignBottomsMenuItem
            // 
            this.alignBottomsMenuItem.Name = "alignBottomsMenuItem";
            this.alignBottomsMenuItem.Text = "&Bottoms";
            this.alignBottomsMenuItem.Click += new System.EventHandler(this.alignBottomsMenuItem_Click);
            // 
            // sizeToGridMenuItem
            // 
            this.sizeToGridMenuItem.Name = "sizeToGridMenuItem";
            this.sizeToGridMenuItem.Text = "Size to &Grid";
            this.sizeToGridMenuItem.Click += new System.EventHandler(this.sizeToGridMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // makeSameWidthMenuItem
            // 
            this.makeSameWidthMenuItem.Name = "makeSameWidthMenuItem";
            this.makeSameWidthMenuItem.Text = "&Width";
            this.makeSameWidthMenuItem.Click += new System.EventHandler(this.makeSameWidthMenuItem_Click);
            // 
            // makeSameHeightMenuItem
            // 
            this.makeSameHeightMenuItem.Name = "makeSameHeightMenuItem";
            this.makeSameHeightMenuItem.Text = "&Height";
            this.makeSameHeightMenuItem.Click += new System.EventHandler(this.makeSameHeightMenuItem_Click);
            // 
            // makeSameSizeMenuItem
            // 
            this.makeSameSizeMenuItem.Name = "makeSameSizeMenuItem";
            this.makeSameSizeMenuItem.Text = "&Both";
            this.makeSameSizeMenuItem.Click += new System.EventHandler(this.makeSameSizeMenuItem_Click);
            // 
            // makeHorizontalSpaceEqualMenuItem
            // 
            this.makeHorizontalSpaceEqualMenuItem.Name = "makeHorizontalSpaceEqualMenuItem";
            this.makeHorizontalSpaceEqualMenuItem.Text = "Make Horizontal Spacing &Equal";
            this.makeHorizontalSpaceEqualMenuItem.Click += new System.EventHandler(this.makeHorizontalSpaceEqualMenuItem_Click);
            // 
            // increaseHorizontalSpaceMenuItem
            // 
            this.increaseHorizontalSpaceMenuItem.Name = "increaseHorizontalSpaceMenuItem";
            this.increaseHorizontalSpaceMenuItem.Text = "&Increase Horizontal Spacing";
            this.increaseHorizontalSpaceMenuItem.Click += new System.EventHandler(this.increaseHorizontalSpaceMenuItem_Click);
            // 
            // decreaseHorizontalSpaceMenuItem
            // 
            this.decreaseHorizontalSpaceMenuItem.Name = "decreaseHorizontalSpaceMenuItem";
            this.decreaseHorizontalSpaceMenuItem.Text = "&Decrease Horizontal Spacing";
            this.decreaseHorizontalSpaceMenuItem.Click += new System.EventHandler(this.decreaseHorizontalSpaceMenuItem_Click);
            // 
            // removeHorizontalSpaceMenuItem
            // 
            this.removeHorizontalSpaceMenuItem.Name = "removeHorizontalSpaceMenuItem";
            this.removeHorizontalSpaceMenuItem.Text = "&Remove Horizontal Spacing";
            this.removeHorizontalSpaceMenuItem.Click += new System.EventHandler(this.removeHorizontalSpaceMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // makeVerticalSpaceEqualMenuItem
            // 
            this.makeVerticalSpaceEqualMenuItem.Name = "makeVerticalSpaceEqualMenuItem";
            this.makeVerticalSpaceEqualMenuItem.Text = "Make Vertical Spacing E&qual";
            this.makeVerticalSpaceEqualMenuItem.Click += new System.EventHandler(this.makeVerticalSpaceEqualMenuItem_Click);
            // 
            // increaseVerticalSpaceMenuItem
            // 
            this.increaseVerticalSpaceMenuItem.Name = "increaseVerticalSpaceMenuItem";
            this.increaseVerticalSpaceMenuItem.Text = "I&ncrease Vertical Spacing";
            this.increaseVerticalSpaceMenuItem.Click += new System.EventHandler(this.increaseVerticalSpaceMenuItem_Click);
            // 
            // decreaseVerticalSpaceMenuItem
            // 
            this.decreaseVerticalSpaceMenuItem.Name = "decreaseVerticalSpaceMenuItem";
            this.decreaseVerticalSpaceMenuItem.Text = "De&crease Vertical Spacing";
            this.decreaseVerticalSpaceMenuItem.Click += new System.EventHandler(this.decreaseVerticalSpaceMenuItem_Click);
            // 
            // removeVerticalSpaceMenuItem
            // 
            this.removeVerticalSpaceMenuItem.Name = "removeVerticalSpaceMenuItem";
            this.removeVerticalSpaceMenuItem.Text = "Re&move Vertical Spacing";
            this.removeVerticalSpaceMenuItem.Click += new System.EventHandler(this.removeVerticalSpaceMenuItem_Click);
            // 
            // bringToFrontMenuItem
            // 
            this.bringToFrontMenuItem.Name = "bringToFrontMenuItem";
            this.bringToFrontMenuItem.Text = "Bring to &Front";
            this.bringToFrontMenuItem.Click += new System.EventHandler(this.bringToFrontMenuItem_Click);
            // 
            // sendToBackMenuItem
            // 
            this.sendToBackMenuItem.Name = "sendToBackMenuItem";
            this.sendToBackMenuItem.Text = "Send to &Back";
            this.sendToBackMenuItem.Click += new System.EventHandler(this.sendToBackMenuItem_Click);
            // 
            // ControlPanelForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Name = "ControlPanelForm";
            this.Text = "Custom Panel Designer";
            this.panelContextMenuStrip.ResumeLayout(false);
            this.controlsContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
