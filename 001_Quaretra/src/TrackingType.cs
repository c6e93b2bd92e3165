/*
 * Two tracking modes, with Dev at 0 and Real at 1.
 */
namespace Quaretra {
    public enum TrackingType {
        Dev, Real
    }
}
