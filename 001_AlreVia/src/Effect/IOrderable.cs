	/*
	 * Contract for moving an item between two indexes, with an event raised when the order
	 * changes.
	 */
	using System;

namespace AlreVia.Effect
{
	/// <summary>
	/// Ios用リスト並び替え
	/// </summary>
	public interface IOrderable
	{
		event EventHandler OrderChanged;
		void ChangeOrdinal(int oldIndex, int newIndex);
	}
}
