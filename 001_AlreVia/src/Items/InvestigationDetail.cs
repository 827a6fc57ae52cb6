/*
 * One step of an investigation item as sent by the API. Image turns the relative ImageUrl into a
 * full address through WebRequest.GetUrl, and IsImage and IsMovie classify that address by its
 * extension.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using AlreVia.Http;

namespace AlreVia.Items
{
    public class InvestigationDetail
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("sort_order")]
        public int SortOrder { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("body")]
        public string Body { get; set; }
        
        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        [JsonIgnore]
        public string Image
        {
            get
            {
                // An empty ImageUrl gives an empty Image rather than a bare "files/" address.
                if (string.IsNullOrEmpty(this.ImageUrl))
                {
                    return "";
                }
                return WebRequest.GetUrl("files/" + this.ImageUrl, false);
            }
        }

        [JsonIgnore]
        public bool IsImage
        {
            get
            {
                // IsImage and IsMovie are exact opposites. "clip.mp4" has extension ".mp4", so
                // IsMovie is true; an empty Image has an empty extension, so IsImage is true.
                return (Path.GetExtension(this.Image).Contains("mp4") == false);
            }
        }

        [JsonIgnore]
        public bool IsMovie
        {
            get
            {
                string ext = Path.GetExtension(this.Image);
                return (Path.GetExtension(this.Image).Contains("mp4") == true);
            }
        }
    }
}
