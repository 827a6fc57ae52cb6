using System;

namespace AlreVia.Views
{
    /// <summary>
    /// セグメント選択時の引数
    /// </summary>
    public class SegmentSelectEventArgs : EventArgs
    {
        /// <summary>
        /// 選択されたセグメントの番号
        /// </summary>
        public int NewValue { get; set; }
    }
}
