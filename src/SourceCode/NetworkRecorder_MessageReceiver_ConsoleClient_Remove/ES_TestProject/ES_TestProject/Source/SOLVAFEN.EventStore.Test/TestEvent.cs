/*
 * Empty event payload that Program serializes to {} on each tick.
 */
namespace ES_TestProject
{
    public class TestEvent
    {
        public TestEvent()
        {
        }
    }
}
