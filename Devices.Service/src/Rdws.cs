/*
 * Settings for a remote deposit session: web service URL, entity, location, batch, terminal and
 * security token. It also holds a process-wide sequence counter that every instance and caller
 * share through static members guarded by one lock.
 */
using GARDAREN.ZALVATIA.Devices.Common.Library;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public class Rdws
    {
        public Rdws()
        {
        }

        public SessionType SessionType { get; set; }

        public string WebServiceUrl { get; set; }

        public int EntityId { get; set; }

        public int LocationId { get; set; }

        public string BatchNumber { get; set; }

        public int BatchId { get; set; }

        public int TerminalId { get; set; }

        public string SymbolSet { get; set; }

        public TransOrigin PaymentOrigin { get; set; }

        public string SecurityToken { get; set; }

        private static readonly object SyncLock = new object();

        private static int LockedNSequence { get; set; }

        public static int NSequence
        {
            get
            {
                lock (SyncLock)
                {
                    return LockedNSequence;
                }
            }
            set
            {
                lock (SyncLock)
                {
                    LockedNSequence = value;
                }
            }
        }

        /// <summary>
        /// Increments and returns under the lock, so concurrent callers each get a distinct number.
        /// From 0, the first call returns 1; after NSequence is set to 10, the next call returns
        /// 11.
        /// </summary>
        public static int GetNextSequenceNumber()
        {
            lock (SyncLock)
            {
                return ++LockedNSequence;
            }
        }
    }
}
