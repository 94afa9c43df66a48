using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;

using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Components
{
	/// <summary>
	/// VALRIBEX Network Troubleshooter
	/// </summary>
	public static class NetworkTroubleshooter
	{
		static NetworkTroubleshooter()
		{

		}


		/// <summary>
		/// Gets/Sets whether to use DHCP to discover devices
		/// </summary>
		public static bool UseDHCP
		{
			get { return _useDHCP; }
			set { _useDHCP = value; }
		}
		private static bool _useDHCP = false;


		/// <summary>
		/// Gets/Sets the Network Properties for our Network interface card
		/// </summary>
		public static NicProperties NicProps
		{
			get { return _nicProps; }
			set { _nicProps = value; }
		}
		private static NicProperties _nicProps;


		/// <summary>
		/// Gets/Sets the DHCP information discovered for the Network
		/// </summary>
		public static Dictionary<IPAddress, DHCPInfo> DhcpInfo
		{
			get { return _dhcpInfo; }
			set { _dhcpInfo = value; }
		}
		private static Dictionary<IPAddress, DHCPInfo> _dhcpInfo;


		/// <summary>
		/// Gets/Sets the discovery information obtained for the Network
		/// </summary>
		public static Dictionary<Guid, DiscoTCPIPNetworkInfo> Discos
		{
			get { return _discos; }
			set { _discos = value; }
		}
		private static Dictionary<Guid, DiscoTCPIPNetworkInfo> _discos;


		/// <summary>
		/// Whether some DHCP Discovery information has been discovered
		/// </summary>
		public static bool FoundDhcpServer
		{
			// An empty dictionary counts the same as null: no server found.
			get { return _dhcpInfo != null && _dhcpInfo.Count > 0; }
		}


		/// <summary>
		/// Gets a static copy list of Disco objects
		/// </summary>
		public static DiscoTCPIPNetworkInfo[] DiscoList
		{
			get
			{
				try
				{
					// don't attempt to return the list if there's none
					if (_discos == null || _discos.Values == null)
					{
						return new DiscoTCPIPNetworkInfo[0];
					}

					// generate a static copy of the list of discos
					DiscoTCPIPNetworkInfo[] discLst = new DiscoTCPIPNetworkInfo[_discos.Values.Count];
					// Copying gives callers a snapshot they can iterate while discovery keeps
					// changing the dictionary.
					_discos.Values.CopyTo(discLst, 0);

					// get out
					return discLst;
				}
				catch (Exception err)
				{
					TeltaNexLog.Log(0, logType.Error, logCategory.Startup, logPriority.High, DateTime.Now, "Network Troubleshooter", err.ToString());
					// On failure this returns null rather than an empty array, so callers check
					// for both.
					return null;
				}


			}
		}


		/// <summary>
		/// Gets the IP Properties of the used NIC Adapter
		/// </summary>
		public static IPInterfaceProperties IpIntProps
		{
			get
			{
				try
				{
					if (NicProps == null)
					{
						return null;
					}


					if (NicProps.Adapter == null)
					{
						return null;
					}


					// An adapter without IPv4 yields null so the DHCP and gateway lookups below
					// all treat it as unknown.
					if (!NicProps.Adapter.Supports(NetworkInterfaceComponent.IPv4))
					{
						return null;
					}


					// get the Properties for the Network Interface Card
					IPInterfaceProperties ipProp = NicProps.Adapter.GetIPProperties();


					// get out with success
					return ipProp;
				}
				catch (Exception err)
				{
					TeltaNexLog.Log(0, logType.Error, logCategory.Startup, logPriority.High, DateTime.Now, "Network Troubleshooter", err.ToString());
					return null;
				}
			}
		}


		/// <summary>
		/// Gets whether DHCP is enabled on our Nic Interface
		/// </summary>
		public static bool IsDhcpEnabled
		{
			get
			{
				try
				{
					// get the IP Interface Properties for our NIC Adapter
					IPInterfaceProperties ipIntp = IpIntProps;


					if (ipIntp == null)
					{
						return false;
					}


					// get the IPV4 Interface Properties
					IPv4InterfaceProperties IPv4Props = ipIntp.GetIPv4Properties();


					// verify that the properties are valid
					if (IPv4Props == null)
					{
						return false;
					}


					// get out with success
					return IPv4Props.IsDhcpEnabled;
				}
				catch (Exception err)
				{
					TeltaNexLog.Log(0, logType.Error, logCategory.Startup, logPriority.High, DateTime.Now, "Network Troubleshooter", err.ToString());
					return false;
				}
			}
		}


		/// <summary>
		/// Gets whether our Network Interface Adapter has DHCP enabled and our IP is not
		/// a MS AutoIP address; indicating that our DHCP server is no longer communicating with us.
		/// We've lost the Server.
		/// </summary>
		public static bool IsNICUsingDHCPServer
		{
			get
			{
				try
				{
					// verify that DHCP is enabled
					if (!IsDhcpEnabled)
					{
						return false;
					}


					if (NicProps == null)
					{
						return false;
					}


					if (NicProps.UniCast == null)
					{
						return false;
					}


					// verify that our UniCast IP is not from a MS AutoIP address
					if ((NicProps.UniCast.Address != null) && 
						(!NicProps.UniCast.Address.Equals(IPAddress.Any)))
					{
						byte[] addrbytes = NicProps.UniCast.Address.GetAddressBytes();


						if (!IsAutoIP(addrbytes))
						{
							return true;
						}
					}

				}
				catch (Exception err)
				{
					// log this error
					TeltaNexLog.Log(0, logType.System, logCategory.Startup, logPriority.High, DateTime.Now, "NW Troubleshooter", err.ToString());
				}


				// Reached on any failed check or exception, so false covers both not using DHCP
				// and unknown.
				return false;
			}
		}
		private static bool IsAutoIP(byte[] addrbytes)
		{
			// Only a 4 byte IPv4 address can match; IPv6 bytes or null always count as not
			// auto-IP.
			if ((addrbytes != null) && (addrbytes.Length == 4))
			{
				// 169.254.x.x is the link-local range Windows assigns itself when no DHCP server
				// answers, so an address there means DHCP is enabled but the lease was never
				// obtained.
				if ((addrbytes[0] == (byte)169) && 
					(addrbytes[1] == (byte)254))
				{
					return true;
				}
			}


			return false;
		}


		/// <summary>
		/// Gets the IP address for our gateway (Router)
		/// </summary>
		public static IPAddress GatewayAddress
		{
			get
			{
				try
				{
					// get the IP Interface Properties for our NIC Adapter
					IPInterfaceProperties ipIntp = IpIntProps;


					if (ipIntp == null)
					{
						// IPAddress.Any, not null, is the no-gateway result, so callers compare
						// against it.
						return IPAddress.Any;
					}
					if (ipIntp.GatewayAddresses == null)
					{
						return IPAddress.Any;
					}
					if (ipIntp.GatewayAddresses.Count < 1)
					{
						return IPAddress.Any;
					}


					// get out with success
					return ipIntp.GatewayAddresses[0].Address;
				}
				catch (Exception err)
				{
					// log this error
					TeltaNexLog.Log(0, logType.Error, logCategory.Startup, logPriority.High, DateTime.Now, "Network Troubleshooter", err.ToString());


					return IPAddress.Any;
				}
			}
		}


		
		/// <summary>
		/// Gets a collection of discovered devices categorized by subnet
		/// </summary>
		public static Dictionary<IPAddress, SubnetDiscoContainer> DiscosBySubnet
		{
			get
			{
				// create the collection of Device by Subnet
				Dictionary<IPAddress, SubnetDiscoContainer> discosBySubnet = 
					new Dictionary<IPAddress, SubnetDiscoContainer>();


				try
				{
					IPAddress key;
					SubnetDiscoContainer subnetDiscos;


					// iterate the collection of known devices
					foreach (DiscoTCPIPNetworkInfo discoInfo in _discos.Values)
					{
						if ((discoInfo.NetInfo.SubnetMask != null) &&
							(discoInfo.NetInfo.IPAddr != null))
						{
							// compute the subnet from this Disco's IP and submask
							key = new IPAddress(discoInfo.NetInfo.IPAddr.Address &
								discoInfo.NetInfo.SubnetMask.Address);

							
							// attempt to retrieve a list of Discos for this subnet
							if (discosBySubnet.TryGetValue(key, out subnetDiscos))
							{
								subnetDiscos.Discos.Add(discoInfo);
							}
							else
							{
								// create a new subnet/discos collection
								subnetDiscos = new SubnetDiscoContainer(key);


								// add the disco device
								subnetDiscos.Discos.Add(discoInfo);


								// add the collection to our set
								discosBySubnet.Add(key, subnetDiscos);
							}
						}
					}
				}
				catch (Exception err)
				{
					// log this error
					TeltaNexLog.Log(0, logType.Error, logCategory.Startup, logPriority.High, DateTime.Now, "Network Troubleshooter", err.ToString());
				}


				// get out
				return discosBySubnet;
			}
		}


		/// <summary>
		/// Gets the Device Subnet Type
		/// </summary>
		public static DeviceSubnet DeviceSubnetType
		{
			get
			{

				try
				{
					if (_discos == null)
					{
						return DeviceSubnet.None;
					}


					Dictionary<IPAddress, SubnetDiscoContainer> subnetDiscos = DiscosBySubnet;

					// Every device may lack an IP or mask, leaving no groups even though _discos
					// holds entries.
					if (subnetDiscos.Count == 0)
					{
						return DeviceSubnet.None;
					}

					// all devices share one subnet
					if (subnetDiscos.Count == 1)
					{
						return DeviceSubnet.Single;
					}

					// if there's more than one disco per subnet, it's basic
					// multiple
					foreach (SubnetDiscoContainer subnetContainer in subnetDiscos.Values)
					{
						if (subnetContainer.Discos.Count < 2)
						{
							return DeviceSubnet.Random;
						}
					}

					return DeviceSubnet.Multiple;
				}
				catch (Exception err)
				{
					// log this error
					TeltaNexLog.Log(0, logType.Error, logCategory.Startup, logPriority.High, DateTime.Now, "Network Troubleshooter", err.ToString());

					return DeviceSubnet.None;
				}
			}
		}


		/// <summary>
		/// Clears/Resets the Discos, DHCP Info, and NicProperty objects
		/// </summary>
		public static void Clear()
		{
			// reset to base values
			_useDHCP = false;

			// clear the nic properties collection
			_nicProps = null;


			// clear the DHCP info collection
			if (_dhcpInfo != null)
			{
				// Clearing before dropping the reference also empties any dictionary a caller
				// still holds from the DhcpInfo or Discos getter.
				_dhcpInfo.Clear();
				_dhcpInfo = null;
			}


			// clear the discos collection
			if (_discos != null) 
			{
				_discos.Clear();
				_discos = null;
			}
		}


		/// <summary>
		/// Indicates the sunets in which the devices are deployed
		/// </summary>
		public enum DeviceSubnet
		{
			/// <summary>
			/// NO Discos
			/// </summary>
			None,
			/// <summary>
			/// All Discos are in the Same Subnet
			/// </summary>
			Single,
			/// <summary>
			/// Multiple Subnets, each w/2 or more devices
			/// </summary>
			Multiple,
			/// <summary>
			/// Multiple subnets, at least 1 is random devices
			/// </summary>
			Random
		}
	}
}
