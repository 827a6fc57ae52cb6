/*
 * Patrol states are numbered explicitly from 1, so 0 is not a defined state.
 */
namespace AlreVia.LocalDatabase
{
    public enum PatrolStatus
    {
        Start = 1,
        InProgress = 2,
        Finish = 3,
        /// <summary>
        /// 終了の保存に失敗した
        /// </summary>
        Error = 4
    }
}
