// Stand-in for Rg.Plugins.Popup's IPopupNavigation, PopupNavigation and the INavigation extensions:
// popups are kept on one stack of their own, above the app's pages.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation : IPopupNavigation
    {
        static IPopupNavigation instance;

        readonly List<PopupPage> popupStack = new List<PopupPage>();

        public static IPopupNavigation Instance => instance ?? (instance = new PopupNavigation());

        public IReadOnlyList<PopupPage> PopupStack => popupStack;

        /// <summary>
        /// The popup goes on top of the stack, joins the application's main page (for its resources and its
        /// navigation, so the popup can open modal pages) and appears.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (popupStack.Contains(page))
            {
                throw new InvalidOperationException("This popup is on the stack already.");
            }
            popupStack.Add(page);
            page.Parent = Application.Current.MainPage;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (popupStack.Count == 0)
            {
                // An async method: the failure goes into the returned task, so a caller that does not await it goes on.
                return Task.FromException(new InvalidOperationException("There is no popup to pop."));
            }
            return RemovePageAsync(popupStack[popupStack.Count - 1], animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (popupStack.Count > 0)
            {
                await RemovePageAsync(popupStack[popupStack.Count - 1], animate);
            }
        }

        /// <summary>The popup goes on the main thread's next turn, so the caller's following calls still find it in place.</summary>
        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!popupStack.Contains(page))
            {
                return Task.FromException(new InvalidOperationException("This popup is not on the stack."));
            }
            var removed = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(() =>
            {
                if (popupStack.Remove(page))
                {
                    page.SendDisappearing();
                    page.Parent = null;
                }
                removed.SetResult(true);
            });
            return removed.Task;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }

        public static Task RemovePopupPageAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.RemovePageAsync(page, animate);
        }
    }
}
