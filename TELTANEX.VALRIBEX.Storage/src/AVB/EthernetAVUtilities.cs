namespace TELTANEX.VALRIBEX.Storage.AVB
{
    public static class EthernetAVUtilities
    {
        /// <summary>
        /// A device was given a new node address over Ethernet: its node in the venue moves with
        /// it at once, before discovery hears it at the new address.
        /// </summary>
        public static void NodeReaddressed(ushort oldAddress, ushort newAddress)
        {
            NodeCollectionManager.Instance.ChangeNodeAddress(oldAddress, newAddress);
        }
    }
}
