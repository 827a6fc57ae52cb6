/*
 * Platform hook that shows a text-entry dialog with a title, message, initial text, placeholder
 * and two button labels, and is awaited for its result.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlreVia.Service
{
    /// <summary>
    /// 入力ダイアログインターフェース
    /// </summary>
    public interface IEntryAlert
    {
        Task<EntryAlertResult> Show(string title, string message, string text, string placeholder, string accepte, string cancel);
    }
}
