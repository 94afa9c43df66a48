using System;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// A device's answer to a Discover message: who it is and how it is reached. Written as
    /// node address, GUID (16 bytes), class ID, class name, name, serial number, software
    /// version, administrator password, venue container type and GUID, network interface.
    /// </summary>
    public class M_IQINFO_DISCO : M_IQMESSAGE
    {
        public ushort NodeAddress;
        public GUID_BLOCK_TYPE Guid = new GUID_BLOCK_TYPE();
        public ushort ClassID;
        public string ClassName = "";
        public string Name = "";
        public string SerialNumber = "";
        public string SoftwareVersion = "";
        public byte[] AdminPassword = new byte[0];
        public VenueData VenueData = new VenueData();
        public NetworkInfo NetInfo = new NetworkInfo(0);

        public override byte[] ToByteArray()
        {
            IQWriter w = new IQWriter();
            w.Write(NodeAddress);
            w.WriteBytes(Guid.Guid);
            w.Write(ClassID);
            w.Write(ClassName);
            w.Write(Name);
            w.Write(SerialNumber);
            w.Write(SoftwareVersion);
            w.WriteBlock(AdminPassword);
            w.Write((byte)VenueData.ContainerType);
            w.WriteBytes(VenueData.ContainerGuid.ToByteArray());
            NetInfo.Write(w);
            return w.ToArray();
        }

        public override void FromByteArray(byte[] data)
        {
            IQReader r = new IQReader(data);
            NodeAddress = r.ReadUInt16();
            Guid = new GUID_BLOCK_TYPE(r.ReadBytes(GUID_BLOCK_TYPE.SIZE));
            ClassID = r.ReadUInt16();
            ClassName = r.ReadString();
            Name = r.ReadString();
            SerialNumber = r.ReadString();
            SoftwareVersion = r.ReadString();
            AdminPassword = r.ReadBlock();
            VenueData = new VenueData();
            VenueData.ContainerType = (DeviceContainerType)r.ReadByte();
            VenueData.ContainerGuid = new Guid(r.ReadBytes(16));
            NetInfo = NetworkInfo.Read(r);
        }
    }
}
