/*
 * Subscribes to all events from the current end and gives TestStream a four-second max age. It
 * then appends one TestEvent per second from a timer. On every twelfth tick, it stops the timer
 * and the subscription, pauses five seconds, and restarts both. The subscription callback stores
 * the position and number of the last event seen from a non-system stream in static fields. Main
 * stays alive until Enter is pressed.
 */
#region using

using System;
using System.Threading;
using System.Timers;
using EventStore.ClientAPI;
using Timer = System.Timers.Timer;

#endregion

namespace ES_TestProject
{
    class Program
    {
        #region Variables

        private const string StreamId = "TestStream";

        private static Timer _timer;
        private static EventStoreAllCatchUpSubscription _subscription;
        private static Position? _startPosition;
        private static int _lastEventNumber;

        #endregion

        #region Methods

        static void Main(string[] args)
        {
            var es = new ESConnection().Connection;
            var smTtl = TimeSpan.FromSeconds(4);
            // The second argument of StreamMetadata.Create is the max age; the other limits stay
            // unset.
            var sm = StreamMetadata.Create(null, smTtl, null, null, null);

            Console.WriteLine("Setting MetaData And Starting Subscription");
            // Position.End means only events written after this call reach WhenEventAppeared; true
            // asks for link events to be resolved.
            _subscription = es.SubscribeToAllFrom(Position.End, true, WhenEventAppeared);
            es.SetStreamMetadataAsync(StreamId, ExpectedVersion.Any, sm).Wait();
            Console.WriteLine("Stating Timer");

            _timer = new Timer
                     {
                         AutoReset = true,
                         Enabled = true,
                         Interval = 1000
                     };

            _timer.Elapsed += (sender, timerArgs) => TriggerExecution(es);

            _timer.Start();

            Console.ReadLine();
        }

        static void WhenEventAppeared(EventStoreCatchUpSubscription subscription, ResolvedEvent evt)
        {
            // Stream ids starting with '$' or '@' are skipped, which hides system streams such as
            // the metadata stream written on the next line of Main.
            if(evt.OriginalStreamId.StartsWith("$") || evt.OriginalStreamId.StartsWith("@"))
                return;

            Console.WriteLine("Event Appeared at {0}",evt.OriginalEventNumber);

            _startPosition = evt.OriginalPosition;
            _lastEventNumber = evt.OriginalEventNumber;
        }

        static int _count;

        static void TriggerExecution(IEventStoreConnection connection)
        {
            var buffer = SerializationExtensions.Serialize(new TestEvent());

            var eventData = new EventData(
                Guid.NewGuid(),
                "TestEvent",
                true,
                buffer,
                null);
            
            // ExpectedVersion.Any skips the version check; the returned task is not awaited, so
            // the tick goes on before the write completes.
            connection.AppendToStreamAsync(StreamId, ExpectedVersion.Any, eventData);

            _count++;

            // Example: ticks one to eleven only append; the twelfth appends, resets _count to 0
            // and runs the pause.
            if (_count == 12)
            {
                _count = 0;

                _timer.Stop();
                _subscription.Stop();
                Console.WriteLine("Sleeping.......");
                // The timer is stopped during this sleep, so no new appends start in those five
                // seconds.
                Thread.Sleep(5000);

                _subscription = connection.SubscribeToAllFrom(Position.End, true, WhenEventAppeared);
                _timer.Start();
                Console.WriteLine("Timer & SubScription Restarted");
            }
        }

        #endregion
    }
}
