using System;

namespace AlreVia.Pages
{
    /// <summary>
    /// Event data describing one map layer; each property is set only by the constructor and is
    /// read-only to other classes.
    /// </summary>
    public class MapLayerEventArgs : EventArgs
    {
        public bool IsIncident { get; private set; }
        public int LayerNo { get; private set; }
        public string LayerName { get; private set; }
        public string IconUrl { get; private set; }

        /// <summary>
        /// Stores the arguments as given, without checks, so a null name or icon URL passes through
        /// unchanged.
        /// </summary>
        public MapLayerEventArgs(bool isIncident, int layerNo, string layerName, string iconUrl)
        {
            this.IsIncident = isIncident;
            this.LayerNo = layerNo;
            this.LayerName = layerName;
            this.IconUrl = iconUrl;
        }
    }
}
