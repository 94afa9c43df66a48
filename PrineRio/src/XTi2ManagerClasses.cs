/*
 * Two static factories turn a form identifier into the XTi 2 master control panel for a group of
 * devices. Each splits the identifier's object field into a panel code and a channel, then
 * switches on the panel. The first class builds per-node panels and passes the channel to
 * channel-specific forms. The second builds per-channel panels, whose constructors get only the
 * node-channel list. Unhandled panels yield null.
 */
using System.Collections.Generic;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using GarveFen;
using CrownControlLibrary;



namespace PrineRio
{
    public class XTi2MasterFormManager : MasterControlPanel
    {
        /// <summary>
        /// Create specific types of forms, based on FormId
        /// </summary>
        public new static MasterControlPanel GetMasterFormProxy(FormId frmID, List<PanelNode> nodeList)
        {            
            byte curPanel = (byte)(frmID.obj & 0x00FF);
            // Bits 8 to 11 give the channel and bits 12 to 15 are dropped: obj 0x0203 gives panel
            // 0x03 and channel 2, and 0xF203 gives the same pair.
            byte curChannel = (byte)((frmID.obj & 0x0F00) / 0x100);
            
            CQPanels panel = (CQPanels)curPanel;

            switch (panel)
            {
                // The internal panel has no master form, so null is returned just as for unknown
                // panels.
                case CQPanels.INTERNAL:
                    return null;

                case CQPanels.INPUT_METERS:
                    return new XTi2MasterInputForm(nodeList);

                case CQPanels.INPUT_EQUALIZE:
                    return new XTi2MasterInputEQForm(nodeList, curChannel);

                case CQPanels.OUTPUT_EQUALIZE:
                    return new XTi2MasterOutputEQForm(nodeList, curChannel);

                case CQPanels.CROSSOVER:
                    return new XTi2MasterXOverForm(nodeList);

                case CQPanels.DELAY:
                    return new XTi2MasterDelayForm(nodeList);

                case CQPanels.LIMITER:
                    return new XTi2MasterLimiterForm(nodeList,curChannel);

                case CQPanels.SUBHARMONIC_SYNTH:
                    return new XTi2MasterSubSynthForm(nodeList, curChannel);

                default:
                    return null;
            }
            

        }
    }


    public class XTi2MasterChannelFormManager : MasterControlPanel
    {
        /// <summary>
        /// Create specific types of forms, based on FormId
        /// </summary>
        public new static MasterControlPanel GetMasterFormProxy(FormId frmID, List<PanelNodeChannel> nodeList)
        {
            byte curPanel = (byte)(frmID.obj & 0x00FF);
            byte curChannel = (byte)((frmID.obj & 0x0F00) / 0x100);

            CQPanels panel = (CQPanels)curPanel;

            switch (panel)
            {
                case CQPanels.INTERNAL:
                    return null;

                // Unlike the per-node manager, input meters have no per-channel master form here.
                case CQPanels.INPUT_METERS:
                    return null;

                case CQPanels.INPUT_EQUALIZE:
                    return new XTi2MasterInputEQForm(nodeList);

                case CQPanels.OUTPUT_EQUALIZE:
                    return new XTi2MasterOutputEQForm(nodeList);

                case CQPanels.CROSSOVER:
                    return new XTi2MasterXOverForm(nodeList);

                case CQPanels.DELAY:
                    return new XTi2MasterDelayForm(nodeList);

                case CQPanels.LIMITER:
                    return new XTi2MasterLimiterForm(nodeList);

                case CQPanels.SUBHARMONIC_SYNTH:
                    return new XTi2MasterSubSynthForm(nodeList);

                default:
                    return null;
            }
        }
    }
}
