/*
 * Tracks one property's value across a selection of items. The first InitValue sets both the
 * initial and the current value; any later InitValue with a different value turns both into a
 * shared mixed marker. SetValue changes the current value, IsModified compares it with the initial
 * one, and GetValue refuses a mixed value. IsModified, IsMixed, SetMixed, SetValue and GetValue
 * throw NotInitializedException until InitValue has run once. CallWithoutNotify runs the
 * registered handlers with AllowSet off, so handlers that write back through SetValue or SetMixed
 * change nothing.
 */
using System;

namespace ObdaRa.Coach.Graph.KontextMenu.PageControls
{
	/// <summary>
	/// The multihandleritem represents a object of the multihandling.
	/// This object can be used in different states, covering Mixed content and arbitrary objects.
	/// </summary>
	public class MultiHandlerItem
	{

		// Initial value
		private object initValue;
		// Last Value
		private object value;

		/// <summary>
		/// Delegate for called Events
		/// </summary>
		/// <param name="data">a handler item</param>
		public delegate void ValueHandler(MultiHandlerItem data);

		/// <summary>
		/// Two nulls are equal, one null and one non-null are not; two objects count as equal only
		/// if both Equals calls agree.
		/// </summary>
		private static bool isEqual(object value2, object value1)
		{
			if (value1 == null && value2 == null)
			{
				return true;
			}

			bool res = true;
			if (value1 != null)
			{
				res = value1.Equals(value2);
			}

			if (value2 != null)
			{
				res &= value2.Equals(value1);
			}

			return res;
		}

		private static bool isNotEqual(object value2, object value1)
		{
			return !isEqual(value2, value1);
		}


		/// <summary>
		/// Raised only by CallWithoutNotify; SetValue and SetMixed do not raise it.
		/// </summary>
		private event ValueHandler OnChange;

		//initialize the first use of the values
		private Boolean firstuse = true;

		/// <summary>
		/// Turned off by CallWithoutNotify while the handlers run, which makes SetValue and
		/// SetMixed no-ops.
		/// </summary>
		private bool allowSet = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="ObdaRa.Coach.Graph.KontextMenu.PageControls.MultiHandlerItem"/> class.
		/// </summary>
		public MultiHandlerItem()
		{
		}

		/// <summary>
		/// Decides, if another value is allowed to set.
		/// </summary>
		public bool AllowSet
		{
			get { return allowSet; }
			set { allowSet = value; }
		}

		/// <summary>
		/// Initialises the item and sets the initial state of the item.
		/// </summary>
		/// <param name="o">a new value</param>
		public void InitValue(object o)
		{
			// Example: items initialised with 10, 10 and 12 leave 10 after the second call and the
			// mixed marker after the third; once mixed, further calls change nothing. AllowSet
			// does not block this method.
			if (firstuse)
			{
				firstuse = false;
				value = o;
				initValue = o;
			}
			else
			{
				if (!IsMixed() && !isEqual(initValue, o))
				{
					value = enum_contentMixed.GetInstance();
					initValue = enum_contentMixed.GetInstance();
				}
			}
		}

		/// <summary>
		/// returns whether the value is modified.
		/// </summary>
		/// <returns>boolean tells the state</returns>
		public bool IsModified()
		{
			CheckForFirstUse();

			// A mixed value reports unmodified. Example: init 10, then SetValue(12) gives modified
			// and SetValue(10) gives unmodified again.
			if (IsMixed())
			{
				return false;
			}
			return isNotEqual(value, initValue);
		}

		/// <summary>
		/// tells wether this is used the first time
		/// </summary>
		/// <exception cref="NotInitializedException">if it is the first use</exception>
		private void CheckForFirstUse()
		{
			if (firstuse)
			{
				throw new NotInitializedException("Invalid action: object must be initialized.");
			}
		}

