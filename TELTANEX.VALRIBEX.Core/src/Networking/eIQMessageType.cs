namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// What a message between this program and a device asks or tells; the first field of
    /// every IQNetHeader. A reply has its own kind.
    /// </summary>
    public enum eIQMessageType : ushort
    {
        /// <summary>Asks every device (or one) to tell who it is; payload empty.</summary>
        Discover = 1,
        /// <summary>A device tells who it is: M_IQINFO_DISCO.</summary>
        DiscoInfo = 2,
        /// <summary>Asks for attribute values: M_IQINFO_GETATTRIBUTES; none listed asks for all.</summary>
        GetAttributes = 3,
        /// <summary>Attribute values: M_IQINFO_GETATTRIBUTES.</summary>
        GetAttributesReply = 4,
        /// <summary>Sets attribute values: M_IQINFO_GETATTRIBUTES.</summary>
        SetAttributes = 5,
        /// <summary>Parameter values of the object the message is addressed to (or sent from).</summary>
        MultiSvSet = 6,
        /// <summary>Subscribes to parameters of the object the message is addressed to.</summary>
        MultiSvSubscribe = 7,
        /// <summary>Ends subscriptions to parameters of the object the message is addressed to.</summary>
        MultiSvUnsubscribe = 8,
        /// <summary>Subscribes to every parameter of a device; the device answers with their values.</summary>
        SvSubscribeAll = 9,
        /// <summary>Asks for the attributes of parameters of an object.</summary>
        GetSVAttributes = 10,
        /// <summary>Sets the attributes of parameters of an object.</summary>
        SetSVAttributes = 11,
        /// <summary>The attributes of parameters of an object.</summary>
        SVAttributesReply = 12,
        /// <summary>Gives the device with a GUID a new node address and IP settings.</summary>
        SetAddress = 13,
        /// <summary>Restarts the device with a GUID.</summary>
        Reset = 14,
        /// <summary>Runs a recall (a device preset) on a device.</summary>
        Recall = 15,
        GetVenueTable = 16,
        SetVenueTable = 17,
        VenueTableReply = 18,
        /// <summary>Asks the device with a GUID for the settings of its network interfaces.</summary>
        GetNetworkInfo = 19,
        NetworkInfoReply = 20,
        /// <summary>Asks the device with a GUID to test the cables on its switch ports.</summary>
        CableDiag = 21,
        CableDiagReply = 22,
        /// <summary>Turns a device's locate indication on or off.</summary>
        Locate = 23,
        /// <summary>Subscribes to the device's event log entries.</summary>
        SubscribeEventLog = 24,
        /// <summary>A device leaves the network.</summary>
        Goodbye = 25,
        /// <summary>One block of a firmware image for a device.</summary>
        FlashWrite = 26,
        /// <summary>A device received a firmware block (or the whole image).</summary>
        FlashWriteReply = 27,
    }
}
