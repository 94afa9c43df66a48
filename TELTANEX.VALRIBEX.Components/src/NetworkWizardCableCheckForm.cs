/*
 * Lets the user pick cable diagnostics and a port count, sends one request covering every port,
 * and fills the results list from the replies. The constructor subscribes to the messaging layer's
 * cable-diagnostic event and Dispose unsubscribes. Replies are shown only when their GUID equals
 * the one given to the constructor. The request's bit layout from populate_tests matches the bits
 * the reply handler reads from each entry's tests field.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net.NetworkInformation;

using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components
{
    public partial class NetworkWizardCableCheckForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Object id paired with the messaging node to form this form's own address, sent as the
        /// source of each request.
        /// </summary>
        public const UInt32 _MY_OBJECT_ID = 0;

        /// <summary>
        /// Number of per-pair entries read from the status, length, crosstalk and polarity arrays
        /// of each reply.
        /// </summary>
        public const UInt32 NUM_PORTS = 4;

        /// <summary>
        /// Indexed by a pair's status code, so codes 0 to 5 are expected. Code 1 also adds a
        /// crosstalk value, and code 4 suppresses that pair's length.
        /// </summary>
        public string[] fault_strings = new string[] { "No fault ", "Crosstalk at ", "Open at ", "Shorted at ", "N/A - forced 10/100 mode ", "Gigabit link " };
        /// <summary>
        /// Indexed by the reply's rj11 field, so values 0 to 2 are expected.
        /// </summary>
        public string[] rj11_strings = new string[] {"No RJ11 detected", "Two-wire RJ11 detected", "Four-wire RJ11 detected"};

        Router _Network;
        IQMessaging _Messaging;
        IQNetAddress _myAddr;
        /// <summary>
        /// Matched against each reply's GUID so that only replies to this form's requests are
        /// displayed.
        /// </summary>
        GUID_BLOCK_TYPE _guid;

        public NetworkWizardCableCheckForm(Router nin, IQMessaging mim, IQNetAddress src, GUID_BLOCK_TYPE guid)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            _Network = nin;
            _Messaging = mim;
            _myAddr = src;
            _guid = guid;
            IQNetAddress dest = new IQNetAddress(_Messaging.MyNode, _MY_OBJECT_ID);

            // The handler stays attached for the form's lifetime and is removed in Dispose.
            _Messaging.ReceiveCableDiagInfo += new IQMessaging.ReceiveCableDiagInfoHandler(_Messaging_ReceiveCableDiagInfo);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // A new delegate removes the earlier one because delegates compare equal by target and
            // method. Removing it stops the event from calling into a disposed form.
            _Messaging.ReceiveCableDiagInfo -= new IQMessaging.ReceiveCableDiagInfoHandler(_Messaging_ReceiveCableDiagInfo);
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Maps 10 to 13 to the letters A to D, and any other value to an empty string. For
        /// example, swap bytes {10,11,12,13} display as "A B C D".
        /// </summary>
        private string hex2ascii(byte hexval)
        {
            string retVal = "";
            switch (hexval)
            {
                case 10: retVal = "A";
                    break;
                case 11: retVal = "B";
                    break;
                case 12: retVal = "C";
                    break;
                case 13: retVal = "D";
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Replaces the whole list on each matching reply and adds one row per entry. Bits 0 to 4
        /// of tests gate revision, cabling, pair order, polarity and skew, in the same order
        /// populate_tests sets them.
        /// </summary>
        protected void _Messaging_ReceiveCableDiagInfo(IQNetHeader Header, cableDiag_data[] diag, GUID_BLOCK_TYPE guid )
        {
            string[] item = new string[10];
            if (guid.Equals( _guid ) )
            {
                resultsListView.Items.Clear();
                foreach (cableDiag_data d in diag)
                {
                    cableDiag_data x = d;

                  // updates to GUI

                    item[0] = x.port.ToString();
                    if (x.tests.Get(0))
                    {
                        item[1] = x.revision.ToString();
                    }
                    else
                    {
                        item[1] = "Not Tested";
                    }
                    if (x.tests.Get(1))
                    {
                        item[2] = "";
                        item[3] = "";
                        item[4] = "";
                        for (int i = 0; i < NUM_PORTS; i++)
                        {
                            // Status codes are concatenated per pair. For example, {0,1,0,0} gives
                            // "No fault Crosstalk at No fault No fault " in Status, one crosstalk
                            // value in Crosstalk, and four " N cm" lengths in Cable Length.
                            item[2] += fault_strings[x.status[i]];
                            if (x.status[i] == 1)
                            {
                                item[4] += (" " + x.crosstalk[i].ToString());
                            }
                            if (x.status[i] != 4)
                            {
                                item[3] += (" " + x.length.len[i].ToString() + " cm");
                            }
                        }
                        item[8] = rj11_strings[x.rj11];
                    }
                    else
                    {
                        item[2] = item[3] = item[4] = "Not Tested";
                    }
                    if (x.tests.Get(2))
                    {
                        item[5] = hex2ascii(x.swap[0]) + " ";
                        item[5] += hex2ascii(x.swap[1]) + " ";
                        item[5] += hex2ascii(x.swap[2]) + " ";
                        item[5] += hex2ascii(x.swap[3]);
                    }
                    else
                    {
                        item[5] = "Not Tested";
                    }
                    if (x.tests.Get(3))
                    {
                        item[6] = "";
                        for (uint i = 0; i < NUM_PORTS; i++)
                        {
                            if (x.polarity[i] == 0)
                            {
                                item[6] += "C ";
                            }
                            else if (x.polarity[i] == 1)
                            {
                                item[6] += "I ";
                            }
                            else
                            {
                                item[6] += "- ";
                            }
                        }
                    }
                    else
                    {
                        item[6] = "Not Tested";
                    }
                    if (x.tests.Get(4))
                    {
                        item[7] = x.skew.len[0].ToString() + " cm ";
                        item[7] += x.skew.len[1].ToString() + " cm ";
                        item[7] += x.skew.len[2].ToString() + " cm ";
                        item[7] += x.skew.len[3].ToString() + " cm ";
                    }
                    else
                    {
                        item[7] = "Not Tested";
                    }
                    // A row is flagged when any entry of unsup_tests is true.
                    bool flag = false;
                    foreach(bool y in x.unsup_tests)
                    {
                        if ( y == true )
                        {
                            flag = true;
                        }
                    }
                    if (flag == true)
                    {
                        item[9] = "Unsupported Tests found";
                    }
                    else
                    {
                        item[9] = "No errors";
                    }


                    // The ten strings fill the ten columns in order: Port, Revision, Status,
                    // Length, Crosstalk, Pair Order, Polarity, Skew, RJ11 and Unsupported.
                    ListViewItem lvItem = new ListViewItem(item);
                    resultsListView.Items.Add(lvItem);
                }
            }
        }

        /// <summary>
        /// Packs the checkboxes into a mask with revision at bit 0 through unsupported at bit 5.
        /// For example, revision plus skew gives 1 | 16 = 17.
        /// </summary>
        private uint populate_tests()
        {
            uint retVal = 0;
            retVal |= Convert.ToByte(cRevisionCBox.Checked);
            retVal |= (Convert.ToUInt32(cCableCBox.Checked) << 1);
            retVal |= (Convert.ToUInt32(cSwapCBox.Checked) << 2);
            retVal |= (Convert.ToUInt32(cPolarityCBox.Checked) << 3);
            retVal |= (Convert.ToUInt32(cSkewCBox.Checked) << 4);
            retVal |= (Convert.ToUInt32(cUnsupCBox.Checked) << 5);

            return retVal;
        }

        /// <summary>
        /// Builds parallel arrays of port numbers 0 to ports-1, each paired with the same test
        /// mask. For example, a count of 3 sends ports {0,1,2} with three copies of the mask. The
        /// request goes to address 0xFFFF with this form's address as the source.
        /// </summary>
        private void testBegin_Click(object sender, EventArgs e)
        {
            uint[] tests = null;
            byte[] port = null;

            byte ports;

            IQNetAddress thisGui = new IQNetAddress(_Messaging.MyNode, _MY_OBJECT_ID);
            ports = Convert.ToByte(cPortTextBox.Text);
            tests = new uint[ports];
            port = new byte[ports];
            for (byte i = 0; i < ports; i++)
            {
                port[i] = i;
                tests[i] = populate_tests();
            }
            _Messaging.SendCableDiagRequest(new IQNetAddress(0xFFFF), thisGui, _guid, port, tests);
        }

        /// <summary>
        /// Copies the Select All state onto all six test boxes, so unchecking it also clears any
        /// boxes that were checked by hand.
        /// </summary>
        private void cAllCBox_CheckedChanged(object sender, EventArgs e)
        {
            if (cAllCBox.Checked)
            {
                cCableCBox.Checked = true;
                cRevisionCBox.Checked = true;
                cSwapCBox.Checked = true;
                cSkewCBox.Checked = true;
                cPolarityCBox.Checked = true;
                cUnsupCBox.Checked = true;
            }
            else
            {
                cCableCBox.Checked = false;
                cRevisionCBox.Checked = false;
                cSwapCBox.Checked = false;
                cSkewCBox.Checked = false;
                cPolarityCBox.Checked = false;
                cUnsupCBox.Checked = false;
            }
        }
    }
}
