using System.Collections.Generic;

using System.Net;

namespace TELTANEX.VALRIBEX.Components
{
	/// <summary>
	/// Represents a Subnet with a collection of discovered devices in this subnet.
	/// </summary>
	public class SubnetDiscoContainer
	{
		/// <summary>
		/// Gets the Subnet for this Disco collection.
		/// </summary>
		public IPAddress Subnet
		{
			get { return _subnet; }
		}
		private IPAddress _subnet;


		/// <summary>
		/// Gets the collection of discovered devices in this subnet.
		/// </summary>
		public List<DiscoTCPIPNetworkInfo> Discos
		{
			get { return _discos; }
		}
		/// <summary>
		/// The list is created once and never replaced, so callers add devices through Discos
		/// rather than assigning a new list.
		/// </summary>
		private List<DiscoTCPIPNetworkInfo> _discos = new List<DiscoTCPIPNetworkInfo>();


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="subnet"></param>
		public SubnetDiscoContainer(IPAddress subnet)
		{
			// The subnet is stored as given; no mask is applied here, so callers pass the already
			// masked network address.
			this._subnet = subnet;
		}
	}
}
