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
            var clusterDns = gossipSeeds.Split(',').Select(p =>
                                                 {
                                                     var keyVal = p.Split(':');
                                                     var address = keyVal[0];
                                                     var port = keyVal[1];
                                                     var szPort = Convert.ToInt32(port);
                                                     var endpoint = IPAddress.Parse(address);

                                                     var ss = new IPEndPoint(endpoint, szPort);
                                                     return ss;
                                                 }).ToArray();

            var clusterSettings = (ClusterSettings)ClusterSettings.Create()
                                                                  .DiscoverClusterViaGossipSeeds()
                                                                  .SetGossipSeedEndPoints(clusterDns);

            //Connection To Cluster
            Connection = EventStoreConnection.Create(builder, clusterSettings);

            var t = Connection.ConnectAsync();
            t.Wait();
        }

        #endregion
    }
}
