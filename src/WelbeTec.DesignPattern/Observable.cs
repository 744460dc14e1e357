namespace WelbeTec.DesignPattern
{
	/// <summary>
	/// A value others watch: Notify stores the new value and hands it to every registered
	/// IWatcher (see Subject).
	/// </summary>
	public class Observable<T> : Subject<T>
	{
		private T mValue;

		/// <summary>
		/// The value last notified.
		/// </summary>
		public T Value
		{
			get { return mValue; }
		}

		public new void Notify(T value)
		{
			mValue = value;
			base.Notify(value);
		}
	}
}
