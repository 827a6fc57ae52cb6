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

        /// <summary>
        /// 送信待ちを古い順に summary/patrol へ送る。送れなかったものから後は残して false を返す
        /// </summary>
        public async Task<bool> SendsAsync()
        {
            while (Records.TryPeek(out PatrolRecord record))
            {
                if (!WebRequest.CheckResponse(await WebRequest.PostAsync(WebRequest.GetUrl("summary/patrol", false), record.Json)))
                {
                    return false;
                }
                Records.TryDequeue(out record);
            }
            return true;
        }
    }
}
