namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// IDs of node attributes that this program reads and sets on every device (the ATTRIB_DATA
    /// ID of an attribute message). A device keeps its own attributes beside these.
    /// </summary>
    public enum eSvAttributes : ushort
    {
        /// <summary>string: the device's class, which names its product.</summary>
        ClassName = 1,
        /// <summary>string: the device's name; a workgroup path ending in the device's own name.</summary>
        DeviceName = 2,
        /// <summary>string</summary>
        SerialNumber = 3,
        /// <summary>string: the firmware version, numbers separated by dots.</summary>
        SoftwareVersion = 4,
        /// <summary>blob: the administrator password.</summary>
        AdminPassword = 5,
        /// <summary>byte: how the device picks its own address when told address 0 (eSvAddressingMode).</summary>
        SSDP_Addressing_Mode = 6,
    }

    /// <summary>
    /// How a device picks its address when it is given address 0.
    /// </summary>
    public enum eSvAddressingMode : byte
    {
        /// <summary>A free address at random.</summary>
        SA_ADDR_RANDOM = 1,
        /// <summary>The lowest free address.</summary>
        SA_ADDR_SEQUENTIAL = 2,
    }
}
