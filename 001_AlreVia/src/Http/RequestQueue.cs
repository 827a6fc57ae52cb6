using System.Collections.Concurrent;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace AlreVia.Http
{
    /// <summary>
    /// 送信待ちのパトロール記録。送信できるまで保持する
    /// </summary>
    public class RequestQueue
    {
        private readonly ConcurrentQueue<object> Requests = new ConcurrentQueue<object>();

        /// <summary>
        /// 送信待ちに加える
        /// </summary>
        public void Add(object request)
        {
            Requests.Enqueue(request);
        }

        /// <summary>
        /// 送信待ちを古い順に summary/patrol へ送る。送れなかったものから後は残して false を返す
        /// </summary>
        public async Task<bool> SendsAsync()
        {
            while (Requests.TryPeek(out object request))
            {
                string result = await WebRequest.PostAsync(WebRequest.GetUrl("summary/patrol", false), JsonConvert.SerializeObject(request));
                if (!WebRequest.CheckResponse(result))
                {
                    return false;
                }
                Requests.TryDequeue(out request);
            }
            return true;
        }
    }
}
