/*
 * Fetches the user's patrol ranking from the "summary/patrol" endpoint and caches it in
 * PatrolRankItem. GetPoint calls the server only while the cache is null. After one successful
 * deserialization, every later call returns the cached item. If the request fails, the cache stays
 * null and the next call tries again.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using AlreVia.Config;
using AlreVia.Http;
using AlreVia.Items;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlreVia.Config
{
    public class Patrols
    {
        public PatrolRankItem PatrolRankItem { get; set; }

        public Patrols()
        {
        }

        public async Task<PatrolRankItem> GetPoint()
        {
            if (PatrolRankItem == null)
            {
                var param = new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "user_id", UserSettings.USER_ID }
                };
                string body = await WebRequest.GetAsync(WebRequest.GetUrl("summary/patrol", false), param);
                PatrolRankItem setDatas;
                if (WebRequest.DeserializeObject(body, out setDatas))
                {
                    PatrolRankItem = setDatas;
                }
            }
            return PatrolRankItem;
        }
    }
}