		/// <summary>
		/// Returns whether the value is mixed.
		/// </summary>
		/// <returns>boolean tells the state</returns>
		public bool IsMixed()
		{
			CheckForFirstUse();
			// Mixed is recognised by the type of the stored marker, not by comparing values.
			return (value is enum_contentMixed);
		}

		/// <summary>
		/// Sets the value to the mixed state.
		/// </summary>
		public void SetMixed()
		{
			if (!AllowSet)
			{
				return;
			}

			CheckForFirstUse();
			if (!(value is enum_contentMixed))
			{
				value = enum_contentMixed.GetInstance();
			}
		}

		/// <summary>
		/// Sets a new value.
		/// </summary>
		/// <param name="s">a new value for the object</param>
		public void SetValue(object s)
		{
			if (!AllowSet)
			{
				return;
			}

			CheckForFirstUse();
			// Setting a value on a mixed item replaces the marker, so IsMixed turns false and
			// IsModified true, because the initial value is still the marker.
			if(isNotEqual(value, s))
			{
				value = s;
			}
		}

		/// <summary>
		/// Returns the current value.
		/// </summary>
		/// <returns>the state value</returns>
		public object GetValue()
		{
			CheckForFirstUse();
			if (IsMixed())
			{
				throw new MixedContentException("Cannot get value. Value has several states.");
			}
			return value;
		}

		/// <summary>
		/// Returns whether a change handler is registered.
		/// </summary>
		public bool HasHandler()
		{
			return OnChange != null;
		}

		/// <summary>
		/// Removes a change handler.
		/// </summary>
		/// <param name="handler">handler to remove</param>
		public void RemoveHandler(ValueHandler handler)
		{
			OnChange -= handler;
		}

		/// <summary>
		/// Adds a change handler.
		/// </summary>
		/// <param name="handler">handler to add</param>
		public void AddHandler(ValueHandler handler)
		{
			OnChange += handler;
		}

		/// <summary>
		/// String value of the object - for debugging purpose only
		/// </summary>
		public override string ToString()
		{
			// Throws NotInitializedException before the first InitValue, since it calls IsMixed
			// and IsModified.
			return base.ToString() + " InitValue: " + initValue + " Value: " + value + " isMixed: " + IsMixed() + " isModified: " + IsModified();
		}

		#region update behaviour
		/// <summary>
		/// Calls the change handlers while setting of values is suppressed.
		/// </summary>
		public void CallWithoutNotify()
		{
			// Setting stays blocked only while the handlers run.
			AllowSet = false;
			try
			{
				if (OnChange != null)
				{
					OnChange(this);
				}
			}
			finally
			{
				AllowSet = true;
			}
		}
		#endregion


		/// <summary>
		/// This is a class to tell, that the state is mixed
		/// </summary>
		protected class enum_contentMixed
		{
			private static enum_contentMixed _instance = null;

			protected enum_contentMixed() { }

			/// <returns>Represents the state mixed.</returns>
			public static enum_contentMixed GetInstance()
			{
				// Created on first use; every mixed item then shares this one instance.
				if (_instance == null)
				{
					_instance = new enum_contentMixed();
				}
				return _instance;
			}
		}


		/// <summary>
		/// Thrown when the value of a mixed item is requested.
		/// </summary>
		public class MixedContentException : NotSupportedException
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="ObdaRa.Coach.Graph.KontextMenu.PageControls.MultiHandlerItem.MixedContentException"/> class.
			/// </summary>
			/// <param name="s">s</param>
			public MixedContentException(string s)
				: base(s)
			{
			}
		}

		/// <summary>
		/// Thrown when an item is used before initialization.
		/// </summary>
		public class NotInitializedException : NotSupportedException
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="ObdaRa.Coach.Graph.KontextMenu.PageControls.MultiHandlerItem.NotInitializedException"/> class.
			/// </summary>
			/// <param name="s">s</param>
			public NotInitializedException(string s)
				: base(s)
			{
			}
		}
	}
}
