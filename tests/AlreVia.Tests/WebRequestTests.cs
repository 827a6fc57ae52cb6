/*
 * Checks WebRequest's answer rules and URL building. CheckResponse rejects null, the literal FALSE
 * and a JSON object carrying a message field. DeserializeObject returns false with a null result
 * on those and on broken JSON, and returns the parsed map otherwise. The GetUrl family builds
 * paths on the main host, the CDN path under it, and the action host.
 */
using System.Collections.Generic;
using AlreVia.Http;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>
    /// Every request's answer goes through these rules before a job reads it.
    /// </summary>
    public class WebRequestTests
    {
        [Theory]
        [InlineData(null)]
        [InlineData("FALSE")]
        [InlineData("{\"message\":\"Internal Error\"}")]
        public void CheckResponse_rejects_failure_answers(string answer)
        {
            // A null answer, the literal FALSE and a JSON object with a message field all count as
            // failures.
            Assert.False(WebRequest.CheckResponse(answer));
            // On a rejected answer the out value is left null, not an empty dictionary.
            Assert.False(WebRequest.DeserializeObject(answer, out Dictionary<string, string> data));
            Assert.Null(data);
        }

        [Fact]
        public void DeserializeObject_reads_a_good_answer_and_refuses_broken_json()
        {
            Assert.True(WebRequest.CheckResponse("{\"user_id\":\"12\"}"));
            Assert.True(WebRequest.DeserializeObject("{\"user_id\":\"12\"}", out Dictionary<string, string> data));
            Assert.Equal("12", data["user_id"]);

            // Truncated JSON returns false instead of throwing.
            Assert.False(WebRequest.DeserializeObject("{\"user_id\":", out Dictionary<string, string> broken));
            Assert.Null(broken);
        }

        [Fact]
        public void GetUrl_builds_paths_on_each_host()
        {
            Assert.Equal(WebRequest.ALREVIA_URL + "/json/app.json", WebRequest.GetUrl("/json/app.json"));
            // A missing leading slash is added, so both forms give the same URL.
            Assert.Equal(WebRequest.ALREVIA_URL + "/json/app.json", WebRequest.GetUrl("json/app.json"));
            // Passing true appends a tm query, so only the prefix is fixed.
            Assert.StartsWith(WebRequest.ALREVIA_URL + "/json/app.json?tm=", WebRequest.GetUrl("json/app.json", true));
            // GetAcceselUrl puts the path under /cdn on the main host.
            Assert.Equal(WebRequest.ALREVIA_URL + "/cdn/map/timestamp.json", WebRequest.GetAcceselUrl("/map/timestamp.json"));
            Assert.Equal(WebRequest.ACTION_URL + "/json/list.json", WebRequest.GetActionUrl("/json/list.json"));
        }
    }
}
