/*
 * Carries a contact picked from the address book to subscribers. Whoever receives the pick calls
 * Selected, which raises OnSelected with the contact wrapped in event arguments.
 */
using System;

namespace AlreVia.Service
{
    /// <summary>
    /// アドレス帳から選んだ連絡先を受け取る（IAddressBook.Get に渡す）
    /// </summary>
    public class AddressPickup
    {
        /// <summary>
        /// 連絡先が選ばれた時
        /// </summary>
        public event EventHandler<AddressInfoEventArgs> OnSelected;

        /// <summary>
        /// 選ばれた連絡先を知らせる
        /// </summary>
        public void Selected(AddressInfo addressInfo)
        {
            // With no subscriber the pick is dropped; the sender is this pickup.
            OnSelected?.Invoke(this, new AddressInfoEventArgs(addressInfo));
        }

        /// <summary>
        /// 選ばれた連絡先
        /// </summary>
        public class AddressInfoEventArgs : EventArgs
        {
            public AddressInfo AddressInfo { get; private set; }

            public AddressInfoEventArgs(AddressInfo addressInfo)
            {
                AddressInfo = addressInfo;
            }
        }
    }
}
