/*
 * Builds a two-level Insert menu from the product catalogue, with one submenu per group name
 * holding that group's products. CreateMenu walks the collection once, creating a group submenu
 * the first time its name appears and inserting each product item in alphabetical position. Every
 * product item fires the callback given to the constructor. The groups are then attached to the
 * supplied menu, whose enabled state comes from the access check.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.AccessControl;

namespace TELTANEX.VALRIBEX.Components
{
    public class InsertDeviceMenuCreator
    {
        private ProductInfoCollection _productInfoCollection;
        private ToolStripMenuItem _insertMenu;
        /// <summary>
        /// Each product item wraps this in an EventHandler, so it must have EventHandler's
        /// signature, and the clicked item arrives as the sender.
        /// </summary>
        private OnInsertDeviceDelegate _handler;

        public InsertDeviceMenuCreator(ProductInfoCollection piColl, ToolStripMenuItem menu, OnInsertDeviceDelegate cb)
        {
            _productInfoCollection = piColl;
            _insertMenu = menu;
            _handler = cb;
        }

        public void CreateMenu()
        {
            System.Reflection.Assembly thisExe =
               System.Reflection.Assembly.GetExecutingAssembly();
               
            // Keyed by group name, so the groups are attached in key order below, and a repeated
            // name reuses its existing submenu instead of being added twice.
            SortedList allMenus = new SortedList();

            foreach (ProductInfo item in _productInfoCollection.Collection)
            {
                ToolStripMenuItem pbClassMenu = CreateDeviceMenuItem(item);

                ToolStripMenuItem mConfigMenu = (ToolStripMenuItem)allMenus[item.GroupName];
                if (mConfigMenu == null)
                {
                    mConfigMenu = new ToolStripMenuItem(item.GroupName);
                    // Icons are matched case-insensitively, but the list key stays case-sensitive.
                    // A group matching none of these names gets no image.
                    if (item.GroupName.ToUpper() == "AKG")
                    {
                        mConfigMenu.Image = new System.Drawing.Bitmap(thisExe.GetManifestResourceStream("RenvaTra.Images.BrandIcons.AKG 16.png"));
                    }
                    else if (item.GroupName.ToUpper() == "CROWN")
                    {
                        mConfigMenu.Image = new System.Drawing.Bitmap(thisExe.GetManifestResourceStream("RenvaTra.Images.BrandIcons.Crown 16.png"));
                    }
                    else if (item.GroupName.ToUpper() == "DBX")
                    {
                        mConfigMenu.Image = new System.Drawing.Bitmap(thisExe.GetManifestResourceStream("RenvaTra.Images.BrandIcons.dbx 16.png"));
                    }
                    else if (item.GroupName.ToUpper() == "DRADETIA")
                    {
                        mConfigMenu.Image = new System.Drawing.Bitmap(thisExe.GetManifestResourceStream("RenvaTra.Images.BrandIcons.DRADETIA 16.png"));
                    }
                    else if (item.GroupName.ToUpper() == "BSS")
                    {
                        mConfigMenu.Image = new System.Drawing.Bitmap(thisExe.GetManifestResourceStream("RenvaTra.Images.BrandIcons.BSS 16.png"));
                    }

                    allMenus.Add(item.GroupName, mConfigMenu);
                }

                //Insert ProductName in the right order
                int i = 0;
                // Stops at the first existing item whose text sorts after the new name. For
                // example, with A and C present, inserting B stops at C with i = 1. An equal name
                // lands after the existing one.
                foreach (ToolStripMenuItem j in mConfigMenu.DropDownItems)
                {
                    if (j.Text.CompareTo(item.ProductName) > 0)
                    {
                        break;
                    }
                    i++;
                }

                mConfigMenu.DropDownItems.Insert(i, pbClassMenu);

            }

            foreach (ToolStripMenuItem menu in allMenus.Values)
            {
                _insertMenu.DropDownItems.Add(menu);
            }

            // The groups are added either way, and only the top menu is disabled when the function
            // is not allowed.
            _insertMenu.Enabled = CheckPoint.IsAllowedGuiFunction(GuiFunctionIndexes.InsertMenu);

        }


        private ToolStripMenuItem CreateDeviceMenuItem(ProductInfo item)
        {
            string name = item.ProductName;
            ToolStripMenuItem pb_class = new ToolStripMenuItem(name, null, new EventHandler(_handler));
            return pb_class;
        }

    }
}
