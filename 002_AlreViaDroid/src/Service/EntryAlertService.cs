/*
 * Shows a native dialog with a text field and returns a task that completes when the user presses
 * one of its two buttons, reporting whether it was cancelled and the field's text at that moment.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Widget;

using AlreVia.Service;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.EntryAlertService))]
namespace AlreVia.Droid.Service
{
    public class EntryAlertService : IEntryAlert
    {
        public Task<EntryAlertResult> Show(string title, string message, string text, string placeholder, string accepte, string cancel)
        {
            // Bridges the button callbacks to the awaiting caller; only the two button handlers
            // set a result, so the task completes only through them.
            var tcs = new TaskCompletionSource<EntryAlertResult>();
            var editText = new EditText(Xamarin.Forms.Forms.Context);
            editText.Text = text;
            new AlertDialog.Builder(Xamarin.Forms.Forms.Context)
               .SetTitle(title)
               .SetMessage(message)
               .SetView(editText)
               .SetNegativeButton(cancel, (o, e) => { tcs.SetResult(new EntryAlertResult() { IsCanceled = true, Text = editText.Text }); })
               .SetPositiveButton(accepte, (o, e) => { tcs.SetResult(new EntryAlertResult() { IsCanceled = false, Text = editText.Text }); })
               .Show();

            return tcs.Task;
        }
    }
}
