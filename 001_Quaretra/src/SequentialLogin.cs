/*
 * Read-only view of a sequential-login entity. Every property returns 0 when the entity is null.
 */
using Quaretra.Network.Model.Entity;
using Ext.Unity3D.Cdn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quaretra
{
    public class SequentialLogin
    {
        SequentialLoginEntity raw;

        public SequentialLogin(SequentialLoginEntity raw)
        {
            this.raw = raw;
        }

        public ulong Id { get { return (null != this.raw) ? this.raw.id : 0; } }
        public double WaitMilliseconds { get { return (null != this.raw) ? this.raw.wait_milliseconds : 0; } }
        /// <summary>
        /// Converts milliseconds to seconds by multiplying by 0.001, so 1500 gives about 1.5.
        /// </summary>
        public double WaitSeconds { get { return (null != this.raw) ? this.raw.wait_milliseconds * 0.001f : 0; } }
        public long Count { get { return (null != this.raw) ? this.raw.count : 0; } }
    }
}
