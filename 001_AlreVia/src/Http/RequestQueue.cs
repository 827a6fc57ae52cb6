/*
 * Keeps patrol records in arrival order in a ConcurrentQueue, so Add can be called from several
 * threads at once without a lock.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using AlreVia.Items;

namespace AlreVia.Http
{
    /// <summary>
    /// 送信待ちのパトロール記録。送信できるまで保持する
    /// </summary>
    public class RequestQueue
    {
        private readonly ConcurrentQueue<PatrolRecord> Records = new ConcurrentQueue<PatrolRecord>();

        /// <summary>
        /// 送信待ちに加える
        /// </summary>
        public void Add(PatrolRecord record)
        {
            Records.Enqueue(record);
        }
    }
}
