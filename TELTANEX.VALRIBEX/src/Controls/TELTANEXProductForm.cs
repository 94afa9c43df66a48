/*
 * Hosts a device product form that converts a legacy MainMenu into a MenuStrip and adds a View
 * menu for switching between the Basic and Normal forms of the same node. InitializeMergeMenu
 * drives the setup: it moves the old Menu onto a new strip through AddMenuItems, adds the Basic
 * and Normal entries through AddViewMenus and FindOrCreateViewMenu, caches the strip and then
 * calls AdjustProductMenu. The strip is shown only while the form is floating, and
 * AdjustFormForMenu grows or shrinks the form by MENU_HEIGHT and shifts the child controls to
 * match. Clicks on converted items are passed back to the original MenuItem, while the View
 * entries ask the display panel for a form of the other type.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
#endregion

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Summary description for TeltaNexProductForm.
    /// </summary>
    public class TeltaNexProductForm : TeltaNexFormBase
    {
        protected const int MERGEORDER_VIEW = 8;
        /// <summary>
        /// Pixel height added to or removed from the form, and the distance each child control is
        /// shifted, when the menu strip is shown or hidden.
        /// </summary>
        protected const int MENU_HEIGHT = 26;

        /// <summary>
        /// Keeps the legacy MainMenu after InitializeMergeMenu detaches it from the form, so that
        /// its MenuItems, which converted items point to through Tag, stay alive until Dispose.
        /// </summary>
        System.Windows.Forms.MainMenu mainMenu;
        /// <summary>
        /// Cached copy of MainMenuStrip, set at the end of InitializeMergeMenu; while it is null,
        /// AdjustProductMenu only records IsFloating and moves nothing.
        /// </summary>
        System.Windows.Forms.ToolStrip mainMenuStrip;
        /// <summary>
        /// The top-level View item, either found on the strip or created by FindOrCreateViewMenu;
        /// UpdateModeMenu does nothing while it is null.
        /// </summary>
        System.Windows.Forms.ToolStripMenuItem _viewMenu;
   
        private TELTANEX.VALRIBEX.Storage.IDeviceFileHandler _deviceFileHandler;

        public TeltaNexProductForm() 
        {
            InitializeComponent();

        }

        /// <summary>
        /// Releases the three menu objects and clears the fields whatever the value of disposing,
        /// then lets the base class finish.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( mainMenu != null ) 
            {
                mainMenu.Dispose();
                mainMenu = null;
            }
            if (mainMenuStrip != null)
            {
                mainMenuStrip.Dispose();
                mainMenuStrip = null;
            }
            if (_viewMenu != null)
            {
                _viewMenu.Dispose();
                _viewMenu = null;
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "TeltaNexProductForm";
        }

        #region Recycling and Managing Universal properties;

        /// <summary>
        /// A form can be reused in place of newForm only when newForm is another
        /// TeltaNexProductForm and this form is both floating and marked as a recycle point; a null
        /// newForm always gives false.
        /// </summary>
        public override bool CanRecycle(TeltaNexFormBase newForm)
        {
            if (newForm == null)
                return false;

            else if (this is TeltaNexProductForm)
                if (newForm is TeltaNexProductForm)
                    if (this.IsFloating && this.IsRecyclePoint)
                        return true;

            return false;
        }

        /// <summary>
        /// IsRecyclePoint follows the RecycleDevicePanel preference and is left unchanged when no
        /// preferences are loaded.
        /// </summary>
        protected override void SetRecyclePoint()
        {
            // In the list of things we may have to check are:
            // 1) Preferences;

            if (TeltaNexApplication.Preferences != null)
                IsRecyclePoint = ((IPanelPreferences)TeltaNexApplication.Preferences).RecycleDevicePanel;
        }

        #endregion Recycling and Managing Universal properties;

        #region Menu Construction and Management
        /// <summary>
        /// Wraps the handler in a MenuCommand that starts enabled, visible and supported, ready for
        /// an IMenuCommandService.
        /// </summary>
        protected MenuCommand CreateCommandHandler(EventHandler eh, CommandID command)
        {
            // it's menu command with command ID;
            MenuCommand mCommand = new MenuCommand(eh, command);

            mCommand.Enabled = true;
            mCommand.Visible = true;
            mCommand.Supported = true;

            return mCommand;
        }

        protected virtual void AddMenuCommandHandlers(IMenuCommandService menuService)
        {
        }
        /// <summary>
        /// Take a menu and use it to merge a mainMenu from aggregate controls and this class
        /// </summary>
        public void InitializeMergeMenu()
        {
            // The legacy menu is taken off the form before the strip is added, so the form does
            // not show both menus.
            if (Menu != null)
            {
                // Transfer menu to our new menu strip
                mainMenu = Menu;
                Menu = null;
                MainMenuStrip = new MenuStrip();
                AddMenuItems(mainMenu.MenuItems, null);
                AddViewMenus();
                Controls.Add(MainMenuStrip);
            }
            else if (MainMenuStrip != null)
            {
                // A form that already uses a MenuStrip keeps its items and only gets the View mode
                // entries.
                AddViewMenus(); //Create just the View menu - Control Panel
            }
            mainMenuStrip = MainMenuStrip;
            // Shows the strip only when the form is floating.
            AdjustProductMenu(IsFloating);
        }

        /// <summary>
        /// This will adjust the form to account for the menu. A somewhat "invisible" menu.
        /// </summary>
        /// <param name="showMenu">Display the menu</param>
        public void AdjustProductMenu(bool showMenu)
        {
            IsFloating = showMenu;
            // make minor adjustment to position of controls
            SuspendLayout();
            // The layout change needs the cached strip, so calling this before InitializeMergeMenu
            // only changes IsFloating.
            if (mainMenuStrip != null)
            {
                AdjustFormForMenu(showMenu);
            }
           
            ResumeLayout(false);
            Invalidate();
        }
        // The menu strip on a TeltaNexProductForm can be hidden but
        // it does not adjust the controls in the panel to account
        // for where the menu strip is. This method adjusts the panel.
        protected void AdjustFormForMenu(bool showMenu)
        {
            // Hiding or showing the strip is done even when it sits in a ToolStripPanel, but then
            // the panel handles its space, so nothing is resized.
            if (MainMenuStrip == null)
                return;
            mainMenuStrip.Visible = showMenu;
            if (MainMenuStrip.Parent is ToolStripPanel)
            {
                // if we're docked in and don't need to change size
                return;
            }
            int offset = 0;
            if (showMenu)
            {
                // One node class, identified by ClassID 200 and its class name, keeps its size and
                // control positions when the menu is shown.
                if (this.Node.ClassID == 200 && this.Node.ClassName == "AKG Hub4000Q")
                {
                    return;
                }
                // Have to test against zero because a simple bool test fails
                // when adjusting for menus from FormSettingsDialog
                if (heightOffset > 0)
                {
                    return;  // form already sized and offset correctly
                }

                offset = MENU_HEIGHT;
                heightOffset = MENU_HEIGHT;
                Height += MENU_HEIGHT;
            }
            else
            {
                heightOffset = 0;
                Height -= MENU_HEIGHT;
                offset = -MENU_HEIGHT; // move unless we're at zero already
            }
            int y;
            foreach (System.Windows.Forms.Control child in Controls)
            {
                // Children are shifted by the same offset and clamped at the top edge; a child at
                // Y=10 moves to 36 when showing and to 0 rather than -16 when hiding.
                y = child.Location.Y + offset;
                if (y < 0) y = 0;
                child.Location = new Point(child.Location.X, y);
            }
        }

        /// <summary>
        /// Copies text, visibility and MergeOrder onto a new strip item and maps each MenuMerge
        /// value to its MergeAction; Tag keeps the source MenuItem for OnMenuClick.
        /// </summary>
        private ToolStripMenuItem CreateToolStripMenu(MenuItem item) 
        {
            ToolStripMenuItem menu = new ToolStripMenuItem();
            menu.Text = item.Text;
            menu.MergeIndex = item.MergeOrder;
            menu.Tag = item;
            menu.Visible = item.Visible;

            switch (item.MergeType)
            {
                case MenuMerge.Add:
                    menu.MergeAction = MergeAction.Append;
                    break;
                case MenuMerge.MergeItems:
                    menu.MergeAction = MergeAction.MatchOnly;
                    break;
                case MenuMerge.Remove:
                    menu.MergeAction = MergeAction.Remove;
                    break;
                case MenuMerge.Replace:
                    menu.MergeAction = MergeAction.Replace;
                    break;
            }

            return menu;
        }

        /// <summary>
        /// Walks the legacy menu tree depth first, putting top-level items on MainMenuStrip and
        /// nested ones in their parent's drop-down, in the same order.
        /// </summary>
        private void AddMenuItems(Menu.MenuItemCollection items, ToolStripMenuItem parentMenu)
        {
            foreach (MenuItem item in items)
            {
                // A "-" item becomes a separator in the parent's drop-down and keeps a Remove
                // merge type.
                if (item.Text == "-")
                {
                    ToolStripSeparator separator = new ToolStripSeparator();
                    separator.Size = new Size(177, 6);
                    if (item.MergeType == MenuMerge.Remove)
                    {
                        separator.MergeAction = MergeAction.Remove;
                    }
                    parentMenu.DropDownItems.Add(separator);
                }
                else
                {
                    ToolStripMenuItem menuItem = CreateToolStripMenu(item);

                    if (parentMenu == null)
                    {
                        MainMenuStrip.Items.Add(menuItem);
                    }
                    else
                    {
                        parentMenu.DropDownItems.Add(menuItem);
                    }
                    // Only leaf items get the click relay; parent items just open their submenu.
                    if (!item.IsParent)
                    {
                        menuItem.Click += new EventHandler(OnMenuClick);
                    }
                    else if (item.IsParent)
                    {
                        AddMenuItems(item.MenuItems, menuItem);   // recursion
                    }
                }
            }
        }

        // Find or add the "View" Mode menus to the existing menu
        private void AddViewMenus()
        {
            // Mode entries are added only when the node offers both a Simple and a Normal form.
            if (FormsAvailable != null && FormsAvailable.IsSimple && FormsAvailable.IsNormal)
            {
                ToolStripMenuItem menuEntry = null;
                ToolStripMenuItem normalEntry = null;

                int count = FindOrCreateViewMenu();
                if (_viewMenu == null)
                    return;

                // Basic is disabled while the current form is Simple, and Normal while it is
                // Normal, as UpdateModeMenu leaves them.
                menuEntry = CreateMenuEntry("&Basic", count, new EventHandler(OnClickSimple));

                if (FormType == FormTypes.TypeSimple && menuEntry != null)
                    menuEntry.Enabled = false;
                // The post-increment gives Normal the same merge index as Basic and the separator
                // the next one; with count 2, Basic and Normal get 2 and the separator 3.
                normalEntry = CreateMenuEntry("&Normal", count++, new EventHandler(OnClickNormal));

                if (FormType == FormTypes.TypeNormal && normalEntry != null)
                    normalEntry.Enabled = false;
				// Each insert goes to position 0, so the final order is Basic, Normal, then the
				// separator and the items the View menu already held; with an empty View no
				// separator is added.
				if (_viewMenu.DropDownItems.Count > 0)
				{
					ToolStripSeparator sep = new ToolStripSeparator();
					sep.MergeIndex = count;
					sep.MergeAction = MergeAction.Insert;
					_viewMenu.DropDownItems.Insert(0, sep);
				}

                if (normalEntry != null)    
                {
                    _viewMenu.DropDownItems.Insert(0, normalEntry);
                }
                if (menuEntry != null)
                {
                    _viewMenu.DropDownItems.Insert(0, menuEntry);
                }

            }
        }

        /// <summary>
        /// Builds a visible, enabled entry that is inserted on merge and calls the given handler
        /// through a new delegate.
        /// </summary>
        private ToolStripMenuItem CreateMenuEntry(string name, int mergeIndex, EventHandler handler)
        {
            return new ToolStripMenuItem(name, null,
                new EventHandler(handler.Invoke)) {MergeIndex=mergeIndex, 
                MergeAction=MergeAction.Insert, Visible=true, Enabled=true };
        }

        // Finds or creates the "View" menu, Find it on a MergeAction.MatchOnly menu, replace under a match with my view menu
        private int FindOrCreateViewMenu()
        {
            int viewCount = 0;
            int index=0;
            // Every top-level item is cast to ToolStripMenuItem, and the scan stops at the first
            // "&View" item.
            foreach (ToolStripMenuItem item in MainMenuStrip.Items)
            { 
                if(item.Text=="&View")
                {
                    _viewMenu = item;
                    viewCount = _viewMenu.DropDownItems.Count -1;
                    break;
                }
                else if (item.Text.Contains("File") || item.Text.Contains("Edit") && index < 2)
                    index++;
            }

            // When no View exists and no File or Edit item was seen, _viewMenu stays null and
            // AddViewMenus adds nothing; with File, Edit and Help the new View goes at position 2,
            // between Edit and Help.
            if(_viewMenu==null && index!=0)
            {
                _viewMenu = new ToolStripMenuItem("&View");
                _viewMenu.MergeIndex = 2;
                _viewMenu.MergeAction = MergeAction.MatchOnly;
                MainMenuStrip.Items.Insert(index, _viewMenu);
            }

            return viewCount;
        }

        /// <summary>
        /// Enables the entry for the mode being left and disables the one being entered, matched by
        /// the exact "&amp;Basic" and "&amp;Normal" texts; other entries are untouched.
        /// </summary>
        public void UpdateModeMenu(bool goingBasic)
        {

            if (_viewMenu == null)
                return;
            int count = 0;

            ToolStripItem menu = null;

            foreach (ToolStripItem item in _viewMenu.DropDownItems)
            {
                if (item.Text=="&Basic")
                {
                    menu = item;
                    if(!goingBasic)
                    {
                        menu.Enabled = true;
                    }
                    else
                    {
                        menu.Enabled = false;
                    }
                }
                else if(item.Text=="&Normal")
                {
                    menu = item;
                    if (goingBasic)
                    {
                        menu.Enabled = true;
                    }
                    else
                    {
                        menu.Enabled = false;
                    }
                }
                else
                {
                    count++;
                }
            }
        }

        protected virtual void OnClickSimple(object sender, EventArgs e)
        {
            // Clicking the mode already shown does nothing; otherwise the menu is updated before
            // the factory builds the Simple form for the same FormId and the display panel shows
            // it.
            if (FormType != FormTypes.TypeSimple)                      // current type
            {
                UpdateModeMenu(true);
                TeltaNexApplication.IDisplayPanel.DisplayPanel(Node.FormFactory(FormId, FormTypes.TypeSimple));
            }
        }


        protected virtual void OnClickNormal(object sender, EventArgs e)
        {
            // Mirror of OnClickSimple for the Normal form.
            if (FormType != FormTypes.TypeNormal)
            {
                UpdateModeMenu(false);
                TeltaNexApplication.IDisplayPanel.DisplayPanel(Node.FormFactory(FormId, FormTypes.TypeNormal));
            }
        }

        protected virtual void OnMenuClick(object sender, EventArgs e)
        {
            ToolStripMenuItem menu = (ToolStripMenuItem)sender;
            // Only converted legacy items carry a MenuItem in Tag; PerformClick raises that item's
            // Click so its existing handlers run.
            if (menu.Tag is MenuItem)               // other menus will have submenus and not implement perform click
            {
                MenuItem menuItem = (MenuItem)menu.Tag;
                menuItem.PerformClick();
            }
        }
        #endregion

        #region public accessor properties
        public IDeviceFileHandler DeviceFileHandler
        {
            get { return _deviceFileHandler; }
            set { _deviceFileHandler = value; }
        }
        #endregion
    }
}
