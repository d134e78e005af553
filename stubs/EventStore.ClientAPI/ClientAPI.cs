// Stand-in for the EventStore .NET client (EventStore.ClientAPI) and the Event Store cluster it talks to, which no
// registry here serves: the cluster's events are kept in memory in this process, one store for every connection.
// Only the members that ES_TestProject calls; it opens no socket and signs no one in.

using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using EventStore.ClientAPI.Exceptions;
using EventStore.ClientAPI.SystemData;

namespace EventStore.ClientAPI.SystemData
{
    public class UserCredentials
    {
        internal readonly string Username, Password;

        public UserCredentials(string username, string password) => (Username, Password) = (username, password);
    }
}

namespace EventStore.ClientAPI.Exceptions
{
    public class WrongExpectedVersionException(string message) : Exception(message);
}

namespace EventStore.ClientAPI
{
    public static class ExpectedVersion
    {
        public const int Any = -2;
    }

    public class ConnectionSettings
    {
        internal UserCredentials DefaultUserCredentials;
        internal bool KeepsReconnecting, PerformsOnAnyNode;

        public static ConnectionSettings Create() => new ConnectionSettings();
        public ConnectionSettings SetDefaultUserCredentials(UserCredentials credentials) { DefaultUserCredentials = credentials; return this; }
        public ConnectionSettings KeepReconnecting() { KeepsReconnecting = true; return this; }
        public ConnectionSettings PerformOnAnyNode() { PerformsOnAnyNode = true; return this; }
    }

    public class ClusterSettings
    {
        internal bool DiscoversViaGossipSeeds;
        internal IPEndPoint[] GossipSeeds;

        public static ClusterSettings Create() => new ClusterSettings();
        public ClusterSettings DiscoverClusterViaGossipSeeds() { DiscoversViaGossipSeeds = true; return this; }
        public ClusterSettings SetGossipSeedEndPoints(IPEndPoint[] gossipSeeds) { GossipSeeds = gossipSeeds; return this; }
    }

    public class EventData(Guid eventId, string type, bool isJson, byte[] data, byte[] metadata)
    {
        internal readonly (Guid EventId, string Type, bool IsJson, byte[] Data, byte[] Metadata) Values = (eventId, type, isJson, data, metadata);
    }

    public class StreamMetadata
    {
        internal (int? MaxCount, TimeSpan? MaxAge, int? TruncateBefore, TimeSpan? CacheControl, object Acl) Values;

        public static StreamMetadata Create(int? maxCount, TimeSpan? maxAge, int? truncateBefore, TimeSpan? cacheControl, object acl) =>
            new StreamMetadata { Values = (maxCount, maxAge, truncateBefore, cacheControl, acl) };
    }

    /// <summary>
    /// A place in $all: how many events stand there up to and including the one it belongs to.
    /// </summary>
    public readonly struct Position
    {
        public static readonly Position End = new Position(long.MaxValue);

        internal readonly long Count;

        internal Position(long count) => Count = count;
    }

    public readonly struct ResolvedEvent
    {
        public readonly string OriginalStreamId;
        public readonly int OriginalEventNumber;
        public readonly Position? OriginalPosition;
        internal readonly object Event;

        internal ResolvedEvent(string streamId, int eventNumber, Position position, object evt) =>
            (OriginalStreamId, OriginalEventNumber, OriginalPosition, Event) = (streamId, eventNumber, position, evt);
    }

    public abstract class EventStoreCatchUpSubscription
    {
        internal Action<EventStoreCatchUpSubscription, ResolvedEvent> EventAppeared;
    }

    public class EventStoreAllCatchUpSubscription : EventStoreCatchUpSubscription
    {
        public void Stop()
        {
            lock(EventStoreConnection.All)
                EventStoreConnection.Subscriptions.Remove(this);
        }
    }

    public interface IEventStoreConnection
    {
        Task ConnectAsync();
        Task SetStreamMetadataAsync(string stream, int expectedMetastreamVersion, StreamMetadata metadata);
        Task AppendToStreamAsync(string stream, int expectedVersion, params EventData[] events);

        EventStoreAllCatchUpSubscription SubscribeToAllFrom(Position? lastCheckpoint, bool resolveLinkTos,
            Action<EventStoreCatchUpSubscription, ResolvedEvent> eventAppeared);
    }

    // A connection to the cluster, whose store is static: all streams' events in one ordered log ($all), and its subscribers.
    public class EventStoreConnection : IEventStoreConnection
    {
        internal static readonly List<ResolvedEvent> All = new List<ResolvedEvent>();
        internal static readonly List<EventStoreAllCatchUpSubscription> Subscriptions = new List<EventStoreAllCatchUpSubscription>();
        private static readonly Dictionary<string, int> LastEventNumbers = new Dictionary<string, int>();

        internal readonly ConnectionSettings Settings;
        internal readonly ClusterSettings ClusterSettings;

        private EventStoreConnection(ConnectionSettings settings, ClusterSettings clusterSettings) =>
            (Settings, ClusterSettings) = (settings, clusterSettings);

        public static IEventStoreConnection Create(ConnectionSettings settings, ClusterSettings clusterSettings) =>
            new EventStoreConnection(settings, clusterSettings);

        public Task ConnectAsync() => Task.CompletedTask;

        /// <summary>
        /// This stub only stores the metadata as an event in the "$$" stream and never applies its
        /// max count, max age or truncation to reads, unlike a real cluster.
        /// </summary>
        public Task SetStreamMetadataAsync(string stream, int expectedMetastreamVersion, StreamMetadata metadata) =>
            Append("$$" + stream, expectedMetastreamVersion, metadata);

        public Task AppendToStreamAsync(string stream, int expectedVersion, params EventData[] events) =>
            Append(stream, expectedVersion, events);

        private static Task Append(string stream, int expectedVersion, params object[] events)
        {
            lock(All)
            {
                var last = LastEventNumbers.TryGetValue(stream, out var number) ? number : -1;

                // Any passes; NoStream (-1) matches a stream with no events; Invalid (-3) matches nothing.
                if(expectedVersion != ExpectedVersion.Any && expectedVersion != last)
                    return Task.FromException(new WrongExpectedVersionException(
                        $"Stream '{stream}': expected version {expectedVersion}, last event number {last}."));

                foreach(var evt in events)
                {
                    // This stub hands each appended event to every subscriber synchronously, on
                    // the appending thread and inside the lock, before the append's task returns;
                    // the real client delivers subscription events asynchronously.
                    var resolved = new ResolvedEvent(stream, LastEventNumbers[stream] = ++last, new Position(All.Count + 1), evt);
                    All.Add(resolved);

                    foreach(var subscription in Subscriptions.ToArray())
                        subscription.EventAppeared(subscription, resolved);
                }

                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// This stub ignores resolveLinkTos, which the real client uses to replace link events with
        /// the events they point to.
        /// </summary>
        public EventStoreAllCatchUpSubscription SubscribeToAllFrom(Position? lastCheckpoint, bool resolveLinkTos,
            Action<EventStoreCatchUpSubscription, ResolvedEvent> eventAppeared)
        {
            lock(All)
            {
                var subscription = new EventStoreAllCatchUpSubscription { EventAppeared = eventAppeared };

                for(var i = (int)Math.Min(lastCheckpoint?.Count ?? 0, All.Count); i < All.Count; i++)
                    eventAppeared(subscription, All[i]);

                Subscriptions.Add(subscription);
                return subscription;
            }
        }
    }
}
