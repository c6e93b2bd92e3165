/*
 * Server targets from Dev to Live are numbered 0 to 5, and Unknown is -1.
 */
namespace Quaretra {
    public enum ServerType {
        Unknown = -1,
        Dev,
        DevBeta,
        Qa,
        QaBeta,
        Review,
        Live,
    }
}
