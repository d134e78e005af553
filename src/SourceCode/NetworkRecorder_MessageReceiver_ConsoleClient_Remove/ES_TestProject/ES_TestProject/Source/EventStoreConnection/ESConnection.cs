/*
 * Builds one Event Store connection to a cluster found through gossip seeds and connects it before
 * the constructor returns. The connection uses fixed default credentials, keeps reconnecting, and
 * may run operations on any cluster node. Callers read the ready connection from Connection.
 */
#region using

using System;
using System.Linq;
using System.Net;
using EventStore.ClientAPI;
using EventStore.ClientAPI.SystemData;

#endregion

namespace ES_TestProject
{
    public class ESConnection
    {
        #region Properties

        public IEventStoreConnection Connection { get; private set; }

        #endregion

        #region Constructor

        public ESConnection()
        {
            var credentials = new UserCredentials("admin", "<password>");

            var builder = ConnectionSettings.Create()
                                            .SetDefaultUserCredentials(credentials)
                                            .KeepReconnecting() //Automatic Reconnect
                                            .PerformOnAnyNode();

            var gossipSeeds = "192.168.0.1:2123,192.168.0.2:2123,192.168.0.3:2123";
            // Each comma-separated entry is split at ':' into an IP literal and a port. A host
            // name instead of an address makes IPAddress.Parse throw. An entry with no port makes
            // the index throw. Either way, construction fails.
            var gossipSeedEndPoints = gossipSeeds.Split(',').Select(seed =>
                                                 {
                                                     var hostAndPort = seed.Split(':');
                                                     var address = IPAddress.Parse(hostAndPort[0]);
                                                     var port = Convert.ToInt32(hostAndPort[1]);
                                                     return new IPEndPoint(address, port);
                                                 }).ToArray();

            var clusterSettings = ClusterSettings.Create()
                                                 .DiscoverClusterViaGossipSeeds()
                                                 .SetGossipSeedEndPoints(gossipSeedEndPoints);

            //Connection To Cluster
            Connection = EventStoreConnection.Create(builder, clusterSettings);

            // Blocks the constructor until the connect task completes, so a failure there surfaces
            // as an AggregateException from Wait.
            Connection.ConnectAsync().Wait();
        }

        #endregion
    }
}
