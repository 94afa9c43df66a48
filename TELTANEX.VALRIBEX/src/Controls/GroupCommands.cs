/*
 * Defines two menu command IDs, Group and Ungroup, under one shared command-group GUID. They are
 * told apart by the numbers 1 and 2.
 */
using System;
using System.ComponentModel.Design;

namespace TELTANEX.VALRIBEX.Controls
{
    public class GroupCommands
    {
        public GroupCommands()
        {
        }
        static public Guid ControlCommandGroup = new Guid("0F284E4D-70DF-4B4A-BFC8-FCD33A953857");
        static public CommandID Group = new CommandID(ControlCommandGroup,1);
        static public CommandID Ungroup = new CommandID(ControlCommandGroup,2);

    }
}
