using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace IxsaRen.ExchangeRateImport.Extensions
{
	/// <summary>
	/// Provides extension methods for <see cref="INotifyPropertyChanged"/>
	/// </summary>
	[DebuggerStepThrough]
	public static class INotifyPropertyChangedExtensions
	{
		/// <summary>
		/// Raises the <see cref="PropertyChangedEventHandler"/> if it is not null
		/// </summary>
		/// <param name="source">source object</param>
		/// <param name="handler">PropertyChangedEventHandler event delegate</param>
		/// <param name="sender">PropertyChangedEventHandler event delegate sender</param>
		/// <param name="propertyName">PropertyChangedEventHandler event delegate propertyName</param>
		/// <param name="forceUseDispatcher">for invocation when background threads are going to be used</param>
		public static void RaisePropertyChanged(this INotifyPropertyChanged source, PropertyChangedEventHandler handler, object sender, string propertyName, bool forceUseDispatcher)
		{
			var application = Application.Current;
			var dispatcher = application?.Dispatcher;
			// Marshals to the UI thread when called off it, or when forced; with no running
			// Application the handler runs on the calling thread.
			if (dispatcher != null && (!dispatcher.CheckAccess() || forceUseDispatcher))
			{
				try
				{
					// Blocking on Result makes this wait until the handler has run; called from a
					// background thread while the UI thread waits on that thread, it deadlocks.
					_ = dispatcher.InvokeAsync(() => handler?.Invoke(sender, new PropertyChangedEventArgs(propertyName))).Result;
				}
				catch (Exception ex)
				{
					// The failure is logged and then rethrown, so callers still see it.
					Log.Write(ex.ToString());
					throw;
				}
			}
			else
			{
				handler?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Warns the developer if this object does not have
		/// a public property with the specified name. This 
		/// method does not exist in a Release build.
		/// </summary>
		[Conditional("DEBUG")]
		public static void VerifyPropertyName(this INotifyPropertyChanged source, string propertyName, bool assert)
		{
			// Verify that the property name matches a real, 
			// public, instance property on this object.
			if (string.IsNullOrWhiteSpace(propertyName))
				return;

			// Only public instance properties are found, so a private or static property name also
			// triggers the warning.
			var o = source.GetType().GetProperty(propertyName);
			if (o == null)
			{
				var msg = propertyName + " is not a public property of " + source.GetType().FullName;

				if (assert && Debugger.IsAttached)
				{
					// If you get this error, please
					// specify a valid property name. Do not 
					// pass CallerMemberName.
					MessageBox.Show(msg);
					// Nothing happens without an attached debugger or when assert is false.
					Debugger.Break();
				}
			}
		}
	}
}
