/*
 * Holds weekly and total mileage counters as longs.
 */
namespace Quaretra.Network.Model.Entity
{
    public class Mileage
    {
        public long weeklyMileage;
        public long totalMileage;
    }

}
